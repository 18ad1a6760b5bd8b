/*
 * Splits a boundary component into its name, geometry and boundary type, reading one item from the
 * generic input and writing the three outputs in that order.
 */
using Grasshopper.Kernel;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    [TCFDData("{422CE624-086A-4538-9AE4-C58455F32424}", "deconstruc_Comp", (int)GH_Exposure.tertiary)]
    public class Comp_DeconstructBoundaryComp : IxvirenCFD_CompBase
    {
        public Comp_DeconstructBoundaryComp() : base("Deconstruct Boundary Component", "Deconstruct Boundary Component", "分解边界几何", "01.Geometry")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_components", "_comps", "", GH_ParamAccess.item);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("_name", "_name", "名称", GH_ParamAccess.item);
            pManager.AddGeometryParameter("_geometry", "_geo", "几何", GH_ParamAccess.item);
            pManager.AddIntegerParameter("_type", "_type", "边界类型", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            BoundaryComponent component = new BoundaryComponent();
            DA.GetData(0, ref component);
            DA.SetData(0, component.Name);
            DA.SetData(1, component.Geo);
            // The boundary type is cast to int because the third output is registered as an
            // integer parameter. Downstream components receive the enum's underlying number, not
            // its name.
            DA.SetData(2, (int)component.BoundaryType);
        }
    }
}
