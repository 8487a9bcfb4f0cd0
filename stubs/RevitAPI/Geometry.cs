// Stand-in for Revit's Autodesk.Revit.DB geometry types (points, lines, curve loops, extrusions).
// Written from the callers only; geometry is kept as given, not computed.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }

        public static XYZ Zero { get; } = new XYZ(0, 0, 0);

        public static XYZ BasisZ { get; } = new XYZ(0, 0, 1);

        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public abstract class GeometryObject { }

    public abstract class Curve : GeometryObject
    {
        public abstract XYZ GetEndPoint(int index);
    }

    public class Line : Curve
    {
        private readonly XYZ start;
        private readonly XYZ end;

        private Line(XYZ start, XYZ end) { this.start = start; this.end = end; }

        /// <summary>
        /// Any two points are kept, while Revit throws when they are closer than its short-curve
        /// tolerance.
        /// </summary>
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2) { return new Line(endpoint1, endpoint2); }

        public override XYZ GetEndPoint(int index) { return index == 0 ? start : end; }
    }

    public class CurveLoop : IEnumerable<Curve>
    {
        private readonly List<Curve> curves = new List<Curve>();

        /// <summary>
        /// Nothing checks that the curve continues the loop, while Revit's Append throws for a
        /// curve that does not.
        /// </summary>
        public void Append(Curve curve) { curves.Add(curve); }

        public IEnumerator<Curve> GetEnumerator() { return curves.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    // Keeps the extrusion's profile, direction and distance.
    public class Solid : GeometryObject
    {
        internal Solid(IList<CurveLoop> profileLoops, XYZ direction, double distance)
        {
            ProfileLoops = profileLoops;
            Direction = direction;
            Distance = distance;
        }

        public IList<CurveLoop> ProfileLoops { get; }
        public XYZ Direction { get; }
        public double Distance { get; }
    }

    public static class GeometryCreationUtilities
    {
        public static Solid CreateExtrusionGeometry(IList<CurveLoop> profileLoops, XYZ extrusionDir, double extrusionDist)
        {
            return new Solid(profileLoops, extrusionDir, extrusionDist);
        }
    }
}
