/*
 * A hidden result component that turns a nominal pressure coefficient into a height-dependent one
 * by calling the velocity profile's CpReal at the point's height. Points at or below zero get no
 * cp output and report a fixed height of 0.001. Inputs are read into public fields, so a value
 * that fails to load keeps whatever the previous solve left there.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using Telretix.CFD.Entities.Set.recipe;
using Telretix.CFD.Extensions;
using Telretix.CFD.Obsolete;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Template;



using System;

using Telretix.CFD.Entities.Set;

namespace GH_IxviRenCFD.Obsolete
{
    public class Comp_Cp : IxvirenCFD_CompBase
    {
        public Point3d pt;
        public double cp;
        public Flu_VelocityProfile vp;
        public double height;

        protected override Bitmap Icon => Resource.cp2;
        public override Guid ComponentGuid => new Guid("{0F31284D-C655-4444-BF33-BF9B0B710AE7}");

        public Comp_Cp()
          : base("Fluent Cp", "Fluent Cp", "", "04.Result")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("_point", "_pt", "", GH_ParamAccess.item);

            pManager.AddNumberParameter("_nominal Cp", "_nominal Cp", "", GH_ParamAccess.item);
            pManager.AddGenericParameter("_velocity profile", "_velocity profile", "", GH_ParamAccess.item);


        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("cp", "cp", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("z", "z", "", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // GetData leaves its ref argument unchanged when it fails, so these fields can carry
            // stale values from an earlier solve.
            DA.GetData(0, ref pt);
            DA.GetData(1, ref cp);
            DA.GetData(2, ref vp);


            var cpFull = 0.0;
            // For example, Z = 5000 calls CpReal(cp, 5.0), outputs that result and z = 5000. Z =
            // -2 calls CpReal(cp, 1e-06), discards the result, outputs null for cp and z = 0.001.
            if (pt.Z <= 0)
            {
                cpFull = vp.CpReal(cp, 1e-06);
                DA.SetData(0, null);
                height = 0.001;
            }
            else
            {
                // The height passed to CpReal is Z divided by 1000, while the z output keeps the
                // unscaled Z.
                cpFull = vp.CpReal(cp, pt.Z / 1000);
                DA.SetData(0, cpFull);
                height = pt.Z;
            }

            DA.SetData(1, height);
        }
    }
}
