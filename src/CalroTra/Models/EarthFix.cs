/*
 * Maps rows of earth_fix keyed by Id: an identifier, a coordinate pair as nullable doubles,
 * airport and region strings, and a waypointType code held as a nullable long.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("earth_fix")]
    public class EarthFix
    {
        [Key]
        public long Id { get; set; }
        [Column("identifier")]
        public string Identifier { get; set; }
        [Column("latitude")]
        public double? Latitude { get; set; }
        [Column("longitude")]
        public double? Longitude { get; set; }
        [Column("airport")]
        public string Airport { get; set; }
        [Column("region")]
        public string Region { get; set; }
        [Column("waypointType")]
        public long? WaypointType { get; set; }
    }
}
