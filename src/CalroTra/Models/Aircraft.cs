/*
 * Maps one row of the SQLite aircraft table to an entity that aviatorContext exposes as its
 * Aircraft set; each property is bound to a column by its Column attribute, and the class holds no
 * logic.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("aircraft")]
    public class Aircraft
    {
        /// <summary>
        /// The database fills this key on insert, and it also has a unique index; aviatorContext
        /// sets up both.
        /// </summary>
        [Key]
        public long Id { get; set; }
        [Column("acf_file")]
        public string AcfFile { get; set; }
        [Column("name")]
        public string Name { get; set; }
        [Column("descrip")]
        public string Descrip { get; set; }
        [Column("version")]
        public long? Version { get; set; }
        [Column("icao")]
        public string Icao { get; set; }
        [Column("tailnum")]
        public string Tailnum { get; set; }
        [Column("thumbnail")]
        public string Thumbnail { get; set; }
        [Column("livery")]
        public long? Livery { get; set; }
        [Column("favorite")]
        public long? Favorite { get; set; }
        [Column("class")]
        public string Class { get; set; }
        [Column("manufacturer")]
        public string Manufacturer { get; set; }
        [Column("creator")]
        public string Creator { get; set; }
        [Column("metadata")]
        public string Metadata { get; set; }
    }
}
