/*
 * Maps rows of the airports table and adds unmapped, computed properties that turn stored codes
 * and numbers into display values. The runway and facility columns without a Column attribute map
 * by property name, and aviatorContext gives them a database default of 0. DistanceToPlane reads
 * the live aircraft position on every get, so its value follows the plane and costs a lookup each
 * time it is read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("airports")]
    public class Airports
    {
        [Key]
        public long Id { get; set; }
        [Column("icao")]
        public string Icao { get; set; }
        [Column("elevation")]
        public long? Elevation { get; set; }
        [Column("name")]
        public string Name { get; set; }
        [Column("country")]
        public string Country { get; set; }
        [Column("latitude")]
        public double? Latitude { get; set; }
        [Column("longitude")]
        public double? Longitude { get; set; }
        [Column("iata")]
        public string Iata { get; set; }
        [Column("transition_alt")]
        public string TransitionAlt { get; set; }
        [Column("airport_begin")]
        public long? AirportBegin { get; set; }
        [Column("airport_end")]
        public long? AirportEnd { get; set; }
        [Column("frequencies")]
        public string Frequencies { get; set; }
        [Column("boundaries")]
        public string Boundaries { get; set; }
        [Column("metadata")]
        public string Metadata { get; set; }

        public long? MainRwySurface { get; set; }
        public double? MainRwyHeading { get; set; }
        public double? MainRwyLength { get; set; }
        [Column("HasILS")]
        public long? HasIls { get; set; }
        public long? HasLighting { get; set; }
        public long? HasAvgas { get; set; }
        public long? HasJetA { get; set; }

        /// <summary>
        /// Codes 1 to 5 map to surface names; null, 0 (the database default) and any other code
        /// give an empty string.
        /// </summary>
        [NotMapped]
        public string MainRwySurfaceStr
        {
            get
            {
                if(MainRwySurface != null)
                {
                    switch(MainRwySurface)
                    {
                        case 1:
                            return "Asphalt";
                        case 2:
                            return "Concrete";
                        case 3:
                            return "Turf or grass";
                        case 4:
                            return "Dirt";
                        case 5:
                            return "Gravel";
                    }
                }
                return "";
            } 
        }

        /// <summary>
        /// Only a stored 1 counts as YES, so null, 0 or any other value shows NO; for example,
        /// HasIls 1 with HasLighting null gives "ILS: YES - Lighting: NO".
        /// </summary>
        [NotMapped]
        public string ExtraInfo
        {
            get
            {
                return "ILS: " + ((HasIls == 1) ? "YES" : "NO") + " - Lighting: " + ((HasLighting == 1) ? "YES" : "NO");
            }
        }

        /// <summary>
        /// Multiplies the stored length by the metres-to-feet factor and rounds to two places, so
        /// 2500 becomes 8202.1; a null length gives 0.
        /// </summary>
        [NotMapped]
        public double MainRwyLengthFeet
        {
            get
            {
                return Math.Round(((MainRwyLength != null) ? (((double)MainRwyLength)*3.28084) : 0), 2);
            }
        }

        [NotMapped]
        public double DistanceToPlane
        {
            get
            {
                // Any failure is caught and returns 0, which callers cannot tell apart from a real
                // zero distance. Failures include a null Latitude or Longitude failing the float
                // cast and a position lookup that throws.
                try
                {              
                    float latPlane = (float)Convert.ToDouble(SkyConnect.staticSkyInterface.skyInterface.GetFunctionValue("position/latitude"));
                    float lonPlane = (float)Convert.ToDouble(SkyConnect.staticSkyInterface.skyInterface.GetFunctionValue("position/longitude"));

                    CoordinateSharp.Coordinate coordPlane = new CoordinateSharp.Coordinate(latPlane, lonPlane);
                    CoordinateSharp.Coordinate coordAirport = new CoordinateSharp.Coordinate((float)Latitude, (float)Longitude);

                    return Math.Round(new CoordinateSharp.Distance(coordPlane, coordAirport).Miles, 2);
                }
                catch
                {
                    return 0;
                }    
            }
        }
    }
}
