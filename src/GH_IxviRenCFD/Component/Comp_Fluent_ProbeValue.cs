/*
 * Reads solver result files back into Grasshopper through ResultReader, in three components. One
 * turns a point-probe report into titles and one number branch per column. One lists the flow
 * times of the zone exports and the fields found in the latest export. One returns the mesh nodes
 * of a chosen export together with a field's values. Each solve waits for a true toggle, unwraps
 * the generic input with Unwrap, and shows any exception as an error message on the component.
 * Comp_ZoneProbeValue can also switch its parameter layout from its context menu, and the mode is
 * saved with the document.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Telretix.CFD.Entities.Output;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Template;
using Telretix.GH.CFD.IO;
using Telretix.CFD.Entities.AnsysEnum;

namespace GH_IxviRenCFD.Component
{
    /// <summary>
    /// Reads the point-probe report file back: the column titles and one branch per column.
    /// </summary>
    public class Comp_Fluent_ProbeValue : IxvirenCFD_CompBase
    {
        public Comp_Fluent_ProbeValue() : base("Point Probe Value", "Point Probe Value", "获取节点探针的计算结果", "05.Result") { }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assembly_or_file", "_assem_or_file", "流域组装 或 计算文本文件路径\nAssembly or ResultFilePath", GH_ParamAccess.item);
            pManager.AddBooleanParameter("_toggle_", "_toggle_", "", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("title", "title", "计算文件中各物理量的名称", GH_ParamAccess.list);
            pManager.AddNumberParameter("results", "results", "计算文件中各物理量的数值", GH_ParamAccess.tree);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            object input = null;
            bool _toggle_ = false;
            DA.GetData(1, ref _toggle_);
            // The toggle is read first: while it is false, or while no assembly or path is wired,
            // nothing is read from disk and the outputs stay empty.
            if (!_toggle_ || !DA.GetData(0, ref input)) { return; }
            try
            {
                // PathOf resolves the assembly or path to the report file, and ReadReportFile
                // returns the column titles together with one list of values per column.
                var (titles, columns) = ResultReader.ReadReportFile(ResultReader.PathOf(Unwrap(input), false));
                DA.SetDataList(0, titles);
                // Each column becomes one branch, numbered by its position in columns.
                DA.SetDataTree(1, Tree(columns));
            }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
        }

        /// <summary>The value a generic input holds (an assembly or a path), not its wrapper.</summary>
        internal static object Unwrap(object o) => (o as IGH_Goo)?.ScriptVariable() ?? o;

        /// <summary>One branch {i} per list.</summary>
        internal static GH_Structure<GH_Number> Tree(IEnumerable<List<double>> lists)
        {
            var tree = new GH_Structure<GH_Number>();
            int i = 0;
            // Example: two columns of three values give branches {0} and {1} with three numbers
            // each. EnsurePath creates each branch before its values are added, so an empty list
            // still yields an empty branch.
            foreach (var l in lists) tree.EnsurePath(new GH_Path(i++)).AddRange(l.Select(v => new GH_Number(v)));
            return tree;
        }

        protected override System.Drawing.Bitmap Icon => Resource.result;
        public override Guid ComponentGuid => new Guid("{0F31284D-C649-4444-BF33-BF9B0B710AE7}");
    }

    /// <summary>
    /// Lists the flow time of every zone-probe export in a result directory, along with the field
    /// indices found in the titles of the last export.
    /// </summary>
    public class Comp_Result_database : IxvirenCFD_CompBase
    {
        public Comp_Result_database() : base("Result DataBase", "Result DataBase", "解析流域探针（zone probe）中的数据结构，返回时间、物理量代号，用于后续数据处理及分类等。", "05.Result")
        {

        }
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assembly", "_assem", "Assembly or Result Directory", GH_ParamAccess.item);//0
            pManager.AddBooleanParameter("_toggle_", "_toggle_", "", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddNumberParameter("flow time", "flow time", "时间", GH_ParamAccess.list);
            pManager.AddIntegerParameter("field", "field", "物理量索引\n" + AnsysEnum.EnumToString(typeof(Telretix.CFD.Entities.AnsysEnum.mReportField)), GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            object input = null;
            bool _toggle_ = false;
            DA.GetData(1, ref _toggle_);
            if (!_toggle_ || !DA.GetData(0, ref input)) { return; }
            try
            {
                // Exports returns entries that each carry a time and a path; Last() throws when
                // there are none, and the catch reports that as an error.
                var exports = ResultReader.Exports(ResultReader.PathOf(Comp_Fluent_ProbeValue.Unwrap(input), true));
                // Only the last export's titles are parsed, so a field that appears only in
                // earlier exports is not listed.
                var fields = ResultReader.Fields(ResultReader.ReadExport(exports.Last().path).titles);
                DA.SetDataList(0, exports.Select(x => x.time));
                // Fields are output as their integer enum values, which are the indices listed in
                // the field output's description.
                DA.SetDataList(1, fields.Select(f => (int)f));
            }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
        }

        protected override System.Drawing.Bitmap Icon => Resource.result_db;
        public override Guid ComponentGuid => new Guid("{FF25BEA6-117D-46A6-B811-4355B9E6FF0A}");
    }

    /// <summary>
    /// Returns the mesh node points of one zone export and the values of a chosen field at those
    /// nodes. In ByFile mode it instead returns every recognised field of a single given export
    /// file, as a tree.
    /// </summary>
    public class Comp_ZoneProbeValue : IxvirenCFD_CompBase, IGH_VariableParameterComponent
    {
        private int numbertree;
        /// <summary>
        /// General resolves the input to a set of timed exports and picks one by flow time; ByFile
        /// treats the input as the path of a single export.
        /// </summary>
        public enum mRunmode
        {
            General,
            ByFile,
        }
        /// <summary>
        /// Label shown as the component message; it is written with the document and restored by
        /// Read.
        /// </summary>
        public string DisplayName = "general";
        public Comp_ZoneProbeValue() : base("Zone Probe Value", "Zone Probe Value", "获取流域探针的计算结果", "05.Result") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assem_or_dir", "_asse_or_dir", " Assembly or Result Dir Path", GH_ParamAccess.item);//0
            var id = pManager.AddIntegerParameter("_field", "_field", "待提取物理量索引\n" + AnsysEnum.EnumToString(typeof(mReportField)), GH_ParamAccess.item);//1
            pManager.AddNumberParameter("_flowTime", "_t", "提取结果的时间（瞬态），稳态输入0获取最终计算结果", GH_ParamAccess.item);//2
            pManager.AddBooleanParameter("_toggle_", "_toggle_", "", GH_ParamAccess.item, false);//3
            // The field input gets one named value per mReportField name, so an index can be
            // chosen by name from the input's context menu.
            var p = pManager[id] as Grasshopper.Kernel.Parameters.Param_Integer;
            var names = Enum.GetNames(typeof(mReportField));

            foreach (var x in names)
            {
                p.AddNamedValue(x, (int)Enum.Parse(typeof(mReportField), x));
            }
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("point", "pt", "网格节点", GH_ParamAccess.list);
            pManager.AddNumberParameter("results", "results", "节点对应的物理量", GH_ParamAccess.list);
        }

        protected override void BeforeSolveInstance()
        {
            numbertree = 0;
            base.BeforeSolveInstance();
        }

        /// <summary>
        /// The toggle is the last input in every layout; General reads the field and flow time
        /// just before it, so the menu's five-input layout works as well as the default one.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int n = Params.Input.Count, field = 0;
            double time = 0;
            object input = null;
            bool _toggle_ = false;
            // Worked indices: with the four default inputs, n - 3 and n - 2 are 1 and 2; in the
            // five-input General layout they are 2 and 3.
            DA.GetData(n - 1, ref _toggle_);
            if (!_toggle_ || !DA.GetData(0, ref input)) { return; }
            try
            {
                input = Comp_Fluent_ProbeValue.Unwrap(input);
                // In ByFile mode exports stays null, and that null later selects the whole-file
                // path, skips the field check and produces the tree output.
                var exports = Runmode == mRunmode.ByFile ? null : ResultReader.Exports(ResultReader.PathOf(input, true));
                DA.GetData(n - 3, ref field);
                // Example for the selection below: with exports at 0.5, 1.0 and 1.5 and a flow
                // time of 1.2, the distances are 0.7, 0.2 and 0.3, so the 1.0 export is read; on a
                // tie, OrderBy keeps the export listed first.
                DA.GetData(n - 2, ref time);
                // Flow time 0 takes the last export, any other the export nearest to it.
                var (titles, columns) = ResultReader.ReadExport(exports == null ? input.ToString()
                    : (time == 0 ? exports.Last() : exports.OrderBy(x => Math.Abs(x.time - time)).First()).path);
                // Finds the three coordinate columns by title; IndexOf gives -1 for a missing
                // title, and the check below turns that into an error.
                var xyz = new[] { "x-coordinate", "y-coordinate", "z-coordinate" }.Select(t => titles.IndexOf(t)).ToArray();
                // The field's column title comes from FluentAssembly.FieldName; k is checked and
                // used only in General mode.
                var k = titles.IndexOf(IxviRenLib.CFD.FluentAssembly.FieldName((mReportField)field));
                if (xyz.Contains(-1)) throw new System.IO.InvalidDataException("no node coordinates in the export");
                if (exports != null && k < 0) throw new System.IO.InvalidDataException($"field {(mReportField)field} is not in the export");
                // The journal scaled a millimetre mesh to metres: the points go back to model units.
                var s = Rhino.RhinoDoc.ActiveDoc.ModelUnitSystem == Rhino.UnitSystem.Millimeters ? 1000 : 1;
                // Points are built row by row from the x, y and z columns and multiplied by s; for
                // example, a node at 0.25 becomes 250 in a millimetre document, while other unit
                // systems keep the value as read.
                DA.SetDataList(0, columns[xyz[0]].Select((x, i) => s * new Point3d(x, columns[xyz[1]][i], columns[xyz[2]][i])));
                // General outputs only the chosen column, as a list; ByFile outputs one branch per
                // field that ResultReader.Fields recognises in the titles, built with Tree.
                if (exports != null) DA.SetDataList(1, columns[k]);
                else DA.SetDataTree(1, Comp_Fluent_ProbeValue.Tree(ResultReader.Fields(titles).Select(f => columns[titles.IndexOf(IxviRenLib.CFD.FluentAssembly.FieldName(f))])));
            }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
        }

        protected override Bitmap Icon => Resource.srfResult;
        public override Guid ComponentGuid => new Guid("{0F31284D-C649-4444-BF33-BF9B0B710AE6}");
        /// <summary>
        /// Defaults to General, the enum's first value, so a new component reads timed exports
        /// until ByFile is chosen from the menu.
        /// </summary>
        public mRunmode Runmode { get; set; }
        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            // Each menu item rebuilds the whole parameter layout for its mode.
            Grasshopper.Kernel.GH_DocumentObject.Menu_AppendItem(menu, "General", (x, y) => { SetGeneralMode(x, y); });
            Grasshopper.Kernel.GH_DocumentObject.Menu_AppendItem(menu, "ByFile", (x, y) => { SetByFileMode(x, y); });
        }
        /// <summary>
        /// Replaces the inputs with assembly, recorder, field, flow time and toggle, and the
        /// outputs with a point list and a number list, then sets the mode to General and shows it
        /// as the message.
        /// </summary>
        public void SetGeneralMode(object o, EventArgs e)
        {
            var assembly = new Grasshopper.Kernel.Parameters.Param_GenericObject
            {
                Name = "Wind Tunnel Assembly",
                NickName = "Assembly",
                Description = "Assembly or Result Dir Path",
                Access = GH_ParamAccess.item
            };

            var outPutSurfaceRecord = new Grasshopper.Kernel.Parameters.Param_GenericObject
            {
                Name = "Surface Recorder",
                NickName = "Surface Recorder",
                Description = "Recorder or BoudaryName",
                Access = GH_ParamAccess.item
            };

            //Field
            var field = new Grasshopper.Kernel.Parameters.Param_Integer
            {
                Name = "Field",
                NickName = "Field",
                Description = AnsysEnum.EnumToString(typeof(Telretix.CFD.Entities.AnsysEnum.mReportField)),
                Access = GH_ParamAccess.item,
            };


            var flowTime = new Grasshopper.Kernel.Parameters.Param_Number
            {
                Name = "FlowTime",
                NickName = "FlowTime",
                Description = "",
                Access = GH_ParamAccess.item
            };

            var toggle = new Grasshopper.Kernel.Parameters.Param_Boolean
            {
                Name = "Toggle",
                NickName = "Toggle",
                Description = "",
                Access = GH_ParamAccess.item
            };
            // The toggle starts as false, so the rebuilt component reads nothing until it is
            // switched on.
            toggle.SetPersistentData(false);

            var point = new Grasshopper.Kernel.Parameters.Param_Point
            {
                Name = "Point",
                NickName = "Point",
                Description = "",
                Access = GH_ParamAccess.list
            };

            var res = new Grasshopper.Kernel.Parameters.Param_Number
            {
                Name = "Results",
                NickName = "Results",
                Description = "",
                Access = GH_ParamAccess.list
            };

            var iPara = new List<Object>
            {
                assembly,outPutSurfaceRecord,field,flowTime,toggle
            };
            var oPara = new List<Object>
            {
                point,res
            };

            Runmode = mRunmode.General;
            DisplayName = Runmode.ToString();
            Message = DisplayName;
            RegistParam(iPara, null, oPara);
        }
        /// <summary>
        /// Replaces the inputs with a file path and a toggle; results use tree access because the
        /// whole export is returned, one branch per field.
        /// </summary>
        public void SetByFileMode(object o, EventArgs e)
        {
            var filePath = new Grasshopper.Kernel.Parameters.Param_String
            {
                Name = "File",
                NickName = "File",
                Description = "",
                Access = GH_ParamAccess.item
            };

            var toggle = new Grasshopper.Kernel.Parameters.Param_Boolean
            {
                Name = "Toggle",
                NickName = "Toggle",
                Description = "",
                Access = GH_ParamAccess.item
            };
            toggle.SetPersistentData(false);

            var point = new Grasshopper.Kernel.Parameters.Param_Point
            {
                Name = "Point",
                NickName = "Point",
                Description = "",
                Access = GH_ParamAccess.list
            };

            var res = new Grasshopper.Kernel.Parameters.Param_Number
            {
                Name = "Results",
                NickName = "Results",
                Description = "",
                Access = GH_ParamAccess.tree
            };


            var iPara = new List<Object>
            {
                filePath,toggle
            };
            var oPara = new List<Object>
            {
                point,res
            };

            Runmode = mRunmode.ByFile;

            DisplayName = Runmode.ToString();
            Message = DisplayName;
            this.RegistParam(iPara, null, oPara);
        }

        /// <summary>
        /// Each object is registered by its concrete parameter type. The outputs are replaced only
        /// when oParams is given; otherwise the current outputs stay.
        /// </summary>
        private void RegistParam(List<Object> iParams, System.Drawing.Bitmap icon, List<Object> oParams = null)
        {
            // Old inputs are unregistered with their wires before the new ones are registered, so
            // each mode fully replaces the layout.
            while (Params.Input.Count > 0)
            {
                Params.UnregisterInputParameter(Params.Input[0], true);
            }

            // An object that matches none of the listed types is skipped without an error.
            foreach (var p in iParams)
            {
                if (p is Grasshopper.Kernel.Parameters.Param_String)
                {
                    Params.RegisterInputParam(p as Grasshopper.Kernel.Parameters.Param_String);
                }
                if (p is Grasshopper.Kernel.Parameters.Param_Number)
                {
                    Params.RegisterInputParam(p as Grasshopper.Kernel.Parameters.Param_Number);
                }
                if (p is Grasshopper.Kernel.Parameters.Param_Integer)
                {
                    Params.RegisterInputParam(p as Grasshopper.Kernel.Parameters.Param_Integer);
                }
                if (p is Grasshopper.Kernel.Parameters.Param_GenericObject)
                {
                    Params.RegisterInputParam(p as Grasshopper.Kernel.Parameters.Param_GenericObject);
                }
                if (p is Grasshopper.Kernel.Parameters.Param_Boolean)
                {
                    Params.RegisterInputParam(p as Grasshopper.Kernel.Parameters.Param_Boolean);
                }
            }

            if (oParams != null)
            {
                while (Params.Output.Count > 0)
                {
                    Params.UnregisterOutputParameter(Params.Output[0], true);
                }

                foreach (var p in oParams)
                {
                    if (p is Grasshopper.Kernel.Parameters.Param_String)
                    {
                        Params.RegisterOutputParam(p as Grasshopper.Kernel.Parameters.Param_String);
                    }
                    if (p is Grasshopper.Kernel.Parameters.Param_Number)
                    {
                        Params.RegisterOutputParam(p as Grasshopper.Kernel.Parameters.Param_Number);
                    }
                    if (p is Grasshopper.Kernel.Parameters.Param_Integer)
                    {
                        Params.RegisterOutputParam(p as Grasshopper.Kernel.Parameters.Param_Integer);
                    }
                    if (p is Grasshopper.Kernel.Parameters.Param_GenericObject)
                    {
                        Params.RegisterOutputParam(p as Grasshopper.Kernel.Parameters.Param_GenericObject);
                    }
                    if (p is Grasshopper.Kernel.Parameters.Param_Boolean)
                    {
                        Params.RegisterOutputParam(p as Grasshopper.Kernel.Parameters.Param_Boolean);
                    }
                    if (p is Grasshopper.Kernel.Parameters.Param_Point)
                    {
                        Params.RegisterOutputParam(p as Grasshopper.Kernel.Parameters.Param_Point);
                    }
                }
            }

            // Tells Grasshopper the layout has changed, applies the given icon as an override, and
            // recomputes at once with the new parameters.
            Params.OnParametersChanged();
            SetIconOverride(icon);

            ExpireSolution(true);
        }

        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);
            // Set after the base call, so the message shows the current DisplayName, including one
            // restored by Read.
            this.Message = DisplayName;
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Both keys are optional: a file that lacks them keeps the defaults, General and
            // "general".
            if (reader.ItemExists("flufilemode"))
            {
                Runmode = (mRunmode)reader.GetInt32("flufilemode");
            }
            if (reader.ItemExists("flufiletext"))
            {
                DisplayName = reader.GetString("flufiletext");
            }

            return base.Read(reader);
        }


        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // These keys match the ones Read looks for; the mode is stored as its integer enum
            // value.
            writer.SetInt32("flufilemode", (int)Runmode);
            writer.SetString("flufiletext", DisplayName);

            return base.Write(writer);
        }

        public bool CanInsertParameter(GH_ParameterSide side, int index)
        {
            return true;
        }

        public bool CanRemoveParameter(GH_ParameterSide side, int index)
        {
            // Only inputs after the first can be removed; the input at index 0 and every output
            // stay fixed.
            if (side == GH_ParameterSide.Input && index > 0)
                return true;

            return false;
        }

        public IGH_Param CreateParameter(GH_ParameterSide side, int index)
        {
            // Any inserted parameter, on either side, is a number parameter named para plus its
            // index, for example para2 at index 2. Because SolveInstance counts from the end, an
            // input added after the toggle takes the toggle's slot.
            Grasshopper.Kernel.Parameters.Param_Number _param = new Grasshopper.Kernel.Parameters.Param_Number();

            _param.NickName = string.Format("para{0}", index);

            return _param;
        }

        public bool DestroyParameter(GH_ParameterSide side, int index)
        {
            return true;
        }

        public void VariableParameterMaintenance()
        {
        }
    }
}
