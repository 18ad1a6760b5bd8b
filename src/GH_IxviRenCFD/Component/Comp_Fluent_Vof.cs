/*
 * Builds a two-phase (VOF) settings object from Grasshopper inputs: a gravity vector, two phase
 * names, a body-force flag, and zone names paired with boxes that become named initialisation
 * regions. The eight time-step control values are not inputs but public fields. They are saved and
 * restored through Read/Write under short keys, and edited in a dialog that VofSettingAtt's
 * "Settings" button opens through OpenSettings. Each solve copies the current field values into
 * the VOFControler it outputs, so OpenSettings re-solves after editing to push the new values
 * downstream.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;

using System.Drawing;
using Telretix.CFD.Entities.AnsysEnum;
using Telretix.CFD.Entities.Set.Vof;
using Telretix.CFD.Entities.Output;
using System.Windows.Forms;
using Telretix.Geometry;
using IxviRenLib.CFD;

namespace GH_IxviRenCFD.Component
{
    public class Comp_Fluent_Vof   : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Filled from input 0 at the start of each solve; it is a field only as a target for
        /// DA.GetData.
        /// </summary>
        Vector3d gravity;
        /// <summary>
        /// The defaults below stand until the dialog changes them or Read finds a saved value for
        /// the matching key.
        /// </summary>
        public double CourantNum = 2;
        public double initialTimeStepSize = 0.00001;
        public int NumOfFixedTimeStep = 1;
        public double minTimeStepSize = 0.00001;
        public double maxTimeStepSize = 10;
        public double minStepChangeFactor = 0.8;
        public double maxStepChangeFactor = 1.2;
        public int TimeStepSizeUpdateInterval = 1;

        public Comp_Fluent_Vof()
            : base("VOF Setting", "VOF Setting", "VOF模型", "04.Analyze")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;




        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The default points down the Z axis at 9.81, so an unconnected input yields gravity
            // along -Z.
            pManager.AddVectorParameter("_gravity_comp_", "_gravity_", "vector3d to define the x y z comp"
                , GH_ParamAccess.item, new Vector3d(0 ,0,-9.81 ));

            pManager.AddTextParameter("_phase1_", "_phase1_", "phase1 name",GH_ParamAccess.item,"air");
            pManager.AddTextParameter("_phase2_", "_phase2_", "phase2 name",GH_ParamAccess.item, "water-liquid");
            // The index is kept so this one input can be marked optional after the list inputs are
            // added.
            int bodyForceIndex = pManager.AddBooleanParameter("body_force_", "body_force_", "考虑体积力", GH_ParamAccess.item, false);
            pManager.AddTextParameter("_zone_names", "_zone_names", "用于初始化的区域的名称\nname of zone",GH_ParamAccess.list);
            pManager.AddBoxParameter("_zones", "_zones", "用于初始化的区域的几何，box", GH_ParamAccess.list);
            pManager[bodyForceIndex].Optional = true;

        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("vof_setting", "setting", "", GH_ParamAccess.item);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Gravity and both phase names must be readable, or the solve ends with no output and
            // no message.
            if (!DA.GetData(0, ref gravity))
            {
                return;
            }
            string phase1 = string.Empty;
            string phase2 = string.Empty;
            bool bodyForce = false;
            if (!DA.GetData(1, ref phase1))
            {
                return;
            }
            if (!DA.GetData(2, ref phase2))
            {
                return;

            }

            // The result is not checked; if nothing is read, bodyForce keeps its false initial
            // value.
            DA.GetData(3, ref bodyForce);

            var names = new List<string>();
            DA.GetDataList(4, names);
            var boxes = new List<Box>();
            DA.GetDataList(5, boxes);
            DefOfGravity gravityDef = new DefOfGravity(gravity.X, gravity.Y, gravity.Z);
            DefOfMultiPhase multiPhaseDef = new DefOfMultiPhase(phase1, phase2, bodyForce);

            // Names and boxes pair by index. For example, 2 names with 1 box gives an error and no
            // output, while two empty lists give zero regions and still produce a setting.
            if (names.Count != boxes.Count)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,"NumOfNames dont match the NumOfZones");
                return;
            }

            List<Flu_Def_Region> regions = new List<Flu_Def_Region>();
            for (int i = 0; i < names.Count; i++)
            {
                var v = boxes[i];
                // Only the axis-aligned bounds are kept; the box is reduced to the max and min
                // corners of its world bounding box.
                TPoint3d max = new TPoint3d(v.BoundingBox.Max.X, v.BoundingBox.Max.Y, v.BoundingBox.Max.Z);
                TPoint3d min = new TPoint3d(v.BoundingBox.Min.X, v.BoundingBox.Min.Y, v.BoundingBox.Min.Z);
                // Names are lowercased, so "Tank" and "tank" give the same region name; duplicates
                // are not checked.
                Flu_Def_Region r1 = new Flu_Def_Region(names[i].ToLower(), max, min);
                regions.Add(r1);
            }


            // The values copied here are the field values at solve time, so a dialog edit reaches
            // the output only on the next solve.
            DA.SetData(0, new VOFControler(gravityDef, multiPhaseDef,regions) {CourantNum= CourantNum,
                initialTimeStepSize= initialTimeStepSize,NumOfFixedTimeStep= NumOfFixedTimeStep,
                minTimeStepSize= minTimeStepSize,maxTimeStepSize= maxTimeStepSize,
                minStepChangeFactor= minStepChangeFactor,maxStepChangeFactor= maxStepChangeFactor,
                TimeStepSizeUpdateInterval= TimeStepSizeUpdateInterval});
        }
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Each key is read only if present, so a document saved without one keeps the default
            // for that field. The keys must match those in Write.
            if (reader.ItemExists("crnum"))
            {
                CourantNum= reader.GetDouble("crnum");
            }
            if (reader.ItemExists("inits"))
            {
                initialTimeStepSize = reader.GetDouble("inits");
            }
            if (reader.ItemExists("numoffts"))
            {
                NumOfFixedTimeStep = reader.GetInt32("numoffts");
            }
            if (reader.ItemExists("mts"))
            {
                minTimeStepSize = reader.GetDouble("mts");
            }
            if (reader.ItemExists("maxts"))
            {
                maxTimeStepSize = reader.GetDouble("maxts");
            }
            if (reader.ItemExists("msf"))
            {
                minStepChangeFactor = reader.GetDouble("msf");
            }
            if (reader.ItemExists("maxsf"))
            {
                maxStepChangeFactor = reader.GetDouble("maxsf");
            }
            if (reader.ItemExists("upt"))
            {
                TimeStepSizeUpdateInterval = reader.GetInt32("upt");
            }
            return base.Read(reader);
        }
        /// <summary>
        /// All eight fields are written under the keys Read looks for; renaming a key on one side
        /// only makes the value fall back to its default on load.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetDouble("crnum", CourantNum);
            writer.SetDouble("inits", initialTimeStepSize);
            writer.SetInt32("numoffts", NumOfFixedTimeStep);
            writer.SetDouble("mts", minTimeStepSize);
            writer.SetDouble("maxts", maxTimeStepSize);
            writer.SetDouble("msf", minStepChangeFactor);
            writer.SetDouble("maxsf", maxStepChangeFactor);
            writer.SetInt32("upt", TimeStepSizeUpdateInterval);
            return base.Write(writer);
        }

        public override void CreateAttributes()
        {

            // Replaces the default attributes with one that draws a Settings button wired to
            // OpenSettings.
            Attributes = new VofSettingAtt(this);
        }

        /// <summary>
        /// Opens the settings dialog with the current values, then reads every field back after it
        /// closes, whatever result it returns; a field that is not a number keeps its value.
        /// </summary>
        public void OpenSettings()
        {

            using Form_vofSetting form_VofSetting = new Form_vofSetting();
            // The form is filled through ToString with the current culture, the same culture that
            // TryParse reads back with below.
            form_VofSetting.txt_courant.Text =CourantNum.ToString();

            form_VofSetting.txt_iniTimeStepSize.Text = initialTimeStepSize.ToString();
            form_VofSetting.txt_numOfFixedTimeStep.Text = NumOfFixedTimeStep.ToString();
            form_VofSetting.txt_minTimeStepSize.Text = minTimeStepSize.ToString();
            form_VofSetting.txt_MaxTimeStepSize.Text = maxTimeStepSize.ToString();
            form_VofSetting.txt_minchangefactors.Text = minStepChangeFactor.ToString();
            form_VofSetting.txt_maxchangefactors.Text = maxStepChangeFactor.ToString();
            form_VofSetting.txt_updateInterval.Text = TimeStepSizeUpdateInterval.ToString();
            form_VofSetting.ShowDialog();
            // Double.TryParse and int.TryParse use the current culture, as ToString above does.
            CourantNum = Double.TryParse( form_VofSetting.txt_courant.Text, out var d1) ? d1 : CourantNum;
            initialTimeStepSize =Double.TryParse( form_VofSetting.txt_iniTimeStepSize.Text, out var d2) ? d2 : initialTimeStepSize;
            // The integer fields use int.TryParse, so an entry like "1.5" fails to parse and the
            // old value is kept.
            NumOfFixedTimeStep = int.TryParse(form_VofSetting.txt_numOfFixedTimeStep.Text, out var i1) ? i1 : NumOfFixedTimeStep;
           minTimeStepSize = Double.TryParse(form_VofSetting.txt_minTimeStepSize.Text, out var d3) ? d3 : minTimeStepSize;
            maxTimeStepSize = Double.TryParse( form_VofSetting.txt_MaxTimeStepSize.Text, out var d4) ? d4 : maxTimeStepSize;
            minStepChangeFactor = Double.TryParse(form_VofSetting.txt_minchangefactors.Text, out var d5) ? d5 : minStepChangeFactor;
            maxStepChangeFactor = Double.TryParse( form_VofSetting.txt_maxchangefactors.Text, out var d6) ? d6 : maxStepChangeFactor;
            TimeStepSizeUpdateInterval = int.TryParse(form_VofSetting.txt_updateInterval.Text, out var i2) ? i2 : TimeStepSizeUpdateInterval;
            // Forces a recompute so the output VOFControler carries the edited values.
            ExpireSolution(true);
        }

      
        protected override Bitmap Icon => Telretix.GH.CFD.Resource.vofset;

        /// <summary>
        /// Grasshopper uses this GUID to match saved components to this class, so it must not
        /// change.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{AB31284D-C647-4444-BF33-BF9B0B710AE7}");

    }

    /// <summary>
    /// Adds a single "Settings" button to the Comp_Fluent_Vof component's face.
    /// </summary>
    public class VofSettingAtt:Template_Attribute_WithButton
    {
        public VofSettingAtt(IGH_Component component) : base(component)
        {
            // The cast throws InvalidCastException if these attributes are attached to any other
            // component type.
            var v = (Comp_Fluent_Vof)Owner;
            // One label and one handler, at the same position in each list.
            ButtonName= new List<string>() {"Settings" };
            ButtonClickHandler = new List<Action>() {
                v.OpenSettings
            };
        }

        public override List<string> ButtonName { get; set; }
        public override List<Action> ButtonClickHandler { get; set; }
    }
}
