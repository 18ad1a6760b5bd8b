/*
 * Builds a rectangular wind tunnel around input geometry, turns it to face a given wind direction
 * and packages it as a CFD model assembly. SolveInstance makes each non-null geometry a wall
 * boundary. It sizes a world-aligned box from their bounding box, grown by integer multiples of
 * its extents, then rotates that box about the centre of its floor by the angle from the X axis to
 * the wind. The rotated faces become a velocity inlet, a pressure outlet, symmetry sides and top,
 * and a wall floor. The inlet takes a velocity profile when a ground roughness is supplied and a
 * uniform velocity when it is not. The box lives in myBox, which BeforeSolveInstance resets and
 * the preview members read.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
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
using static Telretix.CFD.Entities.Set.Flu_VelocityProfile;

namespace GH_IxviRenCFD.Component
{
    public class Comp_CreateAssemblyFromWindTunnel : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Initializes a new instance of the Comp_CreateAssemblyFromWindTunnel class.
        /// </summary>
        public Comp_CreateAssemblyFromWindTunnel()
          : base("Quick Generate WindTunnel Assembly", "Quick Generate WindTunnel Assembly", "快速构造一个数值风洞"
                , "01.Geometry")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("_geometrys", "_geos", "几何体 core geometry,输入的geometry几何体底部如果与风洞边界重合，需要把他扣除后再接入", GH_ParamAccess.list);
            // The default X axis gives a rotation angle of zero, leaving the tunnel aligned with
            // world X.
            pManager.AddVectorParameter("_wind_direction_", "_wind_direction_", "风向", GH_ParamAccess.item, Rhino.Geometry.Vector3d.XAxis);
            pManager.AddNumberParameter("_wind_speed_", "_wind_speed_", "v0，风速，单位m/s", GH_ParamAccess.item, 10);
            // Whether this input carries data, and not its value, decides which inlet type
            // SolveInstance adds.
            pManager.AddIntegerParameter("gourdrough", "_gourdrough_"
                , "地面粗糙度\n" + typeof(mGroundCoarse).EnumToString()
                + "\n地面粗糙度。为空时，入口采用均一的风速。", GH_ParamAccess.item);

            pManager.AddIntegerParameter("_windward", "windward", "数值风洞前端偏移量", GH_ParamAccess.item, 3);
            pManager.AddIntegerParameter("_top", "_top", "数值风洞顶部偏移量", GH_ParamAccess.item, 5);
            pManager.AddIntegerParameter("_sides", "_sides", "数值风洞两侧偏移量", GH_ParamAccess.item, 5);
            pManager.AddIntegerParameter("_leeward", "_leeward", "数值风洞后端偏移量", GH_ParamAccess.item, 15);
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._directory_), nameof(mTelretixPathKeyWord._dir_), "工程保存路径", GH_ParamAccess.item, "C:\\tigerkincfd");
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._icempath_), nameof(mTelretixPathKeyWord._icem_), $"icem.bat的路径，可通过【Quick Path】来快速定义", GH_ParamAccess.item, "H:\\ANSYS Inc\\v222\\icemcfd\\win64_amd\\bin\\icemcfd.bat");
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._fluentpath_), nameof(mTelretixPathKeyWord._fluent_), $"fluent.exe的路径，可通过【Quick Path】来快速定义", GH_ParamAccess.item, "H:\\ANSYS Inc\\v222\\fluent\\ntbin\\win64\\fluent.exe");

            pManager.GetParameter(0).DataMapping = GH_DataMapping.Flatten;
            // Marked optional so the component still solves when this input is empty; the uniform
            // inlet is then used.
            pManager.GetParameter(3).Optional = true;

            Param_Integer ip3 = pManager.GetParameter(3) as Param_Integer;
            // Registers each mGroundCoarse name with its integer value, so a roughness can be
            // picked by name and SolveInstance can cast the integer straight back to the enum.
            foreach (string item in Enum.GetNames(typeof(mGroundCoarse)))
            {
                ip3.AddNamedValue(item, (int)Enum.Parse(typeof(mGroundCoarse), item));
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("assembly", "assem", "CFD Model Assembly", GH_ParamAccess.item);
            pManager.AddPointParameter("point", "pt", "风洞内部的点，该点默认生成在数值风洞的质心位置", GH_ParamAccess.item);
            pManager.AddGenericParameter("path", "path", "路径数据", GH_ParamAccess.item);
            pManager.AddBoxParameter("box", "box", "数值风洞几何", GH_ParamAccess.item);
            pManager.AddIntervalParameter("dmx", "dmx", "Domain Of X", GH_ParamAccess.item);
            pManager.AddIntervalParameter("dmy", "dmy", "Domain Of Y", GH_ParamAccess.item);
            pManager.AddIntervalParameter("dmz", "dmz", "Domain Of Z", GH_ParamAccess.item);
            pManager.AddBoxParameter("corebox", "corebox", "核心体几何", GH_ParamAccess.item);
            pManager.HideParameter(1);
            pManager.HideParameter(3);
            pManager.HideParameter(7);
        }
        /// <summary>
        /// Holds the tunnel box for the preview members; Box.Unset fails IsValid until a solve sets
        /// it.
        /// </summary>
        Rhino.Geometry.Box myBox = Rhino.Geometry.Box.Unset;
        protected override void BeforeSolveInstance()
        {
            // Resetting before each solution keeps an early return from leaving a stale tunnel in
            // the preview.
            myBox = Rhino.Geometry.Box.Unset;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Rhino.Geometry.GeometryBase> list = new List<Rhino.Geometry.GeometryBase>();
            if (!DA.GetDataList(0, list)) { return; }
            // A null first item also ends the solve, even when later items are valid.
            if (!list.IsValid() || list.FirstOrDefault() == null) { return; }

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


            #region 设置风洞边界
            // These starting values only matter if a read fails; inputs 1 and 2 have defaults that
            // normally replace them.
            Rhino.Geometry.Vector3d flowDirection = Rhino.Geometry.Vector3d.Unset;
            double v0 = 0;
            DA.GetData(1, ref flowDirection);
            DA.GetData(2, ref v0);
            int groundRoughness = 0;
            // GetData returns false when the optional roughness input has no data. In that case
            // groundRoughness stays 0 and the flag selects the uniform inlet.
            bool hasRoughness = DA.GetData(3, ref groundRoughness);

            // Offsets are multiples of the geometry's extent. With X 0 to 10 and the defaults 3
            // and 15, the tunnel runs from -30 to 160 before rotation.
            int offset_windward = 0, offset_z_top = 0, offset_sides = 0, offset_leeward = 0;
            DA.GetData(4, ref offset_windward);
            DA.GetData(5, ref offset_z_top);
            DA.GetData(6, ref offset_sides);
            DA.GetData(7, ref offset_leeward);


            Rhino.Geometry.Point3d boxCenter = VesselBox.Center;//获取包络体中心位置
            // Same X and Y as the centre but at the lowest Z; it is both the floor height and the
            // pivot of the rotation below.
            Rhino.Geometry.Point3d boxcenter_2 = new Rhino.Geometry.Point3d(boxCenter.X, boxCenter.Y, VesselBox.Min.Z);

            double X = VesselBox.Max.X - VesselBox.Min.X;
            double Y = VesselBox.Max.Y - VesselBox.Min.Y;
            double Z = VesselBox.Max.Z - VesselBox.Min.Z;
            Rhino.Geometry.Interval posX = new Rhino.Geometry.Interval(boxCenter.X - X / 2 - offset_windward * X, boxCenter.X + X / 2 + offset_leeward * X);
            Rhino.Geometry.Interval posY = new Rhino.Geometry.Interval(boxCenter.Y - Y / 2 - offset_sides * Y, boxCenter.Y + Y / 2 + offset_sides * Y);
            // Z grows only upwards from the geometry's base. For example, 0 to 6 with top 5 gives
            // 0 to 36.
            Rhino.Geometry.Interval posZ = new Rhino.Geometry.Interval(boxcenter_2.Z, boxcenter_2.Z + Z + offset_z_top * Z);

            myBox = new Rhino.Geometry.Box(Rhino.Geometry.Plane.WorldXY, posX, posY, posZ);
            #region 设置出口
            //根据风向，进行几何变换。
            Rhino.Geometry.Transform tf = Rhino.Geometry.Transform.Rotation(Rhino.Geometry.Vector3d.VectorAngle(Rhino.Geometry.Vector3d.XAxis, flowDirection, Rhino.Geometry.Plane.WorldXY), boxcenter_2);
            myBox.Transform(tf);

            // Faces are taken after rotation, so the inlet and outlet follow the wind direction.
            // Their names rely on the face order from Box.ToBrep.
            Rhino.Geometry.Collections.BrepSurfaceList srfs = myBox.ToBrep().Surfaces;
            Rhino.Geometry.Surface inlet = srfs?.ToList()[3];
            Rhino.Geometry.Surface outlet = srfs?.ToList()[1];
            Rhino.Geometry.Surface side1 = srfs?.ToList()[0];
            Rhino.Geometry.Surface side2 = srfs?.ToList()[2];
            Rhino.Geometry.Surface bot = srfs?.ToList()[4];
            Rhino.Geometry.Surface top = srfs?.ToList()[5];
            // Both inlet candidates are built but only one is added. Both carry v0; the profile
            // inlet also carries the roughness cast to mGroundCoarse, and the uniform inlet passes
            // 5 and 10 to its constructor.
            BoundaryComponent sumbox_inlet = new BoundaryComponent("inlet", inlet, mBoundaryType.VelocityProfile, new Flu_VelocityProfile(v0, (mGroundCoarse)groundRoughness));
            BoundaryComponent sumbox_inlet_uniform = new BoundaryComponent("inlet", inlet, mBoundaryType.VelocityInlet, v0, 5, 10);
            bcs.Add(hasRoughness ? sumbox_inlet : sumbox_inlet_uniform);
            bcs.Add(new BoundaryComponent("outlet", outlet, mBoundaryType.PressureOutlet));
            // The sides and top are symmetry planes. The floor is the only wall among the box
            // faces, alongside the geometry walls added earlier.
            bcs.Add(new BoundaryComponent("side1", side1, mBoundaryType.Symmetry));
            bcs.Add(new BoundaryComponent("side2", side2, mBoundaryType.Symmetry));
            bcs.Add(new BoundaryComponent("srfbot", bot, mBoundaryType.Wall));
            bcs.Add(new BoundaryComponent("srftop", top, mBoundaryType.Symmetry));

            #endregion
            #endregion


            #region 输入参数
            string directory_ = string.Empty;
            string icem_path = string.Empty;
            string fluent_path = string.Empty;
            if (!DA.GetData(8, ref directory_)) { return; }
            // The directory is created during solving, before the ICEM and Fluent paths are read.
            if (!Directory.Exists(directory_)) Directory.CreateDirectory(directory_);
            if (!DA.GetData(9, ref icem_path)) { return; }
            if (!DA.GetData(10, ref fluent_path)) { return; }
            #endregion

            #region 生成实例
            //路径控制器
            telretixCFDPathControler path = new telretixCFDPathControler(directory_, icem_path, fluent_path);
            //风洞实例
            CFDModelAssembly windtunnel = new CFDModelAssembly(bcs, myBox.Center.ToTelretix(), path);

            #endregion

            #region 输出结果
            //包络体旋转  
            VesselBox.Transform(tf);
            DA.SetData(0, windtunnel);
            DA.SetData(1, windtunnel.Point.ToRhino());
            DA.SetData(2, windtunnel.PathData);
            DA.SetData(3, myBox);
            // These intervals are taken before rotation, so they match the box output only when
            // the wind runs along X.
            DA.SetData(4, posX);
            DA.SetData(5, posY);
            DA.SetData(6, posZ);
            DA.SetData(7, VesselBox);
            #endregion
        }

        protected override Bitmap Icon => Telretix.GH.CFD.Resource.quickwindtunnel;

        public override Guid ComponentGuid => new Guid("631712F4-C825-43C4-9CD7-221508483A88");
        public override GH_Exposure Exposure => GH_Exposure.secondary;

        /// <summary>
        /// Draws the rotated tunnel outline in dark blue once a solve has set myBox.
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
        /// Adds the tunnel box to the boxes of visible, preview-capable parameters, so the viewport
        /// does not clip the outline drawn by DrawViewportWires.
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
