// Stand-in for CoordinateSharp (the coordinate library, not available here): only what the program calls.
// A Coordinate is a position in signed decimal degrees, Distance the great-circle distance between two, and a
// CoordinatePart one signed decimal-degree value read from text such as N47° 27' 26.00" (a .pln WorldPosition part).
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CoordinateSharp
{
    public enum CoordinateType
    {
        Lat
    }

    public class Coordinate
    {
        internal double Latitude { get; }
        internal double Longitude { get; }

        public Coordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    public class Distance
    {
        // Mean earth radius in statute miles.
        private const double EarthRadiusMiles = 3958.7613;

        public double Miles { get; }

        public Distance(Coordinate c1, Coordinate c2)
        {
            double lat1 = c1.Latitude * Math.PI / 180;
            double lat2 = c2.Latitude * Math.PI / 180;
            double dLon = (c2.Longitude - c1.Longitude) * Math.PI / 180;
            double h = Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
            Miles = 2 * EarthRadiusMiles * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }
    }

    public class CoordinatePart
    {
        private double degrees;

        // A new part is at 0 degrees.
        public CoordinatePart(CoordinateType type)
        {
        }

        /// <summary>
        /// Reads hemisphere, degrees and optional minutes and seconds (N47° 27' 26.00"); S and W are negative.
        /// On failure the part is 0 degrees.
        /// </summary>
        public static bool TryParse(string value, out CoordinatePart coordinatePart)
        {
            coordinatePart = new CoordinatePart(CoordinateType.Lat);
            Match match = Regex.Match(value ?? "", @"^\s*([NSEW])\s*(\d+(?:\.\d+)?)°?\s*(?:(\d+(?:\.\d+)?)'\s*)?(?:(\d+(?:\.\d+)?)""\s*)?$");
            if (!match.Success) return false;
            double degrees = Number(match.Groups[2]) + Number(match.Groups[3]) / 60 + Number(match.Groups[4]) / 3600;
            coordinatePart.degrees = "SW".Contains(match.Groups[1].Value) ? -degrees : degrees;
            return true;
        }

        private static double Number(Group group)
        {
            return group.Success ? double.Parse(group.Value, CultureInfo.InvariantCulture) : 0;
        }

        public double ToDouble()
        {
            return degrees;
        }
    }
}
