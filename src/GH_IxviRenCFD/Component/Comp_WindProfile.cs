/*
 * Builds a wind velocity profile from a reference speed and a ground-roughness category and passes
 * it on as one generic item for boundary definitions. The same object is then sampled: GenSeries
 * gives heights from the count and step inputs, and GetV gives the speed at each height. These
 * come out as paired lists, together with the profile's w0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Telretix.GH.CFD.Template;
using Telretix.CFD.Entities.Set;
using Telretix.CFD.Entities;
using Telretix.CFD.Entities.AnsysEnum;

namespace GH_IxviRenCFD.Component
{
    /// <summary>
    /// 用于定义带梯度的风速度入口，配合Boundary Component使用
    /// </summary>
    public class Comp_WindProfile : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Set from inputs 2 and 3 in each solution; their defaults of 100 and 1.0 come from the
        /// input registration.
        /// </summary>
        int number;
        double delta;

        #region 构造
        public Comp_WindProfile()
            : base("Wind Profile", "Wind Profile"
                  , "用于定义带梯度的风速度入口，配合Boundary Component使用"
                  , "06.Utility")
        {

        } 
        #endregion

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            
            pManager.AddNumberParameter("_v0", "_v0", "m/s", GH_ParamAccess.item);
            // Roughness is given as the integer value of a ground category, B by default, and the
            // input description lists the categories.
            pManager.AddIntegerParameter("_grdRoughness_", "_rough_", "Ground Roughness\n"+AnsysEnum.EnumToString(typeof(Flu_VelocityProfile.mGroundCoarse)), GH_ParamAccess.item, (int)Flu_VelocityProfile.mGroundCoarse.B);
            pManager.AddIntegerParameter("number_", "number_", "仅用于生成风剖面数据", GH_ParamAccess.item, 100);
            pManager.AddNumberParameter("delta_", "delta_", "仅用于生成风剖面数据", GH_ParamAccess.item, 1.0);

            // Named values attach each category name to its integer on the roughness input, so
            // users can pick a category by name.
            Grasshopper.Kernel.Parameters.Param_Integer p = this.Params.Input[1] as Grasshopper.Kernel.Parameters.Param_Integer;
            foreach (var item in Enum.GetNames(typeof(Flu_VelocityProfile.mGroundCoarse)))
            {
                p.AddNamedValue(item, (int)Enum.Parse(typeof(Flu_VelocityProfile.mGroundCoarse), item));
            }
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("wind_profile", "profile", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("w0", "w0", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("z", "z", "", GH_ParamAccess.list);
            pManager.AddNumberParameter("v", "v", "", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double v0 = 0;
            DA.GetData(0, ref v0);

            // Falls back to category B if GetData provides nothing.
            int roughness = (int)Flu_VelocityProfile.mGroundCoarse.B;
            DA.GetData(1, ref roughness);

            DA.GetData(2,ref number);
            DA.GetData(3, ref delta);

            // The integer is cast to the enum without a range check, so a number that matches no
            // member still becomes an enum value.
            var v_profile = new Flu_VelocityProfile(v0, (Flu_VelocityProfile.mGroundCoarse)roughness);
            // GenSeries produces the heights from number and delta, and each speed is GetV at the
            // same height, so z[i] and v[i] form one point of the profile.
            List<double> z = v_profile.GenSeries(number, delta);
            List<double> v = z.Select(x => v_profile.GetV(x)).ToList();

            // The profile object itself goes out for boundary settings; w0, z and v only expose
            // its data.
            DA.SetData(0, v_profile);
            DA.SetData(1, v_profile.w0);
            DA.SetDataList(2, z);
            DA.SetDataList(3, v); 
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Telretix.GH.CFD.Resource.veProfile;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("{2D641E91-582E-426C-ADE8-F878B39BC7A0}"); }
        }
        public override GH_Exposure Exposure { get { return GH_Exposure.primary; } }
    }
}
