// Stand-in for Revit's Autodesk.Revit.DB elements, ids and element collector.
// Written from the callers only; created elements just keep what they were created with.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    // Built-in categories have negative ids; the value here is arbitrary.
    public enum BuiltInCategory { OST_GenericModel = -1000 }

    public class ElementId
    {
        public ElementId(int id) { IntegerValue = id; }

        public ElementId(BuiltInCategory category) : this((int)category) { }

        public int IntegerValue { get; }
    }

    public abstract class Element
    {
        public ElementId Id { get; internal set; }

        public Document Document { get; internal set; }
    }

    public class FilteredElementCollector
    {
        private IEnumerable<Element> elements;

        public FilteredElementCollector(Document document) { elements = document.Elements; }

        public FilteredElementCollector OfClass(Type type)
        {
            elements = elements.Where(type.IsInstanceOfType);
            return this;
        }

        public Element FirstElement() { return elements.FirstOrDefault(); }
    }

    public class Level : Element { }

    public class TopographySurface : Element { }

    public class SiteSubRegion : Element
    {
        private SiteSubRegion(IList<CurveLoop> boundaries, ElementId topoSurfaceId)
        {
            Boundaries = boundaries;
            TopographySurfaceId = topoSurfaceId;
        }

        public IList<CurveLoop> Boundaries { get; }

        public ElementId TopographySurfaceId { get; }

        /// <summary>
        /// Accepts any loops and any id in this stub, while Revit throws for curve loops that do
        /// not form a valid closed boundary.
        /// </summary>
        public static SiteSubRegion Create(Document document, IList<CurveLoop> curveLoops, ElementId topoSurfaceId)
        {
            return document.Add(new SiteSubRegion(curveLoops, topoSurfaceId));
        }
    }

    public class DirectShape : Element
    {
        private DirectShape(ElementId categoryId) { CategoryId = categoryId; }

        public ElementId CategoryId { get; }

        public IList<GeometryObject> Shape { get; private set; }

        public static DirectShape CreateElement(Document document, ElementId categoryId)
        {
            return document.Add(new DirectShape(categoryId));
        }

        /// <summary>
        /// Stores whatever it is given, while Revit's SetShape throws for geometry that is not
        /// valid for a direct shape.
        /// </summary>
        public void SetShape(IList<GeometryObject> shape) { Shape = shape; }
    }

    public class BuildingPadType : Element
    {
        public static BuildingPadType CreateDefault(Document document)
        {
            return document.Add(new BuildingPadType());
        }
    }

    public class BuildingPad : Element
    {
        private BuildingPad(ElementId typeId, ElementId levelId, IList<CurveLoop> curveLoops)
        {
            TypeId = typeId;
            LevelId = levelId;
            Boundaries = curveLoops;
        }

        public ElementId TypeId { get; }

        public ElementId LevelId { get; }

        public IList<CurveLoop> Boundaries { get; }

        public static BuildingPad Create(Document document, ElementId typeId, ElementId levelId, IList<CurveLoop> curveLoops)
        {
            return document.Add(new BuildingPad(typeId, levelId, curveLoops));
        }
    }
}
