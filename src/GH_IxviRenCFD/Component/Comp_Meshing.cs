/*
 * Runs the external meshing step for a model assembly once its toggle is true. The solve reads the
 * assembly, calls CleanFile on the work directory and checks for an inner point. It gathers the
 * boundary names and the subset flagged for prism layers, then collects the optional density,
 * refinement list and global setting. Before calling MeshControler.InitialComponent, it checks
 * that the ICEM executable and exported 3dm file exist and that the unit is millimetres or metres.
 * The run mode is chosen from the context menu, shown as the message, and saved through Write and
 * Read.
 */
using Grasshopper.GUI;
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telretix.CFD;
using Telretix.CFD.Data;
using Telretix.CFD.Entities.Meshing;
using static Telretix.CFD.MeshControler;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_Meshing : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Label of the current run mode, shown as the component message. It stays null until a
        /// mode is picked from the menu or read from a saved file.
        /// </summary>
        public string DisplayName;
        public mWorkMode runmode = mWorkMode.batch;

        public Comp_Meshing() : base("Meshing", "Meshing", "对流域进行网格划分", "02.Mesh")
        {
        }

        public override void AddedToDocument(GH_Document document)
        {
            this.Message = DisplayName;
            base.AddedToDocument(document);
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assembly", "_assem", "流域组装", GH_ParamAccess.item);
            pManager.AddGenericParameter("globalset", "global", "全局网格设置", GH_ParamAccess.item);
            pManager.AddGenericParameter("refinement", "refine", "边界层加密设置", GH_ParamAccess.list);
            pManager.AddGenericParameter("density", "density", "体块加密设置", GH_ParamAccess.item);
            pManager.AddBooleanParameter("_toggle_", "_toggle_", "开关", GH_ParamAccess.item, false);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            // Flatten lets refinements coming from several branches arrive in this single list.
            pManager[2].DataMapping = GH_DataMapping.Flatten;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("assembly", "assem", "流域组装", GH_ParamAccess.item);
            pManager.AddBooleanParameter("success", "success", "成功", GH_ParamAccess.item);
            pManager.AddTextParameter("msh Path", "msh Path", "网格路径", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool runToggle = false;
            if (!DA.GetData(4, ref runToggle))
                return;

            // The toggle defaults to false, so the component does nothing and sets no outputs
            // until it is switched on.
            if (!runToggle)
                return;


            CFDModelAssembly asm = null;
            if (!DA.GetData(0, ref asm) || asm == null)
                return;

            telretixCFDPathControler pathControler = asm.PathData;

            // This runs before the checks below, so an early return after this point still leaves
            // CleanFile applied to the work directory.
            MeshControler.CleanFile(asm.PathData.WorkDirectory);

            //获取内部点

            if (asm.Point == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Inner Point Not Found!");
                return;
            }

            //获取边界名称
            List<string> parts = asm.Comps.Select(x => x.Name).ToList();
            //获取边界层
            List<string> prismParts = asm != null && asm.Comps != null ? asm.Comps.ToList().Where(x => x.mGenPrism).Select(x => x.Name).ToList() : new List<string>();
            // Density and global setting stay null, and the refinement list stays empty, when
            // their optional inputs are not connected. They are passed to the mesher in that
            // state.
            Meshing_Density den = null;
            DA.GetData(3, ref den);
            List<Meshing_Refine> rfs = new List<Meshing_Refine>();
            DA.GetDataList(2, rfs);
            Meshing_GlobalSetting gs = null;
            DA.GetData(1, ref gs);//从组件中获取全局网格加密设置


            //Meshing

            //1.获取icem路径

            if (!System.IO.File.Exists(pathControler.ICEMPath))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "icem程序路径有误！");
                return;
            }
            MeshControler mesher = new MeshControler(pathControler.ICEMPath);


            bool success = false;

            if (!File.Exists(pathControler.RhinoFileFullPath))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "请使用组件 Export 3dm 导出模型后重试！");
                return;
            }

            // The check uses the active Rhino document's unit system. Any unit other than
            // millimetres or metres stops the solve with an error.
            var unit = Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem;
            if (unit != Rhino.UnitSystem.Millimeters && unit != Rhino.UnitSystem.Meters)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "unit system: mm or m is support!");
                return;
            }

            success = mesher.InitialComponent(runmode, pathControler.WorkDirectory,
                pathControler.RhinoFileFullPath, asm.Point,
                rfs, gs, parts, den, prismParts, pathControler.ICEMScriptName,
                pathControler._3dm2tinPath, pathControler.ICEMprjFileName,pathControler._fluent6Exe);
            // The assembly and the mesh path are output whatever InitialComponent returned; only
            // the success output carries its result.
            DA.SetData(0, asm);
            DA.SetData(1, success);
            DA.SetData(2, pathControler.FluentMshFullPath);
        }

        protected override System.Drawing.Bitmap Icon => Resource.icemMesh;


        public override Guid ComponentGuid => new Guid("{4B9CBFDF-6E1F-431A-923D-E48528A7F500}");

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "GUI", (o, e) =>
            {
                SetRunMode(o, e, mWorkMode.gui);
            });


            Menu_AppendItem(menu, "Batch", (o, e) =>
            {
                SetRunMode(o, e, mWorkMode.batch);
            });



        }

        /// <summary>
        /// Stores the chosen mode, uses its enum name as the message label and expires the solution
        /// so the change takes effect. Meshing only runs again if the toggle is true.
        /// </summary>
        public void SetRunMode(object o, EventArgs e, mWorkMode mRunMode)
        {
            this.runmode = mRunMode;
            DisplayName = runmode.ToString();
            this.Message = DisplayName;
            this.ExpireSolution(true);
        }


        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Each key is optional, so files saved without them load with the default batch mode
            // and no label.
            if (reader.ItemExists("icemRunmode"))
            {
                this.runmode = (mWorkMode)reader.GetInt32("icemRunmode");
            }

            if (reader.ItemExists("icemunmodeDisplay"))
            {
                this.DisplayName = reader.GetString("icemunmodeDisplay");
            }


            return base.Read(reader);
        }
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {

            writer.SetInt32("icemRunmode", (int)this.runmode);

            // The label is written only when set, so Read then finds no key and keeps it null.
            if (this.DisplayName != null) writer.SetString("icemunmodeDisplay", this.DisplayName);


            return base.Write(writer);
        }
    }
}
