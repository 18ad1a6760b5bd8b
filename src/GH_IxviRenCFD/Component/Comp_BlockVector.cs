/*
 * Picks out the vector-field samples that fall inside an enlarged box around the chosen geometry
 * and draws them in the Rhino viewport as arrows coloured by length. Compute unions the geometry
 * boxes, scales the box about its centre by the zone factor, keeps each point and vector pair
 * whose point lies inside, and then gives each kept vector a gradient colour. BeforeSolveInstance
 * empties the three display lists at the start of each solution. DrawViewportWires and ClippingBox
 * only read those lists.
 */
using Grasshopper.GUI;
using Grasshopper.GUI.Gradient;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino;
using Rhino.Geometry;
using System.Windows.Forms;
using Telretix.CFD.Entities;
using Telretix.CFD.Extensions;
using Telretix.GH.CFD.Template;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Extensions;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;

namespace GH_IxviRenCFD.Component
{
    [TData("AD1BFC5B-67C5-431F-A2EE-152641467A2C", "zonevec", (int)GH_Exposure.tertiary)]
    public class Comp_BlockVector : IxviRenCompBase
    {
        #region inputs
        [telretixParam2(eIOType.Input, 1, "geometry", "目标几何，一般可选择所关注的结构物", false, DataMapping = GH_DataMapping.Flatten)]
        List<GeometryBase> geos;

        [telretixParam2(eIOType.Input, 2, "points", "流域点阵", false)]
        List<Point3d> points;

        [telretixParam2(eIOType.Input, 3, "vectors", "流域点阵对应的向量", false)]
        List<Vector3d> values;

        [telretixParam2(eIOType.Input, 4, "colorType", "渐变颜色类型，可通过右键选择", false, DefaultValue = ColorExtentions.GrdType.Heat)]
        ColorExtentions.GrdType gtype;

        [telretixParam2(eIOType.Input, 5, "zonescalefactor", "显示范围的放大系数", false, DefaultValue = 2)]
        int sfactor;

        [telretixParam2(eIOType.Input, 6, "screen_size","向量显示放大系数", false,DefaultValue = 1)]
        double screensize;
        [telretixParam2(eIOType.Input, 7, "relative_size","箭头长度放大系数", false, DefaultValue = 1)]
        double relativesize;

        #endregion

        #region members

        /// <summary>
        /// Display state for the viewport: the i-th entries of the point, vector and colour lists
        /// describe one arrow, and only Compute fills them.
        /// </summary>
        List<Vector3d> _dispvec;
        List<Point3d> _disppoint;
        List<Color> _dispcolors;


        #endregion

        #region constructor
        public Comp_BlockVector() : base("Block Vector Display", "Block Vector Display", "在体块内显示流域内的速度向量", "06.Utility", "IxviRenCFD") { }
        #endregion

        #region Overrides

        /// <summary>
        /// Runs before each solution; the inputs and display lists are made fresh here so samples
        /// and arrows from the previous solution do not pile up.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            geos = new List<GeometryBase>();
            points = new List<Point3d>();
            values = new List<Vector3d>();
            _disppoint = new List<Point3d>();
            _dispvec = new List<Vector3d>();

            _dispcolors = new List<Color>();

            base.BeforeSolveInstance();
        }

        protected override void Compute(IGH_DataAccess DA)
        {
            BoundingBox box = BoundingBox.Empty;

            // Null entries are skipped; with no valid geometry the box stays empty and nothing is
            // drawn.
            if (geos.IsValid())
            {
                foreach (var item in geos)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    box.Union(item.GetBoundingBox(false));
                }
            }
            // An invalid box means no usable geometry, so the method stops while the display lists
            // are still empty.
            if (!box.IsValid) return;

            BoundingBox bb = box.ToBrep().GetBoundingBox(false);

            // For a box the volume centroid is its centre, so the scaling below grows the box
            // evenly about the geometry.
            Point3d originPt = VolumeMassProperties.Compute(bb.ToBrep()).Centroid;
            // Uniform scale about the centre: with zonescalefactor 2, a 10 x 4 x 6 box becomes 20
            // x 8 x 12 around the same centre, and 1 keeps the box as it is.
            var m = Transform.Scale(originPt, sfactor);

            Brep bp = bb.ToBrep();
            bp.Transform(m);

            for (int i = 0; i < points.Count; i++)
            {
                // Tolerance 0.1 with strictlyIn false counts points lying on a face, or within the
                // tolerance of it, as inside.
                if (bp.IsPointInside(points[i], 0.1, false))
                {
                    _disppoint.Add(points[i]);
                    // The vector is taken at the same index as the point, so points and vectors
                    // must be given as matching lists.
                    _dispvec.Add(values[i]);
                }
            }

            //add gradient
            var grd = ColorExtentions.GetGradient(gtype);

            var dblist = _dispvec.Select(x => x.Length).ToList();
            // With no sample inside the zone the method returns before building an interval, since
            // Min and Max throw on an empty list.
            if (dblist.Count == 0)
            {
                return;
            }
            // Colours are normalised over the lengths inside the zone only, so the shortest vector
            // there maps to 0 and the longest to 1; all kept vectors are coloured afresh.
            var iforall = new Interval(dblist.Min(), dblist.Max());
            _dispcolors.Clear();
            foreach (var item in _dispvec)
            {
                // Example: lengths 2, 4 and 6 give the interval 2 to 6, so the vector of length 4
                // maps to 0.5, the middle of the gradient.
                var dbi = iforall.NormalizedParameterAt(item.Length);
                var color = grd.ColourAt(dbi);
                _dispcolors.Add(color);
            }
        }

        public override bool IsPreviewCapable
        {
            get { return true; }
        }

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (_dispvec.IsValid() && _disppoint.IsValid() && _dispcolors.IsValid())
            {
                for (int i = 0; i < _disppoint.Count; i++)
                {
                    // Line(point, vector) runs from the sample point to the point plus the vector,
                    // so each arrow has the vector's own direction and length; screen_size and
                    // relative_size go to DrawArrow as its size arguments.
                    args.Display.DrawArrow(new Line(_disppoint[i], _dispvec[i]), _dispcolors[i], screensize, relativesize);
                }
            }

            base.DrawViewportWires(args);
        }

        /// <summary>
        /// 重写预览范围，自动对焦预览结果
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                var bx = base.ClippingBox;

                //遍历组件中所有的预览参数
                foreach (var param in Params)
                {
                    //如果参数是可预览的 且是激活的
                    if (param is IGH_PreviewObject preview && !preview.Hidden && preview.IsPreviewCapable)
                    {
                        //则使模型包含该参数的预览范围
                        bx.Union(preview.ClippingBox);
                    }
                }

                if (_disppoint != null)
                {
                    // Adding the kept sample points lets zoom-to-extents frame the arrows'
                    // starting points; the arrow tips are not added.
                    foreach (var item in _disppoint)
                    {
                        bx.Union(item);
                    }
                }

                return bx;
            }
        }
        #endregion
    }
} 
