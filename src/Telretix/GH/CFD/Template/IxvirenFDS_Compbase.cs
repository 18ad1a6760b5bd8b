using System;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Drawing;
using System.Reflection;
using System.Linq;
using Rhino;
using Newtonsoft.Json;
using System.Data.SqlTypes;
using Grasshopper.Kernel.Data;
using System.Windows.Forms;
using Telretix.GH.CFD.myAttribute;
using Telretix.Core.Extensions;

namespace Telretix.GH.CFD.Template
{
    /// <summary>
    /// 以 GH_Component提供一些基础功能.
    /// </summary>
    public class IxvirenFDS_Compbase : Grasshopper.Kernel.GH_Component
    {
        /// <summary>
        /// Base
        /// </summary>
        /// <param name="name"></param>
        /// <param name="nickname"></param>
        /// <param name="description"></param>
        /// <param name="subCateGory"></param>
        public IxvirenFDS_Compbase(String name, String nickname, String description,String subCateGory)
            : base(name, nickname, description, "IxviRenFDS", subCateGory)
        {
            /////////////////////             
            // Name Label
            /////////////////////
            this.Name += " (IxviRenFDS)";
            // The suffix is appended to whatever name the derived class passes, so every component
            // in this family shows the same tag in the ribbon and on the canvas.
            this.NickName += " (IxviRenFDS)";
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        { 
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
          
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

        }

        protected override void BeforeSolveInstance()
        {
            // The cut-off is compared against local time, so the component stops working from the
            // first moment of the cut-off day in the user's time zone.
            if (!Telretix.Core.Extensions.LicenseManager.IsDateBefore(DateTime.Now, new DateTime(2025, 6, 1)))
            {
                // Clearing the parameters before returning skips base.BeforeSolveInstance, so an
                // expired component has no inputs or outputs left to solve.
                this.Params.Clear();
                Message = "License is expired!";
                return;
            }

            base.BeforeSolveInstance();
        }
        protected override Bitmap Icon
        {
            get
            {
                // Metadata is read from a TCFDDataAttribute on the concrete type; inherit=true
                // lets a subclass reuse the attribute declared on a base class.
                var attribute = GetType().GetCustomAttribute<TCFDDataAttribute>(true);
                if (attribute is not null)
                {
                    return attribute.Icon;

                }
                // With no attribute the component shows no icon.
                return null;

            }
        }
        public override GH_Exposure Exposure
        {
            get
            {
                var attribute = GetType().GetCustomAttribute<TCFDDataAttribute>(true);
                if (attribute is not null)
                {
                    // The stored exposure is cast straight to GH_Exposure, so an integer that
                    // matches no flag is still accepted as it stands.
                    return (GH_Exposure)attribute.Exposure;
                }
                return GH_Exposure.primary;

            }
        }
        public override Guid ComponentGuid
        {
            get
            {
                var attribute = GetType().GetCustomAttribute<TCFDDataAttribute>(true);
                if (attribute is not null)
                {
                    return attribute.Guid;
                }
                // Without the attribute every such component reports Guid.Empty, so Grasshopper
                // cannot tell those components apart.
                return Guid.Empty;

            }
        }
    }
}
/// <summary>
/// A worker instance to calculate the component
/// </summary>
/// 
namespace Telretix.GH.CFD.Template
{
    /// <summary>
    /// Base for background jobs; Duplicate gives each run its own instance so that input set by
    /// SetData is not shared between runs.
    /// </summary>
    public abstract class WorkerInstance
    {
        // Reference to the calling component
        public GH_Component Parent { get; set; }
        // Cancellation token to terminate the process
        public System.Threading.CancellationToken CancellationToken { get; set; }
        /// A ID to recorde the task
        public string Id { get; set; } = "";
        public abstract WorkerInstance Duplicate();
        /// <summary>
        /// The main function to do the work
        /// </summary>
        /// <param name="ReportProgress">Report a progress</param>
        /// <param name="Done">Work done</param>
        public abstract void DoWork(Action<string, double> ReportProgress, Action Done);
        /// <summary>
        /// Set the input data from Grasshopper
        /// </summary>
        /// <param name="DA"></param>
        public abstract void SetData(IGH_DataAccess DA);
        /// <summary>
        /// Give the output back to Grasshopper
        /// </summary>
        /// <param name="DA"></param>
        /// <param name="Params"></param>
        public abstract void GetData(IGH_DataAccess DA, Grasshopper.Kernel.GH_ComponentParamServer Params);

        /// <summary>
        /// Parent is only assigned here; derived workers must pass the owning component through
        /// this constructor.
        /// </summary>
        protected WorkerInstance(GH_Component _parent)
        {
            Parent = _parent;
        }
    }
}
