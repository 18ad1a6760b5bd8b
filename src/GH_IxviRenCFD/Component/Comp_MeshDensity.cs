/*
 * Builds a Meshing_Density object from a box and three sizing numbers, marking a region of the
 * flow domain for local refinement. All five inputs are read in order, and the method returns
 * without output as soon as one is missing. Name, ratio and width have defaults, so only the box
 * and the size must be connected. The box is handed on as its eight bounding-box corners converted
 * to TPoint3d.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using System.Linq;
using Telretix.CFD.Entities.Meshing;
using Telretix.Geometry;
using Telretix.GH.CFD;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    [TCFDData("30553448-22E3-4172-ADD3-8F007772D050", Exposure = (int)GH_Exposure.tertiary)]
    public class Comp_MeshDensity : IxvirenCFD_CompBase
    {
        public Comp_MeshDensity() : base("Mesh Density", "Mesh Density", "设置体块的网格尺寸，对流域进行局部加密","02.Mesh")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBoxParameter("_box", "_box", "", GH_ParamAccess.item);
            pManager.AddTextParameter("_name_", "_name_", "指定密度箱的名称。输入合适的名称或者接受默认值。", GH_ParamAccess.item, "density1");
            pManager.AddNumberParameter("_size", "_size", "指定局部最大尺寸。该尺寸受Global Scale Factor的影响。", GH_ParamAccess.item);
            pManager.AddNumberParameter("_ratio_", "_ratio", "指定远离密度区域的四面体增长率。", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("_width_", "_width_", "指定远离密度箱边界拥有一个恒定的膨胀率的层数。第N+1层的四面体尺寸等于size的值与Ratio的乘积。对于线和点的密度，密度区域的影响半径为size与width的乘积。", GH_ParamAccess.item, 0.0);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Mesh Density", "MeshDensity", "", GH_ParamAccess.item);
        }

        protected override System.Drawing.Bitmap Icon => Resource.mesh_density;

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var mBox = Rhino.Geometry.Box.Empty;
            if (!DA.GetData(0, ref mBox))
                return;

            string mName = "";
            if (!DA.GetData(1, ref mName))
                return;

            double size = 0;
            if (!DA.GetData(2, ref size))
                return;

            double ratio = 0;
            if (!DA.GetData(3, ref ratio))
                return;

            double width = 0;
            if (!DA.GetData(4, ref width))
                return;

            // Box.BoundingBox is axis-aligned in world coordinates, so a rotated box is widened. A
            // 10 by 10 box turned 45 degrees about Z yields corners spanning about 14.14 in X and
            // Y.
            var cornerPts = mBox.BoundingBox.GetCorners().ToList().Select(x => new TPoint3d(x.X, x.Y, x.Z)).ToList();

            Meshing_Density den = new Meshing_Density(mName, size, ratio, width, cornerPts);
            DA.SetData(0, den);
        }
    }
}
