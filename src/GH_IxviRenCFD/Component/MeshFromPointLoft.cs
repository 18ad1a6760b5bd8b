/*
 * Builds meshes from a tree of point rows by joining each row to the next with quads or triangle
 * fans. SolveInstance first cleans each simplified branch into a row without consecutive duplicate
 * points. It then walks pairs of neighbouring rows, appending faces to a running mesh and welding
 * that mesh after each pair. A row whose path ends in index 0 starts a new group and closes the
 * running mesh into the output list, so one output mesh is produced per group.
 */
using Grasshopper;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Telretix.CFD.Extensions;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class MeshFromPointLoft : IxvirenCFD_CompBase
    {
        public MeshFromPointLoft() : base("Mesh From Points", "ML", "由点建立Mesh", "06.Utility") { }
        public override Grasshopper.Kernel.GH_Exposure Exposure { get => Grasshopper.Kernel.GH_Exposure.primary; }
        protected override void RegisterInputParams(Grasshopper.Kernel.GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point", "P", "点树", Grasshopper.Kernel.GH_ParamAccess.tree); // 点树输入
        }

        protected override void RegisterOutputParams(Grasshopper.Kernel.GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddMeshParameter("Mesh", "M", "Mesh网格", Grasshopper.Kernel.GH_ParamAccess.list);
        }

        protected override void SolveInstance(Grasshopper.Kernel.IGH_DataAccess DA)
        {
            GH_Structure<GH_Point> pt = new GH_Structure<GH_Point>();

            DataTree<Point3d> rows = new DataTree<Point3d>();
            DA.GetDataTree(0, out pt);
            List<Mesh> listMesh = new List<Mesh>();
            pt.Simplify(GH_SimplificationMode.CollapseAllOverlaps);
            for (int i = 0; i < pt.Branches.Count; i++)
            {
                // An empty branch stays an empty row, which the pairing below skips.
                rows.EnsurePath(pt.Paths[i]).AddRange(pt.Branches[i].Take(1).Select(x => x.Value));

                // A point is kept only if it lies farther than the document tolerance from the
                // point before it, so (0,0,0),(0,0,0),(1,0,0) becomes (0,0,0),(1,0,0); repeats
                // that are not adjacent stay.
                for (int j = 0; j < pt.Branches[i].Count - 1; j++)
                {
                    if (pt.Branches[i][j].Value.DistanceTo(pt.Branches[i][j + 1].Value) > Grasshopper.Kernel.GH_Component.DocumentTolerance())
                    {
                        rows.Add(pt.Branches[i][j + 1].Value, pt.Paths[i]);
                    }
                }
            }
            Mesh meshTemp = new Mesh();
            // Each step looks at row i and row i+1, so a tree with n rows gives n-1 steps.
            for (int i = 0; i < rows.Branches.Count - 1; i++)
            {
                // Example: rows {0;0},{0;1},{1;0},{1;1} break when {1;0} comes next, so the first
                // mesh joins {0;0}-{0;1} and the second {1;0}-{1;1}; rows on either side of a
                // break are never joined, and back-to-back breaks add empty meshes.
                int[] pathIndices = rows.Paths[i + 1].Indices;

                //Mesk分组 如果Path树路径发送了第一级索引值更改，即组发生更改，添加进列表

                if (pathIndices[pathIndices.Length - 1] == 0)
                {
                    listMesh.Add(meshTemp);
                    meshTemp = new Mesh();


                }

                else if (!(rows.Branches[i].Count < 1 || rows.Branches[i + 1].Count < 1))
                {

                    // Reaching here means both rows are non-empty; a pair in which both rows hold
                    // a single point adds no faces.
                    if (!(rows.Branches[i].Count < 2 && rows.Branches[i + 1].Count < 2))
                    {
                        // A single-point row is the apex of a fan: a neighbouring row of 4 points
                        // gives 3 triangles.
                        if (rows.Branches[i].Count == 1)
                        {

                            for (int j = 0; j < rows.Branches[i + 1].Count - 1; j++)
                            {
                                Mesh mesh = new Mesh();

                                mesh.Vertices.Add(rows.Branches[i][0]);
                                mesh.Vertices.Add(rows.Branches[i + 1][j + 1]);
                                mesh.Vertices.Add(rows.Branches[i + 1][j]);

                                mesh.Faces.AddFace(0, 1, 2);
                                meshTemp.Append(mesh);
                            }
                        }
                        else if (rows.Branches[i + 1].Count == 1)
                        {

                            for (int j = 0; j < rows.Branches[i].Count - 1; j++)
                            {
                                Mesh mesh = new Mesh();
                                mesh.Vertices.Add(rows.Branches[i + 1][0]);
                                mesh.Vertices.Add(rows.Branches[i][j + 1]);
                                mesh.Vertices.Add(rows.Branches[i][j]);

                                mesh.Faces.AddFace(0, 1, 2);

                                meshTemp.Append(mesh);
                            }
                        }
                        else
                        {

                            for (int j = 0; j < rows.Branches[i].Count - 1; j++)
                            {
                                // Quads are built only while row i+1 still has point j+1, so rows
                                // of 3 and 2 points give one quad, and points of row i+1 beyond
                                // the length of row i are never used.
                                if (rows.Branches[i + 1].Count >= j + 2)
                                {
                                    Mesh mesh = new Mesh();
                                    mesh.Vertices.Add(rows.Branches[i][j]);
                                    mesh.Vertices.Add(rows.Branches[i][j + 1]);
                                    mesh.Vertices.Add(rows.Branches[i + 1][j + 1]);
                                    mesh.Vertices.Add(rows.Branches[i + 1][j]);

                                    mesh.Faces.AddFace(0, 1, 2, 3);

                                    meshTemp.Append(mesh);
                                }
                            }
                        }
                        //合并顶点并统一面向
                        meshTemp.Weld(Math.PI);
                        // The weld just before, with an angle of π, merges coincident vertices
                        // whatever their normals, joining the separately appended faces into one
                        // connected mesh before the normals are unified; both calls run on the
                        // whole running mesh after every pair.
                        meshTemp.UnifyNormals();
                    }
                }


            }



            // The last group has no break after it, so its mesh is added here.
            listMesh.Add(meshTemp);
            DA.SetDataList(0, listMesh);

        }

        protected override System.Drawing.Bitmap Icon => Telretix.GH.CFD.Resource.gridpoint;//Icon on the tab of your plugin

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("f97bc80a-eb3d-462e-3333-f25360280182");
    }
}
