/*
 * Maps rows of earth_nav keyed by Id, one per navigation record with position, elevation,
 * frequency, range, bearing and text identifiers. Every numeric column is nullable, so a missing
 * value loads as null. rowCode, elevation and frequency are whole numbers, while the coordinates,
 * range and bearing are doubles.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("earth_nav")]
    public class EarthNav
    {
        [Key]
        public long Id { get; set; }
        [Column("rowCode")]
        public long? RowCode { get; set; }
        [Column("latitude")]
        public double? Latitude { get; set; }
        [Column("longitude")]
        public double? Longitude { get; set; }
        [Column("elevation")]
        public long? Elevation { get; set; }
        [Column("frequency")]
        public long? Frequency { get; set; }
        [Column("range")]
        public double? Range { get; set; }
        [Column("bearing")]
        public double? Bearing { get; set; }
        [Column("identifier")]
        public string Identifier { get; set; }
        [Column("airport")]
        public string Airport { get; set; }
        [Column("region")]
        public string Region { get; set; }
        [Column("runway")]
        public string Runway { get; set; }
        [Column("name")]
        public string Name { get; set; }
    }
}
