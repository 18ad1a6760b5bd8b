/*
 * A button-style Grasshopper component that, when the go input is true, opens a fixed web address
 * through the operating system shell. Each solve also sets the author and helper outputs to
 * constant text. The attribute arguments give each field its input or output direction and slot
 * index.
 */
using System.Diagnostics;
using Grasshopper.Kernel;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;


namespace GH_IxviRenCFD.Component
{
    [TData("{54CDAB67-DA86-4842-9C0F-92FB357DC3F0}", "telretix_new_cfd", (int)GH_Exposure.primary)]
    public class Comp_Helper : IxviRenCompBase
    {
        [telretixParam2(eIOType.Input, 1, "go", "", DefaultValue = false)]
        bool go;

        [telretixParam2(eIOType.Output, 1, "author", "", DefaultValue = @"Sample Author")]
        string author;


        [telretixParam2(eIOType.Output, 2, "helper", "", DefaultValue = @"http://www.cfd-components.example/components/")]
        string helper;

        string web = @"http://www.cfd-components.example/components/";

        public Comp_Helper()
          : base("helper", "helper", "", "00.General", "IxviRenCFD")
        { }

        protected override void Compute(IGH_DataAccess DA)
        {
            // UseShellExecute must be true so that a URL is handed to the system's default handler
            // rather than launched as an executable.
            if (go) Process.Start(new ProcessStartInfo(web)
            {
                UseShellExecute = true
            })
                ;
            author = @"Sample Author";
            helper = @"http://www.cfd-components.example/components/";

        }
    }
}
