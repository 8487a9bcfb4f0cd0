using System;
using Autodesk.DesignScript.Geometry;
using Autodesk.DesignScript.Interfaces;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using Autodesk.DesignScript.Runtime;
using System.IO;
using Newtonsoft.Json;
using System.Globalization;
using System.Net;
using System.Collections;
using System.Text.RegularExpressions;
using CyriTor.DynaMapsApiFunctions;



namespace CyriTor.DynaMapsNodesUI

{
    // when another class is DynamoServices can be used in DynaMaps Nodes it has to be added here as a using same for DynaMapsApiFunctions project
    // do not write node for classes that do not have IsVisibleInDynamoLibrary(false)
    [IsVisibleInDynamoLibrary(false)]

    public class DynaMapsNodesFunctions
    {
        #region Osm Nodes
        /// <summary>
        /// This method will read the cache file created via the OSM_Buildings Node
        /// and returns a list of 2d polygons.
        /// </summary>
        /// <returns name="FootPrint">Returns a list of 2d polygons.</returns>
        [IsVisibleInDynamoLibrary(false)]
        public static List<Polygon> LiveFootPrint()
        {
            // Builds 2D outlines from the footprint cache. Every node element becomes a projected
            // point, each way with a building tag becomes one polygon, and each way member of a
            // relation with a building tag becomes a polygon of its own. The XML needs an osm root
            // holding ExportUnits and bounds elements; if either is absent, the [0] reads below
            // give null and the member access on it throws.
            XmlDocument doc = new XmlDocument();
            string tempPath = System.IO.Path.GetTempPath();
            doc.Load(tempPath + @"\DynaMapsCacheFtpr.osm");

            //get bounds of the map
            double earthRay = 6378137; // radius of Earth
            // In this method earthRay is the projection radius and MagicInternalLengthNumberr is
            // the number handed to the Revit conversion or used directly for feet; the readers
            // after this one swap the roles of these two names.
            double MagicInternalLengthNumberr = 20902000;
            double userUnitMultiplier = 1;
            XmlNodeList NunitEl = doc.SelectNodes("osm/ExportUnits");
            string nunitStr = NunitEl[0].InnerText;

            // ExportUnits picks the radius. Revit passes MagicInternalLengthNumberr through
            // convertFromInternalUnits, meters keeps 6378137, and feet uses
            // MagicInternalLengthNumberr as it stands. Any other text leaves the metre radius set
            // above.
            if (nunitStr == "Revit")
            {
                //get the values of the radius gtom the magic fixed number
                earthRay = RevitAPIFunctions.convertFromInternalUnits(MagicInternalLengthNumberr);

            }
            else if (nunitStr == "meters")
            {
                earthRay = 6378137;
            }
            else if (nunitStr == "feet")
            {
                earthRay = MagicInternalLengthNumberr;
                userUnitMultiplier = 3.28084;
            }

            double minLat = 0;
            double maxLat = 0;
            double minLon = 0;
            double maxLon = 0;

            CultureInfo ci = new CultureInfo("en-us");
            // Maps each node id to its projected point. It starts with one entry under a
            // single-space key, a point at the origin, which is disposed with the others at the
            // end. Assigning through the indexer means a repeated node id keeps its last position.
            Dictionary<string, Point> nodesDict = new Dictionary<string, Point>()
            {
                {" ",Point.ByCoordinates(0,0,0) }
            };

            XmlNodeList BndsEl = doc.SelectNodes("osm/bounds");
            XmlNode BndsRead = BndsEl[0];
            // Bounds are parsed with the invariant culture, so the file must use a dot as the
            // decimal separator whatever the machine's locale.
            minLat = double.Parse(@BndsRead.Attributes["minlat"].Value, CultureInfo.InvariantCulture);
            maxLat = double.Parse(@BndsRead.Attributes["maxlat"].Value, CultureInfo.InvariantCulture);
            minLon = double.Parse(@BndsRead.Attributes["minlon"].Value, CultureInfo.InvariantCulture);
            maxLon = double.Parse(@BndsRead.Attributes["maxlon"].Value, CultureInfo.InvariantCulture);

            // Despite the names, mapWidth is half the latitude span and mapHeight is half the
            // longitude span. Subtracting min plus half span from a coordinate measures it from
            // the centre of the bounds, and Latitude is that centre latitude.
            double mapWidthdeg = maxLat - minLat;
            double mapWidth = mapWidthdeg / 2;
            double mapHeightdeg = maxLon - minLon;
            double mapHeight = mapHeightdeg / 2;
            double Latitude = minLat + (mapWidthdeg / 2);
            // latMul turns degrees of latitude into length on a sphere of radius earthRay: with
            // 6378137 it is about 111319.49 per degree. lonMul scales that by the cosine of the
            // centre latitude, so at 60 degrees one degree of longitude is about 55659.75.
            double latMul = (Math.PI * earthRay / 180);
            double lonMul = (Math.PI * (Math.Cos((Latitude * (Math.PI / 180))) * earthRay) / 180);

            //get the nodes 
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name == "node")
                {
                    double nodeLon = double.Parse(@node.Attributes["lon"].Value, CultureInfo.InvariantCulture);
                    // Longitude becomes X and latitude Y. With the metre radius, a node 0.001
                    // degrees north of the centre lands at Y of about 111.3, and a node at the
                    // exact centre of the bounds lands on the origin. Z is always 0.
                    double Lon = (nodeLon - minLon - mapHeight) * lonMul;
                    double nodeLat = double.Parse(@node.Attributes["lat"].Value, CultureInfo.InvariantCulture);
                    double Lat = (nodeLat - minLat - mapWidth) * latMul;
                    nodesDict[@node.Attributes["id"].Value] = Point.ByCoordinates(Lon, Lat, 0);
                }

            }



            // Each entry is one outline made of Point objects shared with nodesDict, so one Point
            // can appear in several outlines.
            List<List<Point>> Polygons = new List<List<Point>>();
            /// Get the ways that only have a building tag.
            foreach (XmlNode way in doc.DocumentElement.ChildNodes)
            {
                if (way.Name == "way")
                {
                    List<Point> PolygonTms = new List<Point>();

                    // A way is used only if it has a tag whose key is building. The value is not
                    // checked, so building=yes and building=house both qualify.
                    foreach (XmlNode tag in way.SelectNodes("tag"))
                    {
                        if (tag.Attributes["k"].Value == "building")
                        {

                            string wayId = way.Attributes["id"].Value;
                            // Node references keep their order in the way, and that order gives
                            // the polygon's vertex order. Each ref is matched by scanning the
                            // whole dictionary; a ref with no matching node is skipped, so the
                            // outline simply loses that vertex.
                            foreach (XmlNode nd in way.ChildNodes)
                            {
                                if (nd.Name == "nd")
                                {
                                    string nodeRef = nd.Attributes["ref"].Value;
                                    foreach (var x in nodesDict)
                                    {
                                        if (x.Key == nodeRef)
                                        {
                                            PolygonTms.Add(x.Value);

                                        }

                                    }

                                }

                            }

                        }

                    }

                    // Three points are the fewest that form a polygon. Ways without a building tag
                    // collect no points, so this test also leaves them out.
                    if (PolygonTms.Count > 2)
                    {
                        Polygons.Add(PolygonTms);

                    }

                }

            }

            //get building with multi outlines////////////////////////////////////////
            foreach (XmlNode relation in doc.DocumentElement.ChildNodes)
            {
                // A relation with a building tag adds each of its way members as a separate
                // outline, whatever the member role, so inner rings here become extra polygons
                // rather than holes.
                if (relation.Name == "relation")
                {
                    List<string> wayIds = new List<string>();

                    foreach (XmlNode tag in relation.SelectNodes("tag"))
                    {

                        if (tag.Attributes["k"].Value == "building")
                        {
                            foreach (XmlNode members in relation.ChildNodes)
                            {
                                // Each way member is found by a full scan of the document's
                                // children for a way with the same id; an id with no such way adds
                                // nothing.
                                if (members.Name == "member" && members.Attributes["type"].Value == "way")
                                {
                                    string member = members.Attributes["ref"].Value;
                                    foreach (XmlNode way in doc.DocumentElement.ChildNodes)
                                    {
                                        if (way.Name == "way" && way.Attributes["id"].Value == member)
                                        {
                                            List<Point> PolygonTms = new List<Point>();
                                            foreach (XmlNode nd in way.ChildNodes)
                                            {
                                                if (nd.Name == "nd")
                                                {
                                                    string nodeRef = nd.Attributes["ref"].Value;
                                                    foreach (var x in nodesDict)
                                                    {
                                                        if (x.Key == nodeRef)
                                                        {
                                                            PolygonTms.Add(x.Value);
                                                        }

                                                    }

                                                }


                                            }

                                            // Member outlines are added without a point-count
                                            // check, unlike plain ways; the Count test below
                                            // filters out the short ones before any polygon is
                                            // built.
                                            Polygons.Add(PolygonTms);


                                        }

                                    }


                                }

                            }
                            string wayId = relation.Attributes["id"].Value;

                        }

                    }

                }

            }


            /// Draws footprint
            List<Polygon> Tms = new List<Polygon>();
            // Outlines become Polygon geometry only here. Lists with fewer than three points,
            // which relation members can produce, are skipped.
            foreach (var poly in Polygons)
            {
                if (poly.Count() > 2)
                {
                    Tms.Add(Polygon.ByPoints(poly));
                }
            }

            //dispose points after being used to create polygons
            foreach (var pList in Polygons)
            {
                // Disposal starts only after every polygon has been built from the points.
                foreach (Point p in pList)
                {
                    p.Dispose();
                }
            }


            //dispose point list after use to create buildings
            foreach (var keyVal in nodesDict)
            {
                keyVal.Value.Dispose();
            }

            doc = null;
            // The parsed document is released and a full garbage collection is forced before the
            // polygons are returned.
            GC.Collect();

            return Tms;

        }

        /// <summary>
        /// Makes a surface face upward. It tests the normal at the middle of the parameter range
        /// and mirrors the surface when that normal does not point clearly up. The argument is
        /// dynamic, so any object with PointAtParameter, NormalAtParameter and Mirror is accepted
        /// at run time.
        /// </summary>
        public static Surface SunnySideUp(dynamic inSurf)
        {
            // The middle point in parameter space gives both the origin of the mirror plane and
            // the place where the normal is tested.
            Point normPoint = inSurf.PointAtParameter(0.5, 0.5);
            Plane normPlane = Plane.ByOriginNormal(normPoint, Vector.ZAxis());

            // A surface whose middle normal has Z above 0.5 is returned as is. Any other surface
            // is reflected through the horizontal plane at its middle point. A flat horizontal
            // footprint lies in that plane, so it keeps its position and only its facing flips: a
            // normal Z of -1 becomes 1.
            if (inSurf.NormalAtParameter(0.5, 0.5).Z > 0.5)
            {
                return inSurf;
            }
            else
            {
                return inSurf.Mirror(normPlane);
            }

            
        }

        /// <summary>
        ///  This method will read the cache file created via the OSM_Buildings Node
        /// and creates a live flat surface representing tbe buildings.
        /// </summary>
        /// <returns name="Surface List">
        /// Returns a list containing a list of sunnyside up flat surfaces and a list of doubles representing the buildings floor count.
        /// </returns>
        public static List<List<object>> LiveFootPrintAsSurface()
        {
            // Builds flat footprint surfaces and a height for each one from the surface cache. It
            // returns two lists that match by index: the surfaces, and their heights in the output
            // unit.
            XmlDocument doc = new XmlDocument();
            string tempPath = System.IO.Path.GetTempPath();
            doc.Load(tempPath + @"\DynaMapsCacheSrf.osm");

            //get bounds of the map
            double earthRay = 20902000;
            // From here on MagicInternalLengthNumberr is the projection radius, defaulting to the
            // metre value, and earthRay holds the number given to the Revit conversion or used
            // directly for feet. Every reader after this one uses the same pairing.
            double MagicInternalLengthNumberr = 6378137;
            double userUnitMultiplier = 1;
            XmlNodeList NunitEl = doc.SelectNodes("osm/ExportUnits");
            string nunitStr = NunitEl[0].InnerText;

            // With ExportUnits of Revit the radius is convertFromInternalUnits of earthRay. With
            // feet, earthRay is used as it stands and heights later fall back to a 3.28084
            // multiplier. Meters and any other text keep 6378137.
            if (nunitStr == "Revit")
            {
                //get the values of the radius gtom the magic fixed number
                MagicInternalLengthNumberr = RevitAPIFunctions.convertFromInternalUnits(earthRay);

            }
            else if (nunitStr == "meters")
            {
                MagicInternalLengthNumberr = 6378137;
            }
            else if (nunitStr == "feet")
            {
                MagicInternalLengthNumberr = earthRay;
                userUnitMultiplier = 3.28084;
            }



            double minLat = 0;
            double maxLat = 0;
            double minLon = 0;
            double maxLon = 0;

            CultureInfo ci = new CultureInfo("en-us");
            // Same node index as in the footprint reader, including the origin entry under a
            // single-space key.
            Dictionary <string, Point> nodesDict = new Dictionary <string, Point> ()
            {
                {" ",Point.ByCoordinates(0,0,0) }
            };

            XmlNodeList BndsEl = doc.SelectNodes("osm/bounds");
            XmlNode BndsRead = BndsEl[0];
            minLat = double.Parse(@BndsRead.Attributes["minlat"].Value, CultureInfo.InvariantCulture);
            maxLat = double.Parse(@BndsRead.Attributes["maxlat"].Value, CultureInfo.InvariantCulture);
            minLon = double.Parse(@BndsRead.Attributes["minlon"].Value, CultureInfo.InvariantCulture);
            maxLon = double.Parse(@BndsRead.Attributes["maxlon"].Value, CultureInfo.InvariantCulture);

            double mapWidthdeg = maxLat - minLat;
            double mapWidth = mapWidthdeg / 2;
            double mapHeightdeg = maxLon - minLon;
            double mapHeight = mapHeightdeg / 2;
            double Latitude = minLat + (mapWidthdeg / 2);
            // The radius used in these multipliers is MagicInternalLengthNumberr, which depends on
            // the unit branch above.
            double latMul = (Math.PI * MagicInternalLengthNumberr / 180);
            double lonMul = (Math.PI * (Math.Cos((Latitude * (Math.PI / 180))) * MagicInternalLengthNumberr) / 180);

            //get the nodes 
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name == "node")
                {
                    double nodeLon = double.Parse(@node.Attributes["lon"].Value, CultureInfo.InvariantCulture);
                    double Lon = (nodeLon - minLon - mapHeight) * lonMul;
                    double nodeLat = double.Parse(@node.Attributes["lat"].Value, CultureInfo.InvariantCulture);
                    double Lat = (nodeLat - minLat - mapWidth) * latMul;
                    nodesDict[@node.Attributes["id"].Value] = Point.ByCoordinates(Lon, Lat, 0);
                }

            }



            // extrusions and Floors grow together. Ways add to both in one step, and relations pad
            // Floors afterwards, so index i in each list refers to the same building.
            List<Geometry> extrusions = new List<Geometry>();
            List<double> Floors = new  List<double>();


            /// Get the ways that only have a building tag.
            foreach (XmlNode way in doc.DocumentElement.ChildNodes)
            {
                if (way.Name == "way")
                {
                    // Reset for each way, so a building way with no usable height tag gets 0, and
                    // a 0 is later replaced by a random height.
                    double floorNumber = 0;


                    List<Point> PolygonTms = new List<Point>();
                    foreach (XmlNode tag in way.SelectNodes("tag"))
                    {
                        if (tag.Attributes["k"].Value == "building")
                        {

                            string wayId = way.Attributes["id"].Value;
                            foreach (XmlNode nd in way.ChildNodes)
                            {
                                if (nd.Name == "nd")
                                {
                                    string nodeRef = nd.Attributes["ref"].Value;
                                    foreach (var x in nodesDict)
                                    {
                                        if (x.Key == nodeRef)
                                        {
                                            PolygonTms.Add(x.Value);
                                        }

                                    }

                                }

                            }
                            // Height in metres comes from the tags. "building:levels" is
                            // multiplied by 3, so 4 levels gives 12. "height" stops the scan, so a
                            // height tag wins whether it comes before or after levels. The regex
                            // keeps only digits and dots, so "12 m" parses as 12.
                            // An unparsable value, such as one with no digits, leaves floorNumber
                            // at its previous value, as for relations.
                            try
                            {
                                foreach (XmlNode tag2 in way.SelectNodes("tag"))
                                {
                                    if (tag2.Attributes["k"].Value == "building:levels")
                                    {
                                        floorNumber = double.Parse(Regex.Replace(tag2.Attributes["v"].Value, "[^0-9.]", ""), CultureInfo.InvariantCulture)*3;


                                    }
                                    else if (tag2.Attributes["k"].Value == "height")
                                    {
                                        floorNumber = double.Parse(Regex.Replace(tag2.Attributes["v"].Value, "[^0-9.]", ""), CultureInfo.InvariantCulture);
                                        break;
                                    }
                                }
                            }
                            catch { }

                        }

                    }

                    // The polygon, its patch surface and the flip all sit inside one try, and the
                    // height is added after the surface. A failure at any step therefore adds
                    // neither, and the two lists stay aligned.
                    if (PolygonTms.Count > 2)
                    {
                        try
                        {
                            Polygon polygon = Polygon.ByPoints(PolygonTms);
                            extrusions.Add(SunnySideUp(Surface.ByPatch(polygon)));
                            Floors.Add(floorNumber);

                        }

                        catch { }

                    }

                }

            }

            //get building with multi outlines////////////////////////////////////////
            foreach (XmlNode relation in doc.DocumentElement.ChildNodes)
            {
                // A relation with a building tag becomes surfaces with its inner members cut out.
                // Outer ways give patch surfaces, and inner ways give solids that are subtracted
                // from them.
                if (relation.Name == "relation")
                {
                    // extOuter collects the outer patches and intOuter the solids built from inner
                    // rings.
                    List<Surface> extOuter = new List<Surface>();
                    List<Solid> intOuter = new List<Solid>();
                    List<Geometry> FinalSurface = new List<Geometry>();

                    foreach (XmlNode tag in relation.SelectNodes("tag"))
                    {

                        if (tag.Attributes["k"].Value == "building")
                        {



                            double floorNumber = 0;
                            foreach (XmlNode members in relation.ChildNodes)
                            {
                                // Only way members whose role is exactly outer or inner are read.
                                // Every member element needs a role attribute for these tests to
                                // be evaluated.
                                if (members.Name == "member" && members.Attributes["type"].Value == "way" && members.Attributes["role"].Value == "outer")
                                {
                                    string member = members.Attributes["ref"].Value;
                                    foreach (XmlNode way in doc.DocumentElement.ChildNodes)
                                    {
                                        if (way.Name == "way" && way.Attributes["id"].Value == member)
                                        {
                                            List<Point> PolygonTms = new List<Point>();
                                            foreach (XmlNode nd in way.ChildNodes)
                                            {
                                                if (nd.Name == "nd")
                                                {
                                                    string nodeRef = nd.Attributes["ref"].Value;
                                                    foreach (var x in nodesDict)
                                                    {
                                                        if (x.Key == nodeRef)
                                                        {
                                                            PolygonTms.Add(x.Value);
                                                        }

                                                    }

                                                }


                                            }
                                            // An outer ring with at least three points becomes a
                                            // patch surface; a ring whose patch fails is dropped
                                            // without stopping the relation.
                                            if (PolygonTms.Count() > 2)
                                            {
                                                try
                                                {
                                                    Surface SurfOuter = Surface.ByPatch(Polygon.ByPoints(PolygonTms));
                                                    extOuter.Add(SurfOuter);
                                                }
                                                catch { }
                                            }
                                                      
                                        }

                                    }


                                }

                                if (members.Name == "member" && members.Attributes["type"].Value == "way" && members.Attributes["role"].Value == "inner")
                                {
                                    string member2 = members.Attributes["ref"].Value;
                                    foreach (XmlNode way in doc.DocumentElement.ChildNodes)
                                    {
                                        if (way.Name == "way" && way.Attributes["id"].Value == member2)
                                        {
                                            List<Point> PolygonTms = new List<Point>();
                                            foreach (XmlNode nd in way.ChildNodes)
                                            {
                                                if (nd.Name == "nd")
                                                {
                                                    string nodeRef = nd.Attributes["ref"].Value;
                                                    foreach (var x in nodesDict)
                                                    {
                                                        if (x.Key == nodeRef)
                                                        {
                                                            PolygonTms.Add(x.Value);
                                                        }

                                                    }

                                                }


                                            }
                                            if (PolygonTms.Count() > 2)
                                            {
                                                try
                                                {
                                                    Polygon PolygonInner = Polygon.ByPoints(PolygonTms);
                                                    // Thickening the inner patch by 1.0 gives a solid
                                                    // built on the inner ring. It reaches the plane of
                                                    // the outer surfaces, so subtracting it can open a
                                                    // hole in them.
                                                    intOuter.Add(Surface.ByPatch(PolygonInner).Thicken(1.0));
                                                }
                                                catch { }
                                            }


                                        }

                                    }


                                }

                            }
                            try
                            {
                                
                                // All inner solids are merged, then each outer surface is flipped
                                // to face up, has the merged solid taken away, and keeps only its
                                // first resulting piece. If any step throws, the catch adds every
                                // outer surface flipped but uncut.
                                Solid UnionIntOut = Solid.ByUnion(intOuter);
                                    foreach (var sorf in extOuter)
                                    {
                                    Geometry FinalSrf = SunnySideUp(sorf).SubtractFrom(UnionIntOut).First();
                                    extrusions.Add(FinalSrf);
                                    }
                                
                            }
                            catch
                            {
                                foreach (var sorf in extOuter)
                                {
                                    extrusions.Add(SunnySideUp(sorf));
                                }
                            }


                            // Relation heights follow the same tag rules as way heights.
                            // floorNumber starts at 0 for each building tag found on the relation.
                            try
                            {
                                foreach (XmlNode tag3 in relation.SelectNodes("tag"))
                                {
                                    if (tag3.Attributes["k"].Value == "building:levels")
                                    {
                                        floorNumber = double.Parse(Regex.Replace(tag3.Attributes["v"].Value, "[^0-9.]", ""), CultureInfo.InvariantCulture) * 3;


                                    }
                                    else if (tag3.Attributes["k"].Value == "height")
                                    {
                                        floorNumber = double.Parse(Regex.Replace(tag3.Attributes["v"].Value, "[^0-9.]", ""), CultureInfo.InvariantCulture);
                                        break;
                                    }
                                }
                            }
                            catch { }
                            // One height for each surface this relation added, none if it added none.
                            while (Floors.Count < extrusions.Count) Floors.Add(floorNumber);



                        }

                    }
  
                    
                }

            }


            /// Draws footprint
            var Tm = new List<Object>();

            // The foreach casts every entry to Surface, so each item in the first output list is a
            // Surface.
            foreach (Surface shape in extrusions)
            {
                Tm.Add(shape);

            }

            var extFloors = new List<Object>();
            // maxFlr is the tallest height, or 0 when Floors is empty.
            var maxFlr = Floors.DefaultIfEmpty().Max();
            double minFlr;
            try
            {
                // minFlr is the smallest non-zero height; the round trip through text still keeps
                // only non-zero values. When every height is zero or Floors is empty, Min throws
                // and minFlr falls back to 0.
                List<double> FilteredFloors = Floors.Where(i => double.Parse(i.ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) != 0).ToList();
                minFlr = FilteredFloors.Min();

            }
            catch (Exception) { minFlr = 0; }
            // The generator gets no seed from this code, so the random heights below change from
            // run to run.
            var rand = new Random();
            foreach (double flr in Floors)
            {
               
                if (flr == 0) {
                    // A height of 0 is replaced by a uniform random value between the smallest
                    // non-zero height and the tallest. With heights 0, 9 and 30, the first becomes
                    // 9 plus a random fraction of 21. If no height is non-zero, both bounds are 0
                    // and the building stays at 0.
                    var flrRand = (rand.NextDouble() * (maxFlr - minFlr)) + minFlr;
                    try
                    {
                        // Heights are treated as metres and passed through the Revit unit
                        // conversions. If either call throws, the height is scaled by
                        // userUnitMultiplier instead, so 12 becomes 39.37 for feet and stays 12
                        // for other units.
                        double convert = RevitAPIFunctions.metersToInternalUnits(flrRand);
                        extFloors.Add(RevitAPIFunctions.convertFromInternalUnits(convert));
                    }
                    catch { extFloors.Add(flrRand * userUnitMultiplier); }
                }
                else
                {
                    try
                    {
                        // Known heights take the same conversion path and fallback as the random
                        // ones.
                        double convert = RevitAPIFunctions.metersToInternalUnits(flr);
                        extFloors.Add(RevitAPIFunctions.convertFromInternalUnits(convert));
                    }
                    catch { extFloors.Add(flr * userUnitMultiplier); }
                }
         

            }


            //dispose point list after use to create buildings.
            foreach (var keyVal in nodesDict)
            {
                keyVal.Value.Dispose();
            }



            doc = null;
            GC.Collect();
            // The result is a two-item list: the surfaces first, then the matching heights.
            var cat = new List<List<object>>()
            {
                Tm, extFloors
            };

            
            return cat;
            
        }
        #endregion

        #region Nodes not part of current package.
        /// <summary>
        /// Lazy: each enumeration of the result recomputes the values from min.
        /// </summary>
        public static IEnumerable<double> Range(double min, double max, double step)
        {
            // The max bound is inclusive; values are built by repeated addition, so the loop runs to
            // half a step past max and rounding can't drop the last value: 0 to 1 by 0.25 gives five
            // values. The step must be positive or the loop never ends.
            for (var i = min; i <= max + step / 2; i += step)
                yield return i;
        }   
        
        /// <summary>
        /// The max bound is inclusive: 0 to 10 by 3 yields 0, 3, 6 and 9. The step must be positive
        /// or the loop never ends.
        /// </summary>
        public static IEnumerable<int> Range(int min, int max, int step)
        {
            for (var i = min; i <= max; i += step)
                yield return i;
        }

        /// <summary>
        /// Cuts the list into consecutive chunks of nSize in order, with the rest in the last
        /// chunk: 25 items with size 10 give chunks of 10, 10 and 5. An empty list yields nothing,
        /// and nSize must be positive for the loop to end.
        /// </summary>
        public static IEnumerable<List<T>> SplitList<T>(List<T> originalList, int nSize = 30)
        {
            for (int i = 0; i < originalList.Count; i += nSize)
            {
                yield return originalList.GetRange(i, Math.Min(nSize, originalList.Count - i));
            }
        }

        /// <summary>
        /// This method will read the osm relevant data from the geometry retrieved by LatLong2Local.
        /// the data returned will be in meters that can be converted into the active unit.
        /// </summary>
        /// <returns name="POINT">Returns a list of 3d points per lat long.</returns>
        public static List<Point> LiveTopoPoint()
        {
            // Samples terrain heights on a latitude/longitude grid over the cache bounds and
            // returns one 3D point for each elevation the web service sends back. liveProjectBase
            // is the project elevation from RevitAPIFunctions, or 0 when that call throws.
            double liveProjectBase;
            try
            {
                liveProjectBase = RevitAPIFunctions.getProjectElevation();
            }
            catch { liveProjectBase = 0; }

            List<Point> POINT = new List<Point>();
            XmlDocument doc = new XmlDocument();
            string tempPath = System.IO.Path.GetTempPath();
            // The points cache must hold ExportUnits, bounds and TopoDensity elements under the
            // osm root.
            doc.Load(tempPath + @"\DynaMapsCachePts.osm");

            //get bounds of the map
            double earthRay = 20902000;
            double MagicInternalLengthNumberr = 6378137;
            double userUnitMultiplier = 1;
            XmlNodeList NunitEl = doc.SelectNodes("osm/ExportUnits");
            string nunitStr = NunitEl[0].InnerText;

            if (nunitStr == "Revit")
            {
                //get the values of the radius gtom the magic fixed number
                MagicInternalLengthNumberr = RevitAPIFunctions.convertFromInternalUnits(earthRay);

            }
            else if (nunitStr == "meters")
            {
                MagicInternalLengthNumberr = 6378137;
            }
            else if (nunitStr == "feet")
            {
                MagicInternalLengthNumberr = earthRay;
                userUnitMultiplier = 3.28084;
            }

            double minLat = 0;
            double maxLat = 0;
            double minLon = 0;
            double maxLon = 0;

            CultureInfo ci = new CultureInfo("en-us");

            XmlNodeList BndsEl = doc.SelectNodes("osm/bounds");
            XmlNode BndsRead = BndsEl[0];
            minLat = double.Parse(@BndsRead.Attributes["minlat"].Value, CultureInfo.InvariantCulture);
            maxLat = double.Parse(@BndsRead.Attributes["maxlat"].Value, CultureInfo.InvariantCulture);
            minLon = double.Parse(@BndsRead.Attributes["minlon"].Value, CultureInfo.InvariantCulture);
            maxLon = double.Parse(@BndsRead.Attributes["maxlon"].Value, CultureInfo.InvariantCulture);

            double mapWidthdeg = maxLat - minLat;
            double mapWidth = mapWidthdeg / 2;
            double mapHeightdeg = maxLon - minLon;
            double mapHeight = mapHeightdeg / 2;
            double Latitude = minLat + (mapWidthdeg / 2);
            double latMul = (Math.PI * MagicInternalLengthNumberr / 180);
            double lonMul = (Math.PI * (Math.Cos((Latitude * (Math.PI / 180))) * MagicInternalLengthNumberr) / 180);

            //get how fine the Topo tin should be
            XmlNodeList TopoVal = doc.SelectNodes("osm/TopoDensity");
            XmlNode TopoDensity = TopoVal[0];
            // TopoDensity is the number of steps across each axis. Range includes max, so each
            // axis has TopoDensity plus one values: a density of 4 gives 5 latitudes by 5
            // longitudes, 25 samples. The density must be positive and both spans non-zero, or the
            // step is zero, negative or infinite and Range never ends.
            double TopoValue = double.Parse(@TopoDensity.InnerText, CultureInfo.InvariantCulture);

            // extrapolate number of points needed then convert to lat lon
            IEnumerable<double> LatList = Range(minLat, maxLat, (mapWidthdeg / TopoValue));
            IEnumerable<double> LonList = Range(minLon, maxLon, (mapHeightdeg / TopoValue));

            



            List<Point> ptsList = new List<Point>();
            List<string> LatLonListAlph = new List<string>();
            foreach (var i in LatList)
            {
                foreach (var j in LonList)
                {
                    // Each sample is written as (lat,lon) with invariant formatting. Latitude is
                    // the outer loop and longitude the inner one, so the list is in row order, one
                    // latitude per row.
                    string str = "(" + i.ToString(CultureInfo.InvariantCulture) + "," + j.ToString(CultureInfo.InvariantCulture) + ")";
                    LatLonListAlph.Add(str);
                }
            }
            //api request limiter loop
            var key = "YOUR_ELEVATION_API_KEY";

            List<String> urlsString = new List<string>();
            // Samples go to the service ten per request, each chunk joined with commas into the
            // points query value: 25 samples make three URLs with 10, 10 and 5 points.
            var latLonListErlv = SplitList(LatLonListAlph, 10);
            foreach (var x in latLonListErlv)
            {

            var latLonList = string.Join(",", x);
            var url = "https://elevation-api.io/api/elevation?points=" + latLonList +"&key="+ key + "&resolution=30";
            urlsString.Add(url);       
            }

            // Requests run one after another. GetResponse throws a WebException on a failed
            // request or an HTTP error status; nothing here catches it, so the whole method fails.
            foreach (var url in urlsString)
            {
                //make the url request
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = "DynaMaps";
            WebResponse response = request.GetResponse();
            Stream data = response.GetResponseStream();
            StreamReader sr = new StreamReader(data);
            String txtjson = sr.ReadToEnd();
            response.Close();

            //read the return json
             dynamic jsonDictTW = JsonConvert.DeserializeObject(txtjson);

            // The JSON must hold an elevations array whose items carry lat, lon and elevation. The
            // order of items in each response becomes the order of the returned points.
            dynamic ele = jsonDictTW.elevations;


            foreach (var point in ele)
            {
                //Writting values to points.
                double Lat = Convert.ToDouble(point.lat);
                double Lon = Convert.ToDouble(point.lon);
                double Alt = Convert.ToDouble(point.elevation);
                // Each sample is projected with the same centred mapping as the map nodes, using
                // the coordinates the service returns rather than those sent.
                double Lon1 = (Lon - minLon - mapHeight) * lonMul;
                double Lat1 = (Lat - minLat - mapWidth) * latMul;
               
                double Alt1;
                try
                {
                    // Elevation in metres is converted to Revit internal units, has the project
                    // elevation subtracted so heights are measured from it, and is then passed
                    // through convertFromInternalUnits. If either conversion throws, the raw
                    // metres are scaled by userUnitMultiplier and the project elevation is not
                    // subtracted.
                    var convert = RevitAPIFunctions.metersToInternalUnits(Alt) - liveProjectBase;
                    Alt1 = RevitAPIFunctions.convertFromInternalUnits(convert);
                    
                }
                catch { Alt1 = Alt * userUnitMultiplier; }
                Point Tms = Point.ByCoordinates(Lon1, Lat1, Alt1);
                POINT.Add(Tms);
                

            }

            
            }

            doc = null;          
            GC.Collect();

            return POINT;

        }

        /// <summary>
        /// Splits one grid cell into two triangles by index. quad[0] is a pair of neighbouring
        /// indices on one row and quad[1] the matching pair on the next row. The cell [[0,1],[5,6]]
        /// gives triangles 0,1,5 and 5,1,6, which share the edge from 1 to 5. Both pairs need at
        /// least two entries.
        /// </summary>
        public static List<List<int>> quadToTri(List<List<int>> quad)
        {
            List<int> tri1 = new List<int> { quad[0][0], quad[0][1], quad[1][0] };
            List<int> tri2 = new List<int> { quad[1][0], quad[0][1], quad[1][1] };

            return new List<List<int>>() { tri1, tri2 };
        }

        /// <summary>
        /// This method will read the osm relevant data toporetrived in LiveTopoPoint 
        /// and generates a polysurface representing the terrian.
        /// </summary>
        /// <returns >Returns a polysurface.</returns>
        public static PolySurface LiveTopoPolySurface()
        {

            // Builds the terrain as one joined surface. It samples the same kind of grid as
            // LiveTopoPoint, reading its own mesh cache file, and then joins the samples by index
            // into two triangles per grid cell.
            double liveProjectBase;
            try
            {
                liveProjectBase = RevitAPIFunctions.getProjectElevation();
            }
            catch { liveProjectBase = 0; }

            XmlDocument doc = new XmlDocument();
            string tempPath = System.IO.Path.GetTempPath();
            doc.Load(tempPath + @"\DynaMapsCacheMsh.osm");

            //get bounds of the map
            double earthRay = 20902000;
            double MagicInternalLengthNumberr = 6378137;
            double userUnitMultiplier = 1;
            XmlNodeList NunitEl = doc.SelectNodes("osm/ExportUnits");
            string nunitStr = NunitEl[0].InnerText;

            if (nunitStr == "Revit")
            {
                //get the values of the radius gtom the magic fixed number
                MagicInternalLengthNumberr = RevitAPIFunctions.convertFromInternalUnits(earthRay);

            }
            else if (nunitStr == "meters")
            {
                MagicInternalLengthNumberr = 6378137;
            }
            else if (nunitStr == "feet")
            {
                MagicInternalLengthNumberr = earthRay;
                userUnitMultiplier = 3.28084;
            }

            double minLat = 0;
            double maxLat = 0;
            double minLon = 0;
            double maxLon = 0;

            CultureInfo ci = new CultureInfo("en-us");

            XmlNodeList BndsEl = doc.SelectNodes("osm/bounds");
            XmlNode BndsRead = BndsEl[0];
            minLat = double.Parse(@BndsRead.Attributes["minlat"].Value, CultureInfo.InvariantCulture);
            maxLat = double.Parse(@BndsRead.Attributes["maxlat"].Value, CultureInfo.InvariantCulture);
            minLon = double.Parse(@BndsRead.Attributes["minlon"].Value, CultureInfo.InvariantCulture);
            maxLon = double.Parse(@BndsRead.Attributes["maxlon"].Value, CultureInfo.InvariantCulture);

            double mapWidthdeg = maxLat - minLat;
            double mapWidth = mapWidthdeg / 2;
            double mapHeightdeg = maxLon - minLon;
            double mapHeight = mapHeightdeg / 2;
            double Latitude = minLat + (mapWidthdeg / 2);
            double latMul = (Math.PI * MagicInternalLengthNumberr / 180);
            double lonMul = (Math.PI * (Math.Cos((Latitude * (Math.PI / 180))) * MagicInternalLengthNumberr) / 180);

            //get how fine the Topo tin should be
            XmlNodeList TopoVal = doc.SelectNodes("osm/TopoDensity");
            XmlNode TopoDensity = TopoVal[0];
            // Same density rule as in LiveTopoPoint: the value must be positive, and the grid gets
            // density plus one values on each axis.
            double TopoValue = double.Parse(@TopoDensity.InnerText, CultureInfo.InvariantCulture);

            // extrapolate number of points needed then convert to lat lon
            IEnumerable<double> LatList = Range(minLat, maxLat, (mapWidthdeg / TopoValue));
            IEnumerable<double> LonList = Range(minLon, maxLon, (mapHeightdeg / TopoValue));

            




            // pts is filled in response order. The meshing below reads it in rows of
            // LonList.Count() points, so it depends on the service returning exactly one sample
            // per sample sent, in the order sent.
            List<Point> pts = new List<Point>();

            List<string> LatLonListAlph = new List<string>();
            foreach (var i in LatList)
            {
                foreach (var j in LonList)
                {
                    string str = "(" + i.ToString(CultureInfo.InvariantCulture) + "," + j.ToString(CultureInfo.InvariantCulture) + ")";
                    LatLonListAlph.Add(str);
                }
            }
            //api request limiter loop
            List<String> urlsString = new List<string>();
            var key = "YOUR_ELEVATION_API_KEY";

            var latLonListErlv = SplitList(LatLonListAlph, 10);
            foreach (var x in latLonListErlv)
            {

                var latLonList = string.Join(",", x);
                var url = "https://elevation-api.io/api/elevation?points=" + latLonList + "&key=" + key + "&resolution=30";
                urlsString.Add(url);


            }


            // Requests are sequential, and a WebException from GetResponse ends the method before
            // any meshing.
            foreach (var url in urlsString)
            {


                //make the url request
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = "DynaMaps";
            WebResponse response = request.GetResponse();
            Stream data = response.GetResponseStream();
            StreamReader sr = new StreamReader(data);
            String txtjson = sr.ReadToEnd();
            response.Close();

            //read the return json
            dynamic jsonDictTW = JsonConvert.DeserializeObject(txtjson);

            dynamic ele = jsonDictTW.elevations;



            foreach (var point in ele)
            {
                //Writting values to points.
                double Lat = Convert.ToDouble(point.lat);
                double Lon = Convert.ToDouble(point.lon);
                double Alt = Convert.ToDouble(point.elevation);
                // Projection and height conversion match LiveTopoPoint, including the fallback
                // that skips the project elevation.
                double Lon1 = (Lon - minLon - mapHeight) * lonMul;
                double Lat1 = (Lat - minLat - mapWidth) * latMul;

                double Alt1;
                try
                {
                    var convert = RevitAPIFunctions.metersToInternalUnits(Alt) - liveProjectBase;
                    Alt1 = RevitAPIFunctions.convertFromInternalUnits(convert);
                    
                }
                catch { Alt1 = Alt * userUnitMultiplier; }
                Point poin = Point.ByCoordinates(Lon1, Lat1, Alt1);

                pts.Add(poin);

            }
            }

            var ltl = LatList.ToList().Count();
            var lol = pts.Count();

            // Indices 0 to pts.Count-1 are cut into rows of one latitude each: with a 5 by 5 grid
            // the rows are 0-4, 5-9, and so on.
            var tin = SplitList(Enumerable.Range(0, (int)lol).ToList(), (int)LonList.Count()).ToList();
            var tinPairs = new List<List<List<int>>>();
            foreach (var row in tin)
            {
                var pairs = new List<List<int>>();
                // Each row becomes its pairs of neighbours: the row 0-4 gives [0,1], [1,2], [2,3]
                // and [3,4].
                foreach (var k in Enumerable.Range(0, row.Count() - 1))
                {
                    pairs.Add(new List<int>() { row[k], row[k + 1] });
                }
                tinPairs.Add(pairs);
            }
            var quadSurface = new List<List<List<List<int>>>>();
            // Cell (x, y) pairs the y-th pair of row x with the y-th pair of row x+1, so cell
            // (0,0) of the 5 by 5 grid is [[0,1],[5,6]]. There are LatList.Count()-1 rows of
            // LonList.Count()-1 cells, 16 in that grid. If pts holds fewer samples than the grid,
            // tinPairs[x + 1] runs past the end and throws.
            foreach (var x in Enumerable.Range(0, (int)LatList.Count() - 1))
            {
                var line = new List<List<List<int>>>();
                foreach (var y in Enumerable.Range(0, (int)LonList.Count() - 1))
                {
                    var quad = new List<List<int>>();
                    quad.Add(tinPairs[x][y]);
                    quad.Add(tinPairs[x + 1][y]);
                    line.Add(quad);
                }
                quadSurface.Add(line);
            }
            var Triangulate = new List<List<List<int>>>();
            foreach (var lines in quadSurface)
            {
                foreach (var quad in lines)
                {
                   // Each cell adds two triangles, so the 16 cells of a 5 by 5 grid give 32.
                   Triangulate.Add(quadToTri(quad));
                }
            }
            var topoPolygon = new List<Surface>();
            foreach (var tri in Triangulate)
            {
                foreach (var quad in tri)
                {
                    // Each triangle becomes a three-point polygon and then a patch surface; all
                    // patches are then joined into one PolySurface.
                    var ptsOrdered = new List<Point>() { pts[quad[0]], pts[quad[1]], pts[quad[2]] };
                    var polygon = Polygon.ByPoints(ptsOrdered);
                    var surface = Surface.ByPatch(polygon);
                    topoPolygon.Add(surface);
                   
                }
            }
            var polysurfaceTopo = PolySurface.ByJoinedSurfaces(topoPolygon);
            

            //dispose
            foreach (Point p in pts)
            {
                // The sample points are disposed only after the joined surface exists.
                p.Dispose();
            }


            doc = null;
          

            GC.Collect();

            return polysurfaceTopo;

        }

        /// <summary>
        /// This method will read the cache file created via the OSM_Roads Node
        /// and returns a list of 2d polycurves.
        /// </summary>
        /// \param (cbBoxValue?) A :string Pragma that filters the results by type of road.
        /// \param (cbBoxValue="All") This are avalible parameters :
        /// * All =  This will return all roads, all types.
        /// * residential = Looks for residential type roads.
        /// * living_street = Looks for streets.
        /// * primary = Looks for primary type roads.
        /// * secondary = Looks for secondary type roads.
        /// * tertiary = Looks for tertiary type roads.
        /// * footway = Looks for roads that allow people to transit.
        /// * cycleway = Looks for roads that allow bikes to transit.
        /// * unclassified = Look for other types of roads, majority are streets.
        /// * track = Looks for tracks
        /// * service = looks for service types of roads
        /// * pedestrian = looks for paved areas
        /// <returns name="ReferenceRoads">Returns a list of 2d polycurves.</returns>
        public static List<PolyCurve> LiveRoadsAsPolycurves(string cbBoxValue = "All")
        {
            // Builds one open polycurve for each way whose highway tag passes the filter, using
            // points from the road cache file.
            XmlDocument doc = new XmlDocument();
            string tempPath = System.IO.Path.GetTempPath();
            doc.Load(tempPath + @"\DynaMapsCacheRds.osm");

            //get bounds of the map
            double earthRay = 20902000;
            double MagicInternalLengthNumberr = 6378137;
            double userUnitMultiplier = 1;
            XmlNodeList NunitEl = doc.SelectNodes("osm/ExportUnits");
            string nunitStr = NunitEl[0].InnerText;

            if (nunitStr == "Revit")
            {
                //get the values of the radius gtom the magic fixed number
                MagicInternalLengthNumberr = RevitAPIFunctions.convertFromInternalUnits(earthRay);

            }
            else if (nunitStr == "meters")
            {
                MagicInternalLengthNumberr = 6378137;
            }
            else if (nunitStr == "feet")
            {
                MagicInternalLengthNumberr = earthRay;
                userUnitMultiplier = 3.28084;
            }
            double minLat = 0;
            double maxLat = 0;
            double minLon = 0;
            double maxLon = 0;


            CultureInfo ci = new CultureInfo("en-us");
            // Node index built as in the footprint readers, including the origin entry under a
            // single-space key.
            Dictionary<string, Point> nodesDict = new Dictionary<string, Point>()
            {
                {" ",Point.ByCoordinates(0,0,0) }
            };

            XmlNodeList BndsEl = doc.SelectNodes("osm/bounds");
            XmlNode BndsRead = BndsEl[0];
            minLat = double.Parse(@BndsRead.Attributes["minlat"].Value, CultureInfo.InvariantCulture);
            maxLat = double.Parse(@BndsRead.Attributes["maxlat"].Value, CultureInfo.InvariantCulture);
            minLon = double.Parse(@BndsRead.Attributes["minlon"].Value, CultureInfo.InvariantCulture);
            maxLon = double.Parse(@BndsRead.Attributes["maxlon"].Value, CultureInfo.InvariantCulture);

            double mapWidthdeg = maxLat - minLat;
            double mapWidth = mapWidthdeg / 2;
            double mapHeightdeg = maxLon - minLon;
            double mapHeight = mapHeightdeg / 2;
            double Latitude = minLat + (mapWidthdeg / 2);
            double latMul = (Math.PI * MagicInternalLengthNumberr / 180);
            // Projection multipliers as in the other readers; roads come out flat at Z 0.
            double lonMul = (Math.PI * (Math.Cos((Latitude * (Math.PI / 180))) * MagicInternalLengthNumberr) / 180);

            //get the nodes 
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name == "node")
                {
                    double nodeLon = double.Parse(@node.Attributes["lon"].Value, CultureInfo.InvariantCulture);
                    double Lon = (nodeLon - minLon - mapHeight) * lonMul;
                    double nodeLat = double.Parse(@node.Attributes["lat"].Value, CultureInfo.InvariantCulture);
                    double Lat = (nodeLat - minLat - mapWidth) * latMul;
                    // A repeated node id keeps the last point written.
                    nodesDict[@node.Attributes["id"].Value] = Point.ByCoordinates(Lon, Lat, 0);
                }

            }



            List<PolyCurve> ReferenceRoads = new List<PolyCurve>();

            /// Get the ways that have a highway tag.
            foreach (XmlNode way in doc.DocumentElement.ChildNodes)
            {
                if (way.Name == "way")
                {
                    List<Point> PolyLinetms = new List<Point>();

                    foreach (XmlNode tag in way.SelectNodes("tag"))
                    {

                        //Filter results
                        if (cbBoxValue != "All")
                            {
                            // With a filter, the highway value must appear wrapped in slashes
                            // inside cbBoxValue. A filter of /primary/secondary/ keeps primary and
                            // secondary roads, while a bare residential matches nothing because it
                            // has no slashes.
                            if (tag.Attributes["k"].Value == "highway" && cbBoxValue.Contains("/" + tag.Attributes["v"].Value + "/"))
                                {
                                
                                string wayId = way.Attributes["id"].Value;
                                foreach (XmlNode nd in way.ChildNodes)
                                {
                                    if (nd.Name == "nd")
                                    {
                                        string nodeRef = nd.Attributes["ref"].Value;
                                        foreach (var x in nodesDict)
                                        {
                                            if (x.Key == nodeRef)
                                            {

                                                    PolyLinetms.Add(x.Value);
                                            }

                                        }

                                    }

                                }

                            }
                        } else {
                           
                            // With All, the default, every way with a highway tag is kept,
                            // whatever its value.
                            if (tag.Attributes["k"].Value == "highway")
                            {

                                string wayId = way.Attributes["id"].Value;
                                foreach (XmlNode nd in way.ChildNodes)
                                {
                                    if (nd.Name == "nd")
                                    {
                                        string nodeRef = nd.Attributes["ref"].Value;
                                        foreach (var x in nodesDict)
                                        {
                                            if (x.Key == nodeRef)
                                            {

                                                PolyLinetms.Add(x.Value);
                                            }

                                        }

                                    }

                                }

                            }
                        }



                        

                    }

                    // Two points are enough for an open curve; the false argument leaves the last
                    // point unconnected to the first. A way whose curve cannot be built is
                    // skipped.
                    if (PolyLinetms.Count() >= 2)
                    {
                        try
                        {
                            ReferenceRoads.Add(PolyCurve.ByPoints(PolyLinetms, false));
                        }
                        catch (Exception) { }
                            
                                     

                    }

                }

            }

            // The document is released and a collection forced before returning the curves.
            doc = null;
            GC.Collect();

            return ReferenceRoads;

        }

        /// <summary>
        /// This method will read the cache file created via the OSM_Trees Node
        /// and returns a list of 3d points representing location of tree.
        /// </summary>
        /// <returns name="PointList">Returns a list of 3d points representing location of tree.</returns>
        public static List<Point> LiveTrees()
        {
            // Returns one ground-level point for each node that has any tag whose value is tree,
            // whatever its key, projected like the other readers.
            XmlDocument doc = new XmlDocument();
            string tempPath = System.IO.Path.GetTempPath();
            doc.Load(tempPath + @"\DynaMapsCacheTrs.osm");

            //get bounds of the map
            double earthRay = 20902000;
            double MagicInternalLengthNumberr = 6378137;
            double userUnitMultiplier = 1;
            XmlNodeList NunitEl = doc.SelectNodes("osm/ExportUnits");
            string nunitStr = NunitEl[0].InnerText;

            if (nunitStr == "Revit")
            {
                //get the values of the radius gtom the magic fixed number
                MagicInternalLengthNumberr = RevitAPIFunctions.convertFromInternalUnits(earthRay);

            }
            else if (nunitStr == "meters")
            {
                MagicInternalLengthNumberr = 6378137;
            }
            else if (nunitStr == "feet")
            {
                MagicInternalLengthNumberr = earthRay;
                userUnitMultiplier = 3.28084;
            }
            double minLat = 0;
            double maxLat = 0;
            double minLon = 0;
            double maxLon = 0;


            CultureInfo ci = new CultureInfo("en-us");

            XmlNodeList BndsEl = doc.SelectNodes("osm/bounds");
            XmlNode BndsRead = BndsEl[0];
            minLat = double.Parse(@BndsRead.Attributes["minlat"].Value, CultureInfo.InvariantCulture);
            maxLat = double.Parse(@BndsRead.Attributes["maxlat"].Value, CultureInfo.InvariantCulture);
            minLon = double.Parse(@BndsRead.Attributes["minlon"].Value, CultureInfo.InvariantCulture);
            maxLon = double.Parse(@BndsRead.Attributes["maxlon"].Value, CultureInfo.InvariantCulture);

            double mapWidthdeg = maxLat - minLat;
            double mapWidth = mapWidthdeg / 2;
            double mapHeightdeg = maxLon - minLon;
            double mapHeight = mapHeightdeg / 2;
            double Latitude = minLat + (mapWidthdeg / 2);
            double latMul = (Math.PI * MagicInternalLengthNumberr / 180);
            // Same multipliers as the other readers; trees get Z 0.
            double lonMul = (Math.PI * (Math.Cos((Latitude * (Math.PI / 180))) * MagicInternalLengthNumberr) / 180);


            List<Point> PointList = new List<Point>();

            /// Get the nodes tagged as trees.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name == "node")
                {

                    foreach (XmlNode tag in node.SelectNodes("tag"))
                    {
                        // Only the tag value is compared, so any key with the value tree counts.
                        if (tag.Attributes["v"].Value == "tree")
                        {
                            double nodeLon = double.Parse(@node.Attributes["lon"].Value, CultureInfo.InvariantCulture);
                            double Lon = (nodeLon - minLon - mapHeight) * lonMul;
                            double nodeLat = double.Parse(@node.Attributes["lat"].Value, CultureInfo.InvariantCulture);
                            double Lat = (nodeLat - minLat - mapWidth) * latMul;

                            PointList.Add(Point.ByCoordinates(Lon, Lat, 0));
                            // The break stops at the first matching tag, so a node with several
                            // tags valued tree is added once.
                            break;
                        }

                    }




     
                }

            }

            doc = null;
            GC.Collect();



            return PointList;

        }
        #endregion

        #region Nodes for the current dynamo package
        /// <summary>
        /// This method will create flat surfaces from the polycurves that represent roads.
        /// </summary>
        /// \param (roadPolycurves) A :PolyCurve[], should be linked to LiveRoadPolylines.
        /// \param (roadWidth?) = 4 meters :This will create a polysurface from the polycurve
        /// <returns name="RoadsFlatSurface">List of flat surfaces of joined shapes represending roads, joined shapes are split by subregion.</returns>
        public static Geometry[] RoadsAsFlatSurface(PolyCurve[] roadPolycurves, double roadWidth)
        {


            // Each road curve is extruded one unit up into a strip and then thickened by roadWidth
            // with both sides set, giving a solid around the road line.
            List<Solid> IntersectRoad = new List<Solid>();
            foreach (var roadPoly in roadPolycurves)
            {
                IntersectRoad.Add(roadPoly.Extrude(Vector.ZAxis(), 1).Thicken(roadWidth, true));
            }
            // Merging the solids makes crossing roads one shape. The section of that shape on the
            // XY plane is returned as flat pieces, which relies on the curves lying at Z 0, as
            // LiveRoadsAsPolycurves produces them.
            var unitedGeo = Solid.ByUnion(IntersectRoad);
            var srfRoad = unitedGeo.Intersect(Plane.XY());

            // The union and every road solid are disposed once the section is taken; only the
            // section geometry is returned.
            unitedGeo.Dispose();

            foreach (var roadPoly in IntersectRoad)
            {
                roadPoly.Dispose();
            }

            return srfRoad;
        }

        /// <summary>
        /// This method will project roads on to the topo polysurface and cut the Topo
        /// based on the roads imprint.
        /// </summary>
        /// <returns name="ProjectedRoadsPolySurface">
        /// Returns a list containing list of polysurfaces that are constructed with the intersected objects and one that is the result of cutting the topo.
        /// </returns>
        /// /// \param (topoPolySurface) A :PolySurface, should be linked to LiveTopoPolySurface.
        /// \param (RoadsAsSurface) A :List[Surface], should be linked to RoadsAsFlatSurface.
        public static List<List<PolySurface>> ProjectRoadOnTopo(PolySurface topoPolySurface, List<Surface> RoadsAsSurface)
        {
            // The thickening distance is five times the gap between the first road surface and the
            // terrain: a gap of 20 gives 100. The same distance is used for every road. An empty
            // road list makes First throw.
            var srfDist = RoadsAsSurface.First().DistanceTo(topoPolySurface) * 5;
            List<Solid> topoUnintturned = new List<Solid>();
            foreach (var i in RoadsAsSurface)
            {
                topoUnintturned.Add(i.Thicken(srfDist, true));

            }
            // Merging the thickened roads gives one volume that is used both for the imprint and
            // for the cut.
            Solid topoUnion =  Solid.ByUnion(topoUnintturned);

            List<Surface> finalIntersections = new List<Surface>();

            // Intersecting the terrain with the road volume gives the terrain patches under the
            // roads. Each piece is taken as a Surface, and the as cast gives null for any piece
            // that is not one.
            foreach (Geometry inter in topoPolySurface.Intersect(topoUnion))
            {
                    finalIntersections.Add(inter as Surface);
            }

            //cut topo
            PolySurface joinIntersection = PolySurface.ByJoinedSurfaces(finalIntersections);

            // The terrain is cut face by face, each face of the polysurface having the road volume
            // removed.
            Surface[] srfArray = topoPolySurface.Surfaces();


            List<Surface> cutSurfaces= new List<Surface>();
            foreach (var surf in srfArray)
            {
                try
                { 
                    // Each terrain face has the road volume removed, and every piece left is kept. Faces
                    // where the subtraction fails are dropped from the cut terrain rather than stopping
                    // the node.
                    foreach (var piece in surf.SubtractFrom(topoUnion)) cutSurfaces.Add(piece as Surface);
                    // A face is disposed once its pieces are taken; a face whose subtraction
                    // throws is neither kept nor disposed.
                    surf.Dispose();
                }
                catch (Exception) { }
                
            }

            // The surviving pieces are joined into the cut terrain, and the road volume is
            // disposed after it is built.
            PolySurface cutTopo = PolySurface.ByJoinedSurfaces(cutSurfaces);

            topoUnion.Dispose();

            // The result holds two one-item lists: first the road imprint on the terrain, then the
            // terrain with the roads removed.
            return new List<List<PolySurface>>()

            { new List<PolySurface> { joinIntersection }, new List<PolySurface> { cutTopo } };
            
        }

        /// <summary>
        /// This method will generate a tree from a cylinder and sphere.
        /// </summary>
        /// <returns name="treeList">
        /// Returns a list of trees.
        /// </returns>
        /// /// \param (pointArray) A :Point[], should be linked to Live Trees Node.
        public static List<Geometry> TreeByPoints(Point[] pointArray)
        {

            // One tree is modelled at the origin and copied to each point: a trunk of radius 0.4
            // and height 6, and a crown sphere of radius 4 centred 8 up. The crown spans 4 to 12,
            // so it overlaps the top 2 units of the trunk and the union forms one solid.
            Point pointBase = Point.ByCoordinates(0, 0, 0);
            Sphere sphere;
            Solid cyl;
            try
            {
                // The sizes are metres passed through the Revit conversions.
                Circle circle = Circle.ByCenterPointRadius(pointBase, RevitAPIFunctions.convertFromInternalUnits(RevitAPIFunctions.metersToInternalUnits(0.4)));
                cyl = circle.ExtrudeAsSolid(Vector.ZAxis(), RevitAPIFunctions.convertFromInternalUnits(RevitAPIFunctions.metersToInternalUnits(6)));
                Point pointSphere = pointBase.Translate(0, 0, RevitAPIFunctions.convertFromInternalUnits(RevitAPIFunctions.metersToInternalUnits(8))) as Point;
                sphere = Sphere.ByCenterPointRadius(pointSphere, RevitAPIFunctions.convertFromInternalUnits(RevitAPIFunctions.metersToInternalUnits(4)));
            }
             catch { 
            
            // If any conversion call throws, the same numbers are used unconverted in model units.
            Circle circle = Circle.ByCenterPointRadius(pointBase, 0.4);
                cyl = circle.ExtrudeAsSolid(Vector.ZAxis(), 6);
                Point pointSphere = pointBase.Translate(0, 0, 8) as Point;
                sphere = Sphere.ByCenterPointRadius(pointSphere, 4);
            }

            // The trunk and crown are merged once, and every output tree is a transformed copy of
            // this solid.
            Solid tree = Solid.ByUnion(new List<Solid> { cyl, sphere });

            List<Geometry> treeList = new List<Geometry>();
            foreach (Point pointTm in pointArray)
            {
                // CoordinateSystem.ByOrigin places a copy of the origin tree at each point with
                // unchanged axes, so the output has one solid per point, in input order.
                CoordinateSystem cs = CoordinateSystem.ByOrigin(pointTm);
                treeList.Add(tree.Transform(cs));
            }

            return treeList;
            
        }

        /// <summary>
        /// This  method will create building that are adjusted to the Topo.
        /// </summary>
        /// /// <returns name="Buildings">
        /// Returns a list of buildings.
        /// </returns>
        /// \param (footPrints) A :Surface[], should be linked to LiveFootPrintAsSurface first list.
        /// \param (Elevations) A :double[], should be linked to LiveFootPrintAsSurface second list.
        /// \param (TopoPolysurface) A :PolySurface[], should be linked to LiveTopoPolySurface.
        /// \param (AdjustBuildingsToTopo?) = true : A :Bool value.
        /// <return name="Buildings"> Returns a list of buildings adjusted to the terrain.
        public static List<Geometry[]> BuildingsOnTopo(List<Surface> footPrints, List<double> Elevations, PolySurface TopoPolySurface, dynamic AdjustBuildingsToTopo = null)
        {
            //Proceed seperatly if Buildings are adjusted to the topo or not.
            List<Geometry> TinSrfs = new List<Geometry>();
            // Footprints and heights are paired in order by Zip, which stops at the shorter list,
            // so extra items in either list are ignored. Each footprint is moved along Z by its
            // shortest distance to the terrain and then thickened by its height on one side only.
            List<double> DistZAxTopo = new List<double>();
            foreach (var (shp, h) in footPrints.Zip(Elevations, Tuple.Create))
            {
                // DistZAxTopo keeps the unsigned distances, which size the clipping volume below.
                double distSrfToTopo = shp.DistanceTo(TopoPolySurface);
                DistZAxTopo.Add(distSrfToTopo);
                // The footprint is moved by its distance to the terrain. DistanceTo is never
                // negative, so the move is downward when moving down brings the footprint nearer.
                if (shp.Translate(0, 0, -distSrfToTopo).DistanceTo(TopoPolySurface) < distSrfToTopo) distSrfToTopo = -distSrfToTopo;
                // DistanceTo measures in any direction while the move is along Z only, so on
                // sloping terrain the moved footprint can still sit off the surface. Example: with
                // a footprint at Z 0 and terrain 15 below, the distance is 15; moving down 15
                // gives 0, which is smaller, so the shift is -15.
                Surface shiftSrf = shp.Translate(0, 0, distSrfToTopo) as Surface;
                Solid stretchSrf = shiftSrf.Thicken(h, false);
                TinSrfs.Add(stretchSrf);
            }


            //Cut Buildings that goes below the topo
            List<Geometry[]> BldngsCut = new List<Geometry[]>();
            // AdjustBuildingsToTopo is dynamic and compared with true. The default null, or any
            // false value, takes the else branch, which returns each solid uncut in its own
            // one-item array.
            if (AdjustBuildingsToTopo == true)
            {
                
                var comparisonSrf = TopoPolySurface.PerimeterCurves();
                var comparisonSrfPoly = PolyCurve.ByJoinedCurves(comparisonSrf);
                // Example: a largest move of 15 and a tallest height of 30 drop the outline by 45
                // and extrude it 270 upward. Empty lists give 0 for their maximum.
                double comparisonSrfTranslateZDist = DistZAxTopo.DefaultIfEmpty().Max() + Elevations.DefaultIfEmpty().Max();

                // The terrain outline is dropped by the largest move plus the tallest height and
                // extruded six times that distance upward. The clipping volume covers every moved
                // building within the terrain's plan outline, and buildings are trimmed to that outline.
                var shiftedComparisonSrfPoly = comparisonSrfPoly.Translate(0, 0, -comparisonSrfTranslateZDist) as PolyCurve;
                var extractSrf = shiftedComparisonSrfPoly.ExtrudeAsSolid(Vector.ZAxis(), comparisonSrfTranslateZDist*6);
                
                Point head = Point.ByCoordinates(1000, 0, 0);



                foreach (var i in TinSrfs)
                {
                        // Intersect returns the parts of each building inside the clipping volume
                        // as an array of pieces, one array per building in footprint order.
                        BldngsCut.Add(i.Intersect(extractSrf));
                }
            } else
            {
                foreach (var i in TinSrfs)
                {

                        
                    BldngsCut.Add(new Geometry[] { i });
                    
                }

            }
            return BldngsCut;



        }

        /// <summary>
        /// Passes the surface straight to RevitAPIFunctions.RoadsAsSubregions and returns its
        /// result unchanged.
        /// </summary>
        public static object subregionTest(Surface RoadsPcs)
        {
            return RevitAPIFunctions.RoadsAsSubregions(RoadsPcs);
        }

        /// <summary>
        /// Forwards all six arguments unchanged to RevitAPIFunctions.CleanRevitExtrusion and
        /// returns its result; the optional arguments default to null.
        /// </summary>
        public static dynamic CleanRevitExtrusionDS(Surface FootprintSurface, double Elevation, dynamic cat = null, dynamic TopoPolysurface = null, dynamic adjustToTopo = null, dynamic generateBuildingPad = null)
        {

            return RevitAPIFunctions.CleanRevitExtrusion(FootprintSurface, Elevation, cat, TopoPolysurface, adjustToTopo, generateBuildingPad);

        }

        #endregion
    }

}
