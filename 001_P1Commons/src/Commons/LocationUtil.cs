using System;
using System.Device.Location;

namespace DaltaLia.Commons
{
    /// <summary>
    /// The position of this PC. The watcher is started on first use only, so creating the
    /// helper touches no location type.
    /// </summary>
    public class LocationUtil
    {
        private static GeoCoordinateWatcher watcher;

        public static GeoPosition<GeoCoordinate> GetCurrentLocation()
        {
            if (watcher == null)
            {
                watcher = new GeoCoordinateWatcher();
                watcher.TryStart(false, TimeSpan.FromMilliseconds(1000));
            }
            return watcher.Position;
        }
    }
}
