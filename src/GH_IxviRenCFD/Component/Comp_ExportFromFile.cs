/*
 * Writes a solver journal that reads a saved case and data file and exports the chosen report
 * fields to an ASCII file, then starts the solver on that journal and outputs the export's path.
 * The inputs and the output are fields tagged by attributes with their side and index:
 * BeforeSolveInstance clears the field list, and Compute reads the fields and sets filename.
 * Nothing happens until runIt is true. The journal and the export are both written in the case
 * file's folder, each with a time-of-day prefix.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Telretix.CFD.Entities.Boundary;
using Telretix.CFD.Entities.Output;
using Telretix.CFD.Entities.Set.recipe;
using Telretix.CFD.Entities.Set.Vof;
using Telretix.Geometry;
using Telretix.GH.CFD.Extensions;
using Grasshopper;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;
using System.IO;
using System.Text;
using IxviRenLib.CFD;

namespace GH_IxviRenCFD.Component
{
    [TData("{2D85C6A8-3A25-4106-BA20-97A6D422F5AD}", "fromfile", (int)GH_Exposure.primary)]
    public class Comp_ExportFromFile : IxviRenCompBase
    {
        [telretixParam2(eIOType.Input, 1, "*.cas.h5", "", false, GH_DataMapping.None, DefaultValue = "")]
        string casedatafile;
        [telretixParam2(eIOType.Input, 2, "fields", "物理量索引，可右键选择", false, GH_DataMapping.None)]
        List<int> fields;
        [telretixParam2(eIOType.Input, 3, "fluentpath", "fluent.exe所在路径，可通过Quick Path组件获取", false, GH_DataMapping.None)]
        string fluentpath;
        [telretixParam2(eIOType.Input, 4, "runIt", "", false, GH_DataMapping.None)]
        bool run;
        [telretixParam2(eIOType.Output, 1, "filename", "导出的计算结果存放的位置", false, GH_DataMapping.None)]
        string filename;
        public Comp_ExportFromFile() : base("Export From File", "Export From File", "计算完成后，如果想导出流域内的其他数据（又没有提前创建探针），可采用本组件来导入。", "05.Result", "IxviRenCFD")
        {
        }
        protected override void BeforeSolveInstance()
        {
            // Cleared before each solve so that indices from an earlier run are not carried into
            // the next journal.
            fields = new List<int>();
            base.BeforeSolveInstance();
        }

        public override void AddedToDocument(GH_Document document)
        {
            this.AddNamedValue<Telretix.CFD.Entities.AnsysEnum.mReportField>(1, typeof(Telretix.CFD.Entities.AnsysEnum.mReportField));
            base.AddedToDocument(document);
        }
        protected override void Compute(IGH_DataAccess DA)
        {
            if (!run) return;
            var folder = Path.GetDirectoryName(casedatafile);
            // Paths are quoted so that a folder name with spaces stays one token for the solver.
            var caseline = "/file/read-case-data \"" + casedatafile + "\"";
            var outfile = $"{Path.Combine(folder, DateTime.Now.ToString("hhmmss") + "_exportfile.out")}";
            // Each index is cast to mReportField and its name is used, with underscores turned
            // into hyphens and the names joined by spaces; for example, indices whose names are
            // a_b and c give "a-b c".
            var fieldstr = string.Join(" ", fields.Select(x => ((Telretix.CFD.Entities.AnsysEnum.mReportField)x).ToString()).ToList()).Replace("_", "-");

            var lindata = $"/file/export/ascii \"{outfile}\" () no {fieldstr} () no q ()";

            var sBuilder = new StringBuilder();
            sBuilder.AppendLine(caseline);
            sBuilder.AppendLine(lindata);
            // The journal ends with an exit command once the read and export commands have run.
            sBuilder.AppendLine("/exit ok");

            var joutfile = Path.Combine(folder, DateTime.Now.ToString("hhmmss") + "_joufile.out");
            File.WriteAllText(joutfile, sBuilder.ToString());
            // Only the fluent path is passed to FluentAssembly; every other constructor argument
            // is null, and the journal is started with the case folder as the second argument.
            var fasm = new FluentAssembly(fluentpath, null, null, null, null, null, null, null);
            fasm.Start(joutfile, folder, FluentAssembly.mRunMode.NormalRun, 1);

            // filename is set to the planned export path as soon as Start returns.
            filename = outfile;
        }
    }
}
