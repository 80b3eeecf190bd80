/*
 * Plain data classes for JSON payloads. The Newtonsoft contract resolver set in Startup does not
 * rename properties, so they serialize under exactly these lower- and mixed-case names.
 */
namespace CalroTra.Models
{
    public class RouteWaypoint
    {
        public int id { get; set; }
        public int type { get; set; }
        public string identifier { get; set; }
        public string via { get; set; }
        public double altitude { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public dynamic metadata { get; set; }
        public double heading { get; set; }
        public double distance { get; set; }
        public double leg { get; set; }
        public string current { get; set; }
        public string eta { get; set; }
    }

    public class AirportWeather
    {
        public string METAR { get; set; }
        public string TAF { get; set; }
    }

    public class TabConfig
    {
        public string TabName { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// Nullable so that an absent value stays null instead of reading as false.
        /// </summary>
        public bool? PlaneVisible { get; set; }

    }
}
