/*
 * Outputs one path that the user picks through the right-click menu, either a file or a folder.
 * The pick is stored in outfile, and each confirmed pick re-solves the component.
 */
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;

using System;
using Grasshopper.Kernel.Data;
using System.Windows.Forms;
using Telretix.GH.CFD.Template;
using Telretix.CFD.Data;
using Telretix.CFD.Entities.Set;
using Telretix.GH.CFD.myAttribute;
using System.IO;

namespace GH_IxviRenCFD.Component
{
    [TData("{EB1B2D7A-7326-4675-9036-8684E8FA23F7}", "selfile", (int)GH_Exposure.secondary)]
    public class Comp_SelFile : IxviRenCompBase
    {
        #region inputs

        /// <summary>
        /// Declared by its attribute as the name output; it holds the last path picked through
        /// either menu item.
        /// </summary>
        [telretixParam2(eIOType.Output, 1, "name", "", false)]
        string outfile;

        #endregion

        #region constructor

        public Comp_SelFile() : base("Select File", "Select File", "选择一个文件或一个文件夹，与GH自带的功能一致。", "06.Utility", "IxviRenCFD") { }
        #endregion

        protected override void AppendAdditionalComponentMenuItems(ToolStripDropDown menu)
        {
            GH_Component.Menu_AppendItem(menu, "Select a directory", directoryHandler);
            GH_Component.Menu_AppendItem(menu, "Select a file", fileHandler);

            base.AppendAdditionalComponentMenuItems(menu);
        }

        /// <summary>
        /// Cancelling the dialog keeps the previous path and does not re-solve; only an OK stores
        /// the file and expires the solution.
        /// </summary>
        void fileHandler(object sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                outfile = dialog.FileName;
                this.ExpireSolution(true);
            }
        }
        /// <summary>
        /// Works like the file handler but stores a folder path, so the single output can carry
        /// either kind of path.
        /// </summary>
        void directoryHandler(object sender, EventArgs e)
        {
            using var dialog = new System.Windows.Forms.FolderBrowserDialog();

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                outfile = dialog.SelectedPath;
                this.ExpireSolution(true);
            }
        }
    }
}
