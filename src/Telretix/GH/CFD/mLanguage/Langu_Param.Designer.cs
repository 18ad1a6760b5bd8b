using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace Telretix.GH.CFD.mLanguage
{
    /// <summary>
    /// 强类型资源类，用于查找本地化的参数名称。
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Langu_Param
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Langu_Param()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan is null)
                {
                    resourceMan = new ResourceManager("Telretix.GH.CFD.mLanguage.Langu_Param", typeof(Langu_Param).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
    }
}
