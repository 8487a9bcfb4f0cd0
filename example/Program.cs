// The start: does Dynamo's part, and no more, for the DynaMaps nodes. Given an .osm file as the map
// window's "Send to Dynamo" leaves it and a file of elevation samples, it writes the cache files as the
// window does, registers the elevation replacement, opens a stand-in Revit document with --revit, wires
// the twelve nodes in one workspace as a user does, runs it and prints each node's outputs or error.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Autodesk.Revit.DB;
using CoreNodeModels.Input;
using CyriTor.CyriTor;
using Dynamo.Graph.Connectors;
using Dynamo.Graph.Nodes;
using Dynamo.Models;
using RevitServices.Persistence;

namespace DynaMaps.Example
{
    static class Program
    {
        static int Main(string[] args)
        {
            // Both paths are required and --revit is optional. Exit code 2 marks a usage error; 0
            // is returned after a run even when some nodes ended in warning.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: DynaMaps.Example.exe <map.osm> <elevation samples> [--revit]");
                return 2;
            }
            bool revit = args.Contains("--revit");

            // Inside Revit the map window's unit box is locked on "Revit".
            var xmldoc = new XmlDocument();
            // The file must already have an osm root with an ExportUnits child, or the assignment
            // below throws; the text is replaced, not added.
            xmldoc.Load(args[0]);
            if (revit) xmldoc.SelectSingleNode("osm/ExportUnits").InnerText = "Revit";
            string tempDir = Path.GetTempPath();
            // All six cache files get the same XML, so every node reads the same map.
            foreach (var cache in new[] { "Trs", "Srf", "Ftpr", "Pts", "Msh", "Rds" })
                File.WriteAllText(tempDir + "\\DynaMapsCache" + cache + ".osm", xmldoc.OuterXml, Encoding.UTF8);

            // The elevation samples are registered before any node runs, so the elevation requests
            // made during the run are answered from the samples file.
            ElevationService.ElevationServer.Register(args[1]);
            // With --revit the document's length unit is metres. Without it no document is set,
            // and the nodes that need Revit report their fallback or error instead.
            if (revit) DocumentManager.Instance.CurrentDBDocument = new Document(DisplayUnitType.DUT_METERS);

            var model = new DynamoModel();
            NodeModel Add(NodeModel node) { model.CurrentWorkspace.AddAndRegisterNode(node); return node; }
            // Wire takes source node, output index, target node, input index, while
            // ConnectorModel.Make takes both nodes first and then both indices.
            void Wire(NodeModel start, int startIndex, NodeModel end, int endIndex) => ConnectorModel.Make(start, end, startIndex, endIndex);

            var footprints = Add(new LiveFootPrintNodeModel());
            var surfaces = Add(new LiveFootPrintAsSurfaceNodeModel());
            var topoPoints = Add(new LiveTopoPointsNodeModel());
            var topo = Add(new LiveTopoMeshNodeModel());
            var roads = Add(new LiveRoadsAsPolyCurvesNodeModel());
            var trees = Add(new LiveTreesNodeModel());
            var revitBuildings = Add(new RevitBuildingsNodeModel());
            var roadSurfaces = Add(new RoadsAsSurfaceNodeModel());
            var roadsOnTopo = Add(new ProjectRoadsOnTopoNodeModel());
            var treeGeometry = Add(new TreeByPointsNodeModel());
            var buildingsOnTopo = Add(new ProjectBuildingsOnTopoNodeModel());
            var subregions = Add(new RoadsAsSubregionsNodeModel());
            var width = Add(new DoubleInput { Value = 4 });
            // This one true value drives every boolean input wired below: one on buildingsOnTopo
            // and two on revitBuildings.
            var yes = Add(new BoolSelector { Value = true });

            Wire(surfaces, 0, buildingsOnTopo, 0);
            Wire(surfaces, 1, buildingsOnTopo, 1);
            Wire(topo, 0, buildingsOnTopo, 2);
            Wire(yes, 0, buildingsOnTopo, 3);
            // Input 2 of revitBuildings is left unconnected, so it receives null.
            Wire(surfaces, 0, revitBuildings, 0);
            Wire(surfaces, 1, revitBuildings, 1);
            Wire(topo, 0, revitBuildings, 3);
            Wire(yes, 0, revitBuildings, 4);
            Wire(yes, 0, revitBuildings, 5);
            // Roads become surfaces first; those surfaces then feed both the projection onto the
            // topography and the subregions node.
            Wire(roads, 0, roadSurfaces, 0);
            Wire(width, 0, roadSurfaces, 1);
            Wire(topo, 0, roadsOnTopo, 0);
            Wire(roadSurfaces, 0, roadsOnTopo, 1);
            Wire(roadSurfaces, 0, subregions, 0);
            Wire(trees, 0, treeGeometry, 0);

            // footprints, topoPoints and treeGeometry's source trees still run even where nothing
            // reads their outputs, and all of them are printed.
            model.ForceRun();

            // Only the DynaMaps nodes are listed; the Number and Boolean inputs are in another
            // namespace and are skipped.
            foreach (var node in model.CurrentWorkspace.Nodes.Where(n => n.GetType().Namespace == "CyriTor.CyriTor"))
            {
                Console.WriteLine(node.Name);
                // A node in warning shows its message instead of its outputs, which would all be
                // null.
                if (node.State == ElementState.Warning) Console.WriteLine("  error: " + node.ToolTipText);
                else for (int i = 0; i < node.OutPorts.Count; i++)
                    Console.WriteLine("  " + node.OutPorts[i].Name + ": " + Describe(node.GetValue(i)));
            }
            return 0;
        }

        static string Describe(object value)
        {
            switch (value)
            {
                case IList list when !(value is string):
                    // Nested lists are summarized recursively by their count and their first item.
                    // For example, two lists of five doubles print as "2 items, first: 5 items,
                    // first: 1.5".
                    return list.Count + " items" + (list.Count > 0 ? ", first: " + Describe(list[0]) : "");
                case Autodesk.DesignScript.Geometry.PolySurface poly:
                    // Only the first surface is described, so a PolySurface with no surfaces would
                    // fail on the index.
                    return "PolySurface of " + poly.Surfaces().Length + " surfaces, first: " + Describe(poly.Surfaces()[0]);
                case Element element:
                    return element.GetType().Name + " " + element.Id.IntegerValue + " in the Revit document";
                case double d:
                    // Doubles keep at most three decimals: 12.34567 prints as 12.346, and 4 prints
                    // as 4.
                    return d.ToString("0.###");
                default:
                    // Null prints as the word null.
                    return value?.ToString() ?? "null";
            }
        }
    }
}
