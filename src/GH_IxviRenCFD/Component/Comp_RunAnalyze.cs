/*
 * Writes an analysis script and, on request, launches Fluent from Grasshopper inputs declared as
 * attributed fields numbered by input and output position. Compute first cleans the work directory
 * and generates a UDF file for a velocity-profile inlet. If Cp was requested, it also writes a Cp
 * field function. It then converts the boundaries, numbers the probes, builds the report
 * definition and checks that Rhino's unit is mm or m. A FluentAssembly is then built from these
 * parts, its script file is written, the mesh and report frequencies are checked, and Fluent is
 * started when runIt is true. The run mode comes from the context menu, is shown as the component
 * Message, and is saved by Read/Write.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GH_IO.Serialization;
using IxviRenLib;
using Telretix.CFD.Entities.AnsysEnum;
using Telretix.CFD.Entities.Output;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.myAttribute;
using System.Text;
using Telretix.CFD.Entities.Set;
using Telretix.CFD.Entities.Set.recipe;
using System.Drawing;
using IxviRenLib.CFD;
using Telretix.CFD.Extensions;
using System.IO;
using Rhino;
using Telretix.GH.CFD.Template;
using System.Linq;
using Telretix.CFD.Entities.Set.Vof;

namespace GH_IxviRenCFD.Component
{
    [TData("{6E03C415-86FA-4D82-AFF4-1BF39C07F95E}",
    "runanalyze", (int)GH_Exposure.primary)]
    public class Comp_RunAnalyze : IxviRenCompBase
    {
        /// <summary>
        /// Text of the run mode. It is written only when not null, so a document saved before any
        /// menu choice restores it as null.
        /// </summary>
        string DisplayName;
        /// <summary>
        /// Starts as batch; the context menu changes it and Read restores it.
        /// </summary>
        FluentAssembly.mRunMode runMode = FluentAssembly.mRunMode.batch;

        /// <summary>
        /// Each field's attribute gives its direction, position, name and description; the output
        /// fields are assigned near the end of Compute.
        /// </summary>
        [telretixParam2(eIOType.Input, 1, "assembly", "流域组装")] private CFDModelAssembly assembly;

        [telretixParam2(eIOType.Input, 2, "recipe", "求解器设置")] private Flu_Recipe_Base recipe;

        /// <summary>
        /// Flatten merges the incoming data tree into one list of probes.
        /// </summary>
        [telretixParam2(eIOType.Input, 3, "point probe", "点探针", DataMapping = GH_DataMapping.Flatten,
            Optional = true)]
        private List<Flu_Def_ProbeBase>  ptprobes= new List<Flu_Def_ProbeBase>();

        [telretixParam2(eIOType.Input, 4, "zone probe", "流域探针", Optional = true)] private ZoneProbe zoneprob;

        [telretixParam2(eIOType.Input, 5, "vof option", "两相流设置", Optional = true)] private VOFControler vofcontroler;

        [telretixParam2(eIOType.Input, 6, "exit after analyze", "计算完后自动退出", DefaultValue = true)]
        private bool exitafteranalyze;

        [telretixParam2(eIOType.Input, 7, "num of processsor", "并行计算cpu核数", DefaultValue = 1, Optional = true)]
        private int processor;

        [telretixParam2(eIOType.Input, 8, "write", "", DefaultValue = true)]
        private bool write;

        [telretixParam2(eIOType.Input, 9, "runIt", "", DefaultValue = false)]
        private bool run;

        [telretixParam2(eIOType.Input, 10, "usermesh", "当采用手动划分网格时，可接入此选项，程序会优先读取usermesh用作后续计算", Optional = true)]
        private string usermesh = string.Empty;

        [telretixParam2(eIOType.Input, 11, "reportFiles", "创建报告", Optional = true)]
        private List<cfd_ReportFile> reportFiles;

        [telretixParam2(eIOType.Output, 1, "assembly", "流域组装")] private CFDModelAssembly oassembly;

        [telretixParam2(eIOType.Output, 2, "point probe", "点探针")] private List<Flu_Def_ProbeBase> optprobes;

        [telretixParam2(eIOType.Output, 3, "reportFiles", "报告文件")] private List<string> reportFilePaths;

        public Comp_RunAnalyze()
            : base("Run Analyze", "Run Analyze", "调用fluent求解器进行CFD计算。", "04.Analyze", "IxviRenCFD")
        {
        }

        public override void AddedToDocument(GH_Document document)
        {
            // Shows the current run mode on the component as soon as it is placed.
            Message = runMode.ToString();
            base.AddedToDocument(document);
        }

        protected override void Compute(IGH_DataAccess DA)
        {
            // Everything below runs only when write is true, so with write false the outputs are
            // never assigned this solve; runIt without write is refused with an error.
            if (write || run)
            {
                //先清理环境


                if (!write && run)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "写入文件后才能运行分析！");
                    return;
                }

                // With no assembly or no components, the solve ends silently with no message and
                // unassigned outputs.
                if (!(assembly != null && assembly.Comps != null))
                {
                    return;
                }

                #region velstuff

                // Called before any file below is generated, so it cannot affect the files this
                // solve writes.
                FluentAssembly.CleanFile(assembly.PathData?.WorkDirectory);
                // Only the first velocity-profile boundary gets a UDF file; any others are ignored
                // here.
                var inlet = assembly.Comps.Where(x => x.BoundaryType == mBoundaryType.VelocityProfile).FirstOrDefault();
                if (inlet != null)
                {
                    #region OldVersion

                    inlet.Vel_Profile.GenUDFFile(assembly.PathData.UDFFullPath);

                    #endregion OldVersion
                }

                bool probeAsksCp = false;

                // The scan stops at the first PointProbe whose Fields include Cp; probes of other
                // types are not inspected.
                if (ptprobes.IsValid())
                {
                    foreach (var pt in ptprobes)
                    {
                        if (pt is PointProbe pr_ && pr_.Fields.Any(x => x == mReportField.Cp))
                        {
                            probeAsksCp = true;
                            break;
                        }
                    }
                }

                // "== true" turns a null zone probe or null field list into false.
                bool zoneAsksCp = zoneprob?.Fields?.Any(y => y == mReportField.Cp) == true;
                if (probeAsksCp || zoneAsksCp)
                {
                    // This is reached only when Cp was requested, and Cp is normalised by the inlet
                    // reference velocity v0 with density 1.225; without an inlet it is refused.
                    var profile = assembly.Comps.FirstOrDefault(x => x.BoundaryType == mBoundaryType.VelocityProfile)?.Vel_Profile;
                    if (profile == null)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Cp需要带风剖面的速度入口（inlet）边界！");
                        return;
                    }
                    Flu_FieldFunc.GenLoadCpmFunc("Cp", profile.v0, assembly.PathData.CpFieldFullPath, 1.225);
                }

                #endregion velstuff

                #region cfd_solver

                //流域创建

                var bcs = assembly.Comps.Select(x => x.ToFluent()).ToList();

                //探针创建
                // Probe tags are numbered from 1 in input order, so reordering the probe input
                // changes every tag in the written script.
                int c = 1;
                // The tags are set on the input probe objects themselves, which are the same
                // objects returned through optprobes.
                foreach (var item in ptprobes)
                {
                    item.PointTag = c;
                    c++;
                }

                //通用报告
                List<string> probeClassNames = ptprobes.Select(x => x.ReportDefineName).ToList();
                // The report names each probe's ReportDefineName in input order, the same order
                // used to number the tags above.
                Flu_ReportFile reportFile = new Flu_ReportFile("ixviren",
                    assembly.PathData.fluentReportName, probeClassNames, recipe.FlowModel);

                //开始分析
                var unit = RhinoDoc.ActiveDoc.ModelUnitSystem;
                Message = "CurrentUnit:" + unit.ToString();
                // The unit check comes after the UDF and Cp files are already written, so a wrong
                // unit still leaves those files behind.
                switch (unit)
                {
                    // Only millimetres and metres are accepted.
                    case UnitSystem.Millimeters:
                    case UnitSystem.Meters:
                        // mm unless the model is in metres, for example a Meters document gives
                        // cfdUnit.m.
                        var cfdUnit = FluentAssembly.cfdUnit.mm;
                        if (unit == UnitSystem.Meters)
                        {
                            cfdUnit = FluentAssembly.cfdUnit.m;
                        }

                        // The optional probes, VOF settings and report files are passed only if
                        // the input was supplied; otherwise null is passed in their place.
                        FluentAssembly cfdAssemblyFluent = new FluentAssembly(assembly.PathData.FluentPath,
                            bcs,
                            HasGot("ptprobes") ? ptprobes : null,
                            reportFile,
                            HasGot("zoneprob") ? zoneprob : null, recipe, HasGot("vofcontroler") ? vofcontroler : null,HasGot("reportFiles")?reportFiles:null)
                        {
                            UnitSystem = cfdUnit
                        };
                        // A missing solver executable gives a warning, not an error, and stops
                        // before any script is written.
                        if (!File.Exists(assembly.PathData.FluentPath))
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "fluent.exe未找到，请重新设置！");
                            return;
                        }

                        if (write)
                        {
                            // The mesh name is the user mesh when supplied, otherwise the
                            // assembly's default mesh name.
                            cfdAssemblyFluent.GenTUIFile(
                                HasGot("usermesh") ? usermesh : assembly.PathData.fluentMeshName,
                                assembly.PathData.FluentScriptFullPath, exitafteranalyze,
                                assembly.PathData.transientExportDirFullPath, 1);
                        }

                        // This check runs after the script is written, so the script exists even
                        // when this error stops the run.
                        if (!File.Exists(assembly.PathData.FluentMshFullPath) && !HasGot("usermesh"))
                        {
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                                "工作目录[" + assembly.PathData.WorkDirectory + "]中未见网格文件且未指定usermesh！");
                            return;
                        }

                        // A steady case rejects any report output at Time_Step frequency; this too
                        // is checked after the script is written.
                        if (cfdAssemblyFluent.IsSteady)
                        {
                            if (cfdAssemblyFluent.ReportFiles?.Any(x => x._frequencyof == mFrequeceOF.Time_Step) == true)
                            {
                                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                                    $"稳态计算时,报告的输出频率类型不能为{mFrequeceOF.Time_Step}");

                                return;
                            }
                        }

                        if (run)
                        {
                            // Receives the script name rather than its full path, together with
                            // the work directory, the run mode and the processor count.
                            cfdAssemblyFluent.Start(assembly.PathData.fluentScriptName, assembly.PathData.WorkDirectory,runMode,processor);
                        }

                        // Outputs are assigned only once every check has passed, whether or not
                        // the solver was started.
                        oassembly = assembly;
                        optprobes = ptprobes;
                        // Each report's save path is joined to the work directory; Path.Combine
                        // returns the second part unchanged when it is already rooted.
                        reportFilePaths = reportFiles.Select(x =>

                        {
                            var s = x._savefilepath;
                            return Path.Combine(assembly.PathData.WorkDirectory, s);
                        }).ToList();

                        break;
                    default:
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "仅支持mm或m单位，请切换后重试！");
                        return;
                }
            }

            #endregion cfd_solver
        }


        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // There are three menu entries; "Hidden" maps to the solver run mode.
            Menu_AppendItem(menu, "GUI",
                new EventHandler(
                    (o, e) =>
                    {
                        SetRunMode(o, e, FluentAssembly.mRunMode.GUI);
                    }));
            Menu_AppendItem(menu, "Batch",
                new EventHandler(
                    (o, e) =>
                    {
                        SetRunMode(o, e, FluentAssembly.mRunMode.batch);
                    }));
            Menu_AppendItem(menu, "Hidden",
                new EventHandler(
                    (o, e) =>
                    {
                        SetRunMode(o, e, FluentAssembly.mRunMode.solver);
                    }));
        }

        /// <summary>
        /// Updates the mode and its label, then re-solves, so with write and runIt both true a new
        /// launch uses the chosen mode at once.
        /// </summary>
        public void SetRunMode(object o, EventArgs e, FluentAssembly.mRunMode mRunMode)
        {
            runMode = mRunMode;
            DisplayName = runMode.ToString();
            Message = DisplayName;

            ExpireSolution(true);
        }

        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("flRunmode1"))
            {
                // The stored integer is cast straight back to the enum, so the enum's numeric
                // values must stay matched to what Write saved.
                runMode = (FluentAssembly.mRunMode)reader.GetInt32("flRunmode1");
            }

            if (reader.ItemExists("flrunmodeDisplay1"))
            {
                DisplayName = reader.GetString("flrunmodeDisplay1");
            }

            return base.Read(reader);
        }

        public override bool Write(GH_IWriter writer)
        {
            writer.SetInt32("flRunmode1", (int)runMode);
            // When DisplayName is null the key is skipped, and Read then leaves DisplayName
            // unchanged.
            if (DisplayName != null) writer.SetString("flrunmodeDisplay1", DisplayName);
            return base.Write(writer);
        }
    }
}
