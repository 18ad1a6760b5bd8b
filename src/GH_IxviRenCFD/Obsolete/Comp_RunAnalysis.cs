/*
 * An obsolete component that writes the input files for a Fluent run and can optionally launch it.
 * A solve goes ahead only when write is true and an assembly is supplied. It then clears the work
 * directory, writes a UDF profile for the first velocity-profile boundary, and picks the given or
 * a fallback setting. Probes are tagged and, if any requests Cp, a Cp field function is generated.
 * Finally it builds a FluentHelper, writes the TUI script and, if run is set, starts Fluent. The
 * run mode is chosen from the context menu, shown as the component message, and saved in Read and
 * Write.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Telretix.CFD.Entities.Set.Vof;
using Telretix.CFD.Extensions;
using Telretix.CFD.Obsolete;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;
using static Telretix.CFD.Obsolete.FluentHelper;


namespace GH_IxviRenCFD.Obsolete
{
    [Obsolete]
    [TData("F4DFB30D-DC46-45A2-B8BC-CC956A3375FC", "runanalyze", (int)GH_Exposure.hidden)]
    public class Comp_RunAnalysis : IxviRenCompBase
    {
        /// <summary>
        /// Holds the run mode's text once it has been chosen from the menu. It stays null before
        /// that, which Write checks.
        /// </summary>
        public string DisplayName;

        public mRunMode runMode = mRunMode.Batch;

        /// <summary>
        /// Overwritten from input 8 on every solve that gets past the write gate.
        /// </summary>
        public int processor = 1;

        public Comp_RunAnalysis() : base("Run Analyze", "Run Analyze", "", "03.Analyze", "IxviRenCFD")
        {


        }

        /// <summary>
        /// Shows the current run mode on the component as soon as it is placed.
        /// </summary>
        public override void AddedToDocument(GH_Document document)
        {
            // we choose here what we want to show as message block on component
            Message = runMode.ToString();
            base.AddedToDocument(document);

        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assembly", "_assem", "", GH_ParamAccess.item);

            pManager.AddGenericParameter("_setting_", "_setting_", "分析设置", GH_ParamAccess.item);

            pManager.AddGenericParameter("probes", "probes", "探针", GH_ParamAccess.list);

            pManager.AddGenericParameter("zone_probe", "zoneprobe", "流域探针", GH_ParamAccess.item);

            int vofIndex = pManager.AddGenericParameter("vofoption", "vofoption", "多相流选项", GH_ParamAccess.item);

            // Inputs 5 to 8 follow the five generic inputs, so vofIndex is 4 and the index
            // literals in SolveInstance depend on this order.
            pManager.AddBooleanParameter("_exit After Analyze_", "_exit_", "计算完成后关闭Fluent", GH_ParamAccess.item, true);
            pManager.AddBooleanParameter("_write_", "_write_", "", GH_ParamAccess.item, false);
            pManager.AddBooleanParameter("_run_", "_run_", "", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("num of processsor_", "num_processor_", "", GH_ParamAccess.item, 1);

            // Flattening the probes input lets a data tree of probes arrive as one list in a
            // single solve.
            var param2 = pManager[2] as Param_GenericObject;
            param2.DataMapping = GH_DataMapping.Flatten;

            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[vofIndex].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("assembly", "assem", "", GH_ParamAccess.item);
            pManager.AddGenericParameter("probes", "probes", "", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool write = false;
            bool run = false;
            // Without write = true the solve stops before any output is set, so run on its own
            // never starts anything.
            if (!DA.GetData(6, ref write)) return;
            if (!write) return;

            DA.GetData(7, ref run);

            var assembly = new CFDModelAssembly();
            if (!DA.GetData(0, ref assembly) || assembly == null) return;

            #region 卷积Fluent U向量文件
            // Clearing the directory happens before the UDF, Cp and script files are produced in
            // this solve.
            DA.GetData(8, ref processor);

            FluentHelper.CleanFile(assembly.PathData.WorkDirectory);

            // Only the first boundary of type VelocityProfile receives a UDF file. Any others are
            // ignored.
            var inlet =
                assembly.Comps.Where(x => x.BoundaryType == Telretix.CFD.Entities.AnsysEnum.mBoundaryType.VelocityProfile)
                     .FirstOrDefault();
            if (inlet != null)
            {
                inlet.Vel_Profile.GenUDFFile(assembly.PathData.UDFFullPath);
            }
            #endregion

            #region 配置文件
            var set = new Telretix.CFD.Entities.Set.recipe.Flu_Setting();
            // When no setting is connected, a fixed fallback setting is built instead.
            if (!DA.GetData(1, ref set))
            {
                set = new Telretix.CFD.Entities.Set.recipe.Flu_Setting(Telretix.CFD.Entities.AnsysEnum.mFlowModels.unsteady, 500, 10, 5);
            }
            #endregion

            #region 探针设置
            var probes = new List<Telretix.CFD.Entities.Output.Flu_Def_ProbeBase>();
            DA.GetDataList(2, probes);
            // If slot 3 is empty, this freshly constructed ZoneProbe is what is passed on.
            var zoneProbes = new Telretix.CFD.Entities.Output.ZoneProbe();
            DA.GetData(3, ref zoneProbes);

            bool exitAfterCompute = true;
            DA.GetData(5, ref exitAfterCompute);
            #endregion

            VOFControler vof = null;
            DA.GetData(4, ref vof);

            //get Cp
            bool hasCpField = false;
            if (probes.IsValid())
            {
                // Only PointProbe instances are examined, and the scan stops at the first one that
                // requests Cp.
                foreach (var i in probes)
                {
                    var x = i as Telretix.CFD.Entities.Output.PointProbe;
                    if (x != null)
                    {
                        if (x.Fields.Any(f => f == Telretix.CFD.Entities.AnsysEnum.mReportField.Cp))
                        {
                            hasCpField = true;
                            break;
                        }
                    }
                }
            }
            // Fields may be null on the zone probe; the null-conditional treats that as no Cp
            // requested.
            var zoneHasCpField = zoneProbes.Fields?.Any(y => y == Telretix.CFD.Entities.AnsysEnum.mReportField.Cp) ?? false;

            if (hasCpField || zoneHasCpField)
            {
                // Cp output requires at least one VelocityProfile boundary; without one it is
                // refused.
                var profile = assembly.Comps.FirstOrDefault(x => x.BoundaryType == Telretix.CFD.Entities.AnsysEnum.mBoundaryType.VelocityProfile)?.Vel_Profile;
                if (profile == null)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Cp需要带风剖面的速度入口（inlet）边界！");
                    return;
                }
                // The field function is named Cp, uses the profile's v0, and is written to the
                // assembly's Cp field path.
                Telretix.CFD.Entities.Set.Flu_FieldFunc.GenLoadCpmFunc("Cp", profile.v0, assembly.PathData.CpFieldFullPath);

            }

            var bounds = assembly.Comps.Select(x => x.ToFluent()).ToList();

            // Tags are 1-based in list order, so three probes get 1, 2 and 3. They are assigned
            // before the report names are collected.
            var tag = 1;
            foreach (var probe in probes)
            {
                probe.PointTag = tag;
                tag++;
            }
            var names = probes.Select(x => x.ReportDefineName).ToList();

            // The report file lists the probe names in the same order as the probe list.
            var reportFile = new Telretix.CFD.Entities.Output.Flu_ReportFile("ixviren", assembly.PathData.fluentReportName, names, set.FlowModel);

            FluentHelper helper = new FluentHelper(assembly.PathData.FluentPath,
                bounds,
                new Telretix.CFD.Entities.Set.Flu_Model_Viscous(set.Viscous),
               new Telretix.CFD.Entities.Set.Flu_Define_SteadyStatus(set.FlowModel),
               probes,
               reportFile,
               zoneProbes.Fields?.Select(x=>(int)x).ToList(),
               set,
               vof)
            {
                transSaveFreq = zoneProbes.SaveFrequence
            };

            // This check comes after the UDF and Cp files may already have been written, but
            // before the script. A missing executable ends the solve with no outputs.
            if (!File.Exists(assembly.PathData.FluentPath))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "fluent.exe未找到，请重新设置！");
                return;
            }

            // Always true at this point because of the early return on write.
            if (write)
            {
                    helper.GenTUIFile(assembly.PathData.fluentMeshName, assembly.PathData.FluentScriptFullPath, exitAfterCompute, assembly.PathData.transientExportDirFullPath);
            }


            // Outputs are set before launching, so downstream components receive the tagged probes
            // whether or not run is set.
            DA.SetDataList(1, probes);
            DA.SetData(0, assembly);

            if (run) helper.Start(assembly.PathData.fluentScriptName, assembly.PathData.WorkDirectory, runMode, processor);

        }
        /// <summary>
        /// Adds one menu entry per run mode. Each routes to SetRunMode with its own mRunMode.
        /// </summary>
        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            Menu_AppendItem(menu, "GUI", (o, e) => SetRunMode(o, e, mRunMode.GUI));
            Menu_AppendItem(menu, "Batch", (o, e) => SetRunMode(o, e, mRunMode.Batch));
            Menu_AppendItem(menu, "Hidden", (o, e) => SetRunMode(o, e, mRunMode.Hidden));


        }
        /// <summary>
        /// Changing the mode expires the solution, so with write and run still true the files are
        /// rewritten and Fluent is started again.
        /// </summary>
        public void SetRunMode(Object o, EventArgs e, mRunMode mRunMode)
        {
            runMode = mRunMode;
            DisplayName = runMode.ToString();
            Message = DisplayName;
            ExpireSolution(true);


        }
        /// <summary>
        /// Each key is optional. A file without it leaves the current field value in place.
        /// </summary>
        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("flRunmode"))
            {
                runMode = (mRunMode)reader.GetInt32("flRunmode");
            }
            if (reader.ItemExists("flrunmodeDisplay"))
            {
                DisplayName = reader.GetString("flrunmodeDisplay");
            }
            return base.Read(reader);
        }

        public override bool Write(GH_IWriter writer)
        {
            writer.SetInt32("flRunmode", (int)runMode);
            if (DisplayName != null) writer.SetString("flrunmodeDisplay", DisplayName);
            return base.Write(writer);

        }
    }
}
