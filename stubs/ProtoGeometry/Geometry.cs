// Stand-in for Dynamo's geometry kernel (ProtoGeometry.dll, namespaces Autodesk.DesignScript.Geometry and
// .Interfaces), with only the members the DynaMaps code calls. Points keep their coordinates; curves,
// patch surfaces and polysurfaces keep their vertices in order, and what is computed from them
// (normals from the winding, centres, mirror, translate, least vertex distances, outlines) is real.
// Thicken, Extrude, union, subtraction and intersection are not computed: each result has the type
// the kernel would give and carries its input's vertices.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.DesignScript.Interfaces;

namespace Autodesk.DesignScript.Interfaces
{
    public interface IGraphicItem { }
}

namespace Autodesk.DesignScript.Geometry
{
    public abstract class Geometry : IGraphicItem, IDisposable
    {
        internal List<Point> Vertices = new List<Point>();

        internal virtual IEnumerable<Point> AllVertices => Vertices;

        internal virtual Geometry Map(Func<Point, Point> f)
        {
            var g = (Geometry)MemberwiseClone();
            g.Vertices = Vertices.Select(f).ToList();
            return g;
        }

        internal virtual void Reverse() => Vertices.Reverse();

        internal static T Make<T>(T g, IEnumerable<Point> vertices) where T : Geometry
        {
            g.Vertices = vertices.ToList();
            return g;
        }

        /// <summary>The least distance between the vertices of the two geometries.</summary>
        public double DistanceTo(Geometry other) =>
            AllVertices.SelectMany(a => other.AllVertices, (a, b) => a.Distance(b)).Min();

        public Geometry Translate(double xTranslation, double yTranslation, double zTranslation) =>
            Map(p => Point.ByCoordinates(p.X + xTranslation, p.Y + yTranslation, p.Z + zTranslation));

        /// <summary>Moves the geometry from the origin to the coordinate system's origin.</summary>
        public Geometry Transform(CoordinateSystem cs) => Translate(cs.Origin.X, cs.Origin.Y, cs.Origin.Z);

        /// <summary>Reflects the vertices in the plane; the reflection turns the normal over, so the order is reversed.</summary>
        public Geometry Mirror(Plane mirrorPlane)
        {
            Vector n = mirrorPlane.Normal.Normalized();
            Point o = mirrorPlane.Origin;
            var g = Map(p =>
            {
                double d = (p.X - o.X) * n.X + (p.Y - o.Y) * n.Y + (p.Z - o.Z) * n.Z;
                return Point.ByCoordinates(p.X - 2 * d * n.X, p.Y - 2 * d * n.Y, p.Z - 2 * d * n.Z);
            });
            g.Reverse();
            return g;
        }

        /// <summary>Not computed: the receiver's kind of result (a surface, or a solid for two solids) with its vertices.</summary>
        public virtual Geometry[] Intersect(Geometry other) => new[] { Map(p => p) };

        /// <summary>Not computed: the receiver, with its vertices (a surface minus a solid is a surface).</summary>
        public Geometry[] SubtractFrom(Geometry other) => new[] { Map(p => p) };

        public void Dispose() { }

        public override string ToString() => $"{GetType().Name} of {AllVertices.Count()} vertices, first {AllVertices.FirstOrDefault()}";
    }

    public class Point : Geometry
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        public static Point ByCoordinates(double x, double y, double z) => new Point { X = x, Y = y, Z = z };

        internal override IEnumerable<Point> AllVertices => new[] { this };

        internal override Geometry Map(Func<Point, Point> f) => f(this);

        internal double Distance(Point b) =>
            Math.Sqrt((X - b.X) * (X - b.X) + (Y - b.Y) * (Y - b.Y) + (Z - b.Z) * (Z - b.Z));

        public override string ToString() => $"Point(X = {X:0.###}, Y = {Y:0.###}, Z = {Z:0.###})";
    }

    public class Vector
    {
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }

        internal static Vector ByCoordinates(double x, double y, double z) => new Vector { X = x, Y = y, Z = z };

        public static Vector ZAxis() => ByCoordinates(0, 0, 1);

        internal Vector Normalized()
        {
            double l = Math.Sqrt(X * X + Y * Y + Z * Z);
            return ByCoordinates(X / l, Y / l, Z / l);
        }
    }

    public class Plane : Geometry
    {
        public Point Origin { get; private set; }
        public Vector Normal { get; private set; }

        public static Plane ByOriginNormal(Point origin, Vector normal) =>
            Make(new Plane { Origin = origin, Normal = normal }, new[] { origin });

        public static Plane XY() => ByOriginNormal(Point.ByCoordinates(0, 0, 0), Vector.ZAxis());
    }

    public class CoordinateSystem
    {
        public Point Origin { get; private set; }

        public static CoordinateSystem ByOrigin(Point origin) => new CoordinateSystem { Origin = origin };
    }

    public class Curve : Geometry
    {
        public Point StartPoint => Vertices.First();
        public Point EndPoint => Vertices.Last();

        public Surface Extrude(Vector direction, double distance) => Make(new Surface(), Vertices);

        public Solid ExtrudeAsSolid(Vector direction, double distance) => Make(new Solid(), Vertices);
    }

    public class Line : Curve { }

    public class Circle : Curve
    {
        public static Circle ByCenterPointRadius(Point centerPoint, double radius) => Make(new Circle(), new[] { centerPoint });
    }

    public class PolyCurve : Curve
    {
        public static PolyCurve ByPoints(IEnumerable<Point> points, bool connectLastToFirst = false) =>
            Make(new PolyCurve(), points);

        /// <summary>Chains curves that touch end to end into one polycurve.</summary>
        public static PolyCurve ByJoinedCurves(IEnumerable<Curve> curves)
        {
            var rest = curves.ToList();
            var chain = new List<Point>(rest[0].Vertices);
            rest.RemoveAt(0);
            while (rest.Count > 0)
            {
                Point end = chain.Last();
                Curve next = rest.FirstOrDefault(c => c.StartPoint.Distance(end) < 1e-9 || c.EndPoint.Distance(end) < 1e-9)
                    ?? throw new ArgumentException("The curves do not join.");
                rest.Remove(next);
                var pts = next.StartPoint.Distance(end) < 1e-9 ? next.Vertices : Enumerable.Reverse(next.Vertices).ToList();
                chain.AddRange(pts.Skip(1));
            }
            return Make(new PolyCurve(), chain);
        }
    }

    public class Polygon : PolyCurve
    {
        public Point[] Points => Vertices.ToArray();

        /// <summary>A polygon closes itself, so a last point repeating the first is not kept twice.</summary>
        public static Polygon ByPoints(IEnumerable<Point> points)
        {
            var pts = points.ToList();
            if (pts.Count > 1 && pts.Last().Distance(pts.First()) == 0) pts.RemoveAt(pts.Count - 1);
            return Make(new Polygon(), pts);
        }
    }

    public class Surface : Geometry
    {
        public static Surface ByPatch(Curve closedCurve) => Make(new Surface(), closedCurve.Vertices);

        /// <summary>The centre of the outline's bounding box; the patch has no other parameterisation here.</summary>
        public Point PointAtParameter(double u = 0, double v = 0)
        {
            var pts = AllVertices.ToList();
            return Point.ByCoordinates((pts.Min(p => p.X) + pts.Max(p => p.X)) / 2,
                (pts.Min(p => p.Y) + pts.Max(p => p.Y)) / 2, (pts.Min(p => p.Z) + pts.Max(p => p.Z)) / 2);
        }

        /// <summary>The unit normal of the outline from its winding (Newell's method).</summary>
        public Vector NormalAtParameter(double u = 0, double v = 0)
        {
            double x = 0, y = 0, z = 0;
            for (int i = 0; i < Vertices.Count; i++)
            {
                Point a = Vertices[i], b = Vertices[(i + 1) % Vertices.Count];
                x += (a.Y - b.Y) * (a.Z + b.Z);
                y += (a.Z - b.Z) * (a.X + b.X);
                z += (a.X - b.X) * (a.Y + b.Y);
            }
            return Vector.ByCoordinates(x, y, z).Normalized();
        }

        public Solid Thicken(double thickness, bool both_sides = true) => Make(new Solid(), AllVertices);

        /// <summary>The outline's edges, one line from each vertex to the next.</summary>
        public virtual Curve[] PerimeterCurves() =>
            Vertices.Select((p, i) => (Curve)Make(new Line(), new[] { p, Vertices[(i + 1) % Vertices.Count] })).ToArray();
    }

    public class PolySurface : Surface
    {
        List<Surface> surfaces = new List<Surface>();

        public static PolySurface ByJoinedSurfaces(IEnumerable<Surface> surfaces) =>
            new PolySurface { surfaces = surfaces.ToList() };

        public Surface[] Surfaces() => surfaces.ToArray();

        internal override IEnumerable<Point> AllVertices => surfaces.SelectMany(s => s.AllVertices);

        internal override Geometry Map(Func<Point, Point> f) =>
            new PolySurface { surfaces = surfaces.Select(s => (Surface)s.Map(f)).ToList() };

        internal override void Reverse() => surfaces.ForEach(s => s.Reverse());

        public override Geometry[] Intersect(Geometry other) => new Geometry[] { Make(new Surface(), AllVertices) };

        /// <summary>The outline: the edges that belong to one surface only.</summary>
        public override Curve[] PerimeterCurves()
        {
            var edges = surfaces.SelectMany(s => s.PerimeterCurves()).ToList();
            string Key(Point a, Point b) => $"{a.X:R},{a.Y:R},{a.Z:R}/{b.X:R},{b.Y:R},{b.Z:R}";
            // The same key for an edge whichever way it runs.
            string EdgeKey(Curve e) => new[] { Key(e.StartPoint, e.EndPoint), Key(e.EndPoint, e.StartPoint) }.Min();
            var counts = edges.GroupBy(EdgeKey).ToDictionary(g => g.Key, g => g.Count());
            return edges.Where(e => counts[EdgeKey(e)] == 1).ToArray();
        }
    }

    public class Solid : Geometry
    {
        List<Solid> united = new List<Solid>();

        /// <summary>Keeps the united solids; a union of no solids throws, as the kernel does.</summary>
        public static Solid ByUnion(IEnumerable<Solid> solids)
        {
            var list = solids.ToList();
            if (list.Count == 0) throw new ArgumentException("No solids to unite.");
            return new Solid { united = list.SelectMany(s => s.united.Count > 0 ? s.united : new List<Solid> { s }).ToList(),
                Vertices = list.SelectMany(s => s.Vertices).ToList() };
        }

        internal override Geometry Map(Func<Point, Point> f)
        {
            var g = (Solid)base.Map(f);
            g.united = united.Select(s => (Solid)s.Map(f)).ToList();
            return g;
        }

        /// <summary>Cut by a plane: a surface for each united part; with a solid: a solid.</summary>
        public override Geometry[] Intersect(Geometry other) => other is Plane
            ? (united.Count > 0 ? united : new List<Solid> { this }).Select(s => (Geometry)Make(new Surface(), s.Vertices)).ToArray()
            : base.Intersect(other);
    }

    public class Sphere : Solid
    {
        public static Sphere ByCenterPointRadius(Point centerPoint, double radius) => Make(new Sphere(), new[] { centerPoint });
    }
}
