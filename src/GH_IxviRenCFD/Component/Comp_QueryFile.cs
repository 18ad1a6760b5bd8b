/*
 * Looks up files under a directory in one of two modes chosen from the right-click menu. In Name
 * mode it looks up one file through FindFile. In postfix mode Directory.GetFiles returns all
 * top-level matches for a search pattern. The mode lives in mType, which Write saves and Read
 * restores as an integer. Picking a menu item renames the second input to suit the mode, shows the
 * mode as the component message and re-solves.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Policy;
using Telretix.GH.CFD.Template;
using GH_IO.Serialization;
using Telretix.Core.Extensions;

namespace GH_IxviRenCFD.Component
{
    public class Comp_QueryFile : IxvirenCFD_CompBase
    {

        #region 枚举
        /// <summary>
        /// Write saves the integer values of these members, so reordering or inserting members
        /// changes how saved documents are read back.
        /// </summary>
        public enum mQueryType
        {
            Name, postfix
        }
        #endregion

        #region 自定义属性

        /// <summary>
        /// Defaults to Name, the member with value 0, until a menu pick or Read sets it.
        /// </summary>
        public mQueryType mType { get; set; }

        #endregion

        public Comp_QueryFile() : base("Query File", "Query File" , "从文件夹中查找某个具体的文件（递归方式），文件可位于输入文件夹内的子文件夹中。", "06.Utility") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("_directory", "_dir", "文件夹路径", GH_ParamAccess.item);
            pManager.AddTextParameter("_file_name", "_name", "文件名称（带后缀），如fluent.exe", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("full_path", "full_path", "返回文件的全路径", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string dir = string.Empty;
            string file_name = string.Empty;

            // Both inputs are required; if either one is missing the output stays empty.
            if (!DA.GetData(0, ref dir))
            {
                return;
            }
            if (!DA.GetData(1, ref file_name))
            {
                return;
            }

            string fullpath = string.Empty;

            switch (mType)
            {

                case mQueryType.Name:
                    {
                        // Name mode always outputs a list of exactly one entry, whatever FindFile
                        // returns.
                        fullpath = FileExtension.FindFile(dir, file_name);
                        DA.SetDataList(0, new List<string>() { fullpath });
                        break;
                    }
                case mQueryType.postfix:
                    {
                        // Pattern mode treats the text as a search pattern with wildcards, such as
                        // *.msh. Directory.GetFiles searches only the top folder, not its
                        // subfolders, and throws if the directory does not exist.
                        string[] files = Directory.GetFiles(dir, file_name);
                        DA.SetDataList(0, files.ToList());
                        break;
                    }
                default:
                    break;
            }

        }

        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("myenumType1"))
            {

                // The key exists only in documents saved through Write, so documents without it
                // keep the default mode.
                this.mType = (mQueryType)reader.GetInt32("myenumType1");
            }
            return base.Read(reader);
        }
        public override bool Write(GH_IWriter writer)
        {
            writer.SetInt32("myenumType1", (int)this.mType);
            return base.Write(writer);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Telretix.GH.CFD.Resource.queryfile;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("BBD8041A-5BB0-4CB3-B750-CA3A81654C53"); }
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            //获取枚举类型
            string[] typeNames = Enum.GetNames(typeof(mQueryType));

            for (int i = 0; i < typeNames.Length; i++)
            {
                // Copying the name into a local inside the loop gives each menu delegate its own
                // value to capture.
                string name = typeNames[i];
                GH_DocumentObject.Menu_AppendItem(menu, name, delegate (Object o, EventArgs e)
                {
                    //当右键单击枚举类型，则设置选中的枚举类型
                    this.mType = (mQueryType)(Enum.Parse(typeof(mQueryType), name));
                    //根据枚举类型设置组件反应
                    switch (mType)
                    {
                        case mQueryType.Name:
                            // Only the label of the second input changes, not its type or data, so
                            // switching modes keeps existing wires connected.
                            this.Params.Input[1].Name = "_file_name";
                            this.Params.Input[1].NickName = "_file_name";
                            break;                      
                        case mQueryType.postfix:
                            this.Params.Input[1].Name = "_pattern";
                            this.Params.Input[1].NickName = "_pattern";
                            break;
                        default:
                            break;
                    }

                    this.Message = this.mType.ToString();
                    // Recomputes at once so the output follows the new mode.
                    this.ExpireSolution(true);

                });
            }

            base.AppendAdditionalComponentMenuItems(menu);
        }
    }
}
