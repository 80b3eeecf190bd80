/*
 * Maps rows of positions keyed by Id. Each row gives a named place by coordinates, elevation, psi
 * and speed, plus a type_start code, an image URL and country, city, airport and runway text.
 * Every numeric column except Id is nullable, and metadata is held as an unparsed string.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("positions")]
    public class Positions
    {
        [Key]
        public long Id { get; set; }
        [Column("name")]
        public string Name { get; set; }
        [Column("descrip")]
        public string Descrip { get; set; }
        [Column("latitude")]
        public double? Latitude { get; set; }
        [Column("longitude")]
        public double? Longitude { get; set; }
        [Column("elevation")]
        public double? Elevation { get; set; }
        [Column("psi")]
        public double? Psi { get; set; }
        [Column("speed")]
        public double? Speed { get; set; }
        [Column("type_start")]
        public long? TypeStart { get; set; }
        [Column("image_url")]
        public string ImageUrl { get; set; }
        [Column("country")]
        public string Country { get; set; }
        [Column("city")]
        public string City { get; set; }
        [Column("airport")]
        public string Airport { get; set; }
        [Column("runway")]
        public string Runway { get; set; }
        [Column("metadata")]
        public string Metadata { get; set; }
    }
}
