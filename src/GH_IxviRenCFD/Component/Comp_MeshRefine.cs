/*
 * Creates a Meshing_Refine for one boundary component, identified only by that component's Name,
 * and sets its MaxSize from the second input. It also outputs an origin-centred preview cube of
 * that size. The geometry of the boundary component is not carried into the refine object.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using Telretix.CFD.Entities.Meshing;
using Telretix.Geometry;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    [TCFDData(Exposure = (int)GH_Exposure.tertiary)]
    public class Comp_MeshRefine : IxvirenCFD_CompBase
    {
        public Comp_MeshRefine() : base("Mesh Refine", "Mesh Refine", "对边界层几何进行网格加密","02.Mesh")
        {
        }


        public override Guid ComponentGuid => new Guid("{1B9CBFDF-6E1F-431A-923D-E48528A7F500}");


        protected override System.Drawing.Bitmap Icon => Resource.meshrefine;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("component", "comp", "边界层组件，接入Boundary Component的结果", GH_ParamAccess.item);
            pManager.AddNumberParameter("maxsize", "Max", "最大尺寸", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("refine", "refine", "加密设置", GH_ParamAccess.item);
            pManager.AddBoxParameter("box", "box", "最大尺寸对应的几何体，用于预览", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundaryComponent com = new BoundaryComponent();
            double msize = 0.0;
            // Both inputs are required; a missing one ends the solve before any output is set.
            if (!DA.GetData(0, ref com))
                return;

            if (!DA.GetData(1, ref msize))
                return;

            Meshing_Refine rf = new Meshing_Refine(com.Name);
            rf.MaxSize = msize;
            DA.SetData(0, rf);
            // The preview cube sits at the world origin, not on the boundary geometry. A max size
            // of 500 gives a box from -250 to 250 on each axis.
            DA.SetData(1, new Rhino.Geometry.Box(Rhino.Geometry.Plane.WorldXY, new Rhino.Geometry.Interval(-msize / 2, msize / 2), new Rhino.Geometry.Interval(-msize / 2, msize / 2), new Rhino.Geometry.Interval(-msize / 2, msize / 2)));
        }
    }
}
