using Grasshopper.Kernel;
using System;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Data;
using Telretix.Geometry;

namespace Telretix.GH.CFD.Extensions
{
    public static class GHExtensions
    {

        public static void AddNamedValue<T>(this GH_Component comp, int InputIndex, Type menum) where T : Enum
        {
            // The input at this index must be a Param_Integer; any other type makes param null,
            // and the next line throws.
            var param = comp.Params.Input[InputIndex] as Param_Integer;
            param.ClearNamedValues();
            // Named values are replaced, not added to. The menum argument is unused, and T alone
            // decides the names.
            string[] names = Enum.GetNames(typeof(T));
            var vals = Enum.GetValues(typeof(T));
            if (names != null && vals != null)
            {
                for (int ix = 0; ix < names.Length; ix++)
                {
                    // Unboxing to int assumes the enum's underlying type is int; other underlying
                    // types throw InvalidCastException.
                    param.AddNamedValue(names[ix], (int)vals.GetValue(ix));
                }
            }
        }
    }
}
