/*
 * Provides two Grasshopper components for setting up a CFD domain. Comp_BoundaryComponent wraps
 * one input geometry into a BoundaryComponent, and its type comes from crtMode. The context menu
 * sets crtMode and rebuilds the inputs through RegistParam, so the indices that SolveInstance
 * reads match the chosen mode. Each solve appends its geometry and a mode colour to two parallel
 * lists, which are cleared once per solution and used for the preview and the clipping box. The
 * mode and its label are saved and loaded through Write and Read. Comp_EmptyTunnelGeometry builds
 * a box from a plane and three intervals, then outputs it, its six faces and its centroid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Telretix.CFD.Entities;
using Telretix.CFD.Entities.AnsysEnum;
using Telretix.GH.CFD.Template;
using Telretix.CFD.Entities.Set;
using System.Drawing;
using Grasshopper.GUI;
using Telretix.Geometry;
using Telretix.GH.CFD.Data;
using System.Runtime.Remoting.Messaging;
using Grasshopper.Kernel.Parameters;
using System.Windows.Forms;

namespace GH_IxviRenCFD.Component
{
    public class Comp_BoundaryComponent : IxvirenCFD_CompBase, IGH_VariableParameterComponent
    {
        #region Globals

        /// <summary>
        /// Selects the SolveInstance case and so which extra inputs are read. The default Wall
        /// matches the three inputs the constructor registers, and Read may overwrite it with the
        /// stored int.
        /// </summary>
        public mBoundaryType crtMode = mBoundaryType.Wall;
        /// <summary>
        /// Kept parallel to drawbreps: every handled mode adds one colour right after its geometry,
        /// so a geometry's index also finds its colour.
        /// </summary>
        private List<System.Drawing.Color> drawcolors = new List<System.Drawing.Color>() { };
        /// <summary>
        /// Collects the geometry of every iteration in the current solution, for the viewport
        /// preview and ClippingBox.
        /// </summary>
        private List<GeometryBase> drawbreps = new List<GeometryBase>() { };
        #endregion
        #region ComponentVariable
        public Comp_BoundaryComponent()
          : base("Boundary Component", "Boundary Comp",
              "创建边界层组件，根据输入的几何设置边界条件。\n" +
              "Create a boundary layer component that sets the boundary conditions based on the geometry of the input.", "01.Geometry")
        { }
        /// <summary>
        /// The default layout is the Wall layout: index 2 is the prism flag read in the Wall case,
        /// and the name defaults to "Wall".
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("_geometry", "_geo", "", GH_ParamAccess.item);
            pManager.AddTextParameter("_name", "_name", "", GH_ParamAccess.item, "Wall");
            pManager.AddBooleanParameter("_prism_", "_prism_", "生成边界层网格", GH_ParamAccess.item, false);
        }
        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);
            // DisplayName may already be restored by Read, so a loaded component shows its mode
            // label; on a new component it stays null until a menu mode is chosen.
            this.Message = DisplayName;
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Carries the BoundaryComponent built by SolveInstance as a generic object.
            pManager.AddGenericParameter("component", "comp", "wind_Tunnel_Component", GH_ParamAccess.item);
        }
        /// <summary>
        /// Clearing here, once per solution rather than once per iteration, lets all iterations of
        /// one solution add to the preview while stopping the lists from growing across recomputes.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();
            if (drawbreps == null) drawbreps = new List<GeometryBase>();
            else drawbreps.Clear();
            if (drawcolors == null) drawcolors = new List<System.Drawing.Color>();
            else drawcolors.Clear();
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GeometryBase geo = null;
            string name = "";
            // If geometry or name is missing, the iteration ends with no output and nothing is
            // added to the preview.
            if (!DA.GetData(0, ref geo)) { return; }
            if (!DA.GetData(1, ref name)) { return; }
            // The geometry is stored before the switch, and each case then adds the matching
            // colour.
            drawbreps.Add(geo);

            // The three numbers are shared by the pressure-outlet and velocity-inlet cases.
            double gaugepressure = 0.0, intensity = 0.0, visc = 0.0;

            switch (crtMode)
            {
                case mBoundaryType.Outflow:
                    var b_outflow = new BoundaryComponent(name, geo, crtMode);
                    DA.SetData(0, b_outflow);
                    drawcolors.Add(System.Drawing.Color.Aqua);
                    break;
                case mBoundaryType.PressureOutlet:
                    // For pressure and velocity the inputs at 2, 3 and 4 are the numbers built by
                    // SetModeWithValues (magnitude or gauge pressure, turbulent intensity, viscosity
                    // ratio); if an input is missing the value stays 0.0.
                    DA.GetData(2, ref gaugepressure);
                    DA.GetData(3, ref intensity);
                    DA.GetData(4, ref visc);
                    var b_pressure = new BoundaryComponent(name, geo, crtMode) { PressureOutLet_GauPress = gaugepressure, PressureOutLet_Intens = intensity, PressureOutLet_ViscoRatio = visc };
                    DA.SetData(0, b_pressure);
                    drawcolors.Add(System.Drawing.Color.DarkGreen);
                    break;
                case mBoundaryType.Symmetry:
                    var b_symm = new BoundaryComponent(name, geo, crtMode);
                    DA.SetData(0, b_symm);
                    drawcolors.Add(System.Drawing.Color.DarkMagenta);
                    break;
                case mBoundaryType.VelocityInlet:
                    DA.GetData(2, ref gaugepressure);
                    DA.GetData(3, ref intensity);
                    DA.GetData(4, ref visc);
                    // Here the values go in by position; in velocity-inlet mode the first of them
                    // comes from the "_magnitude_" input, not a pressure.
                    var b_velocity = new BoundaryComponent(name, geo, crtMode, gaugepressure, intensity, visc);
                    DA.SetData(0, b_velocity);
                    drawcolors.Add(System.Drawing.Color.DarkOrange);
                    break;
                case mBoundaryType.VelocityProfile:
                    Flu_VelocityProfile flu_Velocity = new Flu_VelocityProfile();
                    // Input 2 holds the profile only after SetModeWithProfile has rebuilt the
                    // inputs; if it is empty the freshly constructed profile is passed on.
                    DA.GetData(2, ref flu_Velocity);
                    var b_udfvelocity = new BoundaryComponent(name, geo, crtMode, flu_Velocity);
                    DA.SetData(0, b_udfvelocity);
                    drawcolors.Add(System.Drawing.Color.DarkViolet);
                    break;
                case mBoundaryType.Wall:
                    var b_wall = new BoundaryComponent(name, geo, crtMode);
                    bool mGenPrism = false;
                    // Input 2 is the prism flag from SetWallMode or the constructor; it stays false
                    // when unset.
                    DA.GetData(2, ref mGenPrism);
                    b_wall.mGenPrism = mGenPrism;
                    DA.SetData(0, b_wall);
                    drawcolors.Add(System.Drawing.Color.Pink);
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Each geometry's colour is looked up through IndexOf, which returns the first equal entry
        /// in drawbreps. A selected, unlocked component draws everything black.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            foreach (var geo in drawbreps)
            {
                if (geo != null)
                {
                    var mColor = (this.Attributes.Selected && !this.Locked) ? System.Drawing.Color.Black : drawcolors[drawbreps.IndexOf(geo)];
                    // Selection changes only the colour, not the transparency.
                    DrawGeometry(geo, args, mColor, 0.5);
                }
            }
        }
        /// <summary>
        /// Breps and meshes are drawn shaded with the given transparency. Surfaces go through
        /// DrawSurface with wire density 1 and ignore the transparency. Any other geometry type,
        /// such as a curve or point, is not drawn.
        /// </summary>
        private void DrawGeometry(GeometryBase geometry, IGH_PreviewArgs args, System.Drawing.Color color, double transparency)
        {
            if (geometry is Brep brep)
            {
                args.Display.DrawBrepShaded(brep, new Rhino.Display.DisplayMaterial(color) { Transparency = transparency });
            }
            else if (geometry is Surface surface)
            {
                args.Display.DrawSurface(surface, color, 1);
            }
            else if (geometry is Mesh mesh)
            {
                args.Display.DrawMeshShaded(mesh, new Rhino.Display.DisplayMaterial(color) { Transparency = transparency });
            }
        }
        #endregion
        #region MenuItem Type
        /// <summary>
        /// Each item passes its mode to one of the layout builders. Velocity inlet gets the first
        /// number named "_magnitude_" with default 5, and pressure outlet gets "_gaugePressure_"
        /// with default 0. Only the velocity and outflow items pass an icon.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "velocity inlet", (o, e) =>
            {
                SetModeWithValues(o, e, mBoundaryType.VelocityInlet, "_magnitude_", 5, Telretix.GH.CFD.Resource.BC_Inlet);
            }, Telretix.GH.CFD.Resource.BC_Inlet);

            Menu_AppendItem(menu, "velocity inlet With UDF", (o, e) =>
            {
                SetModeWithProfile(o, e, mBoundaryType.VelocityProfile, Telretix.GH.CFD.Resource.BC_Inlet);
            }, Telretix.GH.CFD.Resource.BC_Inlet);

            Menu_AppendItem(menu, "pressure outlet", (o, e) =>
            {
                SetModeWithValues(o, e, mBoundaryType.PressureOutlet, "_gaugePressure_", 0, null);
            }, Telretix.GH.CFD.Resource.bd_pout);
            Menu_AppendItem(menu, "wall", (o, e) =>
            {
                SetWallMode(o, e, mBoundaryType.Wall);
            }, Telretix.GH.CFD.Resource.bd_wall);
            Menu_AppendItem(menu, "symmetry", (o, e) =>
            {
                SetModeWithoutValues(o, e, mBoundaryType.Symmetry);
            }, Telretix.GH.CFD.Resource.bd_symm);
            Menu_AppendItem(menu, "outflow", (o, e) =>
            {
                SetModeWithoutValues(o, e, mBoundaryType.Outflow, Telretix.GH.CFD.Resource.BC_outflow);
            }, Telretix.GH.CFD.Resource.BC_outflow);
        }
        /// <summary>
        /// Builds five inputs: geometry, name, the named number with default vals, turbulent
        /// intensity with default 5 and viscosity ratio with default 10. Their indices 2 to 4 match
        /// the reads in SolveInstance. The name input gets no default, so it must be wired or the
        /// solve returns early.
        /// </summary>
        public void SetModeWithValues(object obj, EventArgs eventArgs, mBoundaryType bc, string name = "_magnitude", double vals = 5, System.Drawing.Bitmap icon = null)
        {
            var nParam = new Param_Geometry() { Name = "_geometry", NickName = "_geo", Description = "", Access = GH_ParamAccess.item };
            var param2 = new Param_String() { Name = "_name", NickName = "_name", Description = "", Access = GH_ParamAccess.item };
            var param3 = new Param_Number() { Name = name, NickName = name, Description = "", Access = GH_ParamAccess.item };
            param3.SetPersistentData(vals);
            var param4 = new Param_Number() { Name = "_tur intensity", NickName = "intensity", Description = "turbulent intensity", Access = GH_ParamAccess.item };
            param4.SetPersistentData(5);
            var param5 = new Param_Number() { Name = "_tur_visc_ratio", NickName = "visc_ratio", Description = "turbulent_viscosity_ratio", Access = GH_ParamAccess.item };
            param5.SetPersistentData(10);
            var para = new List<object>() { nParam, param2, param3, param4, param5 };
            // crtMode is set before RegistParam because RegistParam expires the solution, and the
            // resulting solve must already use the new mode. The label becomes the enum name, for
            // example "PressureOutlet".
            crtMode = bc;
            this.DisplayName = crtMode.ToString();
            this.Message = this.DisplayName;
            RegistParam(para, icon);
        }
        /// <summary>
        /// Rebuilds the inputs as geometry, name and a generic velocity profile at index 2,
        /// matching the read in the VelocityProfile case.
        /// </summary>
        public void SetModeWithProfile(object obj, EventArgs eventArgs, mBoundaryType bc, System.Drawing.Bitmap icon = null)
        {
            var nParam = new Param_Geometry() { Name = "_geometry", NickName = "_geo", Description = "", Access = GH_ParamAccess.item };
            var nParam2 = new Param_String() { Name = "_name", NickName = "_name", Description = "", Access = GH_ParamAccess.item };
            var nParam3 = new Param_GenericObject()
            {
                Name = "_vel_profile",
                NickName = "profile",
                Description = "速度风剖面",
                Access = GH_ParamAccess.item
            };
            var para = new List<object>() { nParam, nParam2, nParam3 };
            crtMode = bc;
            this.DisplayName = crtMode.ToString();
            this.Message = this.DisplayName;
            RegistParam(para, icon);
        }
        /// <summary>
        /// Used for symmetry and outflow, whose SolveInstance cases read only geometry and name.
        /// </summary>
        public void SetModeWithoutValues(object obj, EventArgs eventArgs, mBoundaryType bt, System.Drawing.Bitmap icon = null)
        {
            var nParam = new Param_Geometry() { Name = "_geometry", NickName = "_geo", Description = "", Access = GH_ParamAccess.item };
            var param2 = new Param_String() { Name = "_name", NickName = "_name", Description = "", Access = GH_ParamAccess.item };
            var para = new List<object>() { nParam, param2 };
            crtMode = bt;
            this.DisplayName = crtMode.ToString();
            this.Message = this.DisplayName;
            RegistParam(para, icon);
        }
        /// <summary>
        /// The prism flag defaults to false, and no icon is passed, so RegistParam receives null.
        /// </summary>
        public void SetWallMode(object obj, EventArgs eventArgs, mBoundaryType bt)
        {
            var nParam = new Param_Geometry() { Name = "_geometry", NickName = "_geo", Description = "", Access = GH_ParamAccess.item };
            var param2 = new Param_String() { Name = "_name", NickName = "_name", Description = "", Access = GH_ParamAccess.item };
            var param3 = new Param_Boolean() { Name = "_prism", NickName = "_prism", Description = "", Access = GH_ParamAccess.item };
            param3.SetPersistentData(false);
            var para = new List<object>() { nParam, param2, param3 };
            crtMode = bt;
            this.DisplayName = crtMode.ToString();
            this.Message = this.DisplayName;
            RegistParam(para, null);
        }
        /// <summary>
        /// All existing inputs are unregistered with their wires and replaced. Each
        /// parameter is registered at most once, because a parameter matches only its own type;
        /// objects of any other type are skipped silently. OnParametersChanged must come before
        /// ExpireSolution so the solve sees the new layout.
        /// </summary>
        private void RegistParam(List<object> iParams, System.Drawing.Bitmap icon)
        {
            while (base.Params.Input.Count > 0) base.Params.UnregisterInputParameter(base.Params.Input[0], true);
            // Registration follows the list order, and that order fixes the input indices
            // SolveInstance reads.
            foreach (var op in iParams)
            {
                if (op is Param_String s)
                {
                    base.Params.RegisterInputParam(s);
                }
                if (op is Param_Number d)
                {
                    base.Params.RegisterInputParam(d);
                }
                if (op is Param_Integer i)
                {
                    base.Params.RegisterInputParam(i);
                }
                if (op is Param_Geometry g)
                {
                    base.Params.RegisterInputParam(g);
                }
                if (op is Param_GenericObject o)
                {
                    base.Params.RegisterInputParam(o);
                }
                if (op is Param_Boolean b)
                {
                    base.Params.RegisterInputParam(b);
                }
            }
            Params.OnParametersChanged();
            // The icon comes from the caller, and the wall and symmetry paths pass null.
            SetIconOverride(icon);
            this.ExpireSolution(true);
        }
        #endregion
        #region VarParamMaintenance
        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            // Inputs are only appended, as SolveInstance reads the mode's inputs at fixed indices.
            return side == GH_ParameterSide.Output || index >= Params.Input.Count;
        }
        /// <summary>
        /// Any input except the geometry at index 0 may be removed; outputs cannot be removed.
        /// </summary>
        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            if (side == GH_ParameterSide.Input && index > 0)
            { return true; }
            return false;
        }
        /// <summary>
        /// Parameters added by the user are numbers named from their index; for example, an input
        /// inserted at index 5 gets the nickname "para5".
        /// </summary>
        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            Param_Number p = new Param_Number();
            p.NickName = string.Format("para{0}", index);
            return p;
        }
        /// <summary>
        /// Accepts every removal without extra cleanup.
        /// </summary>
        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            return true;
        }
        /// <summary>
        /// Empty, so added or removed inputs keep the names and settings they were created with.
        /// </summary>
        public void VariableParameterMaintenance()
        {
        }
        #endregion VarParamMaintenance
        #region Icon
        protected override System.Drawing.Bitmap Icon => Telretix.GH.CFD.Resource.windtunnelcomp;
        public override Guid ComponentGuid
        {
            get { return new Guid("{B8FC75AA-1ED5-4835-B968-C50FF2AADD0D}"); }
        }
        /// <summary>
        /// Holds the mode label shown in Message; it is set by the mode builders and restored by
        /// Read.
        /// </summary>
        public string DisplayName { get; set; }
        /// <summary>
        /// Each key is optional; when absent, the current value is kept (Wall, or a null label).
        /// The mode is read as an int and cast back to the enum.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            if (reader.ItemExists("bctype"))
            {
                this.crtMode = (mBoundaryType)reader.GetInt32("bctype");
            }
            if (reader.ItemExists("CFDDisplay"))
            {
                this.DisplayName = reader.GetString("CFDDisplay");
            }
            return base.Read(reader);
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetInt32("bctype", (int)this.crtMode);
            // The label is written only when set, so a component never switched from its default
            // mode has no "CFDDisplay" entry.
            if (this.DisplayName != null) writer.SetString("CFDDisplay", this.DisplayName);
            return base.Write(writer);
        }
        /// <summary>
        /// Combines the base box, the boxes of visible and preview-capable parameters, and the
        /// accurate bounding box of each stored geometry, so the shaded preview is not clipped.
        /// </summary>
        public override BoundingBox ClippingBox
        {
            get
            {
                var box = base.ClippingBox;

                foreach (var param in this.Params)
                {
                    if (param is IGH_PreviewObject preview && !preview.Hidden && preview.IsPreviewCapable)
                        box.Union(preview.ClippingBox);
                }

                foreach (var brep in drawbreps)
                {
                    if (brep != null)
                    {
                        box.Union(brep.GetBoundingBox(true));
                    }
                }
                return box;
            }
        }
        #endregion
    }

    /// <summary>
    /// Builds a rectangular fluid domain whose faces can be passed one by one to the boundary
    /// component.
    /// </summary>
    public class Comp_EmptyTunnelGeometry : IxvirenCFD_CompBase
    {
        public Comp_EmptyTunnelGeometry()
          : base("Empty Tunnel Geomerty", "Empty Tunnel Geomerty",
              "快速创建一个流域的几何，输出的面可配合Boundary Component组件形成流域边界\n" +
              "Quickly create the geometry of a fluid zone, and the output faces can be combined with the Boundary Component to form the fluid assembly",
              "01.Geometry")
        {
        }
        protected override Bitmap Icon => Telretix.GH.CFD.Resource.quickTunnel;

        public override Guid ComponentGuid => new Guid("{5CF45D35-90CC-4FDF-8BE1-A17A9D2E0D90}");

        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The defaults give a box on the world XY plane that is 20000 long, 100000 wide and
            // 10000 high, with y centred on the origin.
            pManager.AddPlaneParameter("_plane_", "_p_", "", GH_ParamAccess.item, new Plane(new Point3d(0, 0, 0), Vector3d.ZAxis));
            pManager.AddIntervalParameter("_xdomain_", "_x_", "", GH_ParamAccess.item, new Interval(0, 20000));
            pManager.AddIntervalParameter("_ydomain_", "_y_", "", GH_ParamAccess.item, new Interval(-50000, 50000));
            pManager.AddIntervalParameter("_zdomain_", "_z_", "", GH_ParamAccess.item, new Interval(0, 10000));
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("brep", "b", "", GH_ParamAccess.item);
            pManager.AddSurfaceParameter("srf1", "srf1", "", GH_ParamAccess.item);
            pManager.AddSurfaceParameter("srf2", "srf2", "", GH_ParamAccess.item);
            pManager.AddSurfaceParameter("srf3", "srf3", "", GH_ParamAccess.item);
            pManager.AddSurfaceParameter("srf4", "srf4", "", GH_ParamAccess.item);
            pManager.AddSurfaceParameter("srf5", "srf5", "", GH_ParamAccess.item);
            pManager.AddSurfaceParameter("srf6", "srf6", "", GH_ParamAccess.item);
            pManager.AddPointParameter("point", "pt", "中点", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Plane p = default;
            // The results of GetData are not checked; the registered defaults supply values when
            // nothing is wired.
            DA.GetData(0, ref p);
            Interval x = default;
            DA.GetData(1, ref x);
            Interval y = default;
            DA.GetData(2, ref y);
            Interval z = default;
            DA.GetData(3, ref z);

            // The intervals are measured along the plane's x, y and z axes, so a rotated plane
            // gives a rotated box.
            var box = new Rhino.Geometry.Box(p, x, y, z);
            var brep = box.ToBrep();
            // The face order follows the brep's surface list, which the output names srf1 to srf6
            // do not describe.
            var srfs = brep.Surfaces.ToList();

            DA.SetData(0, brep);
            DA.SetData(1, srfs[0]);
            DA.SetData(2, srfs[1]);
            DA.SetData(3, srfs[2]);
            DA.SetData(4, srfs[3]);
            DA.SetData(5, srfs[4]);
            DA.SetData(6, srfs[5]);
            // For a box the volume centroid is its centre; with the defaults this is (10000, 0,
            // 5000).
            DA.SetData(7, VolumeMassProperties.Compute(brep).Centroid);
        }
    }
}
