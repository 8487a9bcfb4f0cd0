// Stand-in for Revit's Autodesk.Revit.DB document, units and project location types.
// Written from the callers only; it keeps state in memory and does no real work beyond unit arithmetic.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public enum UnitType { UT_Length }

    public enum DisplayUnitType { DUT_DECIMAL_FEET, DUT_METERS }

    public class FormatOptions
    {
        internal FormatOptions(DisplayUnitType displayUnits) { DisplayUnits = displayUnits; }

        public DisplayUnitType DisplayUnits { get; }
    }

    public class Units
    {
        private readonly FormatOptions length;

        internal Units(DisplayUnitType lengthUnit) { length = new FormatOptions(lengthUnit); }

        public FormatOptions GetFormatOptions(UnitType unitType) { return length; }
    }

    // Internal unit of length is the foot (0.3048 m).
    public static class UnitUtils
    {
        private const double MetersPerFoot = 0.3048;

        public static double ConvertFromInternalUnits(double value, DisplayUnitType displayUnit)
        {
            return displayUnit == DisplayUnitType.DUT_METERS ? value * MetersPerFoot : value;
        }

        public static double ConvertToInternalUnits(double value, DisplayUnitType displayUnit)
        {
            return displayUnit == DisplayUnitType.DUT_METERS ? value / MetersPerFoot : value;
        }
    }

    // Latitude and longitude in radians.
    public class SiteLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class ProjectPosition
    {
        // Internal units (feet); settable so tests can place the project.
        public double Elevation { get; set; }
    }

    public class ProjectLocation
    {
        private readonly ProjectPosition position = new ProjectPosition();

        // The stand-in keeps a single position and returns it for any point.
        public ProjectPosition GetProjectPosition(XYZ point) { return position; }
    }

    public class Document
    {
        private readonly Units units;
        private readonly List<Element> elements = new List<Element>();
        private int nextId = 1;

        // Stand-in only: opens a document whose length display unit is lengthUnit. Like a Revit
        // site template it starts with one Level (elevation 0) and one TopographySurface.
        public Document(DisplayUnitType lengthUnit)
        {
            units = new Units(lengthUnit);
            Add(new Level(), false);
            Add(new TopographySurface(), false);
        }

        public SiteLocation SiteLocation { get; } = new SiteLocation();

        public ProjectLocation ActiveProjectLocation { get; } = new ProjectLocation();

        // Stand-in only: every element of the document, in creation order.
        public IReadOnlyList<Element> Elements { get { return elements; } }

        // Set by RevitServices.Transactions.TransactionManager.
        public bool IsModifiable { get; internal set; }

        public Units GetUnits() { return units; }

        internal T Add<T>(T element, bool needsTransaction = true) where T : Element
        {
            if (needsTransaction && !IsModifiable)
                throw new InvalidOperationException("Modification of the document is forbidden: no transaction is open.");
            element.Document = this;
            element.Id = new ElementId(nextId++);
            elements.Add(element);
            return element;
        }
    }
}
