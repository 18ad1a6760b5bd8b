/*
 * Builds a closed rectangular fluid domain around input geometry and packages it as a CFD model
 * assembly for two-phase runs. SolveInstance turns each non-null geometry into a wall boundary and
 * unions their bounding boxes. It then grows that box by integer multiples of its own extents into
 * a world-aligned domain box. The six faces of the domain become named boundaries: five walls and
 * a pressure-outlet top. The whole list goes to CFDModelAssembly with the domain centre as its
 * interior point. The domain box is kept in myBox, which BeforeSolveInstance resets and which the
 * viewport preview and ClippingBox read.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Telretix.CFD.Data;
using Telretix.CFD.Extensions;
using Telretix.CFD.Entities.Set;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.Extensions;
using Telretix.GH.CFD.Template;
using Telretix.CFD.Entities.AnsysEnum;

namespace GH_IxviRenCFD.Component
{
    public class Comp_CreateAssemblyFromWaterTank : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Initializes a new instance of the Comp_CreateAssemblyFromWaterTank class.
        /// </summary>
        public Comp_CreateAssemblyFromWaterTank()
          : base("Quick Generate WaterTank Assembly", "Quick Generate WaterTank Assembly", "快速构造一个数值水槽，可用于两相流模拟（洪水、海啸）"
                , "01.Geometry")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("_geometrys", "_geos", "core geometry 几何体,输入的geometry几何体底部如果与流域边界重合，需要把他扣除后再接入", GH_ParamAccess.list);
            // Each offset multiplies the geometry's extent on its axis and is not a distance. With
            // the defaults the domain reaches 3 extents upstream, 15 downstream, 5 on each side
            // and 5 above the geometry.
            pManager.AddIntegerParameter("_windward", "_windward", "数值风洞前端偏移量", GH_ParamAccess.item, 3);
            pManager.AddIntegerParameter("_top", "_top", "数值风洞顶部偏移量", GH_ParamAccess.item, 5);
            pManager.AddIntegerParameter("_sides", "_sides", "数值风洞两侧偏移量", GH_ParamAccess.item, 5);
            pManager.AddIntegerParameter("_leeward", "_leeward", "数值风洞后端偏移量", GH_ParamAccess.item, 15);
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._directory_), nameof(mTelretixPathKeyWord._dir_), "工程保存路径", GH_ParamAccess.item, "C:\\tigerkincfd");
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._icempath_), nameof(mTelretixPathKeyWord._icem_), $"icem.bat的路径，可通过【Quick Path】来快速定义", GH_ParamAccess.item, "H:\\ANSYS Inc\\v222\\icemcfd\\win64_amd\\bin\\icemcfd.bat");
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._fluentpath_), nameof(mTelretixPathKeyWord._fluent_), $"fluent.exe的路径，可通过【Quick Path】来快速定义", GH_ParamAccess.item, "H:\\ANSYS Inc\\v222\\fluent\\ntbin\\win64\\fluent.exe");

            // Flattening lets geometry from any tree structure feed one solve, so all objects
            // share a single domain.
            pManager.GetParameter(0).DataMapping = GH_DataMapping.Flatten;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("assembly", "assem", "流域组装", GH_ParamAccess.item);
            pManager.AddPointParameter("point", "pt", "流域内部的点，该点默认生成在数值风洞的质心位置。", GH_ParamAccess.item);
            pManager.AddGenericParameter("path", "path", "路径数据", GH_ParamAccess.item);
            pManager.AddBoxParameter("box", "box", "数值风洞几何", GH_ParamAccess.item);
            pManager.AddIntervalParameter("dmx", "dmx", "domainX", GH_ParamAccess.item);
            pManager.AddIntervalParameter("dmy", "dmy", "domainY", GH_ParamAccess.item);
            pManager.AddIntervalParameter("dmz", "dmz", "domainZ", GH_ParamAccess.item);
            pManager.AddBoxParameter("corebox", "corebox", "核心体几何", GH_ParamAccess.item);
            // Hides the point, box and corebox previews; the domain outline is still drawn by
            // DrawViewportWires.
            pManager.HideParameter(1);
            pManager.HideParameter(3);
            pManager.HideParameter(7);
        }
        /// <summary>
        /// Holds the domain box between SolveInstance and the preview members. Box.Unset fails
        /// IsValid, which is how DrawViewportWires and ClippingBox tell that no box was made.
        /// </summary>
        Rhino.Geometry.Box myBox = Rhino.Geometry.Box.Unset;
        protected override void BeforeSolveInstance()
        {
            // Resetting before each solution means a solve that returns early leaves no stale box
            // in the viewport or the clipping box.
            myBox = Rhino.Geometry.Box.Unset;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Rhino.Geometry.GeometryBase> list = new List<Rhino.Geometry.GeometryBase>();
            if (!DA.GetDataList(0, list)) { return; }
            if (!list.IsValid()) { return; }

            #region 流域边界
            /* 赋予一个默认包络体，可以根据结构体几何计算出合适的包络体。
             */
            Rhino.Geometry.BoundingBox VesselBox = Rhino.Geometry.BoundingBox.Empty;
            #endregion
            List<BoundaryComponent> bcs = new List<BoundaryComponent>();
            //输入默认几何体边界组件
            int count = 0;
            foreach (var item in list)
            {  /* 所有的geometry采用默认边界条件，即壁面条件，可以在后续的边界组件进行编辑
                * 默认几何为wall类型。
                *   */
                if (item != null)
                {
                    BoundaryComponent ss = new BoundaryComponent($"stru{count}", item, mBoundaryType.Wall);
                    bcs.Add(ss);
                    count++;

                    Rhino.Geometry.BoundingBox bounds = item.GetBoundingBox(true);
                    VesselBox.Union(bounds);
                }
            }

            // The results of these reads are ignored. The inputs have defaults, and a failed read
            // leaves the value at 0, which adds no offset on that side.
            int offset_windward = 0, offset_z_top = 0, offset_sides = 0, offset_leeward = 0;
            DA.GetData(1, ref offset_windward);
            DA.GetData(2, ref offset_z_top);
            DA.GetData(3, ref offset_sides);
            DA.GetData(4, ref offset_leeward);
            #region 设置风洞边界
            Rhino.Geometry.Point3d boxCenter = VesselBox.Center;//获取包络体中心位置
            // Keeps the centre's X and Y but drops to the lowest Z, so the domain floor sits at
            // the base of the geometry.
            Rhino.Geometry.Point3d boxcenter_2 = new Rhino.Geometry.Point3d(boxCenter.X, boxCenter.Y, VesselBox.Min.Z);

            double X = VesselBox.Max.X - VesselBox.Min.X;
            double Y = VesselBox.Max.Y - VesselBox.Min.Y;
            double Z = VesselBox.Max.Z - VesselBox.Min.Z;
            // Geometry spanning X 0 to 10 has centre 5 and extent 10. With windward 3 and leeward
            // 15 this gives 5-5-30 = -30 to 5+5+150 = 160. Y works the same way with the sides
            // offset on both ends: Y 0 to 4 with sides 5 gives -20 to 24.
            Rhino.Geometry.Interval posX = new Rhino.Geometry.Interval(boxCenter.X - X / 2 - offset_windward * X, boxCenter.X + X / 2 + offset_leeward * X);
            Rhino.Geometry.Interval posY = new Rhino.Geometry.Interval(boxCenter.Y - Y / 2 - offset_sides * Y, boxCenter.Y + Y / 2 + offset_sides * Y);
            // Z grows only upwards. Geometry from Z 0 to 6 with top 5 gives 0 to 0+6+30 = 36.
            Rhino.Geometry.Interval posZ = new Rhino.Geometry.Interval(boxcenter_2.Z, boxcenter_2.Z + Z + offset_z_top * Z);

            myBox = new Rhino.Geometry.Box(Rhino.Geometry.Plane.WorldXY, posX, posY, posZ);
            #region 设置出口
            // The face names below depend on the order in which Box.ToBrep returns its surfaces.
            // Each index is read from a fresh list.
            Rhino.Geometry.Collections.BrepSurfaceList srfs = myBox.ToBrep().Surfaces;
            Rhino.Geometry.Surface front = srfs?.ToList()[3];
            Rhino.Geometry.Surface back = srfs?.ToList()[1];
            Rhino.Geometry.Surface side1 = srfs?.ToList()[0];
            Rhino.Geometry.Surface side2 = srfs?.ToList()[2];
            Rhino.Geometry.Surface bot = srfs?.ToList()[4];
            Rhino.Geometry.Surface top = srfs?.ToList()[5];
            bcs.Add(new BoundaryComponent("front", front, mBoundaryType.Wall));
            bcs.Add(new BoundaryComponent("back", back, mBoundaryType.Wall));
            bcs.Add(new BoundaryComponent("side1", side1, mBoundaryType.Wall));
            bcs.Add(new BoundaryComponent("side2", side2, mBoundaryType.Wall));
            bcs.Add(new BoundaryComponent("srfbot", bot, mBoundaryType.Wall));//底面，水域。
            // The top is the one box face that is not a wall. It is a pressure outlet whose gauge
            // pressure 0, intensity 5 and viscosity ratio 10 are set through the initializer.
            BoundaryComponent sumbox_top = new BoundaryComponent("srftop", top, mBoundaryType.PressureOutlet)
            {
                PressureOutLet_GauPress = 0,
                PressureOutLet_Intens = 5,
                PressureOutLet_ViscoRatio = 10,
            };
            bcs.Add(sumbox_top);

            #endregion
            #endregion


            #region 输入参数
            string directory_ = string.Empty;
            string icem_path = string.Empty;
            string fluent_path = string.Empty;
            if (!DA.GetData(5, ref directory_)) { return; }
            if (!Directory.Exists(directory_)) Directory.CreateDirectory(directory_);
            if (!DA.GetData(6, ref icem_path)) { return; }
            if (!DA.GetData(7, ref fluent_path)) { return; }
            #endregion

            #region 生成实例
            //路径控制器
            telretixCFDPathControler path = new telretixCFDPathControler(directory_, icem_path, fluent_path);
            //流域实例
            CFDModelAssembly assembly = new CFDModelAssembly(bcs, myBox.Center.ToTelretix(), path);

            #endregion

            #region 输出结果
            DA.SetData(0, assembly);
            DA.SetData(1, assembly.Point.ToRhino());
            DA.SetData(2, assembly.PathData);
            DA.SetData(3, myBox);
            /* 抛出流域大小
             */
            DA.SetData(4, posX);
            DA.SetData(5, posY);
            DA.SetData(6, posZ);
            // Output 7 is the unioned geometry bounding box, sent to a Box output.
            DA.SetData(7, VesselBox);
            #endregion
        }

        protected override Bitmap Icon => Telretix.GH.CFD.Resource.quickTank;

        public override Guid ComponentGuid => new Guid("631712F4-C824-43C4-9CD7-221508483A88");
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        /// <summary>
        /// Draws the domain outline in dark blue, and only after a solve has set myBox.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (myBox.IsValid)
            {
                args.Display.DrawBox(myBox, Color.DarkBlue);
            }
        }
        public override bool IsPreviewCapable => true;
        /// <summary>
        /// Unions the boxes of visible, preview-capable parameters with the domain box. This keeps
        /// the viewport from clipping the outline, which this component draws itself rather than
        /// through a parameter.
        /// </summary>
        public override Rhino.Geometry.BoundingBox ClippingBox
        {
            get
            {
                Rhino.Geometry.BoundingBox result = base.ClippingBox;

                foreach (IGH_Param param in Params)
                {
                    IGH_PreviewObject param_object = param as IGH_PreviewObject;

                    if (param_object != null)
                    {
                        if (param_object.Hidden) { continue; }
                        if (!param_object.IsPreviewCapable) { continue; }

                        result.Union(param_object.ClippingBox);
                    }
                }

                if (myBox.IsValid) { result.Union(myBox.BoundingBox); }

                return result;
            }
        }
    }
}
