using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using RevitServices.Persistence;
using RevitServices.Transactions;
using Surface = Autodesk.DesignScript.Geometry.Surface;
using DSCurve = Autodesk.DesignScript.Geometry.Curve;
using DSPoint = Autodesk.DesignScript.Geometry.Point;



namespace CyriTor.DynaMapsApiFunctions

{
    // Revit side of the DynaMaps nodes. Every call needs an open Revit document except
    // metersToInternalUnits; without one they throw, and the node functions fall back in their catch blocks.
    public static class RevitAPIFunctions
    {
        #region Units
        /// <summary>
        /// Converts a length in internal units (feet) into the document's length display unit.
        /// </summary>
        public static double convertFromInternalUnits(double value)
        {
            return UnitUtils.ConvertFromInternalUnits(value, lengthUnit(currentDocument()));
        }

        /// <summary>
        /// Converts metres into internal units (feet). Needs no document.
        /// </summary>
        public static double metersToInternalUnits(double meters)
        {
            return UnitUtils.ConvertToInternalUnits(meters, DisplayUnitType.DUT_METERS);
        }

        /// <summary>
        /// Elevation of the active project location, in internal units.
        /// </summary>
        public static double getProjectElevation()
        {
            return currentDocument().ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Elevation;
        }
        #endregion

        #region Elements
        /// <summary>
        /// Creates a subregion on the document's topography, bounded by the outline of the roads surface.
        /// </summary>
        public static object RoadsAsSubregions(Surface roads)
        {
            Document doc = currentDocument();
            Element topo = new FilteredElementCollector(doc).OfClass(typeof(TopographySurface)).FirstElement();
            if (topo == null)
            {
                throw new InvalidOperationException("The Revit document has no topography surface.");
            }
            IList<CurveLoop> loops = new List<CurveLoop> { outline(roads, lengthUnit(doc)) };

            TransactionManager.Instance.EnsureInTransaction(doc);
            try
            {
                return SiteSubRegion.Create(doc, loops, topo.Id);
            }
            finally
            {
                TransactionManager.Instance.TransactionTaskDone();
            }
        }

        /// <summary>
        /// Creates a DirectShape extruding the footprint's outline up by elevation, in category cat
        /// (Generic Models when null). Optionally lifts the footprint onto topo first and adds a building pad.
        /// </summary>
        public static object CleanRevitExtrusion(Surface footprint, double elevation, dynamic cat, dynamic topo, dynamic adjustToTopo, dynamic generateBuildingPad)
        {
            Document doc = currentDocument();
            DisplayUnitType unit = lengthUnit(doc);

            // same lift as BuildingsOnTopo
            if (adjustToTopo == true)
            {
                double lift = footprint.DistanceTo(topo);
                footprint = footprint.Translate(0, 0, lift) as Surface;
            }

            ElementId catId;
            if (cat == null)
            {
                catId = new ElementId(BuiltInCategory.OST_GenericModel);
            }
            else
            {
                //Dynamo for Revit's Category has an int Id
                catId = new ElementId(cat.Id);
            }

            IList<CurveLoop> loops = new List<CurveLoop> { outline(footprint, unit) };
            double height = UnitUtils.ConvertToInternalUnits(elevation, unit);

            TransactionManager.Instance.EnsureInTransaction(doc);
            try
            {
                Solid solid = GeometryCreationUtilities.CreateExtrusionGeometry(loops, XYZ.BasisZ, height);
                DirectShape shape = DirectShape.CreateElement(doc, catId);
                shape.SetShape(new List<GeometryObject> { solid });

                if (generateBuildingPad == true)
                {
                    Element level = new FilteredElementCollector(doc).OfClass(typeof(Level)).FirstElement();
                    BuildingPadType padType = BuildingPadType.CreateDefault(doc);
                    BuildingPad.Create(doc, padType.Id, level.Id, loops);
                }

                return shape;
            }
            finally
            {
                TransactionManager.Instance.TransactionTaskDone();
            }
        }
        #endregion

        #region Helpers
        private static Document currentDocument()
        {
            Document doc = DocumentManager.Instance.CurrentDBDocument;
            if (doc == null)
            {
                throw new InvalidOperationException("No Revit document is open.");
            }
            return doc;
        }

        private static DisplayUnitType lengthUnit(Document doc)
        {
            return doc.GetUnits().GetFormatOptions(UnitType.UT_Length).DisplayUnits;
        }

        // One line per perimeter curve, from display units to internal units.
        private static CurveLoop outline(Surface surface, DisplayUnitType unit)
        {
            CurveLoop loop = new CurveLoop();
            foreach (DSCurve crv in surface.PerimeterCurves())
            {
                loop.Append(Line.CreateBound(toXYZ(crv.StartPoint, unit), toXYZ(crv.EndPoint, unit)));
            }
            return loop;
        }

        private static XYZ toXYZ(DSPoint pt, DisplayUnitType unit)
        {
            return new XYZ(UnitUtils.ConvertToInternalUnits(pt.X, unit),
                UnitUtils.ConvertToInternalUnits(pt.Y, unit),
                UnitUtils.ConvertToInternalUnits(pt.Z, unit));
        }
        #endregion
    }

}
