/*
 * Runs the DynaMaps node models in small Dynamo workspaces and checks what they output for the map
 * in City. Each test writes map data with the Osm helpers, builds a model with Graph.Model, joins
 * ports with Graph.Wire, calls ForceRun and reads port values with Graph.Out. The constructor
 * writes City and registers elevation samples before every test, and Dispose clears the shared
 * DocumentManager document afterwards. A test that rewrites the map, the samples or the Revit
 * document therefore affects only itself. Being in the "Revit document" collection, these tests do
 * not run in parallel with the other tests of that collection.
 */
using System;
using System.IO;
using System.Linq;
using Autodesk.DesignScript.Geometry;
using Autodesk.Revit.DB;
using CoreNodeModels.Input;
using CyriTor.CyriTor;
using Dynamo.Graph.Nodes;
using RevitServices.Persistence;
using Xunit;
using Point = Autodesk.DesignScript.Geometry.Point;
using Solid = Autodesk.DesignScript.Geometry.Solid;
using static DynaMaps.Tests.Osm;

namespace DynaMaps.Tests
{
    /// <summary>The twelve nodes run in a workspace, on a small map written as the map window writes it.</summary>
    [Collection("Revit document")]
    public class NodeRunTests : IDisposable
    {
        // Building A: 4 levels, wound counter-clockwise. B: levels then height, clockwise. C: no height.
        // Way 13 has two resolved points. Relation 20: outer ring 14, inner ring 15, height 9.
        // Roads: a primary along the centre latitude, a residential along the centre longitude. Trees: 40, 41.
        static readonly string City = string.Concat(
            Node(1, 48.0005, 2.0005), Node(2, 48.0005, 2.0008), Node(3, 48.0008, 2.0008), Node(4, 48.0008, 2.0005),
            Way(10, Tag("building", "yes") + Tag("building:levels", "4"), 1, 2, 3, 4, 1),
            Node(5, 48.0012, 2.0012), Node(6, 48.0015, 2.0012), Node(7, 48.0015, 2.0015), Node(8, 48.0012, 2.0015),
            Way(11, Tag("building:levels", "2") + Tag("height", "20 m") + Tag("building", "yes"), 5, 6, 7, 8, 5),
            Node(9, 48.0002, 2.0015), Node(11, 48.0002, 2.0018), Node(12, 48.0004, 2.0018),
            Way(12, Tag("building", "yes"), 9, 11, 12, 9),
            Way(13, Tag("building", "yes"), 1, 2, 999),
            Node(13, 48.0016, 2.0002), Node(14, 48.0016, 2.0006), Node(15, 48.0019, 2.0006), Node(16, 48.0019, 2.0002),
            Node(17, 48.0017, 2.0003), Node(18, 48.0017, 2.0004), Node(19, 48.0018, 2.0003),
            Way(14, "", 13, 14, 15, 16, 13), Way(15, "", 17, 18, 19, 17),
            "<relation id=\"20\"><member type=\"way\" ref=\"14\" role=\"outer\"/><member type=\"way\" ref=\"15\" role=\"inner\"/>"
                + Tag("building", "yes") + Tag("height", "9") + "</relation>",
            Node(21, 48.001, 2.0), Node(22, 48.001, 2.002), Way(30, Tag("highway", "primary"), 21, 22),
            Node(23, 48.0, 2.001), Node(24, 48.002, 2.001), Way(31, Tag("highway", "residential"), 23, 24),
            Node(40, 48.001, 2.001, Tag("natural", "tree")), Node(41, 48.0003, 2.0003, Tag("denotation", "tree")),
            Node(42, 48.0004, 2.0004, Tag("tree", "no")));

        /// <summary>
        /// The two samples sit at 48.0, 2.0 and 48.002, 2.002, the extreme corners of City's nodes,
        /// with elevations 30 and 40.
        /// </summary>
        public NodeRunTests()
        {
            Write(City);
            Elevations("48.0 2.0 30\n48.002 2.002 40\n");
        }

        /// <summary>The elevation service's samples, one "latitude longitude elevation" a line.</summary>
        static void Elevations(string samples)
        {
            // The same temp path is used on every call, so a test that calls Elevations again
            // overwrites the constructor's samples before registering them.
            string path = Path.Combine(Path.GetTempPath(), "DynaMapsTestSamples.txt");
            File.WriteAllText(path, samples);
            ElevationService.ElevationServer.Register(path);
        }

        /// <summary>
        /// Only OpenRevit sets this document, so clearing it keeps a metres document from one Revit
        /// test out of the next test.
        /// </summary>
        public void Dispose() => DocumentManager.Instance.CurrentDBDocument = null;

        /// <summary>
        /// An empty tooltip is taken as a run with no error or warning, since the missing-cache
        /// test shows a warning putting the file name there. Returning the node lets a call nest
        /// inside Graph.Out.
        /// </summary>
        static T Run<T>(T node) where T : NodeModel
        {
            Graph.Model(node).ForceRun();
            Assert.Equal("", node.ToolTipText);
            return node;
        }

        /// <summary>
        /// The Document constructor starts with one Level and one TopographySurface and uses metres
        /// for display, so the Revit tests divide by 0.3048 to get internal feet.
        /// </summary>
        static Document OpenRevit()
        {
            Write(City, "Revit");
            return DocumentManager.Instance.CurrentDBDocument = new Document(DisplayUnitType.DUT_METERS);
        }

        [Fact]
        public void N1_footprint_polygons_are_projected_about_the_map_centre()
        {
            var polygons = Graph.Out<Polygon>(Run(new LiveFootPrintNodeModel()));

            // A, B, C and the relation's two rings; way 13 is dropped.
            Assert.Equal(5, polygons.Count);
            // Node 1 is A's first point. The expected values put the map centre at latitude
            // 48.001, longitude 2.001, so X is -0.0005 times LonMul and Y is -0.0005 times LatMul.
            Point first = polygons[0].Points[0];
            Assert.Equal((2.0005 - 2.001) * LonMul, first.X, 6);
            Assert.Equal((48.0005 - 48.001) * LatMul, first.Y, 6);
        }

        [Fact]
        public void N2_footprint_surfaces_face_up_with_their_heights()
        {
            var node = Run(new LiveFootPrintAsSurfaceNodeModel());
            var surfaces = Graph.Out<Surface>(node, 0);
            var heights = Graph.Out<double>(node, 1);

            // A, B, C, then the relation's outer ring with its inner ring cut out.
            Assert.Equal(4, surfaces.Count);
            // B is wound clockwise and A counter-clockwise, yet every normal must point up, so the
            // node orients surfaces whatever the winding.
            Assert.All(surfaces, s => Assert.True(s.NormalAtParameter(0.5, 0.5).Z > 0.5));
            // Node 13, the outer ring's first corner, is projected to z 0; a distance of 0 shows
            // that the fourth surface is built on the outer ring.
            Assert.Equal(0, surfaces[3].DistanceTo(Point.ByCoordinates((2.0002 - 2.001) * LonMul, (48.0016 - 48.001) * LatMul, 0)), 6);
            // A's 4 levels give 12, which is 3 per level. B has both tags and gives its height
            // tag's 20 rather than 6 from 2 levels. C has no height and is only checked to lie
            // between 9 and 20.
            Assert.Equal(new[] { 12.0, 20.0 }, heights.Take(2));
            Assert.InRange(heights[2], 9, 20);
            Assert.Equal(9, heights[3]);
        }

        [Fact]
        public void N2_each_surface_keeps_its_own_height_and_an_area_without_buildings_gives_empty_lists()
        {
            // Way 10's height has no digits. Relation 20 has two outer rings, 21 none that resolves, 22 one.
            Write(string.Concat(
                Node(1, 48.0005, 2.0005), Node(2, 48.0005, 2.0008), Node(3, 48.0008, 2.0008),
                Node(4, 48.0012, 2.0012), Node(5, 48.0012, 2.0015), Node(6, 48.0015, 2.0015),
                Node(7, 48.0016, 2.0002), Node(8, 48.0016, 2.0006), Node(9, 48.0019, 2.0006),
                Way(10, Tag("building", "yes") + Tag("height", "unknown"), 1, 2, 3, 1),
                Way(14, "", 4, 5, 6, 4), Way(15, "", 1, 3, 2, 1), Way(16, "", 7, 8, 9, 7),
                "<relation id=\"20\"><member type=\"way\" ref=\"14\" role=\"outer\"/><member type=\"way\" ref=\"15\" role=\"outer\"/>"
                    + Tag("building", "yes") + Tag("height", "9") + "</relation>",
                "<relation id=\"21\"><member type=\"way\" ref=\"999\" role=\"outer\"/>" + Tag("building", "yes") + Tag("height", "5") + "</relation>",
                "<relation id=\"22\"><member type=\"way\" ref=\"16\" role=\"outer\"/>" + Tag("building", "yes") + Tag("height", "30") + "</relation>"));
            var node = Run(new LiveFootPrintAsSurfaceNodeModel());

            // There are four surfaces: way 10, one for each of relation 20's outer rings, and
            // relation 22; relation 21 adds none.
            Assert.Equal(4, Graph.Out<Surface>(node, 0).Count);
            var heights = Graph.Out<double>(node, 1);
            // Way 10's height has no digits, so only a range is asserted for its fallback. The
            // heights stay in step with the surfaces, giving 9 for each ring of relation 20.
            Assert.InRange(heights[0], 9, 30);
            Assert.Equal(new[] { 9.0, 9.0, 30.0 }, heights.Skip(1));

            // A map holding only a bare node must give empty lists on both ports rather than an
            // error, which Run checks through the tooltip.
            Write(Node(1, 48.001, 2.001));
            Run(node);
            Assert.Empty(Graph.Out<Surface>(node, 0));
            Assert.Empty(Graph.Out<double>(node, 1));
        }

        [Fact]
        public void Feet_scale_the_radius_and_the_heights()
        {
            Write(City, "feet");
            var node = Run(new LiveFootPrintAsSurfaceNodeModel());

            // With the "feet" argument, heights come out in feet: 12 m times 3.28084 is about
            // 39.37.
            Assert.Equal(12 * 3.28084, Graph.Out<double>(node, 1)[0], 6);
            Point first = Graph.Out<Polygon>(Run(new LiveFootPrintNodeModel()))[0].Points[0];
            // This is node 1's offset from N1, scaled by 20902000 / 6378137 instead of the metres
            // value.
            Assert.Equal((2.0005 - 2.001) * LonMul * 20902000 / 6378137, first.X, 6);
        }

        [Fact]
        public void N5_roads_follow_the_picked_types()
        {
            var node = new LiveRoadsAsPolyCurvesNodeModel();
            var model = Graph.Model(node);

            model.ForceRun();
            // By default both the primary and the residential road are output.
            Assert.Equal(2, Graph.Out<PolyCurve>(node).Count);

            // Picking motorway and primary leaves only way 30, because City has no motorway.
            node.comboBoxValue = "/motorway/primary/";
            model.ForceRun();
            PolyCurve primary = Assert.Single(Graph.Out<PolyCurve>(node));
            // Way 30 runs along latitude 48.001, the map centre, so its Y is 0.
            Assert.Equal(0, primary.StartPoint.Y, 6);

            // Picking no types gives no roads, not all of them.
            node.comboBoxValue = "";
            model.ForceRun();
            Assert.Empty(Graph.Out<PolyCurve>(node));
        }

        [Fact]
        public void N6_trees_are_nodes_with_tree_in_any_value()
        {
            var trees = Graph.Out<Point>(Run(new LiveTreesNodeModel()));

            // Node 40 (natural=tree) and node 41 (denotation=tree) count. Node 42 has tree as a
            // key with the value no, so it does not.
            Assert.Equal(2, trees.Count);
            // Node 40 sits at the map centre, 48.001, 2.001, so it comes first and projects to 0,
            // 0.
            Assert.Equal(0, trees[0].X, 6);
            Assert.Equal(0, trees[0].Y, 6);
        }

        [Fact]
        public void N8_N10_roads_as_surfaces_and_trees_by_points()
        {
            var roads = new LiveRoadsAsPolyCurvesNodeModel();
            var width = new DoubleInput { Value = 4 };
            var surfaces = new RoadsAsSurfaceNodeModel();
            var treePoints = new LiveTreesNodeModel();
            var trees = new TreeByPointsNodeModel();
            var model = Graph.Model(roads, width, surfaces, treePoints, trees);
            // Width 4 goes into the surfaces node's second port, and each road gives one surface.
            Graph.Wire(roads, 0, surfaces, 0);
            Graph.Wire(width, 0, surfaces, 1);
            Graph.Wire(treePoints, 0, trees, 0);

            model.ForceRun();

            Assert.Equal(2, Graph.Out<Surface>(surfaces).Count);
            var points = Graph.Out<Point>(treePoints);
            var solids = Graph.Out<Solid>(trees);
            Assert.Equal(2, solids.Count);
            // DistanceTo in the geometry kernel compares vertices only, so 0 means the second
            // solid has the second tree point among its vertices.
            Assert.Equal(0, solids[1].DistanceTo(points[1]), 6);
        }

        [Fact]
        public void N9_N11_roads_and_buildings_on_the_topography()
        {
            var topo = new LiveTopoMeshNodeModel();
            var roads = new LiveRoadsAsPolyCurvesNodeModel();
            var width = new DoubleInput { Value = 4 };
            var roadSurfaces = new RoadsAsSurfaceNodeModel();
            var projected = new ProjectRoadsOnTopoNodeModel();
            var footprints = new LiveFootPrintAsSurfaceNodeModel();
            var crop = new BoolSelector { Value = true };
            var buildings = new ProjectBuildingsOnTopoNodeModel();
            var model = Graph.Model(topo, roads, width, roadSurfaces, projected, footprints, crop, buildings);
            Graph.Wire(roads, 0, roadSurfaces, 0);
            Graph.Wire(width, 0, roadSurfaces, 1);
            Graph.Wire(topo, 0, projected, 0);
            Graph.Wire(roadSurfaces, 0, projected, 1);
            Graph.Wire(footprints, 0, buildings, 0);
            Graph.Wire(footprints, 1, buildings, 1);
            Graph.Wire(topo, 0, buildings, 2);
            Graph.Wire(crop, 0, buildings, 3);

            model.ForceRun();

            // The road is the topography's part inside the road volume; the trimmed topography keeps every face.
            Assert.Single(Assert.Single(Graph.Out<PolySurface>(projected, 0)).Surfaces());
            // GetValue(0) reads the topography node's output directly, to count the faces the
            // trimmed topography must match.
            int faces = ((PolySurface)topo.GetValue(0)).Surfaces().Length;
            Assert.Equal(faces, Assert.Single(Graph.Out<PolySurface>(projected, 1)).Surfaces().Length);
            var blocks = Graph.Out<Geometry[]>(buildings);
            // With crop true, each of the four footprint surfaces gives an array holding a single
            // solid.
            Assert.Equal(4, blocks.Count);
            Assert.All(blocks, b => Assert.IsAssignableFrom<Solid>(Assert.Single(b)));
        }

        [Fact]
        public void N11_buildings_move_down_onto_terrain_below_them_and_no_buildings_give_none()
        {
            // The samples now put the terrain at -30 and -40, below the footprint surfaces at z 0.
            Elevations("48.0 2.0 -30\n48.002 2.002 -40\n");
            var topo = new LiveTopoMeshNodeModel();
            var footprints = new LiveFootPrintAsSurfaceNodeModel();
            var crop = new BoolSelector { Value = true };
            var buildings = new ProjectBuildingsOnTopoNodeModel();
            var model = Graph.Model(topo, footprints, crop, buildings);
            Graph.Wire(footprints, 0, buildings, 0);
            Graph.Wire(footprints, 1, buildings, 1);
            Graph.Wire(topo, 0, buildings, 2);
            Graph.Wire(crop, 0, buildings, 3);

            model.ForceRun();

            var blocks = Graph.Out<Geometry[]>(buildings);
            var surfaces = Graph.Out<Surface>(footprints);
            Point below = Point.ByCoordinates(0, 0, -1000);
            Assert.Equal(4, blocks.Count);
            // Blocks and footprint surfaces pair up by index. Each block must be nearer than its
            // footprint to a point far below, so it has moved down.
            Assert.All(blocks.Zip(surfaces, (b, s) => b[0].DistanceTo(below) < s.DistanceTo(below)), Assert.True);

            // The map is replaced by one with no buildings and rerun in the same model: there must
            // be no warning and no blocks.
            Write(Node(1, 48.001, 2.001));
            model.ForceRun();
            Assert.Equal("", buildings.ToolTipText);
            Assert.Empty(Graph.Out<Geometry[]>(buildings));
        }

        [Fact]
        public void N7_revit_buildings_are_direct_shapes_of_the_footprints()
        {
            Document doc = OpenRevit();
            var footprints = new LiveFootPrintAsSurfaceNodeModel();
            var revit = new RevitBuildingsNodeModel();
            var model = Graph.Model(footprints, revit);
            Graph.Wire(footprints, 0, revit, 0);
            Graph.Wire(footprints, 1, revit, 1);

            model.ForceRun();

            Assert.Equal("", revit.ToolTipText);
            var shapes = Graph.Out<DirectShape>(revit);
            Assert.Equal(4, shapes.Count);
            // The output shapes must equal the document's direct shapes in creation order, so the
            // node adds no other direct shapes.
            Assert.Equal(shapes, doc.Elements.OfType<DirectShape>());
            var solid = (Autodesk.Revit.DB.Solid)shapes[0].Shape[0];
            // The 12 m height of building A is given in internal feet: 12 / 0.3048 is about 39.37.
            Assert.Equal(12 / 0.3048, solid.Distance, 6);
            // The profile's first corner matches the first footprint's first perimeter point, also
            // converted from metres to feet.
            XYZ corner = solid.ProfileLoops[0].First().GetEndPoint(0);
            Point first = Graph.Out<Surface>(footprints)[0].PerimeterCurves()[0].StartPoint;
            Assert.Equal(first.X / 0.3048, corner.X, 6);
        }

        [Fact]
        public void N12_road_surfaces_become_subregions_on_the_topography()
        {
            Document doc = OpenRevit();
            var roads = new LiveRoadsAsPolyCurvesNodeModel();
            var width = new DoubleInput { Value = 4 };
            var surfaces = new RoadsAsSurfaceNodeModel();
            var subregions = new RoadsAsSubregionsNodeModel();
            var model = Graph.Model(roads, width, surfaces, subregions);
            Graph.Wire(roads, 0, surfaces, 0);
            Graph.Wire(width, 0, surfaces, 1);
            Graph.Wire(surfaces, 0, subregions, 0);

            model.ForceRun();

            var created = Graph.Out<SiteSubRegion>(subregions);
            Assert.Equal(2, created.Count);
            var topo = doc.Elements.OfType<TopographySurface>().Single();
            // Both subregions must be hosted on the single TopographySurface that the document
            // starts with.
            Assert.All(created, s => Assert.Equal(topo.Id.IntegerValue, s.TopographySurfaceId.IntegerValue));
        }

        [Fact]
        public void A_missing_cache_file_is_that_nodes_error_and_the_rest_runs_on()
        {
            // Only the footprint cache is removed, so the trees node still has its data.
            Delete("Ftpr");
            var footprints = new LiveFootPrintNodeModel();
            var trees = new LiveTreesNodeModel();

            // Run is not used here, because it asserts an empty tooltip.
            Graph.Model(footprints, trees).ForceRun();

            // The failing node turns to a warning that names its cache file and outputs null,
            // while the trees node still gives its two points.
            Assert.Equal(ElementState.Warning, footprints.State);
            Assert.Contains("DynaMapsCacheFtpr.osm", footprints.ToolTipText);
            Assert.Null(footprints.GetValue(0));
            Assert.Equal(2, Graph.Out<Point>(trees).Count);
        }
    }
}
