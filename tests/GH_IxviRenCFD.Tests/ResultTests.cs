/*
 * Tests the CFD result components against small Fluent-style files written into temp folders. Run
 * builds a work folder holding a report file and two transient zone exports. Each test wires
 * inputs by index with Set, calls Solve, and checks the outputs with Outs or reads the single
 * error message. ZoneProbe records the parameter layout before it expires, so that by-file mode
 * can be tested with its inputs in place.
 */
using System.IO;
using System.Linq;
using GH_IxviRenCFD.Component;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Telretix.CFD.Data;
using Telretix.GH.CFD.Data;
using Xunit;

namespace GH_IxviRenCFD.Tests
{
    /// <summary>
    /// The result components read small Fluent-like files written into a temp folder.
    /// </summary>
    public class ResultTests
    {
        /// <summary>
        /// The shared column header for both exports. After the node number and the three
        /// coordinates, every column is a field.
        /// </summary>
        const string Header = "nodenumber, x-coordinate, y-coordinate, z-coordinate, pressure, x-velocity\n";

        /// <summary>An assembly whose work folder holds a report file and two transient exports.</summary>
        static CFDModelAssembly Run()
        {
            var dir = Gh.TempDir();
            // The report file has a title line, the quoted column names, a bracketed repeat of
            // those names, and then numeric rows. The point probe should return three titles and
            // one branch per column.
            File.WriteAllText(Path.Combine(dir, "ixviren.out"), "\"report-file-0\"\n\"Time Step\" \"p1\" \"flow-time\"\n(\"Time Step\" \"p1\" \"flow-time\")\n1 101.5 0.1\n2 102.5 0.2\n");
            var t = Directory.CreateDirectory(Path.Combine(dir, "transient")).FullName;
            // The file-name suffixes give the flow times 0.1 and 0.2. This export separates values
            // with commas.
            File.WriteAllText(Path.Combine(t, "zone-0.100000"), Header + "1, 0, 0, 0, 5, 1\n2, 1, 0, 0, 6, 2\n");
            // This later export separates values with spaces, so both separators are read. Its
            // second node sits at (1, 2, 3) so that unit scaling shows.
            File.WriteAllText(Path.Combine(t, "zone-0.200000"), Header + "1 0 0 0 7 3\n2 1 2 3 8 4\n");
            return new CFDModelAssembly { PathData = new telretixCFDPathControler(dir, "", "") };
        }

        /// <summary>Clicks ByFile and gives back the layout that click's licence-checked solve cleared.</summary>
        class ZoneProbe : Comp_ZoneProbeValue
        {
            System.Collections.Generic.List<IGH_Param> i, o;
            /// <summary>
            /// Copies the input and output lists before the base expiry runs, because the solve
            /// that expiry starts clears them.
            /// </summary>
            public override void ExpireSolution(bool r) { (i, o) = (Params.Input.ToList(), Params.Output.ToList()); base.ExpireSolution(r); }
            /// <summary>
            /// Switches to by-file mode and then puts back the copied parameters so that Set can
            /// find them.
            /// </summary>
            public ZoneProbe ByFile() { SetByFileMode(null, null); Params.Clear(); Params.Input.AddRange(i); Params.Output.AddRange(o); return this; }
        }

        /// <summary>
        /// Single fails the test unless there is exactly one error.
        /// </summary>
        static string Error(GH_Component c) => c.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single();

        [Fact]
        public void PointProbe_ReadsTitlesAndOneBranchPerColumn()
        {
            // Input 0 is the assembly and input 1 is the run toggle. Column 1 of the report is p1,
            // with the values 101.5 and 102.5.
            var c = new Comp_Fluent_ProbeValue().Set(0, Run()).Set(1, true).Solve();
            Assert.Equal(new object[] { "Time Step", "p1", "flow-time" }, c.Outs(0));
            var tree = c.Params.Output[1].VolatileData;
            Assert.Equal(new[] { "{0}", "{1}", "{2}" }, tree.Paths.Select(p => p.ToString()));
            Assert.Equal(new object[] { 101.5, 102.5 }, tree.get_Branch(tree.Paths[1]).Cast<IGH_Goo>().Select(g => g.ScriptVariable()));
        }

        [Fact]
        public void PointProbe_IdleWithoutToggle_ErrorOnMissingFile()
        {
            // With the toggle off, nothing is read and the output stays empty.
            Assert.Empty(new Comp_Fluent_ProbeValue().Set(0, Run()).Set(1, false).Solve().Outs(0));
            var c = new Comp_Fluent_ProbeValue().Set(0, Path.Combine(Gh.TempDir(), "none.out")).Set(1, true).Solve();
            Assert.Contains("none.out", Error(c));
            Assert.Empty(c.Outs(0));
        }

        [Fact]
        public void MeshPreview_ReadsNodeLinesFromLineEight()
        {
            var f = Path.Combine(Gh.TempDir(), "m.msh");
            // The three node rows start on the eighth line. The header lines before them must not
            // be parsed as points.
            File.WriteAllText(f, "(0 \"fluent mesh\")\n(2 3)\n(10 (0 1 3 0))\n(12 (0 1 2 0))\n(13 (0 1 2 0))\n\n(10 (1 1 3 1 3)\n0.5 1 2\n-1 0 3.25\n4 5 6\n))\n");
            var pts = new Comp_PreviewMsh().Set(0, f).Set(1, true).Solve().Outs(0).Cast<Point3d>().ToList();
            Assert.Equal(new[] { new Point3d(0.5, 1, 2), new Point3d(-1, 0, 3.25), new Point3d(4, 5, 6) }, pts);
        }

        [Fact]
        public void Database_ListsFlowTimesAndFields_ErrorOnMissingFolder()
        {
            var c = new Comp_Result_database().Set(0, Run()).Set(1, true).Solve();
            Assert.Equal(new object[] { 0.1, 0.2 }, c.Outs(0));
            // The comment pairs 0 with pressure and 2 with x_velocity.
            Assert.Equal(new object[] { 0, 2 }, c.Outs(1)); // pressure, x_velocity
            var missing = new Comp_Result_database().Set(0, Path.Combine(Gh.TempDir(), "none")).Set(1, true).Solve();
            Assert.Contains("none", Error(missing));
            Assert.Contains("no zone export", Error(new Comp_Result_database().Set(0, Gh.TempDir()).Set(1, true).Solve()));
        }

        [Fact]
        public void ZoneProbe_General_PicksFieldAndTime_ErrorOnAbsentField()
        {
            var asm = Run();
            // Time 0.0 picks the 0.200000 export, which is why the result is named last.
            var last = new Comp_ZoneProbeValue().Set(0, asm).Set(1, 0).Set(2, 0.0).Set(3, true).Solve();
            // the exports hold metres: a millimetre model gets its points back in millimetres
            Assert.Equal(new object[] { new Point3d(0, 0, 0), new Point3d(1000, 2000, 3000) }, last.Outs(0));
            Assert.Equal(new object[] { 7.0, 8.0 }, last.Outs(1));
            var doc = Rhino.RhinoDoc.ActiveDoc;
            var unit = doc.ModelUnitSystem;
            // The finally block restores the unit system so that later assertions and tests see
            // the original setting.
            try
            {
                doc.ModelUnitSystem = Rhino.UnitSystem.Meters;
                Assert.Equal(new Point3d(1, 2, 3), new Comp_ZoneProbeValue().Set(0, asm).Set(1, 0).Set(2, 0.0).Set(3, true).Solve().Outs(0)[1]);
            }
            finally { doc.ModelUnitSystem = unit; }
            // Field 2 at time 0.1 reads the x-velocity column of the first export.
            Assert.Equal(new object[] { 1.0, 2.0 }, new Comp_ZoneProbeValue().Set(0, asm).Set(1, 2).Set(2, 0.1).Set(3, true).Solve().Outs(1));
            var absent = new Comp_ZoneProbeValue().Set(0, asm).Set(1, 5).Set(2, 0.0).Set(3, true).Solve();
            // No column exists for field 5. The error message names density.
            Assert.Contains("density", Error(absent));
            Assert.Empty(absent.Outs(0));
        }

        [Fact]
        public void ZoneProbe_ByFile_OneBranchPerField_ErrorOnMissingFile()
        {
            var file = Path.Combine(Run().PathData.transientExportDirFullPath, "zone-0.100000");
            var c = new ZoneProbe().ByFile().Set(0, file).Set(1, true).Solve();
            Assert.Equal(new object[] { new Point3d(0, 0, 0), new Point3d(1000, 0, 0) }, c.Outs(0));
            var tree = c.Params.Output[1].VolatileData;
            Assert.Equal(new[] { "{0}", "{1}" }, tree.Paths.Select(p => p.ToString()));
            // Outs flattens the branches in order: pressure first, then x-velocity.
            Assert.Equal(new object[] { 5.0, 6.0, 1.0, 2.0 }, c.Outs(1));
            Assert.Contains("nope", Error(new ZoneProbe().ByFile().Set(0, "nope").Set(1, true).Solve()));
        }
    }
}
