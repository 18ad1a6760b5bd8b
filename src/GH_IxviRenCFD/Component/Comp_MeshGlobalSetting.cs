/*
 * Turns a maximum element size and a minimum size limit into a Meshing_GlobalSetting. It also
 * outputs two preview cubes centred on the world origin, with edge lengths equal to the two sizes.
 * Both inputs are required; if either is missing, nothing is output.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Drawing;
using Telretix.CFD.Entities.Meshing;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_MeshGlobalSetting : IxvirenCFD_CompBase
    {
        public Comp_MeshGlobalSetting() : base("Global Setting", "Global Setting", "设置网格的全局最大尺寸与最小尺寸，组件会在原点（0,0,0）处生成一个用于预览尺寸的立方体。", "02.Mesh")
        {
        }

        protected override Bitmap Icon => Resource.meshGlobal;

        public override Guid ComponentGuid => Guid.Parse("{430CAF50-738D-48E0-88A1-88C36676EBBA}");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("_max Element", "_max", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("_min Size Limit", "_min", "", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("global_set", "global_set", "", GH_ParamAccess.item);
            pManager.AddBoxParameter("max", "max", "", GH_ParamAccess.item);
            pManager.AddBoxParameter("min", "min", "", GH_ParamAccess.item);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double maxele = 0;
            if (!DA.GetData(0, ref maxele))
                return;
            double minele = 0;
            if (!DA.GetData(1, ref minele))
                return;
            // Both values go into the setting unchanged; no conversion or ordering between them
            // happens here.
            DA.SetData(0, new Meshing_GlobalSetting(maxele, minele));
            // Each axis runs from -size/2 to size/2, so the cube's edge equals the size. A max of
            // 2000 gives a box from -1000 to 1000 on X, Y and Z.
            DA.SetData(1, new Box(Plane.WorldXY, new Interval(-maxele / 2, maxele / 2), new Interval(-maxele / 2, maxele / 2), new Interval(-maxele / 2, maxele / 2)));
            DA.SetData(2, new Box(Plane.WorldXY, new Interval(-minele / 2, minele / 2), new Interval(-minele / 2, minele / 2), new Interval(-minele / 2, minele / 2)));
        }
    }
}
