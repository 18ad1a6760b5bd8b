/*
 * Finds the two tool launcher files under a folder the user picks from the right-click menu and
 * outputs their paths. The folder is held in dir, shown as the component message, saved under a
 * key by Write and restored by Read. SolveInstance outputs nothing until the folder is set.
 */
using Grasshopper.Kernel;
using GH_IO.Serialization;
using System;
using Telretix.GH.CFD.Template;
using Telretix.CFD.Data;
using Telretix.Core.Extensions;

namespace GH_IxviRenCFD.Component
{
    public class Comp_QuickPath : IxvirenCFD_CompBase
    {
        public Comp_QuickPath() : base("Quick Path", "Quick Path" , "通过Ansys的文件夹获取icem.bat及fluent.exe的绝对路径,右键电池，选择ANSYS的安装路径，如D:\\ANSYS Inc\\v222", "06.Utility") { }
        #region 属性
        /// <summary>
        /// Folder chosen through the menu; it stays empty until a pick or a restored document sets
        /// it.
        /// </summary>
        string dir = string.Empty;
        #endregion
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("icem", "icem", "", GH_ParamAccess.item);
            pManager.AddTextParameter("fluent", "fluent", "", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Until a folder is picked, both outputs stay empty.
            if (!string.IsNullOrEmpty(dir))
            {
                // Each launcher is looked up by its file name through FindFile, the same helper
                // that the Query File name mode calls.
                DA.SetData(0, Telretix.Core.Extensions.FileExtension.FindFile(dir, "icemcfd.bat"));
                DA.SetData(1, Telretix.Core.Extensions.FileExtension.FindFile(dir, "fluent.exe"));
            }
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Telretix.GH.CFD.Resource.quickFile;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("BBD8041A-5BB0-5CB3-B750-CA3A81654C53"); }
        }

        public override GH_Exposure Exposure { get { return GH_Exposure.secondary; } }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            base.AppendAdditionalComponentMenuItems(menu);
            GH_DocumentObject.Menu_AppendItem(menu, "Select a directory", handler);
        }

        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();
        }

        #region sync
        public override bool Read(GH_IReader reader)
        {
            if (reader.ItemExists("mdirectory"))
            {
                this.dir = reader.GetString("mdirectory");
            }
            return base.Read(reader);
        }
        public override bool Write(GH_IWriter writer)
        {
            // Written even when empty, so Read finds the key when the document is reopened whether
            // or not a folder was chosen.
            writer.SetString("mdirectory", this.dir);

            return base.Write(writer);
        }
        #endregion

        /// <summary>
        /// The using declaration disposes the dialog after use. The solution is expired even on
        /// cancel, and then re-runs with the folder already stored.
        /// </summary>
        void handler(object sender, EventArgs e)
        {
            using System.Windows.Forms.FolderBrowserDialog fd = new System.Windows.Forms.FolderBrowserDialog();
            if (fd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                dir = fd.SelectedPath;
                // The chosen folder is shown under the component as its message.
                this.Message = dir;
            }

            this.ExpireSolution(true);
        }
    }
}
