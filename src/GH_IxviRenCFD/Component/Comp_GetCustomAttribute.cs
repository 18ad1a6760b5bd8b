/*
 * Reads a named user string from the Rhino object that a geometry input refers to. The geometry's
 * ReferenceID is looked up in the active document and the attribute text of the found object is
 * output. Geometry without a document ID, or whose object is not found, only raises a warning and
 * sets no value.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino;
using System;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_GetCustomAttribute : IxvirenCFD_CompBase
    {
        public Comp_GetCustomAttribute() : base("Get Custom Attribute",
              "GetAttr", "获取Rhino几何体的自定义属性值",
                "06.Utility")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "G", "需要获取属性的几何体", GH_ParamAccess.item);
            pManager.AddTextParameter("AttributeName", "N", "自定义属性的名称", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Value", "V", "属性值", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            IGH_GeometricGoo geom = null;
            string attrName = string.Empty;

            if (!DA.GetData(0, ref geom)) { return; }
            if (!DA.GetData(1, ref attrName)) { return; }

            // Only geometry referenced from the document carries an ID; geometry built inside
            // Grasshopper gives Guid.Empty here.
            Guid objGuid = geom.ReferenceID;

            if (objGuid == Guid.Empty)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "无法获取几何体ID");
                return;
            }

            // The lookup uses the active document only.
            var rhinoObj = RhinoDoc.ActiveDoc.Objects.Find(objGuid);
            if (rhinoObj == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "无法在Rhino中找到该对象");
                return;
            }

            // The value is read from the object's attributes, not from its geometry, so user text
            // stored on the geometry itself is not returned.
            string attrValue = rhinoObj.Attributes.GetUserString(attrName);
            DA.SetData(0, attrValue);
        }

        protected override System.Drawing.Bitmap Icon => Telretix.GH.CFD.Resource.fromfile;

        public override Guid ComponentGuid
        {
            get { return new Guid("{16DF4532-3D43-4602-83BC-601C52BA707E}"); }
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
