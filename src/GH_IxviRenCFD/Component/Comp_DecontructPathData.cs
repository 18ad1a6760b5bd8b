/*
 * Splits one path-settings object back into five text outputs: the work directory, the two tool
 * paths, the mesh file path and the model file path. It reads the generic input item and copies
 * the object's properties to the outputs by index, with no processing of its own.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Drawing;
using Telretix.GH.CFD.Template;
using Telretix.CFD.Data;

namespace GH_IxviRenCFD.Component
{
    public class Comp_DecontructPathData : IxvirenCFD_CompBase
    {
        public Comp_DecontructPathData() : base("Deconstruct PathData", "Deconstruct PathData", "", "06.Utility") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_path", "_path","", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("work directory", "dir", "", GH_ParamAccess.item);
            pManager.AddTextParameter("ICEM", "ICEM", "", GH_ParamAccess.item);
            pManager.AddTextParameter("Fluent", "Fluent", "", GH_ParamAccess.item);
            pManager.AddTextParameter("msh", "msh", "", GH_ParamAccess.item);
            pManager.AddTextParameter("3dm", "3dm", "", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // A default object is built first, and the result of GetData is not checked, so
            // without usable input the outputs show this object's values.
            telretixCFDPathControler pathData = new telretixCFDPathControler();

            DA.GetData(0, ref pathData);

            // Output indices follow the order in RegisterOutputParams, so adding or moving an
            // output means changing both places.
            DA.SetData(0, pathData.WorkDirectory);
            DA.SetData(1, pathData.ICEMPath);
            DA.SetData(2, pathData.FluentPath);
            DA.SetData(3, pathData.FluentMshFullPath);
            DA.SetData(4, pathData.RhinoFileFullPath);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Telretix.GH.CFD.Resource.deconstructPath;
            }
        }

        public override Guid ComponentGuid
        {
            // Grasshopper stores this identifier in saved documents to find the component again,
            // so it has to stay the same.
            get { return new Guid("AAD8041A-5BB0-4CB3-B750-CA3A81654C53"); }
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }
    }
}
