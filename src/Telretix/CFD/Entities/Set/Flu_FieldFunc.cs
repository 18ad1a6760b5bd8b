using System.Globalization;
using System.IO;

namespace Telretix.CFD.Entities.Set
{
    public static class Flu_FieldFunc
    {
        /// <summary>
        /// Writes the journal lines defining the custom field name = p / (0.5 rho v0^2).
        /// </summary>
        public static void GenLoadCpmFunc(string name, double v0, string path, double rho = 1.225)
        {
            var q = (0.5 * rho * v0 * v0).ToString("R", CultureInfo.InvariantCulture);
            File.WriteAllText(path, $"; {name} = pressure / (0.5 * {rho.ToString(CultureInfo.InvariantCulture)} * {v0.ToString(CultureInfo.InvariantCulture)}^2)\n" +
                $"/define/custom-field-functions/define \"{name}\" \"pressure/{q}\"\n");
        }
    }
}
