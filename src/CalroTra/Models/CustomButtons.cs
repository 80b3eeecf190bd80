/*
 * Maps rows of custom_buttons through data annotations, each property bound to the column named in
 * its Column attribute; butId is the key and the other numeric columns may be null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("custom_buttons")]
    public class CustomButtons
    {
        [Key]
        [Column("butId")]
        public long ButId { get; set; }
        [Column("butName")]
        public string ButName { get; set; }
        [Column("butOrder")]
        public long? ButOrder { get; set; }
        [Column("butVisible")]
        public long? ButVisible { get; set; }
        [Column("butCommand")]
        public string ButCommand { get; set; }
        [Column("butValue")]
        public double? ButValue { get; set; }
    }
}
