/*
 * Previews a CFD model assembly by drawing each boundary component's name as 3D text, together
 * with its outline edges. BeforeSolveInstance clears the label planes, brep list and surface list,
 * SolveInstance fills them from the assembly's components, and DrawViewportWires and ClippingBox
 * then read the same fields. Label position and orientation come from the area centroid and a
 * surface normal of each Brep or NurbsSurface component; other geometry types get neither label
 * nor outline. Both outputs are hidden so they do not draw again over the custom preview.
 */
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Telretix.CFD.Extensions;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.Template;
using Rhino.Display;
using Grasshopper.Kernel.Parameters;

namespace GH_IxviRenCFD.Component
{
    public class Comp_ViewAssemb : IxvirenCFD_CompBase
    {
        /// <summary>
        /// fontsize, wirewidth and wireColor keep the last values read, and the drawing code
        /// applies them to every label and edge.
        /// </summary>
        private double fontsize = 100;
        private System.Drawing.Color wireColor;
        /// <summary>
        /// Keyed by component name; two components with the same name make Dictionary.Add throw,
        /// which ends the solve.
        /// </summary>
        Dictionary<string, Plane> labelPlanes;
        List<Brep> brps;
        List<Surface> srfs;
        private int wirewidth = 1;

        public Comp_ViewAssemb() : base("Preview Assembly", "Preview Assembly", "预览流域（边界条件，流域尺寸）", "06.Utility") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assembly", "_assem", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("fontsize_", "fontsize_", "", GH_ParamAccess.item, 50d);
            pManager.AddIntegerParameter("wire_width_", "width_", "", GH_ParamAccess.item, 1);
            pManager.AddColourParameter("wire_color_", "color_", "", GH_ParamAccess.item, System.Drawing.Color.Black);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("position", "position", "", GH_ParamAccess.list);
            pManager.AddGeometryParameter("geometry", "geometry", "", GH_ParamAccess.list);
            pManager.HideParameter(0);
            pManager.HideParameter(1);
        }

        protected override void BeforeSolveInstance()
        {
            labelPlanes = new Dictionary<string, Plane>();
            brps = new List<Brep>();
            srfs = new List<Surface>();
            base.BeforeSolveInstance();
        }

        // This is the method that actually does the work.
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The new instance only serves as the ref target; GetData replaces it.
            CFDModelAssembly _assem = new CFDModelAssembly();
            if (!DA.GetData(0, ref _assem)) { return; }
            DA.GetData(1, ref fontsize);
            DA.GetData(2, ref wirewidth);
            DA.GetData(3, ref wireColor);


            List<BoundaryComponent> components = _assem.Comps;

            foreach (var item in components)
            {
                var geometry = item.Geo;//geometry 基础几何类，可以为Brep Mesh Curve Surface等
                if (geometry is Brep brp)
                {
                    // For a Brep only the first underlying surface is used, so on a box the label
                    // sits on that one untrimmed face surface.
                    var surface = brp.Surfaces.First();
                    var area = AreaMassProperties.Compute(surface);
                    // The plane normal is taken at the middle of the surface domain, while the
                    // origin is the area centroid.
                    surface.GetSurfaceParameterFromNurbsFormParameter(surface.Domain(0).Mid, surface.Domain(1).Mid, out double u, out double v);
                    // A failed area computation skips only this component's label and outline.
                    if (area == null) { continue; }
                    var AreaCentroid = area.Centroid;
                    var vector = brp.Surfaces[0].NormalAt(u, v);
                    // The plane origin is the centroid and its Z axis is the normal, so the Text3d
                    // lies in the face.
                    labelPlanes.Add(item.Name, new Plane(AreaCentroid, vector));
                    brps.Add(brp);
                }
                else if (geometry is NurbsSurface nurbs)
                {

                    var area = AreaMassProperties.Compute(nurbs);
                    nurbs.GetSurfaceParameterFromNurbsFormParameter(nurbs.Domain(0).Mid, nurbs.Domain(1).Mid, out double u, out double v);
                    if (area == null) { continue; }
                    var AreaCentroid = area.Centroid;
                    var vector = nurbs.NormalAt(u, v);
                    labelPlanes.Add(item.Name, new Plane(AreaCentroid, vector));
                    srfs.Add(nurbs);
                }

            }

            // PointAt(0.5, 0.5) offsets half a unit along each plane axis, so a plane at (10, 0,
            // 0) with world axes gives (10.5, 0.5, 0) rather than the centroid itself.
            DA.SetDataList(0, labelPlanes.Select(x => x.Value.PointAt(0.5, 0.5)).ToList());
            // Every component's geometry is output, including components that received no label or
            // outline.
            DA.SetDataList(1, components.Select(x => x.Geo).ToList());

        }

        public override bool IsPreviewCapable => true;
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            foreach (var ms in labelPlanes)
            {
                Text3d label = new Text3d(ms.Key, ms.Value, fontsize);
                // Labels are always drawn black; wireColor applies only to edges.
                args.Display.Draw3dText(label, System.Drawing.Color.Black);
            }
            if (brps.IsValid())
            {
                foreach (var item in brps)
                {
                    foreach (var edge in item.Edges)
                    {
                        args.Display.DrawCurve(edge.EdgeCurve, wireColor, wirewidth);
                    }
                }
            }

            if (srfs.IsValid())
            {
                foreach (var item in srfs)
                {
                    // Each surface is converted to a Brep on every redraw to reach its edges.
                    foreach (var edge in item.ToBrep().Edges)
                    {
                        args.Display.DrawCurve(edge.EdgeCurve, wireColor, wirewidth);
                    }
                }
            }
            base.DrawViewportWires(args);

        }

        protected override System.Drawing.Bitmap Icon => Telretix.GH.CFD.Resource.preview_tunnel;//Icon on the tab of your plugin

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("AAD80412-5BB0-4CB3-B750-CA3A81654C53");

        public override GH_Exposure Exposure => GH_Exposure.primary;
        /// <summary>
        /// Extends the base box with the brep and surface bounds so that the drawn outlines are not
        /// clipped; label text is not added to the box.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                var clippingBox = base.ClippingBox;
                // Only parameters that are visible and able to preview contribute their boxes.
                foreach (var param in Params)
                {
                    if (param is IGH_PreviewObject previewObject && !previewObject.Hidden && previewObject.IsPreviewCapable)
                    {
                        clippingBox.Union(previewObject.ClippingBox);
                    }
                }
                if (brps.IsValid())
                {
                    foreach (var item in brps)
                    {
                        clippingBox.Union(item.GetBoundingBox(true));
                    }
                }
                if (srfs.IsValid())
                {
                    foreach (var item in srfs)
                    {
                        clippingBox.Union(item.GetBoundingBox(true));
                    }
                }
                return clippingBox;
            }
        }
    }
}
