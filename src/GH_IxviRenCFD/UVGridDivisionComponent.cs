/*
 * Takes a Brep or Mesh and lays a flat U by V grid of quads over the X and Y extent of its
 * bounding box, at the box's lowest Z. The component outputs each cell's center point and the grid
 * as one mesh. A Brep is first meshed with default parameters and its pieces merged, so that a
 * single bounding box covers all of them. The grid follows only the box, not the shape of the
 * surface. Geometry that is neither a Brep nor a Mesh yields an empty point list and an empty
 * mesh.
 */
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Telretix.GH.CFD;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD
{
    [TCFDData("{89A74281-7D26-4FA5-993C-1ED5F94555C7}", "", (int)GH_Exposure.primary)]
    public class UVGridDivisionComponent : IxvirenCFD_CompBase
    {
        /// <summary>
        /// Initializes a new instance of the UVGridDivisionComponent class.
        /// </summary>
        public UVGridDivisionComponent()
          : base("UV Grid Division", "UVGridDiv",
              "Divide a Brep or Mesh by UV division counts and output center points and divided mesh.",
              "06.Utility")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "G", "Brep or Mesh to divide", GH_ParamAccess.item);
            pManager.AddIntegerParameter("U Division Count", "U", "Number of divisions in U direction", GH_ParamAccess.item);
            pManager.AddIntegerParameter("V Division Count", "V", "Number of divisions in V direction", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("Center Points", "C", "Center points of the divided grid", GH_ParamAccess.list);
            pManager.AddMeshParameter("Divided Mesh", "M", "Mesh divided by the UV grid", GH_ParamAccess.item);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GeometryBase geometry = null;
            int uDivisions = 0;
            int vDivisions = 0;

            // If any of the three inputs is missing, the solve stops without setting outputs.
            if (!DA.GetData(0, ref geometry)) return;
            if (!DA.GetData(1, ref uDivisions)) return;
            if (!DA.GetData(2, ref vDivisions)) return;

            var centerPoints = new List<Point3d>();
            var dividedMesh = new Mesh();

            // Any other geometry type skips both branches, leaving the empty list and mesh created
            // above.
            if (geometry is Brep brep)
            {
                Mesh[] meshes = Mesh.CreateFromBrep(brep, MeshingParameters.Default);
                // Meshing can fail and give null; there is then nothing to divide.
                if (meshes == null) return;
                // Merging the pieces gives DivideMesh one mesh, so its bounding box spans every
                // face of the Brep.
                Mesh combinedMesh = new Mesh();
                foreach (var m in meshes)
                {
                    combinedMesh.Append(m);
                }
                DivideMesh(combinedMesh, uDivisions, vDivisions, out centerPoints, out dividedMesh);
            }
            else if (geometry is Mesh mesh)
            {
                DivideMesh(mesh, uDivisions, vDivisions, out centerPoints, out dividedMesh);
            }

            DA.SetDataList(0, centerPoints);
            DA.SetData(1, dividedMesh);
        }

        /// <summary>
        /// Builds the grid directly from the mesh's bounding box. The mesh's vertices and faces are
        /// not used otherwise.
        /// </summary>
        private void DivideMesh(Mesh mesh, int uDivisions, int vDivisions, out List<Point3d> centerPoints, out Mesh dividedMesh)
        {
            // Passing true asks for an accurate world-aligned box rather than a quick estimate.
            BoundingBox bbox = mesh.GetBoundingBox(true);
            Point3d min = bbox.Min;
            Point3d max = bbox.Max;

            centerPoints = new List<Point3d>();
            dividedMesh = new Mesh();

            // A count of zero or less makes the loops run no times, which yields no points and an
            // empty mesh.
            for (int i = 0; i < uDivisions; i++)
            {
                for (int j = 0; j < vDivisions; j++)
                {
                    // With uDivisions = 4 and i = 1, u = 1.5 / 4 = 0.375, so the center lies 37.5%
                    // of the way across the box in X.
                    double u = (i + 0.5) / uDivisions;
                    double v = (j + 0.5) / vDivisions;

                    // 这里以包围盒为参考，将UV参数映射到mesh的包围盒范围
                    double x = min.X + u * (max.X - min.X);
                    double y = min.Y + v * (max.Y - min.Y);

                    // Every point and vertex sits at min.Z, so the grid is planar regardless of
                    // the geometry's height.
                    Point3d center = new Point3d(x, y, min.Z);
                    centerPoints.Add(center);

                    // For the same cell, u0 = 0.25 and u1 = 0.5, which bound the center at 0.375.
                    double u0 = i / (double)uDivisions;
                    double u1 = (i + 1) / (double)uDivisions;
                    double v0 = j / (double)vDivisions;
                    double v1 = (j + 1) / (double)vDivisions;

                    Point3d p1 = new Point3d(min.X + u0 * (max.X - min.X), min.Y + v0 * (max.Y - min.Y), min.Z);
                    Point3d p2 = new Point3d(min.X + u1 * (max.X - min.X), min.Y + v0 * (max.Y - min.Y), min.Z);
                    Point3d p3 = new Point3d(min.X + u1 * (max.X - min.X), min.Y + v1 * (max.Y - min.Y), min.Z);
                    Point3d p4 = new Point3d(min.X + u0 * (max.X - min.X), min.Y + v1 * (max.Y - min.Y), min.Z);

                    // Each cell adds its own four vertices, so neighbouring cells do not share
                    // them. A 4 by 3 grid gives 12 faces and 48 vertices.
                    int id1 = dividedMesh.Vertices.Add(p1);
                    int id2 = dividedMesh.Vertices.Add(p2);
                    int id3 = dividedMesh.Vertices.Add(p3);
                    int id4 = dividedMesh.Vertices.Add(p4);

                    // The corners go (u0,v0), (u1,v0), (u1,v1), (u0,v1), which is counterclockwise
                    // when seen from +Z.
                    dividedMesh.Faces.AddFace(id1, id2, id3, id4);
                }
            }

            // Compact is called once, after all cells have been added, to tidy the mesh's internal
            // arrays.
            dividedMesh.Compact();
        }
    }
}
