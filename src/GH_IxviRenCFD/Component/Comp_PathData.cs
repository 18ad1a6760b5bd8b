/*
 * Bundles three text inputs, the two tool paths and a work directory, into one path-settings
 * object and passes it on as a generic item. Deconstruct PathData splits that kind of object back
 * apart.
 */
using System;
using Telretix.GH.CFD.Template;
using Telretix.CFD.Data;

namespace GH_IxviRenCFD.Component
{
    public class Comp_PathData : IxvirenCFD_CompBase
    {
        public Comp_PathData() : base("Path Data (IxviRenCFD)", "Path Data", "路径设置", "06.Utility") { }

        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            // Each input has a default value, which is used when nothing is connected.
            pManager.AddTextParameter("ICEM Path", "ICEM", "", Grasshopper.Kernel.GH_ParamAccess.item, @"H:\ANSYS Inc\v222\icemcfd\win64_amd\bin\icemcfd.bat");
            pManager.AddTextParameter("Fluent Path", "Fluent", "", Grasshopper.Kernel.GH_ParamAccess.item, @"H:\ANSYS Inc\v222\fluent\ntbin\win64\fluent.exe");
            pManager.AddTextParameter("Work Directory", "Dir", "", Grasshopper.Kernel.GH_ParamAccess.item, @"E:\AlreRia");
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Path Data", "Path", "", Grasshopper.Kernel.GH_ParamAccess.item);
        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            // The empty string stays if GetData finds no value and is then passed to the
            // constructor unchanged.
            string icem = "";
            DA.GetData(0, ref icem);

            string fluent = "";
            DA.GetData(1, ref fluent);

            string dir = "";
            DA.GetData(2, ref dir);


            // The constructor takes the directory first and then the two tool paths, which is not
            // the order of the inputs.
            telretixCFDPathControler pathData = new telretixCFDPathControler(dir, icem, fluent);

            DA.SetData(0, pathData);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Telretix.GH.CFD.Resource.pathdata;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{9A4B1128-F35C-4F41-AE75-9E48AD204BEB}"); }
        }
        /// <summary>
        /// Hidden exposure keeps the component off the toolbar, but documents that already contain
        /// it still load it.
        /// </summary>
        public override Grasshopper.Kernel.GH_Exposure Exposure { get { return Grasshopper.Kernel.GH_Exposure.hidden; } }
    }
}
