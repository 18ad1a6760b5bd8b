/*
 * Checks the data components of the CFD plug-in through their inputs and outputs. Geometry becomes
 * boundary components and assemblies that can be taken apart again, and meshing settings, flow
 * recipes, probes and report files carry their inputs and defaults. Utility components derive
 * paths, read JSON, span values and keep their saved state. Each test sets numbered inputs, solves
 * the component and checks the objects on its outputs. Some tests solve the same component a
 * second time to see whether the new output is appended or replaces the old one. Reopen writes a
 * component to a GH_Chunk and reads the chunk into a fresh instance.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GH_IO.Serialization;
using GH_IxviRenCFD.Component;
using GH_IxviRenCFD.Obsolete;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Telretix.CFD.Data;
using Telretix.CFD.Entities.AnsysEnum;
using Telretix.CFD.Entities.Meshing;
using Telretix.CFD.Entities.Output;
using Telretix.CFD.Entities.Set.recipe;
using Telretix.CFD.Entities.Set.Vof;
using Telretix.Geometry;
using Telretix.GH.CFD.Data;
using Xunit;

namespace GH_IxviRenCFD.Tests
{
    public class GeometryDataTests
    {
        /// <summary>
        /// Closed 10 x 10 x 10 box brep whose x range starts at x, so Cube(20) spans x 20..30 and
        /// stays clear of Cube().
        /// </summary>
        static Brep Cube(double x = 0) => new Box(Plane.WorldXY, new Interval(x, x + 10), new Interval(0, 10), new Interval(0, 10)).ToBrep();

        [Fact]
        public void WaterTankIsClosedButForItsTop()
        {
            // Input 0 and input 2 each take a brep and input 1 is left null; the two breps still
            // come out as stru0 and stru1, ahead of the six tank faces.
            var c = new Comp_CreateAssemblyFromWaterTank().Set(0, Cube(), null, Cube(20)).Set(5, Gh.TempDir());
            c.ComputeData();
            var comps = ((CFDModelAssembly)c.Out(0)).Comps;
            Assert.Equal(new[] { "stru0", "stru1", "front", "back", "side1", "side2", "srfbot", "srftop" }, comps.Select(x => x.Name));
            // The first seven components are the two structures and every face except the top, and
            // all of them are walls.
            Assert.All(comps.Take(7), x => Assert.Equal(mBoundaryType.Wall, x.BoundaryType));
            // Only srftop, the open top, becomes a pressure outlet, with gauge pressure 0.
            Assert.Equal((mBoundaryType.PressureOutlet, 0.0), (comps[7].BoundaryType, comps[7].PressureOutLet_GauPress));
        }

        [Fact]
        public void AssemblyIsBuiltAndTakenApart()
        {
            // Input 2 set to true reaches mGenPrism; the boundary type comes out as Wall without
            // being set.
            var wall = (BoundaryComponent)new Comp_BoundaryComponent().Set(0, Cube()).Set(1, "roof").Set(2, true).Solve().Out(0);
            Assert.Equal(("roof", mBoundaryType.Wall, true), (wall.Name, wall.BoundaryType, wall.mGenPrism));

            var dir = Gh.TempDir();
            var assembly = new Comp_CFDModelAssembly().Set(0, wall).Set(1, new Point3d(1, 2, 3)).Set(2, dir).Solve().Out(0);
            var parts = new Comp_DeconstructAssembly().Set(0, assembly).Solve();
            // Assert.Same: deconstructing the assembly returns the very BoundaryComponent instance
            // that went in.
            Assert.Same(wall, parts.Outs(0).Single());
            Assert.Equal(new Point3d(1, 2, 3), (Point3d)parts.Out(1));
            // The directory given on input 2 of the assembly comes back inside a path controller
            // object.
            Assert.Equal(dir, ((telretixCFDPathControler)parts.Out(2)).WorkDirectory);

            var bc = new Comp_DeconstructBoundaryComp().Set(0, wall).Solve();
            Assert.Equal("roof", bc.Out(0));
            Assert.Same(wall.Geo, bc.Out(1));
            // The boundary type comes out as the integer value of the enum, not as the enum
            // itself.
            Assert.Equal((int)mBoundaryType.Wall, bc.Out(2));
        }
    }

    public class MeshRecipeTests
    {
        [Fact]
        public void MeshSettings()
        {
            // MaxElement 4 and MinSizeLimit 1. Outputs 1 and 2 are boxes of those sizes centred on
            // the origin, so 4 gives X -2..2 and 1 gives Z -0.5..0.5.
            var global = new Comp_MeshGlobalSetting().Set(0, 4.0).Set(1, 1.0).Solve();
            var g = (Meshing_GlobalSetting)global.Out(0);
            Assert.Equal((4.0, 1.0), (g.MaxElement, g.MinSizeLimit));
            Assert.Equal(new Interval(-2, 2), ((Box)global.Out(1)).X);
            Assert.Equal(new Interval(-0.5, 0.5), ((Box)global.Out(2)).Z);

            var part = new BoundaryComponent("roof", null, mBoundaryType.Wall);
            // The refinement takes its name from the boundary part, and size 2 gives a preview box
            // spanning -1..1.
            var refine = new Comp_MeshRefine().Set(0, part).Set(1, 2.0).Solve();
            Assert.Equal(("roof", 2.0), (((Meshing_Refine)refine.Out(0)).Name, ((Meshing_Refine)refine.Out(0)).MaxSize));
            Assert.Equal(new Interval(-1, 1), ((Box)refine.Out(1)).Y);

            var box = new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 2), new Interval(0, 3));
            // Input 1 is skipped; the name defaults to density1, with ratio and width 0.
            var d = (Meshing_Density)new Comp_MeshDensity().Set(0, box).Set(2, 0.5).Solve().Out(0);
            Assert.Equal(("density1", 0.5, 0.0, 0.0), (d.Name, d.Size, d.Ratio, d.Width));
            // The density points are the eight corners of the box, in GetCorners order, compared
            // coordinate by coordinate.
            Assert.Equal(box.BoundingBox.GetCorners().Select(p => (p.X, p.Y, p.Z)), d.Points.Select(p => (p.X, p.Y, p.Z)));
        }

        [Fact]
        public void RecipesTakeTheirDefaultsAndFlowModel()
        {
            // With no inputs set, each recipe shows its defaults: k-omega SST, 20 iterations per
            // step and hybrid initialisation.
            var steady = (Recipe_SteadyFlow)new Comp_Recipe_SteadyFlow().Solve().Out(0);
            Assert.Equal((mFlowModels.steady, mViscous.k_omega_SST, 20, Flu_Recipe_Base.mInitialMethod.Hybrid),
                (steady.FlowModel, steady.Viscous, steady.MaxIterNumPerStep, steady.InitialMethod));

            var u = (Recipe_UnSteadyFlow)new Comp_Recipe_UnSteadyFlow().Solve().Out(0);
            Assert.Equal((mFlowModels.unsteady, 5.0, 1.0, 0.00001, 500, 20, mPVCoupling.Coupled),
                (u.FlowModel, u.TotalTime, u.Courant, u.InitialTimeStep, u.IterNum, u.MaxIterNumPerStep, u.PVCoupling));

#pragma warning disable CS0612
            // Comp_FluentSet is marked obsolete, hence the CS0612 suppression; the flow model and
            // viscous model go in as enum integers.
            var set = (Flu_Setting)new Comp_FluentSet().Set(0, (int)mFlowModels.unsteady).Set(1, (int)mViscous.laminar).Solve().Out(0);
#pragma warning restore CS0612
            // Unlike the unsteady recipe, this setting defaults to 200 iterations, 10 per step and
            // SIMPLE coupling.
            Assert.Equal((mFlowModels.unsteady, mViscous.laminar, 5.0, 200, 10, mPVCoupling.SIMPLE, Flu_Recipe_Base.mInitialMethod.Hybrid),
                (set.FlowModel, set.Viscous, set.TotalTime, set.IterNum, set.MaxIterNumPerStep, set.PVCoupling, set.InitialMethod));
        }

        [Fact]
        public void ProbesDefineWhatIsRecorded()
        {
            // The field and report type go in as integers and come back as enums; the point probe
            // holds a single field.
            var point = (PointProbe)new Comp_PointProbe().Set(0, new Point3d(1, 2, 3)).Set(1, (int)mReportField.x_velocity).Set(2, (int)mReportType.surface_areaavg).Solve().Out(0);
            Assert.Equal((1.0, 2.0, 3.0), (point.Point.X, point.Point.Y, point.Point.Z));
            Assert.Equal((mReportField.x_velocity, mReportType.surface_areaavg), (point.Fields.Single(), point.ReportType));

            var vof = (VOFProbe)new Comp_VOFProbe().Set(0, new Point3d(0, 0, 4)).Set(1, (int)mReportField_Vof.vof).Solve().Out(0);
            // Without a report type input, the VOF probe uses the vertex average.
            Assert.Equal((4.0, mReportField_Vof.vof, mReportType.surface_vertexavg), (vof.Point.Z, vof.Field, vof.ReportType));

            var parts = new[] { new BoundaryComponent("roof", null, mBoundaryType.Wall), new BoundaryComponent("wall", null, mBoundaryType.Wall) };
            // Input 1 is unset and the direction defaults to the x axis; the boundary names follow
            // the order of the parts.
            var force = (cfd_ForceReportDefine)new Comp_ForceProbe().Set(0, parts).Set(2, "drag").Solve().Out(0);
            Assert.Equal(new[] { "roof", "wall" }, force.BoundaryNames);
            Assert.Equal("drag", force.ReportDefineName);
            Assert.Equal((1.0, 0.0, 0.0), (force.Direction.X, force.Direction.Y, force.Direction.Z));

            // Several values on input 0 form the field list.
            var zone = new Comp_ZoneProbe().Set(0, (int)mReportField.pressure, (int)mReportField.density).Solve();
            Assert.Equal(new List<mReportField> { mReportField.pressure, mReportField.density }, ((ZoneProbe)zone.Out(0)).Fields);
            // Output 1 holds one item per field, here 2.
            Assert.Equal((0.01, 2), (((ZoneProbe)zone.Out(0)).SaveFrequence, zone.Outs(1).Count));
            // After input 0 is cleared and the component solved again, output 0 is empty, so no
            // zone probe is made without fields.
            Assert.Empty(zone.Set(0).Solve().Outs(0));
        }

        [Fact]
        public void ReportTakesProbesAsDefinitions()
        {
            var probes = new cfd_ReportBase[] { new PointProbe(new TPoint3d(), mReportField.pressure, mReportType.surface_vertexavg), new cfd_ForceReportDefine("drag", new List<string>(), null) };
            // The save path is the name plus .out, and the frequency defaults to 1.
            var c = new Comp_ReportFile().Set(0, "lift").Set(1, probes).Set(2, (int)mFrequeceOF.Time_Step).Solve();
            var file = (cfd_ReportFile)c.Out(0);
            Assert.Equal(("lift", "lift.out", mFrequeceOF.Time_Step, 1.0), (file._name, file._savefilepath, file._frequencyof, file._frequency));
            // The probes are kept in their given order as the report definitions.
            Assert.Equal(probes, file._reports);
            Assert.Equal("lift.out", c.Out(1));
        }

        [Fact]
        public void VofSettingPairsZonesAndCarriesTheDialogValues()
        {
            // The time-step values are fields on the component rather than inputs, so they are set
            // through the object initialiser.
            var c = new Comp_Fluent_Vof { CourantNum = 3, initialTimeStepSize = 0.1, NumOfFixedTimeStep = 4, minTimeStepSize = 0.01, maxTimeStepSize = 5, minStepChangeFactor = 0.5, maxStepChangeFactor = 1.5, TimeStepSizeUpdateInterval = 2 };
            var box = new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 2), new Interval(0, 3));
            // Input 4 is the zone name and input 5 the region box; "Water" comes back as "water".
            var v = (VOFControler)c.Set(4, "Water").Set(5, box).Solve().Out(0);
            // Gravity is -9.81 along z, with air as phase 1 and water-liquid as phase 2.
            Assert.Equal((0.0, -9.81, "air", "water-liquid", false), (v.Gravity.X, v.Gravity.Z, v.MultiPhase.Phase1, v.MultiPhase.Phase2, v.MultiPhase.BodyForce));
            var r = v.Regions.Single();
            Assert.Equal(("water", 1.0, 2.0, 3.0, 0.0), (r.Name, r.Max.X, r.Max.Y, r.Max.Z, r.Min.Z));
            Assert.Equal((3.0, 0.1, 4, 0.01, 5.0, 0.5, 1.5, 2), (v.CourantNum, v.initialTimeStepSize, v.NumOfFixedTimeStep, v.minTimeStepSize, v.maxTimeStepSize, v.minStepChangeFactor, v.maxStepChangeFactor, v.TimeStepSizeUpdateInterval));

            // a box on a plane away from the origin keeps its place in the world
            var placed = new Box(new Plane(new Point3d(10, 20, 30), Vector3d.ZAxis), new Interval(-1, 1), new Interval(-2, 2), new Interval(0, 3));
            // A plane at (10,20,30) with x -1..1, y -2..2 and z 0..3 gives a world min of
            // (9,18,30) and a max of (11,22,33). Last picks the region from this second solve.
            var p = ((VOFControler)c.Set(4, "w").Set(5, placed).Solve().Outs(0).Last()).Regions.Single();
            Assert.Equal((9.0, 18.0, 30.0, 11.0, 22.0, 33.0), (p.Min.X, p.Min.Y, p.Min.Z, p.Max.X, p.Max.Y, p.Max.Z));

            // Two names against one box produce no output and exactly one error.
            c.Set(4, "a", "b").Solve();
            Assert.Empty(c.Outs(0));
            Assert.Equal("NumOfNames dont match the NumOfZones", c.RuntimeMessages(GH_RuntimeMessageLevel.Error).Single());
        }
    }

    public class UtilityTests
    {
        /// <summary>
        /// Walks up from the test's base directory to the nearest ancestor that holds the stub
        /// folder and returns its path; throws if no ancestor has it.
        /// </summary>
        static string AnsysDir()
        {
            for (var d = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (Directory.Exists(Path.Combine(d.FullName, "stubs", "ansys"))) return Path.Combine(d.FullName, "stubs", "ansys");
            throw new DirectoryNotFoundException("stubs/ansys");
        }

        /// <summary>
        /// Write on the original and Read on a new instance made by the parameterless constructor
        /// that the new() constraint requires.
        /// </summary>
        static T Reopen<T>(T c) where T : GH_Component, new()
        {
            var chunk = new GH_Chunk();
            c.Write(chunk);
            var copy = new T();
            copy.Read(chunk);
            return copy;
        }

        [Fact]
        public void PathDataDerivesEveryCasePath()
        {
            // Only input 2, the case directory, is set. The two program paths come out as fixed
            // defaults, and the mesh and model file paths are joined to the case directory.
            var path = new Comp_PathData().Set(2, "/work/case").Solve().Out(0);
            var c = new Comp_DecontructPathData().Set(0, path).Solve();
            Assert.Equal(new object[] { "/work/case", @"H:\ANSYS Inc\v222\icemcfd\win64_amd\bin\icemcfd.bat", @"H:\ANSYS Inc\v222\fluent\ntbin\win64\fluent.exe",
                Path.Combine("/work/case", "ixviren.msh"), Path.Combine("/work/case", "ixviren.3dm") }, Enumerable.Range(0, 5).Select(c.Out));
        }

        [Fact]
        public void DeconstructProbeGivesItsNames()
        {
            var c = new Comp_DeconstrucProbe().Set(0, new PointProbe(new TPoint3d(1, 2, 3), mReportField.velocity_magnitude, mReportType.surface_vertexavg)).Solve();
            // The probe is named point-0, and its report name adds the field with hyphens.
            Assert.Equal(("point-0", "point-0-velocity-magnitude", new Point3d(1, 2, 3)), (c.Out(0), c.Out(1), (Point3d)c.Out(2)));
        }

        [Fact]
        public void QuickPathFindsTheProgramsInItsSavedFolder()
        {
            var chunk = new GH_Chunk();
            // Reading a chunk with mdirectory set is enough for QuickPath to find both programs in
            // that folder.
            chunk.SetString("mdirectory", AnsysDir());
            var c = new Comp_QuickPath();
            c.Read(chunk);
            c.Solve();
            Assert.Equal((Path.Combine(AnsysDir(), "icemcfd.bat"), Path.Combine(AnsysDir(), "fluent.exe")), (c.Out(0), c.Out(1)));
        }

        [Fact]
        public void FastDomainSpansTheValues()
        {
            // Values 3, 1 and 2 give the domain 1..3 with min 1 and max 3, and output 3 returns
            // the values in their input order.
            var c = new Comp_FastDomain().Set(0, 3.0, 1.0, 2.0).Prepare().Solve();
            Assert.Equal((new Interval(1, 3), 1.0, 3.0), ((Interval)c.Out(0), c.Out(1), c.Out(2)));
            Assert.Equal(new object[] { 3.0, 1.0, 2.0 }, c.Outs(3));
            // With empty input, all four outputs are empty.
            c.Set(0).Prepare().Solve();
            Assert.All(Enumerable.Range(0, 4), i => Assert.Empty(c.Outs(i)));

            // a second branch in the same solution spans its own values only
            c.Set(0, 3.0, 1.0).Prepare().Solve().Set(0, 7.0, 5.0).Solve();
            // The last interval is 5..7, not widened by the 1 and 3 of the first branch.
            Assert.Equal(new Interval(5, 7), (Interval)c.Outs(0).Last());
        }

        [Fact]
        public void JsonReaderReadsFilesAndText()
        {
            const string json = "{\"i\": 3, \"f\": 2.5, \"b\": true, \"s\": \"x\", \"o\": {\"k\": 1}}";
            var file = Path.Combine(Gh.TempDir(), "a.json");
            File.WriteAllText(file, json);
            // Input 0 takes either a file path or the JSON text itself.
            object Read(string source, string name) => new Gh_JsonReader().Set(0, source).Set(1, name).Solve().Out(0);
            // Each scalar comes back in its own type: int, double, bool and string.
            Assert.Equal(new object[] { 3, 2.5, true, "x" }, new[] { "i", "f", "b", "s" }.Select(n => Read(file, n)));
            // A nested object comes back as its JSON text.
            Assert.Matches("\"k\": 1", (string)Read(json, "o"));
            var missing = new Gh_JsonReader().Set(0, json).Set(1, "none").Solve();
            Assert.Empty(missing.Outs(0));
            // A missing property produces no output and a single warning.
            Assert.Equal("Property not found in JSON", missing.RuntimeMessages(GH_RuntimeMessageLevel.Warning).Single());
        }

        [Fact]
        public void HelperGivesAuthorAndPage()
        {
            var c = new Comp_Helper().Set(0, false).Solve();
            Assert.Equal(("Sample Author", "http://www.cfd-components.example/components/"), (c.Out(0), c.Out(1)));
        }

        [Fact]
        public void CustomAttributeComesFromTheReferencedObject()
        {
            var attributes = new Rhino.DocObjects.ObjectAttributes();
            attributes.SetUserString("floor", "3");
            var brep = new Box(Plane.WorldXY, new Interval(0, 1), new Interval(0, 1), new Interval(0, 1)).ToBrep();
            // Adds the brep to the active Rhino document with the user string, so the GH_Brep can
            // point to it by ReferenceID.
            var id = Rhino.RhinoDoc.ActiveDoc.Objects.Add(brep, attributes);
            Assert.Equal("3", new Comp_GetCustomAttribute().Set(0, new GH_Brep(brep) { ReferenceID = id }).Set(1, "floor").Solve().Out(0));

            // Without a ReferenceID there is no document object to read, so nothing comes out and
            // one warning is raised.
            var c = new Comp_GetCustomAttribute().Set(0, new GH_Brep(brep)).Set(1, "floor").Solve();
            Assert.Empty(c.Outs(0));
            Assert.Single(c.RuntimeMessages(GH_RuntimeMessageLevel.Warning));
        }

        [Fact]
        public void SavedStateSurvivesReopening()
        {
            // The time-step fields held on the component survive a write and read.
            var vof = Reopen(new Comp_Fluent_Vof { CourantNum = 3, initialTimeStepSize = 0.1, NumOfFixedTimeStep = 4, minTimeStepSize = 0.01, maxTimeStepSize = 5, minStepChangeFactor = 0.5, maxStepChangeFactor = 1.5, TimeStepSizeUpdateInterval = 2 });
            Assert.Equal((3.0, 0.1, 4, 0.01, 5.0, 0.5, 1.5, 2), (vof.CourantNum, vof.initialTimeStepSize, vof.NumOfFixedTimeStep, vof.minTimeStepSize, vof.maxTimeStepSize, vof.minStepChangeFactor, vof.maxStepChangeFactor, vof.TimeStepSizeUpdateInterval));
            Assert.Equal(Comp_QueryFile.mQueryType.postfix, Reopen(new Comp_QueryFile { mType = Comp_QueryFile.mQueryType.postfix }).mType);

            // The mdirectory read into QuickPath is written back after reopening, even for a
            // folder that need not exist.
            var saved = new GH_Chunk();
            saved.SetString("mdirectory", "/data/ansys");
            var quick = new Comp_QuickPath();
            quick.Read(saved);
            var again = new GH_Chunk();
            Reopen(quick).Write(again);
            Assert.Equal("/data/ansys", again.GetString("mdirectory"));
        }
    }
}
