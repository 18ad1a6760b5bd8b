/*
 * Packages the settings of a transient flow case into a Recipe_UnSteadyFlow. These are the
 * simulated duration, the Courant number and the initial time step, plus the same viscous,
 * iteration, initialisation and coupling choices as the steady recipe. Compute assigns the new
 * recipe to the output field.
 */
using Grasshopper.Kernel;
using Telretix.CFD.Entities.AnsysEnum;
using Telretix.CFD.Entities.Set.recipe;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    [TData("{CFB94036-C688-4D6A-A0C4-EC729DFC1B43}", "unsteadyflow", (int)GH_Exposure.primary)]
    public class Comp_Recipe_UnSteadyFlow : IxviRenCompBase
    {
        [telretixParam2(eIOType.Input, 1, "total_time", "求解时长", DefaultValue = 5d)]
        double totalTime;
        [telretixParam2(eIOType.Input, 2, "viscous", "粘性模型", DefaultValue = mViscous.k_omega_SST)]
        mViscous viscous;
        [telretixParam2(eIOType.Input, 3, "num_of_Iter", "迭代步数", DefaultValue = 500)]
        int iterNum;
        [telretixParam2(eIOType.Input, 4, "max_iternum_per_step", "每步最大迭代数量", DefaultValue = 20)]
        int maxIterNumPerStep;
        [telretixParam2(eIOType.Input, 5, "initial_method", "初始化方法", DefaultValue = Flu_Recipe_Base.mInitialMethod.Hybrid)]
        Flu_Recipe_Base.mInitialMethod mInitialMethod;
        [telretixParam2(eIOType.Input, 6, "pressure_vel_coupling", "压力速度耦合方法", DefaultValue = mPVCoupling.Coupled)]
        mPVCoupling mPV;
        [telretixParam2(eIOType.Input, 7, "courant_number", "库朗特数", DefaultValue = 1.0)]
        double Courant=1;
        [telretixParam2(eIOType.Input, 8, "inital_step", "初始步长", DefaultValue = 0.00001d)]
        double initalTimeStep;

        [telretixParam2(eIOType.Output, 1, "unsteady flow recipe")]
        Recipe_UnSteadyFlow recipe;
        public Comp_Recipe_UnSteadyFlow() : base("Unsteady Flow", "Unsteady Flow", "瞬态求解设置", "03.Recipe", "IxviRenCFD")
        {
        }
        protected override void Compute(IGH_DataAccess DA)
        {
            // The constructor takes total time, Courant number and initial step first, which are
            // inputs 1, 7 and 8, followed by inputs 2 to 6 in order. Keep this mapping when adding
            // or reordering inputs.
            recipe = new Recipe_UnSteadyFlow(totalTime, Courant, initalTimeStep, viscous, iterNum, maxIterNumPerStep, mInitialMethod, mPV);

        }
    }
}
