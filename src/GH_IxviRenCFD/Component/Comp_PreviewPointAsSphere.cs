/*
 * Draws each input point as a shaded sphere mesh in the viewport, with a per-point radius and
 * colour. BeforeSolveInstance empties the mesh and material lists. Each SolveInstance iteration
 * then appends one sphere mesh and one material at the same position, and DrawViewportMeshes pairs
 * them by index. The component has no outputs.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Rhino.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using Telretix.CFD.Extensions;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_PreviewPointAsSphere: IxvirenCFD_CompBase
    {
        private Point3d point;
        /// <summary>
        /// radius and color are fields, so an iteration that gets no value for them reuses the last
        /// value read, starting from 50 and black.
        /// </summary>
        private double radius = 50d;
        private List<Point3d> myptslist;
        private List<Mesh> _drawmesh;
        private List<DisplayMaterial> mats;
        private System.Drawing.Color color = System.Drawing.Color.Black;
        public Comp_PreviewPointAsSphere() : base("Preview Point", "Preview Point", "预览一个点，用球体显示。", "06.Utility") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        { 

            pManager.AddPointParameter("_pt", "_pt", "", GH_ParamAccess.item);
            pManager.AddColourParameter("color_", "color_", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("radius_", "radius_", "", GH_ParamAccess.item, 50d);
            // Only the colour input is optional; the radius input falls back to its default of 50.
            pManager[1].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// Resetting here, once per solution rather than per iteration, lets the lists collect
        /// every item of the solution.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            myptslist = new List<Point3d>();
            _drawmesh = new List<Mesh>();
            mats = new List<DisplayMaterial>();
            base.BeforeSolveInstance();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (!DA.GetData(0, ref point)) { return; }


            myptslist.Add(point);

            DA.GetData(2, ref radius);
            // Each sphere uses 20 by 20 divisions, whatever its radius.
            _drawmesh.Add(Mesh.CreateFromSphere(new Sphere(point, radius), 20, 20));
            DA.GetData(1, ref color);
            mats.Add(new DisplayMaterial(color));

        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            if (_drawmesh.IsValid())
            {
                // i indexes mats in step with _drawmesh, which holds because both lists get
                // exactly one entry per successful iteration.
                int i = 0;
                foreach (Mesh mesh in _drawmesh)
                {
                    args.Display.DrawMeshShaded(mesh, mats[i]);
                    i++;
                }
                
            }
            base.DrawViewportMeshes(args);
        }

        protected override System.Drawing.Bitmap Icon => Telretix.GH.CFD.Resource.previewPoint;//Icon on the tab of your plugin

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{2D644E92-5823-426C-ADE8-F878B39BC1A0}");

        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
