/*
 * Unpacks a CFD model assembly for downstream components. The single generic input is read as a
 * CFDModelAssembly, and its boundary component list, inner point and path data go to three
 * outputs. The inner point goes through ToRhino so it fits the point output, while the list and
 * the path object pass through as they are.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Extensions;
using Telretix.GH.CFD.Template;
namespace GH_IxviRenCFD.Component
{
    public class Comp_DeconstructAssembly : IxvirenCFD_CompBase
    {
        public Comp_DeconstructAssembly() : base("Deconstruct CFD Model Assembly", "Deconstruct CFD Model Assembly", "分解CFD模型组装", "01.Geometry")
        {
        }

        protected override System.Drawing.Bitmap Icon => Resource.deconstruc_WindTunnel;

        public override Guid ComponentGuid => new Guid("{5E7CF446-0BDC-4E23-8D4A-19AFD1287C7D}");

        public override GH_Exposure Exposure => GH_Exposure.quarternary;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assembly", "_assem", "", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("components", "comps", "边界", GH_ParamAccess.list);
            pManager.AddPointParameter("inner point", "pt", "内部点", GH_ParamAccess.item);
            pManager.AddGenericParameter("path", "path", "路径管理器", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var assembly = new CFDModelAssembly();
            DA.GetData(0, ref assembly);
            DA.SetDataList(0, assembly.Comps);
            // The second output is registered as a point parameter, so the assembly's own point
            // type is converted to a Rhino point before it is set.
            DA.SetData(1, assembly.Point.ToRhino());
            DA.SetData(2, assembly.PathData);
        }
    }
}
