/*
 * Packages five solver settings for a steady flow case into a Recipe_SteadyFlow. The input fields
 * carry their default values through their attributes. Compute passes them to the constructor in
 * the same order as their input indices and assigns the result to the output field.
 */
using Grasshopper.Kernel;
using Telretix.CFD.Entities.AnsysEnum;
using Telretix.CFD.Entities.Set.recipe;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    [TData("{CFB94036-C688-4D6A-A0C3-EC729DFC1B43}", "steadyflow",(int)GH_Exposure.primary)]
    public class Comp_Recipe_SteadyFlow : IxviRenCompBase 
    {
        [telretixParam2(eIOType.Input, 1, "viscous", "粘性模型", DefaultValue = mViscous.k_omega_SST)]
        mViscous viscous;
        [telretixParam2(eIOType.Input, 2, "num_of_Iter", "迭代步数", DefaultValue = 500)]
        int iterNum;
        [telretixParam2(eIOType.Input, 3, "max_iternum_per_step", "每步最大迭代数", DefaultValue = 20)]
        int maxIterNumPerStep;
        [telretixParam2(eIOType.Input, 4, "initial_method", "初始化方法", DefaultValue = Flu_Recipe_Base.mInitialMethod.Hybrid)]
        Flu_Recipe_Base.mInitialMethod mInitialMethod;
        [telretixParam2(eIOType.Input, 5, "pressure_vel_coupling", "压力速度耦合方法", DefaultValue = mPVCoupling.Coupled)]
        mPVCoupling mPV;

        [telretixParam2(eIOType.Output, 1, "steady flow recipe")]
        Recipe_SteadyFlow recipe;
        public Comp_Recipe_SteadyFlow() : base("Steady Flow", "Steady Flow", "稳态求解设置", "03.Recipe", "IxviRenCFD")
        {
        }
        protected override void Compute(IGH_DataAccess DA)
        {
            // A new recipe object is created on each solve rather than the previous one being
            // updated.
            recipe = new Recipe_SteadyFlow(viscous, iterNum, maxIterNumPerStep, mInitialMethod, mPV);
        }
    }
}
