/*
 * Builds a small OSM XML document over a fixed 0.002-degree box and writes one identical copy
 * under every cache name in the temp folder, then builds and runs Dynamo workspaces for the tests.
 * Node, Way and Tag make body fragments for Write. Graph.Model registers nodes, Wire connects
 * ports and Out reads a port's value as a typed list. Test parallelisation is off for the
 * assembly, so tests sharing these temp files run one at a time.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dynamo.Graph.Connectors;
using Dynamo.Graph.Nodes;
using Dynamo.Models;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DynaMaps.Tests
{
    /// <summary>Writes the cache files as the map window leaves them: OSM XML with TopoDensity and ExportUnits.</summary>
    static class Osm
    {
        public const double MinLat = 48.0, MaxLat = 48.002, MinLon = 2.0, MaxLon = 2.002;
        // The projection in metres about the map centre: length per degree of latitude and of longitude.
        public static readonly double LatMul = System.Math.PI * 6378137 / 180;
        /// <summary>
        /// Longitude shrinks with the cosine of the mid latitude 48.001°: LatMul ≈ 111,319.5 m and
        /// LonMul ≈ 74,487 m per degree.
        /// </summary>
        public static readonly double LonMul = LatMul * System.Math.Cos((MinLat + MaxLat) / 2 * System.Math.PI / 180);
        public static readonly string[] Caches = { "Ftpr", "Srf", "Pts", "Msh", "Rds", "Trs" };

        /// <summary>
        /// Invariant formatting writes lat and lon with a '.' decimal separator whatever the thread
        /// culture.
        /// </summary>
        public static string Node(int id, double lat, double lon, string tags = "") =>
            System.FormattableString.Invariant($"<node id=\"{id}\" lat=\"{lat}\" lon=\"{lon}\">{tags}</node>");

        /// <summary>
        /// The nd references come before the tags, which are inserted raw, so callers pass Tag
        /// output.
        /// </summary>
        public static string Way(int id, string tags, params int[] refs) =>
            $"<way id=\"{id}\">{string.Concat(refs.Select(r => $"<nd ref=\"{r}\"/>"))}{tags}</way>";

        public static string Tag(string k, string v) => $"<tag k=\"{k}\" v=\"{v}\"/>";

        public static void Write(string body, string units = "meters", int density = 2)
        {
            // Only the bounds go through Invariant; body is inserted as given, then density and
            // units close the document.
            string xml = System.FormattableString.Invariant($"<osm><bounds minlat=\"{MinLat}\" minlon=\"{MinLon}\" maxlat=\"{MaxLat}\" maxlon=\"{MaxLon}\"/>{body}") +
                $"<TopoDensity>{density}</TopoDensity><ExportUnits>{units}</ExportUnits></osm>";
            // Each of the six cache names gets the same content, so any cache a node reads sees
            // the same bounds and settings.
            foreach (var name in Caches) File.WriteAllText(Path.GetTempPath() + "\\DynaMapsCache" + name + ".osm", xml);
        }

        public static void Delete(string name) => File.Delete(Path.GetTempPath() + "\\DynaMapsCache" + name + ".osm");
    }

    /// <summary>A workspace run as Dynamo does it.</summary>
    static class Graph
    {
        public static DynamoModel Model(params NodeModel[] nodes)
        {
            var model = new DynamoModel();
            foreach (var node in nodes) model.CurrentWorkspace.AddAndRegisterNode(node);
            return model;
        }

        public static void Wire(NodeModel start, int startIndex, NodeModel end, int endIndex) =>
            ConnectorModel.Make(start, end, startIndex, endIndex);

        /// <summary>
        /// Cast&lt;T&gt; throws InvalidCastException if an element of the port's value is not a T.
        /// </summary>
        public static List<T> Out<T>(NodeModel node, int index = 0) =>
            ((System.Collections.IEnumerable)node.GetValue(index)).Cast<T>().ToList();
    }
}
