using System;
using System.Buffers.Binary;
using System.IO;
using Microsoft.Win32.SafeHandles;

namespace NetGlobe
{
    /// <summary>
    /// Reads heights from the NOAA GLOBE 30-arc-second tiles a10g to p10g: 16-bit little-endian
    /// signed metres, row-major from each tile's north-west corner, 10800 columns, -500 for the sea.
    /// Each height is read from the file on demand.
    /// </summary>
    public static class NetGlobeRepository
    {
        // Rows A-D cover 50N-90N, E-H 0-50N, I-L 50S-0, M-P 90S-50S; columns 180W-90W, 90W-0, 0-90E, 90E-180E.
        private static readonly int[] bandRows = { 4800, 6000, 6000, 4800 };
        private static readonly int[] bandNorth = { 90, 50, 0, -50 };
        private static SafeFileHandle[] tiles = new SafeFileHandle[16];

        // Distances are in nautical miles, the unit of the aviation profile that GetElevationData steps along.
        private const double EarthRadius = 3440.065;

        public class GeoLocation
        {
            public double Latitude { get; set; }
            public double Longitude { get; set; }
        }

        /// <summary>
        /// Opens the tiles that exist in the folder; a point in a missing tile reads as 0.
        /// </summary>
        public static void init(string folder)
        {
            SafeFileHandle[] opened = new SafeFileHandle[16];
            for (int i = 0; i < 16; i++)
            {
                string file = Path.Combine(folder, (char)('a' + i) + "10g");
                if (File.Exists(file))
                {
                    opened[i] = File.OpenHandle(file);
                }
            }
            tiles = opened;
        }

        public static double get_elevation(float lat, float lon)
        {
            int band = lat >= 50 ? 0 : lat >= 0 ? 1 : lat >= -50 ? 2 : 3;
            int column = Math.Min(3, (int)Math.Floor((lon + 180) / 90));
            SafeFileHandle tile = tiles[band * 4 + column];
            if (tile == null)
            {
                return 0;
            }

            // 120 cells per degree; the tile's last row and column also take its southern and eastern edge.
            int row = Math.Min(bandRows[band] - 1, (int)Math.Floor((bandNorth[band] - lat) * 120));
            int col = Math.Min(10799, (int)Math.Floor((lon + 180 - column * 90) * 120));
            Span<byte> cell = stackalloc byte[2];
            RandomAccess.Read(tile, cell, ((long)row * 10800 + col) * 2);
            short height = BinaryPrimitives.ReadInt16LittleEndian(cell);
            // The sea's -500 is a marker; its surface is at 0 m.
            return height == -500 ? 0 : height;
        }

        /// <summary>
        /// The great-circle destination from start along the bearing, on a sphere, in degrees.
        /// </summary>
        public static GeoLocation FindPointAtDistanceFrom(GeoLocation start, double bearingRadians, double distance)
        {
            double angle = distance / EarthRadius;
            double lat1 = DegreesToRadians(start.Latitude);
            double lon1 = DegreesToRadians(start.Longitude);
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(angle) + Math.Cos(lat1) * Math.Sin(angle) * Math.Cos(bearingRadians));
            double lon2 = lon1 + Math.Atan2(Math.Sin(bearingRadians) * Math.Sin(angle) * Math.Cos(lat1), Math.Cos(angle) - Math.Sin(lat1) * Math.Sin(lat2));
            return new GeoLocation
            {
                Latitude = lat2 * 180 / Math.PI,
                Longitude = (lon2 * 180 / Math.PI + 540) % 360 - 180
            };
        }

        public static double DegreesToRadians(double degrees)
        {
            return degrees * Math.PI / 180;
        }
    }
}
