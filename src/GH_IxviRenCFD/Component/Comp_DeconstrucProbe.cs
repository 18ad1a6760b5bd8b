/*
 * Takes a point probe from a generic input and splits it into its name, its report-definition name
 * and its location as a Rhino point. When the input holds no probe, SolveInstance returns before
 * setting anything, so all three outputs stay empty.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using Telretix.CFD.Entities.Output;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Extensions;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_DeconstrucProbe : IxvirenCFD_CompBase
    {
        public Comp_DeconstrucProbe() : base("Deconstruct Probe", "Deconstruct Probe", "分解一个点探针，可获取探针的定义信息", "06.Utility") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_probe", "_probe", "", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("name", "n", "", GH_ParamAccess.item);
            pManager.AddTextParameter("reportname", "rn", "", GH_ParamAccess.item);
            pManager.AddPointParameter("point", "pt", "", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            PointProbe probe = null;
            // GetData returns false when nothing is wired or the value cannot be read as a
            // PointProbe, and then no output is set.
            if (!DA.GetData(0, ref probe))
                return;
            DA.SetData(0, probe.PointName);
            DA.SetData(1, probe.ReportDefineName);
            // The ToRhino extension turns the probe's stored point into the Rhino point that the
            // point output expects.
            DA.SetData(2, probe.Point.ToRhino());
        }
        protected override System.Drawing.Bitmap Icon => Resource.decon_probes;
        public override Guid ComponentGuid => new Guid("{2D641E92-582E-426C-ADE8-F878B39BC1A0}");
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
