/*
 * Produces a random box-shaped building on an input plane, output as five separate face breps. Its
 * length, width and height are random fractions of the three maximum inputs.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;
using Telretix.GH.CFD.myAttribute;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    [TData("{E4489BE8-B32E-42BF-84D3-283D72EF47CF}", "randombuilding",(int)GH_Exposure.secondary)]
    public class Comp_RandomBuiling : IxviRenCompBase
    {
        [telretixParam2(eIOType.Input, 1, "plane", "")]
        Plane plane;

        [telretixParam2(eIOType.Input, 2, "maxLength", DefaultValue = 50000)]
        double maxW = 10000;//长
        [telretixParam2(eIOType.Input, 3, "maxWidth", DefaultValue = 50000)]
        double maxB = 10000;//宽
        [telretixParam2(eIOType.Input, 4, "maxHeight", DefaultValue = 100000)]
        double maxH = 10000;//高

        [telretixParam2(eIOType.Output, 1, "breps")]
        List<Brep> brps;
        int seedOffset=0;//防止随机序列固定

        public Comp_RandomBuiling() : base("Random Building", "Random Building", "随机创建一个简单的几何体", "01.Geometry", "IxviRenCFD")
        {
        }

        public override void AddedToDocument(GH_Document document)
        {
            Params.Output[0].Simplify = true;
        }

        protected override void Compute(IGH_DataAccess DA)
        {
            // Format "ssss" repeats the two-digit seconds, so at 42 seconds the base is 4242.
            // Adding seedOffset, which rises after each Compute, gives different seeds within one
            // second; for example, offset 3 gives 4245.
            Random random = new Random((int.Parse(DateTime.Now.ToString("ssss")) + seedOffset));
            var h1 = random.NextDouble();
            var h2 = random.NextDouble();
            var h3 = random.NextDouble();

            // NextDouble is in [0,1), and values below 0.5 are raised to 0.5, so each factor ends
            // in [0.5,1). With maxLength 50000, the length lies between 25000 and 50000.
            double hl = h1 < 0.5 ? 0.5 : h1;//长
            double hb = h2 < 0.5 ? 0.5 : h2;//宽
            double hh = h3 < 0.5 ? 0.5 : h3;//高

            var w = hl * maxW;
            var b = hb * maxB;
            var h = hh * maxH;

            var x = new Interval(-w / 2, w / 2);
            var y = new Interval(-b / 2, b / 2);
            var z = new Interval(0, h);
            var bc = new Box(plane, x, y, z);
            var br = bc.ToBrep();
            var bx = new List<Brep>();
            // The box is centred on the plane origin in X and Y and rises from it in Z. Surface
            // index 4 is left out, so only five faces are output, each as its own brep.
            bx.Add(br.Surfaces[0].ToBrep());
            bx.Add(br.Surfaces[1].ToBrep());
            bx.Add(br.Surfaces[2].ToBrep());
            bx.Add(br.Surfaces[3].ToBrep());
            bx.Add(br.Surfaces[5].ToBrep());
            brps = bx;
            seedOffset++;
        }
    }
}
