/*
 * Exports the boundary components of an assembly to a .3dm file by staging them in the active
 * Rhino document. When the toggle is true, SolveInstance adds each component's geometry and copies
 * of its edges to a layer named after the component. It then selects exactly those objects, writes
 * a selected-only file to the path held by the assembly, and deletes the staged objects again.
 * Outputs are set only on that path; a missing assembly, a null component list or a false toggle
 * leaves all three outputs empty.
 */
using Grasshopper.Kernel;
using Rhino;
using Rhino.DocObjects;
using Rhino.FileIO;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using Telretix.CFD.Extensions;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.Template;

namespace GH_IxviRenCFD.Component
{
    public class Comp_Export3dm : IxvirenCFD_CompBase
    {

        public Comp_Export3dm() : base("Export 3dm (IxviRenCFD)", "Export 3dm", "基于流域组装导出3dm文件，划分网格前需要执行本组件，否则无法进行后续操作", "06.Utility")

        { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("_assembly", "_assem", "", GH_ParamAccess.item);
            pManager.AddBooleanParameter("_toggle_", "_toggle_", "", GH_ParamAccess.item, false);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("assembly", "assem", "", GH_ParamAccess.item);
            pManager.AddBooleanParameter("success", "success", "", GH_ParamAccess.item);
            pManager.AddTextParameter("3dm path", "3dm path", "", GH_ParamAccess.item);
        }

        // This is the method that actually does the work.
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The active document serves as a scratch area: the objects added below exist there
            // only until the deletes that follow the write.
            RhinoDoc rhinoDoc = RhinoDoc.ActiveDoc;
            CFDModelAssembly casedata = null;
            if (!DA.GetData(0, ref casedata))
            {
                return;
            }
            if (casedata.Comps is null)
            {
                return;
            }
            bool _toggle_ = false;
            DA.GetData(1, ref _toggle_);
            if (!_toggle_) { return; }

            // -----------------
            // 将关键物理组件添加到一个专门的图层
            // 检查当前物理组件是否有图层，如果没有则创建
            List<Guid> guids = new List<Guid>();
            List<Guid>  guidsEdges = new List<Guid>();

            foreach (BoundaryComponent item in casedata.Comps)
            {
                // Layers are matched by full path on the component name, and a layer with that
                // name is added when the lookup returns -1; layers created here stay in the
                // document after export.
                int layerIndex = rhinoDoc.Layers.FindByFullPath(item.Name, true);
                if (layerIndex == -1)
                {
                    layerIndex = rhinoDoc.Layers.Add(new Rhino.DocObjects.Layer() { Name = item.Name });

                }

                // One attribute set is shared by the component and its edge curves, so both land
                // on the same layer.
                ObjectAttributes rhinoAttributes = new ObjectAttributes();
                rhinoAttributes.LayerIndex = layerIndex;
                Guid objectGuid = rhinoDoc.Objects.Add(item.Geo, rhinoAttributes);
                guids.Add(objectGuid);

                //添加单独的物理区域边线图层
                List<Curve> _edges = new List<Curve>();
                // Geometry other than Brep or Mesh is still exported, only without edge curves.
                if (item.Geo is Brep brep)
                {
                    foreach (var edge in brep.Edges)
                    {
                        _edges.Add(edge.DuplicateCurve());
                    }
                }
                else if (item.Geo is Mesh mesh)
                { // 在Rhino中，Mesh对象没有直接的Edges属性，因此我们需要手动创建线
                    // Each topology edge becomes one straight NURBS curve, so a mesh with 12
                    // topology edges adds 12 line curves.
                    for (int i = 0; i < mesh.TopologyEdges.Count; i++)
                    {
                        var meshEdge = mesh.TopologyEdges.EdgeLine(i);
                        _edges.Add(meshEdge.ToNurbsCurve());
                    }
                }
                foreach (var curve in _edges)
                {
                    var guid = rhinoDoc.Objects.Add(curve, rhinoAttributes);

                    guidsEdges.Add(guid);
                }

            }

            // -----------------
            // 选择所有绘制对象
            rhinoDoc.Objects.UnselectAll();
            // Clearing the selection first is what limits the export to the staged objects,
            // because the file is written with selected objects only.
            rhinoDoc.Objects.Select(guids.ToArray());
            rhinoDoc.Objects.Select(guidsEdges.ToArray());

            // 导出配置
            FileWriteOptions exportOptions = new FileWriteOptions();
            exportOptions.WriteSelectedObjectsOnly = true;
            exportOptions.FileVersion = 3;
            bool success = rhinoDoc.Write3dmFile(casedata.PathData.RhinoFileFullPath, exportOptions);

            // The temporary objects are deleted quietly even when the write failed; the success
            // output only reports the write itself.
            rhinoDoc.Objects.Delete(guids.ToArray(), true);
            rhinoDoc.Objects.Delete(guidsEdges.ToArray(), true);

            // The assembly passes through unchanged, so downstream components can chain after the
            // export.
            DA.SetData(0, casedata);
            DA.SetData(1, success);
            DA.SetData(2, casedata.PathData.RhinoFileFullPath);
        }

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Telretix.GH.CFD.Resource.export3dm;
        //Icon on the tab of your plugin

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{E47EE440-5DFA-4605-AE00-EB54BE38B3EC}");

        public override GH_Exposure Exposure => GH_Exposure.primary;
    }
}
