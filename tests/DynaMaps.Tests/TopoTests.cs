/*
 * Runs the live topography nodes in a Dynamo graph against a 5 by 5 grid of elevation samples
 * written to a temp file and registered with ElevationServer, then checks the points and triangles
 * they return. The constructor writes the samples. Run writes the OSM cache with the wanted export
 * units and density 4 and forces the graph. AssertAt checks a point against its grid position,
 * projected with Osm's metre factors about the box centre. Each test writes a fresh sample file,
 * and Dispose clears any Revit document a test set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using CyriTor.CyriTor;
using Dynamo.Graph.Nodes;
using ElevationService;
using RevitServices.Persistence;
using Xunit;
using DSPoint = Autodesk.DesignScript.Geometry.Point;
using PolySurface = Autodesk.DesignScript.Geometry.PolySurface;

namespace DynaMaps.Tests
{
    // The elevation service is the in-process stand-in; each grid point has one sample close by.
    [Collection("Revit document")]
    public class TopoTests : IDisposable
    {
        /// <summary>
        /// Density 4 splits the box into 4 cells each way, giving 5 points a side and 25 in all.
        /// </summary>
        const int Density = 4, Side = Density + 1;

        static double Lat(int row) => Osm.MinLat + row * (Osm.MaxLat - Osm.MinLat) / Density;
        static double Lon(int col) => Osm.MinLon + col * (Osm.MaxLon - Osm.MinLon) / Density;
        /// <summary>
        /// Each grid point gets its own elevation, for example (2,3) gives 30.25 + 10 + 3 = 43.25,
        /// so a point read from the wrong sample shows up as a wrong z.
        /// </summary>
        static double Elevation(int row, int col) => 30.25 + 5 * row + col;

        public TopoTests()
        {
            // The comment line, the blank line and the two far-off samples at (0,0) and (48.5,2.5)
            // are read along with the grid, and the assertions expect the nearby grid sample to be
            // chosen over them.
            var lines = new List<string> { "# latitude longitude elevation", "", "0 0 999", "48.5 2.5 -40" };
            for (int r = 0; r < Side; r++)
                for (int c = 0; c < Side; c++)
                    lines.Add(FormattableString.Invariant($"{Lat(r) + 0.00002} {Lon(c) - 0.00001}\t{Elevation(r, c)}"));
            string path = Path.Combine(Path.GetTempPath(), "DynaMapsTopoSamples.txt");
            File.WriteAllLines(path, lines);
            ElevationServer.Register(path);
        }

        public void Dispose() => DocumentManager.Instance.CurrentDBDocument = null;

        static NodeModel Run(NodeModel node, string units)
        {
            Osm.Write("", units, Density);
            Graph.Model(node).ForceRun();
            // The node's tooltip is the failure message, so a run that gives no value reports what
            // the node shows.
            Assert.True(node.GetValue(0) != null, node.ToolTipText);
            return node;
        }

        static void AssertAt(DSPoint p, int row, int col, double z)
        {
            // Column 0 gives X = (2.0 − 2.0 − 0.001) × LonMul ≈ −74.49 m and column 4 gives about
            // +74.49 m, checked to 6 decimals.
            Assert.Equal((Lon(col) - Osm.MinLon - (Osm.MaxLon - Osm.MinLon) / 2) * Osm.LonMul, p.X, 6);
            Assert.Equal((Lat(row) - Osm.MinLat - (Osm.MaxLat - Osm.MinLat) / 2) * Osm.LatMul, p.Y, 6);
            Assert.Equal(z, p.Z, 9);
        }

        [Fact]
        public void TopoPoints_gives_the_grid_about_the_map_centre_at_the_nearest_sample_elevation()
        {
            var points = Graph.Out<DSPoint>(Run(new LiveTopoPointsNodeModel(), "meters"));

            // Points come row by row from MinLat, so index i is row i / 5 and column i % 5.
            Assert.Equal(Side * Side, points.Count);
            for (int i = 0; i < points.Count; i++)
                AssertAt(points[i], i / Side, i % Side, Elevation(i / Side, i % Side));
        }

        [Fact]
        public void TopoPoints_in_feet_scales_the_elevation()
        {
            var points = Graph.Out<DSPoint>(Run(new LiveTopoPointsNodeModel(), "feet"));

            Assert.Equal(Side * Side, points.Count);
            // points[13] is row 2, column 3: 43.25 m × 3.28084 ≈ 141.896 ft.
            Assert.Equal(Elevation(2, 3) * 3.28084, points[2 * Side + 3].Z, 9);
        }

        [Fact]
        public void TopoPoints_with_a_Revit_document_are_relative_to_the_project_elevation()
        {
            var doc = new Document(DisplayUnitType.DUT_METERS);
            // 50 internal feet is 50 × 0.3048 = 15.24 m.
            doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Elevation = 50; // feet
            DocumentManager.Instance.CurrentDBDocument = doc;

            var points = Graph.Out<DSPoint>(Run(new LiveTopoPointsNodeModel(), "Revit"));

            Assert.Equal(Side * Side, points.Count);
            // points[7] is row 1, column 2: 30.25 + 5 + 2 = 37.25 m, less 15.24 m, which gives
            // 22.01 m.
            Assert.Equal(Elevation(1, 2) - 50 * 0.3048, points[Side + 2].Z, 9);
        }

        [Fact]
        public void TopoPolySurface_splits_each_grid_cell_into_two_triangles()
        {
            var node = Run(new LiveTopoMeshNodeModel(), "meters");
            var triangles = ((PolySurface)node.GetValue(0)).Surfaces();

            // 4 × 4 cells with two triangles each gives 32, in cell order row by row.
            Assert.Equal(2 * (Side - 1) * (Side - 1), triangles.Length);
            for (int cell = 0; cell < (Side - 1) * (Side - 1); cell++)
            {
                int r = cell / (Side - 1), c = cell % (Side - 1);
                // quadToTri: (a, b, c) and (c, b, d) for a, b on one row and c, d on the next.
                var first = triangles[2 * cell].PerimeterCurves().Select(e => e.StartPoint).ToList();
                var second = triangles[2 * cell + 1].PerimeterCurves().Select(e => e.StartPoint).ToList();
                Assert.Equal(3, first.Count);
                Assert.Equal(3, second.Count);
                AssertAt(first[0], r, c, Elevation(r, c));
                AssertAt(first[1], r, c + 1, Elevation(r, c + 1));
                AssertAt(first[2], r + 1, c, Elevation(r + 1, c));
                AssertAt(second[0], r + 1, c, Elevation(r + 1, c));
                AssertAt(second[1], r, c + 1, Elevation(r, c + 1));
                AssertAt(second[2], r + 1, c + 1, Elevation(r + 1, c + 1));
            }
        }
    }
}
