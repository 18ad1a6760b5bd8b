/*
 * Reads vertex coordinates from a mesh text file and outputs them as points for preview. When run
 * is true, SolveInstance passes the path to ParsePoints2, which reads the file line by line from a
 * fixed offset until the first closing parenthesis and turns each coordinate triple into a
 * Point3d. ParsePoints is a second parser that instead scans the whole text for any three
 * whitespace-separated numbers.
 */
using Grasshopper.Kernel;
using Rhino;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telretix.CFD.Extensions;
using Telretix.GH.CFD.Data;
using Telretix.GH.CFD.Template;
using System.IO;

namespace GH_IxviRenCFD.Component
{
    public class Comp_PreviewMsh : IxvirenCFD_CompBase
    {
        public Comp_PreviewMsh() : base("Mesh Preview", "Mesh Preview", "预览网格文件", "06.Utility") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("_mshFile", "_mshFile", "", GH_ParamAccess.item);
            pManager.AddBooleanParameter("_run_", "_run_", "", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("pts", "p", "", GH_ParamAccess.list);
        }
        // This is the method that actually does the work.
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            bool _run_ = false;
            string _mshFile = string.Empty;

            // The run flag is read before the path, so a false flag ends the solve without
            // touching the file.
            if (!DA.GetData(1, ref _run_)) { return; }
            if (!_run_) { return; }
            if (!DA.GetData(0, ref _mshFile)) { return; }
            if (string.IsNullOrEmpty(_mshFile)) { return; }

            // Read or parse failures surface as exceptions that end this solve with an error.
            List<(double, double, double)> ptsMsg = ParsePoints2(_mshFile);

            List<Point3d> pts = new List<Point3d>();
            foreach (var item in ptsMsg)
            {
                pts.Add(new Point3d(item.Item1, item.Item2, item.Item3));
            }


            DA.SetDataList(0, pts);

        }

        protected override System.Drawing.Bitmap Icon => Telretix.GH.CFD.Resource.previewmsh;
        //Icon on the tab of your plugin

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => new Guid("{2D641E92-582E-426C-AD38-F878B39BC1A0}");

        public override GH_Exposure Exposure => GH_Exposure.primary;


        /// <summary>
        /// Every run of three whitespace-separated numbers anywhere in the text becomes one point,
        /// so "1.5 -2 3" yields (1.5, -2, 3) wherever it sits in the file.
        /// </summary>
        public static List<(double, double, double)> ParsePoints(string filePath)
        {
            // 读取文件内容
            List<(double, double, double)> result = new List<(double, double, double)>();
            // This read sits outside the try, so file errors propagate without the "Error: "
            // wrapper.
            string content = File.ReadAllText(filePath);
            // 匹配所有可能的坐标点
            string pattern = @"(-?\d+\.\d+|-?\d+\.?\d*)\s+(-?\d+\.\d+|-?\d+\.?\d*)\s+(-?\d+\.\d+|-?\d+\.?\d*)";
            try
            {
                MatchCollection matches = Regex.Matches(content, pattern);


                foreach (Match match in matches)
                {
                    // The pattern has three groups, so together with the whole match Groups.Count
                    // is 4 for every match.
                    if (match.Groups.Count == 4)
                    {
                        double x = double.Parse(match.Groups[1].Value);
                        double y = double.Parse(match.Groups[2].Value);
                        double z = double.Parse(match.Groups[3].Value);
                        result.Add((x, y, z));
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as a plain Exception carrying only the original message
                // behind an "Error: " prefix.
                throw new Exception("Error: " + ex.Message);
            }
            return result;
        }


        public static List<(double, double, double)> ParsePoints2(string filePath)
        {
            List<(double, double, double)> result = new List<(double, double, double)>();

            // Each number is either digits with a required fraction or digits with an optional dot
            // and fraction, so "3", "3." and "3.25" all match; exponent notation is not matched as
            // one number.
            string pattern = @"(-?\d+\.\d+|-?\d+\.?\d*)\s+(-?\d+\.\d+|-?\d+\.?\d*)\s+(-?\d+\.\d+|-?\d+\.?\d*)";
            try {
                string[] lines = File.ReadAllLines(filePath);     
                // Scanning starts at index 7, so the first seven lines of the file are never read
                // as points.
                for (int i = 7; i < lines.Length; i++)
                {
                    // 遇到")"跳出

                    if (lines[i].Contains(")"))
                    {
                        // The first line containing ")" ends the coordinate block, even if that
                        // line also holds numbers.
                        break;
                    }
                    // IsMatch only needs the triple somewhere in the line, while the parse below
                    // takes the first three whitespace-separated tokens of the line.
                    if (System.Text.RegularExpressions.Regex.IsMatch(lines[i], pattern))
                    {

                        // The coordinates are split on any run of whitespace, as the pattern allows.
                        double x = double.Parse(lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries)[0]);
                        double y = double.Parse(lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries)[1]);
                        double z = double.Parse(lines[i].Split((char[])null, StringSplitOptions.RemoveEmptyEntries)[2]);
                        result.Add((x, y, z));
                    }

                }
            } catch (Exception ex)
            {
                throw new Exception("Error: " + ex.Message);
            }
            return result;
        }
    }
}
