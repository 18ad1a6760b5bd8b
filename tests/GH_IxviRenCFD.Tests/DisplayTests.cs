/*
 * Checks the preview and geometry components by solving them and inspecting what their preview
 * draws. DrawViewportWires and DrawViewportMeshes record into one DisplayPipeline, whose Drawn
 * list the tests filter by kind: arrows, 3D text, curves and shaded meshes. Colours are compared
 * against a grey ramp, where t from 0 to 1 maps to grey levels 0 to 255, so GreyAt(0) and
 * GreyAt(1) mark the low and high ends of each value range. Several tests solve a component a
 * second time to check that earlier drawings remain and keep their own colouring. The last tests
 * check mesh lofting, UV division, random buildings and tunnel faces through their outputs alone.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GH_IxviRenCFD.Component;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Display;
using Rhino.Geometry;
using Xunit;
using Grey = Telretix.GH.CFD.Extensions.ColorExtentions.GrdType;

namespace GH_IxviRenCFD.Tests
{
    public class DisplayTests
    {
        /// <summary>
        /// Closed box brep from the origin with side s.
        /// </summary>
        static Brep Cube(double s = 10) => new Box(Plane.WorldXY, new Interval(0, s), new Interval(0, s), new Interval(0, s)).ToBrep();

        /// <summary>
        /// Rounds 255 t to a grey level, so t = 0.5 gives Math.Round(127.5) = 128.
        /// </summary>
        static Color GreyAt(double t) { int g = (int)Math.Round(255 * t); return Color.FromArgb(g, g, g); }

        /// <summary>
        /// The wire pass and the mesh pass draw into the same pipeline, so the list holds every
        /// kind of record in draw order.
        /// </summary>
        static List<DrawRecord> Wires(GH_Component c)
        {
            var pipeline = new DisplayPipeline();
            c.DrawViewportWires(new GH_PreviewArgs(pipeline));
            c.DrawViewportMeshes(new GH_PreviewArgs(pipeline));
            return pipeline.Drawn;
        }

        [Fact]
        public void BlockVectorDropsPointsOutsideTheScaledZone()
        {
            // cube 0..10 scaled by 2 about its centre: the zone is -5..15
            var c = new Comp_BlockVector().Prepare()
                .Set(0, Cube())
                .Set(1, new Point3d(5, 5, 5), new Point3d(14, 5, 5), new Point3d(30, 5, 5))
                .Set(2, new Vector3d(1, 0, 0), new Vector3d(0, 3, 0), new Vector3d(9, 0, 0))
                .Set(3, (int)Grey.GreyScale).Set(5, 2.0).Solve();
            // The point at (30,5,5) lies outside -5..15, so only two arrows remain.
            var arrows = Wires(c).Where(d => d.Kind == "Arrow").ToList();
            Assert.Equal(new[] { new Point3d(5, 5, 5), new Point3d(14, 5, 5) }, arrows.Select(a => ((Line)a.Geometry).From));
            // The arrow ends at its start plus its vector: (14,5,5) + (0,3,0).
            Assert.Equal(new Point3d(14, 8, 5), ((Line)arrows[1].Geometry).To);
            // Lengths 1 and 3 are the shortest and longest, so they get grey 0 and grey 1.
            Assert.Equal(new[] { GreyAt(0), GreyAt(1) }, arrows.Select(a => a.Color));
            // The 2.0 on input 5 shows up as the arrow Size, with Size2 at 1.
            Assert.Equal((2.0, 1.0), (arrows[0].Size, arrows[0].Size2));

            // a second branch adds its arrow, and every arrow keeps the colour of its own length
            c.Set(1, new Point3d(6, 5, 5)).Set(2, new Vector3d(0, 2, 0)).Solve();
            // The new length 2 falls halfway in the range 1..3, giving t = 0.5; the first two
            // arrows keep their colours.
            Assert.Equal(new[] { GreyAt(0), GreyAt(1), GreyAt(0.5) }, Wires(c).Where(d => d.Kind == "Arrow").Select(a => a.Color));

            // without geometry there is no zone and nothing is drawn
            var none = new Comp_BlockVector().Prepare().Set(1, new Point3d(5, 5, 5)).Set(2, new Vector3d(1, 0, 0)).Solve();
            Assert.DoesNotContain(Wires(none), d => d.Kind == "Arrow");
        }

        [Fact]
        public void IsosurfaceVectorsSitOnTheOffsetSliceWithTheNearestVector()
        {
            var c = new Comp_IsoSuraceVectors().Prepare()
                .Set(0, Cube()).Set(1, Plane.WorldXY).Set(2, 2.0)
                .Set(3, new Point3d(0, 0, 5), new Point3d(10, 0, 5))
                .Set(4, new Vector3d(0, 0, 1), new Vector3d(0, 0, 5))
                .Set(5, (int)Grey.GreyScale).Set(6, 4).Solve();
            var arrows = Wires(c).Where(d => d.Kind == "Arrow").ToList();
            // 2 x 2 cells of 5 on the slice through the centroid (z = 5), moved 2 along its normal
            Assert.Equal(4, arrows.Count);
            foreach (var a in arrows)
            {
                var from = ((Line)a.Geometry).From;
                // Each start lies 2 from z = 5, the offset given on input 2.
                Assert.Equal(2, Math.Abs(from.Z - 5), 9);
                bool nearOrigin = from.X < 5; // nearer (0,0,5) than (10,0,5)
                // Each cell takes the vector of the nearest given point: length 1 near (0,0,5) and
                // 5 near (10,0,5), so grey 0 and grey 1.
                Assert.Equal(nearOrigin ? 1 : 5, ((Line)a.Geometry).Length, 9);
                Assert.Equal(GreyAt(nearOrigin ? 0 : 1), a.Color);
            }
            // Cell centres at x 2.5 and 7.5 confirm cells of 5 across the 10 wide slice.
            Assert.Equal(new[] { 2.5, 7.5 }, arrows.Select(a => ((Line)a.Geometry).From.X).Distinct().OrderBy(x => x));

            // an open brep has no volume to slice: nothing is drawn
            var open = new Comp_IsoSuraceVectors().Prepare()
                .Set(0, new PlaneSurface(Plane.WorldXY, new Interval(0, 10), new Interval(0, 10)).ToBrep()).Set(1, Plane.WorldXY)
                .Set(3, new Point3d(0, 0, 5)).Set(4, new Vector3d(0, 0, 1)).Solve();
            Assert.DoesNotContain(Wires(open), d => d.Kind == "Arrow");
        }

        [Fact]
        public void IsosurfaceValueAveragesOnlyWhenTheNearestPointIsWithinTolerance()
        {
            // Points (0,0,5) and (0,0,6) are 1 apart, with values 0 and 4; (10,10,100) carries 8,
            // which sets the top of the colour range.
            var c = new Comp_IsosurfaceValue().Prepare()
                .Set(0, Cube()).Set(1, Plane.WorldXY)
                .Set(3, new Point3d(0, 0, 5), new Point3d(0, 0, 6), new Point3d(10, 10, 100))
                .Set(4, 0.0, 4.0, 8.0)
                .Set(5, (int)Grey.GreyScale).Set(6, 4).Set(8, 2).Set(9, 1.0).Solve();
            var mesh = (Mesh)c.Out(0);
            var values = c.Outs(2).Cast<double>().ToList();
            // Nine vertices form a 3 x 3 grid on the slice at z = 5.
            Assert.Equal(9, mesh.Vertices.Count);
            Assert.Equal(9, values.Count);
            for (int i = 0; i < 9; i++)
            {
                var v = (Point3d)mesh.Vertices[i];
                Assert.Equal(5, v.Z, 9);
                // at the origin the two nearest (0 and 4) average to 2; elsewhere the nearest
                // point lies beyond the tolerance of 1 and gives its own value, 0
                double expected = v.DistanceTo(new Point3d(0, 0, 5)) < 1e-9 ? 2 : 0;
                Assert.Equal(expected, values[i], 9);
                // The colours span 0..8, so an average of 2 gives grey 0.25 on both the mesh and
                // output 1.
                Assert.Equal(GreyAt(expected / 8), mesh.VertexColors[i]);
                Assert.Equal(GreyAt(expected / 8), (Color)c.Outs(1)[i]);
            }
        }

        [Fact]
        public void SurfaceValueAveragesTheNearestPointsPerMesh()
        {
            // a curved (twisted) surface, z = x y / 10, meshed 10 x 10 and remeshed to 400 quads
            var twisted = NurbsSurface.CreateFromCorners(new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 10), new Point3d(0, 10, 0));
            // Input 0 takes a surface and a line curve; only the surface yields a mesh, as Single
            // confirms.
            var c = new Comp_SurfaceValue().Prepare()
                .Set(0, twisted, new LineCurve(new Point3d(0, 0, 0), new Point3d(1, 0, 0))).Set(1, 400)
                .Set(2, new Point3d(0, 0, 0), new Point3d(0, 0, 10.1)).Set(3, 1.0, 9.0)
                .Set(4, (int)Grey.GreyScale).Set(6, 1).Solve();
            var mesh = (Mesh)c.Outs(0).Single();
            // 400 quads on a 21 x 21 grid of vertices.
            Assert.Equal((400, 441), (mesh.Faces.Count(f => f.IsQuad), mesh.Vertices.Count));
            var values = c.Outs(2).Cast<double>().ToList();
            Assert.Equal(441, values.Count);
            for (int i = 0; i < 441; i++)
            {
                var v = (Point3d)mesh.Vertices[i];
                Assert.InRange(v.Z - v.X * v.Y / 10, -0.03, 0.03); // on the 10 x 10 mesh of the surface
                // the nearest point's value: (0,0,0) below z = 5.05, (0,0,10.1) above
                double expected = v.Z < 5.05 ? 1 : 9;
                Assert.Equal(expected, values[i], 9);
                // The values 1..9 map to 0..1, so 1 is grey 0 and 9 is grey 1.
                Assert.Equal(GreyAt((expected - 1) / 8), mesh.VertexColors[i]);
            }
            // Output 1 sits on the single branch {0}.
            Assert.Equal(new[] { new GH_Path(0) }, ((IGH_Structure)c.Params.Output[1].VolatileData).Paths);
        }

        [Fact]
        public void PreviewAssemblyLabelsEachBoundaryAndDrawsItsEdges()
        {
            // the building is a brep, the six tunnel faces are the tunnel box's surfaces
            var wt = new Comp_CreateAssemblyFromWindTunnel().Set(0, Cube()).Set(8, Gh.TempDir());
            wt.ComputeData();
            var c = new Comp_ViewAssemb().Prepare().Set(0, wt.Out(0)).Set(1, 7.0).Set(2, 3).Set(3, Color.Red).Solve();

            var drawn = Wires(c);
            var labels = drawn.Where(d => d.Kind == "Text3d").ToList();
            // Seven labels: the one structure, then the six tunnel faces.
            Assert.Equal(new[] { "stru0", "inlet", "outlet", "side1", "side2", "srfbot", "srftop" }, labels.Select(l => l.Text));
            Assert.All(labels, l => Assert.Equal((Color.Black.ToArgb(), 7.0), (l.Color.ToArgb(), l.Size)));
            var planes = labels.Select(l => (Plane)l.Geometry).ToList();
            // The building's label sits at (5,0,5), the centre of its y = 0 face.
            Assert.Equal(new Point3d(5, 0, 5), planes[0].Origin);
            // the inlet is the tunnel's x = -30 face, the top its z = 60 face, each labelled at its centre facing out
            Assert.Equal((new Point3d(-30, 5, 30), -1.0), (planes[1].Origin, planes[1].ZAxis.X));
            Assert.Equal((new Point3d(65, 5, 60), 1.0), (planes[6].Origin, planes[6].ZAxis.Z));
            var wires = drawn.Where(d => d.Kind == "Curve").ToList();
            // The 12 edges of the building cube plus 4 edges for each of the six tunnel faces.
            Assert.Equal(12 + 6 * 4, wires.Count);
            Assert.All(wires, w => Assert.Equal((Color.Red.ToArgb(), 3.0), (w.Color.ToArgb(), w.Size)));
            var box = BoundingBox.Empty;
            foreach (var w in wires.Skip(12)) box.Union(((Curve)w.Geometry).GetBoundingBox(true));
            // The tunnel faces span x -30..160, y -50..60 and z 0..60 around the 10 cube.
            Assert.Equal((new Point3d(-30, -50, 0), new Point3d(160, 60, 60)), (box.Min, box.Max));
            // Output 0 holds each label plane's PointAt(0.5, 0.5), one per label, and output 1 has
            // seven items.
            Assert.Equal(planes.Select(p => p.PointAt(0.5, 0.5)), c.Outs(0).Cast<Point3d>());
            Assert.Equal(7, c.Outs(1).Count);
        }

        [Fact]
        public void PreviewPointDrawsOneColouredSpherePerPoint()
        {
            var c = new Comp_PreviewPointAsSphere().Prepare();
            // Each solve adds one sphere with its own colour and size.
            c.Set(0, new Point3d(1, 2, 3)).Set(1, Color.Red).Set(2, 4.0).Solve();
            c.Set(0, new Point3d(10, 0, 0)).Set(1, Color.Blue).Set(2, 2.0).Solve();
            var spheres = Wires(c).Where(d => d.Kind == "MeshShaded").ToList();
            Assert.Equal(new[] { Color.Red.ToArgb(), Color.Blue.ToArgb() }, spheres.Select(s => s.Material.Diffuse.ToArgb()));
            var first = ((Mesh)spheres[0].Geometry).Vertices.Select(v => new Point3d(v.X, v.Y, v.Z).DistanceTo(new Point3d(1, 2, 3)));
            // Every vertex of the first sphere lies 4 from (1,2,3), so input 2 is the radius.
            Assert.All(first, d => Assert.Equal(4, d, 4));
            var second = ((Mesh)spheres[1].Geometry).GetBoundingBox(true);
            Assert.Equal(new Point3d(10, 0, 0), second.Center);
            // Radius 2 gives a height of 4 around (10,0,0).
            Assert.Equal(4, second.Max.Z - second.Min.Z, 9);
        }

        [Fact]
        public void MeshFromPointsHandlesUnequalRowsAndOnePointRows()
        {
            var c = new MeshFromPointLoft();
            // Data is set directly on the input parameter, so each branch can hold a row of any
            // length, including an empty one.
            var input = c.Params.Input[0];
            input.ClearData();
            Point3d P(double x, double y) => new Point3d(x, y, 0);
            input.AddVolatileDataList(new GH_Path(0, 0), Enumerable.Range(0, 5).Select(i => (object)P(i, 0)).ToList());
            input.AddVolatileDataList(new GH_Path(0, 1), new object[] { P(0, 1), P(1, 1), P(2, 1) });
            input.AddVolatileDataList(new GH_Path(0, 2), new object[] { P(1, 2) });
            input.AddVolatileDataList(new GH_Path(0, 3), new object[0]); // an empty row joins nothing
            input.AddVolatileDataList(new GH_Path(1, 0), new object[] { P(0, 5), P(1, 5) });
            input.AddVolatileDataList(new GH_Path(1, 1), new object[] { P(0, 6), P(1, 6) });
            var meshes = c.Solve().Outs(0).Cast<Mesh>().ToList();

            // Paths starting with 0 and paths starting with 1 give two meshes.
            Assert.Equal(2, meshes.Count);
            // rows of 5 and 3 give 2 quads, the 3-point row against 1 point a fan of 2 triangles
            var first = meshes[0];
            Assert.Equal((2, 2), (first.Faces.Count(f => f.IsQuad), first.Faces.Count(f => f.IsTriangle)));
            // Only the first three points of the five-point row are joined to the three-point row:
            // 3 + 3 + 1 = 7 vertices, with x up to 2.
            Assert.Equal(7, first.Vertices.Count);
            Assert.Equal(new BoundingBox(P(0, 0), P(2, 2)), first.GetBoundingBox(true));
            // Two rows of two points give one face over four vertices.
            Assert.Equal((4, 1), (meshes[1].Vertices.Count, meshes[1].Faces.Count));
        }

        [Fact]
        public void UVGridDivisionWithZeroDivisionsGivesNothing()
        {
            // Zero divisions on input 1 give no points and a mesh with no faces.
            var c = new UVGridDivisionComponent().Set(0, Cube()).Set(1, 0).Set(2, 3).Solve();
            Assert.Empty(c.Outs(0));
            Assert.Empty(((Mesh)c.Out(1)).Faces);

            c.Set(1, 2).Set(2, 1).Solve();
            // Two by one divisions give two points at x 2.5 and 7.5, y 5, on the bottom face at z
            // = 0.
            Assert.Equal(new[] { new Point3d(2.5, 5, 0), new Point3d(7.5, 5, 0) }, c.Outs(0).Cast<Point3d>());
            Assert.Equal(2, ((Mesh)c.Out(1)).Faces.Count);
        }

        [Fact]
        public void RandomBuildingGivesFiveFacesWithinItsMaxima()
        {
            var origin = new Point3d(100, 200, 0);
            // The maxima are 40, 20 and 60 in x, y and z; each extent falls between half its
            // maximum and the maximum.
            var c = new Comp_RandomBuiling().Prepare().Set(0, new Plane(origin, Vector3d.ZAxis)).Set(1, 40.0).Set(2, 20.0).Set(3, 60.0).Solve();
            var breps = c.Outs(0).Cast<Brep>().ToList();
            Assert.Equal(5, breps.Count);
            Assert.All(breps, b => Assert.Single(b.Faces));
            var box = BoundingBox.Empty;
            foreach (var b in breps) box.Union(b.GetBoundingBox(true));
            var size = box.Diagonal;
            Assert.InRange(size.X, 20, 40);
            Assert.InRange(size.Y, 10, 20);
            Assert.InRange(size.Z, 30, 60);
            // The building is centred on the plane origin in x and y and rises from it in z.
            Assert.Equal(new Point3d(origin.X, origin.Y, origin.Z + size.Z / 2), box.Center);
            // the one horizontal face is the roof, the bottom is left out
            var flat = breps.Select(b => b.GetBoundingBox(true)).Where(b => b.Max.Z - b.Min.Z < 1e-9).ToList();
            Assert.Equal(box.Max.Z, flat.Single().Min.Z, 9);
        }

        [Fact]
        public void EmptyTunnelGivesSixFacesInRhinoOrderAndItsCentre()
        {
            var c = new Comp_EmptyTunnelGeometry()
                .Set(0, new Plane(new Point3d(0, 0, 1), Vector3d.ZAxis))
                .Set(1, new Interval(0, 20)).Set(2, new Interval(-5, 5)).Set(3, new Interval(0, 10)).Solve();
            var box = ((Brep)c.Out(0)).GetBoundingBox(true);
            // The box spans the given intervals, shifted up by the plane origin's z of 1.
            Assert.Equal((new Point3d(0, -5, 1), new Point3d(20, 5, 11)), (box.Min, box.Max));
            // Outputs 1 to 6 are the faces in this order: y min, x max, y max, x min, bottom, top.
            var centres = Enumerable.Range(1, 6).Select(i => ((Surface)c.Out(i)).GetBoundingBox(true).Center).ToList();
            Assert.Equal(new[]
            {
                new Point3d(10, -5, 6), new Point3d(20, 0, 6), new Point3d(10, 5, 6),
                new Point3d(0, 0, 6), new Point3d(10, 0, 1), new Point3d(10, 0, 11),
            }, centres);
            // Output 7 is the centre of the box.
            Assert.Equal(new Point3d(10, 0, 6), (Point3d)c.Out(7));
        }
    }
}
