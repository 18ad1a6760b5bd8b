/*
 * Takes a list of numbers and returns the interval from its smallest to its largest value, those
 * two bounds on their own, and the list itself unchanged. The list is held in a field that
 * BeforeSolveInstance clears and SolveInstance clears again before filling it, so each solution
 * sees only its own values.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_FastDomain : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Shared between BeforeSolveInstance and SolveInstance, and passed straight to the last
        /// output.
        /// </summary>
        List<double> vals = new List<double>();

        public Comp_FastDomain() : base("Fast Domain", "Fast Domain" , "输入数值列表，快速得到domain,max,min等结果", "06.Utility") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Values", "Vals", "", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddIntervalParameter("domain", "domain", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("min", "min", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("max", "max", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("values", "values", "", GH_ParamAccess.list);
        }

        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();

            if (vals != null)
            {
                vals.Clear();
            }
            else
            {
                vals = new List<double>();
            }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // GetDataList appends to the list, which is why it has to start empty in each iteration.
            vals.Clear();
            DA.GetDataList(0, vals);

            // An empty or unconnected input leaves all four outputs empty and keeps Min and Max
            // from throwing on an empty list.
            if (vals.Count == 0)
            {
                return;
            }

            // Example: values 3, -1 and 7 give the interval -1 to 7, a min of -1 and a max of 7.
            Interval idom = new Interval(vals.Min(), vals.Max());

            DA.SetData(0, idom);
            DA.SetData(1, idom.Min);
            DA.SetData(2, idom.Max);
            DA.SetDataList(3, vals);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Telretix.GH.CFD.Resource.fast_domain;
            }
        }

        public override Guid ComponentGuid
        {
            // Saved documents refer to the component by this identifier, so it must not change.
            get { return new Guid("6238C478-80A0-4E17-A343-2896131C04B7"); }
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }
    }
}
