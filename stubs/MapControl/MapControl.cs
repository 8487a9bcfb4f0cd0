// Stand-in for the Bing Maps WPF control (Microsoft.Maps.MapControl.WPF): a map, its pins, locations
// and modes, with only the members the DynaMaps view extension uses. Compile only: it draws no map.
using System.Windows.Controls;

namespace Microsoft.Maps.MapControl.WPF
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class LocationRect
    {
        public double West { get; set; }
        public double South { get; set; }
        public double East { get; set; }
        public double North { get; set; }
    }

    public abstract class MapMode { }

    public class RoadMode : MapMode { }

    public class AerialMode : MapMode
    {
        public bool Labels { get; }
        public AerialMode(bool labels) { Labels = labels; }
    }

    public class Pushpin : ContentControl
    {
        public Location Location { get; set; }
    }

    public class Map : Grid
    {
        public double ZoomLevel { get; set; }
        public MapMode Mode { get; set; } = new RoadMode();
        public Location Center { get; private set; } = new Location();
        public LocationRect BoundingRectangle { get; } = new LocationRect();

        public void SetView(Location center, double zoomLevel)
        {
            Center = center;
            ZoomLevel = zoomLevel;
        }
    }
}
