using System;
using System.Device.Location;

namespace DaltaLia.Commons
{
    /// <summary>
    /// The position of this PC. The watcher is started on first use only and kept as an object,
    /// so creating the helper loads no location type.
    /// </summary>
    public class LocationUtil
    {
        private static object watcher;

        public static GeoPosition<GeoCoordinate> GetCurrentLocation()
        {
            if (watcher == null)
            {
                GeoCoordinateWatcher started = new GeoCoordinateWatcher();
                started.TryStart(false, TimeSpan.FromMilliseconds(1000));
                watcher = started;
            }
            return ((GeoCoordinateWatcher)watcher).Position;
        }
    }
}
