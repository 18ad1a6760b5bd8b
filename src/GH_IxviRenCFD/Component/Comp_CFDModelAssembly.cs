/*
 * Builds a CFD model assembly from boundary components the user has already made. SolveInstance
 * reads a flattened list of BoundaryComponent objects, an interior point and three text paths. It
 * creates the project directory if it is missing, wraps the three paths in a
 * telretixCFDPathControler and hands everything to the CFDModelAssembly constructor. The assembly,
 * its point converted back to a Rhino point and its path data go to the three outputs.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Telretix.CFD.Data;
using Telretix.CFD.Entities.Set;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.Extensions;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_CFDModelAssembly : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Initializes a new instance of the Comp_CFDModelAssembly class.
        /// </summary>
        public Comp_CFDModelAssembly()
          : base("CFD Model Assembly", "CFD Model Assembly", "风洞组装，用于自定义流体模型。"
                , "01.Geometry")
        {
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_components", "_comps", "Boundary Component", GH_ParamAccess.list);
            pManager.AddPointParameter("_inner point", "_pt", "Inner Point", GH_ParamAccess.item);
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._directory_), nameof(mTelretixPathKeyWord._dir_), "", GH_ParamAccess.item, "C:\\tigerkincfd");
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._icempath_), nameof(mTelretixPathKeyWord._icem_), "icemcfd.bat的文件路径", GH_ParamAccess.item, "H:\\ANSYS Inc\\v222\\icemcfd\\win64_amd\\bin\\icemcfd.bat");
            pManager.AddTextParameter(nameof(mTelretixPathKeyWord._fluentpath_), nameof(mTelretixPathKeyWord._fluent_), "fluent.exe的文件路径", GH_ParamAccess.item, "H:\\ANSYS Inc\\v222\\fluent\\ntbin\\win64\\fluent.exe");

            // Flatten merges any data tree wired into the components input into one list, so a
            // single solve sees every component at once.
            pManager.GetParameter(0).DataMapping = GH_DataMapping.Flatten;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("assembly", "assem", "Wind Tunnel Assembly", GH_ParamAccess.item);
            pManager.AddPointParameter("point", "pt", "", GH_ParamAccess.item);
            pManager.AddGenericParameter("_path", "_path", "", GH_ParamAccess.item);
            // Hides the preview of the point output, so the interior point is not drawn in the
            // viewport by default.
            pManager.HideParameter(1);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //模型实例
            List<BoundaryComponent> bcs = new List<BoundaryComponent>();

            #region 输入参数
            // Each failed read returns before anything is built, leaving the outputs empty.
            if (!DA.GetDataList(0, bcs)) { return; };
            Rhino.Geometry.Point3d InnerPt = Rhino.Geometry.Point3d.Unset;
            if (!DA.GetData(1, ref InnerPt)) { return; }

            string directory_ = string.Empty;
            string icem_path = string.Empty;
            string fluent_path = string.Empty;
            if (!DA.GetData(2, ref directory_)) { return; }
            // The directory is created during solving, before the ICEM and Fluent paths are read,
            // so it exists on disk even when one of those later reads fails.
            if (!Directory.Exists(directory_)) Directory.CreateDirectory(directory_);
            if (!DA.GetData(3, ref icem_path)) { return; }
            if (!DA.GetData(4, ref fluent_path)) { return; }
            #endregion

            #region 生成实例
            telretixCFDPathControler path = new telretixCFDPathControler(directory_, icem_path, fluent_path);
            // The inner point is converted to the library's point type with ToTelretix, and output
            // 1 converts the stored point back with ToRhino.
            CFDModelAssembly assembly = new CFDModelAssembly(bcs, InnerPt.ToTelretix(), path);
            #endregion

            #region 输出结果
            DA.SetData(0, assembly);
            DA.SetData(1, assembly.Point.ToRhino());
            DA.SetData(2, assembly.PathData);
            #endregion
        }

        protected override Bitmap Icon => Telretix.GH.CFD.Resource.windtunnelassembly;

        /// <summary>
        /// Grasshopper finds saved instances of this component by this Guid, so it must stay fixed
        /// and differ from the Guids of the other components.
        /// </summary>
        public override Guid ComponentGuid => new Guid("631712F4-C825-43C4-9CD7-221508483A77");
        public override GH_Exposure Exposure => GH_Exposure.secondary;
    }
}
