/*
 * An obsolete, hidden component that packs seven solver inputs into one Flu_Setting object. Three
 * of the integer inputs stand for enums. At registration, each of these gets one named value per
 * enum member, so users can pick by name while the component still receives the integer.
 * SolveInstance reads the inputs by position, so its indices must follow the order in which
 * RegisterInputParams adds them.
 */
using GH_IO.Serialization;
using Grasshopper.Kernel;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Telretix.CFD.Entities;
using Telretix.CFD.Entities.Boundary;
using Telretix.CFD.Entities.Output;
using Telretix.CFD.Entities.Set;
using Telretix.CFD.Entities.Set.recipe;
using Telretix.CFD.Extensions;
using Telretix.CFD.Obsolete;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;
using Telretix.Core;
using Telretix.CFD.Entities.AnsysEnum;
using Grasshopper.Kernel.Parameters;

namespace GH_IxviRenCFD.Obsolete
{
    [Obsolete()]
    public class Comp_FluentSet : IxvirenCFD_CompBase
    {
        protected override Bitmap Icon => Resource.fluSet;

        public override Guid ComponentGuid => new Guid("{CB7870CE-F602-4894-953C-361F8BCA5786}");

        public Comp_FluentSet()
          : base("General Setting", "General Setting", "", "03.Analyze")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.hidden;

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            // The description text is built from the enum itself, so it lists whatever members
            // mFlowModels currently has.
            int statusIndex = pManager.AddIntegerParameter("_status", "_status", AnsysEnum.EnumToString(typeof(mFlowModels)), GH_ParamAccess.item);

            int viscousIndex = pManager.AddIntegerParameter("_viscous", "_viscous", AnsysEnum.EnumToString(typeof(mViscous)), GH_ParamAccess.item);

            pManager.AddNumberParameter("_total_time_", "_total_time_", "", GH_ParamAccess.item, 5);
            pManager.AddIntegerParameter("_iter_num_", "_iter_num_", "", GH_ParamAccess.item, 200);
            pManager.AddIntegerParameter("_max_iter_per_step", "_max_step_", "", GH_ParamAccess.item, 10);

            // The default is cast to mPVCoupling in SolveInstance, so it has to be a defined
            // member of that enum.
            int couplingIndex = pManager.AddIntegerParameter("_p_v_coupling_", "_pv_coupling_", AnsysEnum.EnumToString(typeof(mPVCoupling)), GH_ParamAccess.item, (int)mPVCoupling.SIMPLE);

            // Only the description documents the meaning of 0 and 1. The value itself is passed
            // through to Flu_Setting unchecked.
            pManager.AddIntegerParameter("_initial_method_", "_initial_method_", "0-hyb-initialization,1-inital from velInlet", GH_ParamAccess.item, 0);

            // The indices returned by the Add calls are used here, so these casts stay correct
            // even if the inputs are reordered.
            Param_Integer statusParam = (Param_Integer)pManager[statusIndex];
            Param_Integer viscousParam = (Param_Integer)pManager[viscousIndex];
            Param_Integer couplingParam = (Param_Integer)pManager[couplingIndex];


            #region 列表值绑定
            // GetNames yields strings, so each name is parsed back to its member to get the
            // integer that the named value must carry.
            foreach (var i in Enum.GetNames(typeof(mFlowModels)))
            {
                statusParam.AddNamedValue(i, (int)Enum.Parse(typeof(mFlowModels), i));
            }
            foreach (var i in Enum.GetNames(typeof(mViscous)))
            {
                viscousParam.AddNamedValue(i, (int)Enum.Parse(typeof(mViscous), i));
            }
            foreach (var i in Enum.GetNames(typeof(mPVCoupling)))
            {
                couplingParam.AddNamedValue(i, (int)Enum.Parse(typeof(mPVCoupling), i));
            }
            #endregion
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("setting", "set", "", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Slots are 0 status, 1 viscous, 2 total time, 3 iteration count, 4 max iterations per
            // step, 5 pressure-velocity coupling and 6 initial method.
            int status = 0;
            DA.GetData(0, ref status);

            int viscous = 0;
            DA.GetData(1, ref viscous);

            double totalTimeSec = 0.0;
            DA.GetData(2, ref totalTimeSec);

            int iterNum = 0;
            DA.GetData(3, ref iterNum);

            int maxIterPerStep = 0;
            DA.GetData(4, ref maxIterPerStep);

            // Starting from SIMPLE matches the registered default for slot 5.
            int pvCoupling = (int)mPVCoupling.SIMPLE;
            DA.GetData(5, ref pvCoupling);

            int initialMethod = 0;
            DA.GetData(6, ref initialMethod);

            // The constructor takes the iteration count and max per step before the total time,
            // which is not the order in which the inputs are read. The integer casts to enums are
            // not range-checked by C#.
            var setting = new Flu_Setting((Telretix.CFD.Entities.AnsysEnum.mFlowModels)status, (mViscous)viscous, iterNum, maxIterPerStep, totalTimeSec, (mPVCoupling)pvCoupling, initialMethod);

            DA.SetData(0, setting);
        }
    }
}
