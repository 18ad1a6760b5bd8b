using System;
using System.Linq;

namespace Telretix.CFD.Entities.AnsysEnum
{
    public static class AnsysEnum
    {
        /// <summary>
        /// One "value-name" line per member, for parameter descriptions.
        /// </summary>
        public static string EnumToString(this Type enumType) =>
            string.Join("\n", Enum.GetNames(enumType).Select(n => $"{Convert.ToInt32(Enum.Parse(enumType, n))}-{n}"));
    }

    /// <summary>
    /// The six boundary types ToFluent knows.
    /// </summary>
    public enum mBoundaryType
    {
        VelocityInlet,
        VelocityProfile,
        Outflow,
        Symmetry,
        Wall,
        PressureOutlet,
    }

    /// <summary>
    /// Fluent field names with '_' for '-', plus the custom field Cp.
    /// </summary>
    public enum mReportField
    {
        pressure,
        velocity_magnitude,
        x_velocity,
        y_velocity,
        z_velocity,
        density,
        turb_kinetic_energy,
        turb_intensity,
        Cp,
    }

    public enum mReportField_Vof
    {
        density,
        vof,
    }

    /// <summary>
    /// Fluent report definition types with '_' for '-'.
    /// </summary>
    public enum mReportType
    {
        surface_vertexavg,
        surface_facetavg,
        surface_areaavg,
    }

    public enum mFrequeceOF
    {
        Iteration,
        Time_Step,
    }

    public enum mFlowModels
    {
        steady,
        unsteady,
    }

    public enum mViscous
    {
        laminar,
        k_epsilon,
        k_omega,
        k_omega_SST,
        spalart_allmaras,
    }

    /// <summary>
    /// Fluent's scheme ids for the pressure-velocity coupling.
    /// </summary>
    public enum mPVCoupling
    {
        SIMPLE = 20,
        SIMPLEC = 21,
        PISO = 22,
        Coupled = 24,
    }
}
