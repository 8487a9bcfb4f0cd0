/*
 * Checks unit conversion, project elevation lookup and DirectShape extrusion against an in-memory
 * Revit Document with a chosen display length unit. Open makes that document DocumentManager's
 * current one, and Dispose clears it after each test, so a test that opens none runs with no
 * document.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using CyriTor.DynaMapsApiFunctions;
using RevitServices.Persistence;
using Xunit;
using DSPoint = Autodesk.DesignScript.Geometry.Point;
using Polygon = Autodesk.DesignScript.Geometry.Polygon;
using Surface = Autodesk.DesignScript.Geometry.Surface;

namespace DynaMaps.Tests
{
    // Tests share DocumentManager.Instance; the collection keeps them off other classes using it.
    [Collection("Revit document")]
    public class RevitAPIFunctionsTests : IDisposable
    {
        public void Dispose() => DocumentManager.Instance.CurrentDBDocument = null;

        static Document Open(DisplayUnitType lengthUnit)
        {
            var doc = new Document(lengthUnit);
            DocumentManager.Instance.CurrentDBDocument = doc;
            return doc;
        }

        static Surface Square(double size) => Surface.ByPatch(Polygon.ByPoints(new[] {
            DSPoint.ByCoordinates(0, 0, 0), DSPoint.ByCoordinates(size, 0, 0),
            DSPoint.ByCoordinates(size, size, 0), DSPoint.ByCoordinates(0, size, 0) }));

        /// <summary>
        /// 10 internal units (feet) stay 10 in decimal feet and become 10 × 0.3048 = 3.048 in
        /// metres, while the 32.5 elevation comes back unchanged whatever the display unit.
        /// </summary>
        [Theory]
        [InlineData(DisplayUnitType.DUT_DECIMAL_FEET, 10.0)]
        [InlineData(DisplayUnitType.DUT_METERS, 3.048)]
        public void Converts_to_the_document_length_unit_and_keeps_elevation_internal(DisplayUnitType unit, double expected)
        {
            Document doc = Open(unit);
            doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Elevation = 32.5;

            Assert.Equal(expected, RevitAPIFunctions.convertFromInternalUnits(10), 9);
            Assert.Equal(32.5, RevitAPIFunctions.getProjectElevation(), 9);
        }

        [Fact]
        public void Without_a_document_only_metres_convert()
        {
            // The conversions that need a document throw InvalidOperationException without one;
            // metersToInternalUnits needs none, and 0.3048 m gives 1 foot.
            Assert.Throws<InvalidOperationException>(() => RevitAPIFunctions.convertFromInternalUnits(1));
            Assert.Throws<InvalidOperationException>(() => RevitAPIFunctions.getProjectElevation());
            Assert.Equal(1.0, RevitAPIFunctions.metersToInternalUnits(0.3048), 9);
        }

        [Fact]
        public void CleanRevitExtrusion_makes_a_generic_model_in_internal_units_and_a_pad()
        {
            Document doc = Open(DisplayUnitType.DUT_METERS);

            // In a metres document the 3.048 m square and 6.096 m height are given in metres and
            // come back in feet: 10 ft sides and a 20 ft extrusion.
            var shape = (DirectShape)RevitAPIFunctions.CleanRevitExtrusion(Square(3.048), 6.096, null, null, null, true);

            Assert.Equal((int)BuiltInCategory.OST_GenericModel, shape.CategoryId.IntegerValue);
            var solid = (Autodesk.Revit.DB.Solid)Assert.Single(shape.Shape);
            Assert.Equal(20.0, solid.Distance, 9);
            // The extrusion runs straight up the Z axis.
            Assert.Equal(1.0, solid.Direction.Z);
            var corners = Assert.Single(solid.ProfileLoops).Select(c => c.GetEndPoint(0)).ToList();
            Assert.Equal(4, corners.Count);
            // corners[2] is the square's third corner (3.048, 3.048) m, which is (10, 10) ft, so
            // the loop keeps the polygon's point order.
            Assert.Equal(10.0, corners[2].X, 9);
            Assert.Equal(10.0, corners[2].Y, 9);

            // A single pad goes on the document's only level with a four-curve outline.
            // IsModifiable false shows that no transaction is left open after the call.
            BuildingPad pad = doc.Elements.OfType<BuildingPad>().Single();
            Assert.Equal(doc.Elements.OfType<Level>().Single().Id.IntegerValue, pad.LevelId.IntegerValue);
            Assert.Equal(4, Assert.Single(pad.Boundaries).Count());
            Assert.False(doc.IsModifiable);
        }
    }
}
