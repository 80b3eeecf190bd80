/*
 * Maps rows of dataref keyed by Id; with no Column attributes, each column is matched by the
 * property's own name, and all other fields are strings.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("dataref")]
    public class Dataref
    {
        [Key]
        public long Id { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public string Writable { get; set; }
        public string Units { get; set; }
        public string Description { get; set; }
    }
}
