/*
 * Maps rows of the fpl table keyed by Id, with a file name, route ends, text fields and three
 * nullable numeric columns.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("fpl")]
    public class Fpl
    {
        [Key]
        public long Id { get; set; }
        [Column("filename")]
        public string Filename { get; set; }
        /// <summary>
        /// This column name and the one below end with a space and are matched exactly as written.
        /// </summary>
        [Column("departure ")]
        public string Departure { get; set; }
        [Column("destination ")]
        public string Destination { get; set; }
        [Column("description")]
        public string Description { get; set; }
        [Column("notes")]
        public string Notes { get; set; }
        [Column("version")]
        public long? Version { get; set; }
        [Column("position")]
        public long? Position { get; set; }
        [Column("location")]
        public long? Location { get; set; }
    }
}
