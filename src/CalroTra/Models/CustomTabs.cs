/*
 * Maps rows of custom_tabs keyed by tabId; order and visibility are nullable integers, so rows
 * without them load as null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("custom_tabs")]
    public class CustomTabs
    {
        [Key]
        [Column("tabId")]
        public long TabId { get; set; }
        [Column("tabName")]
        public string TabName { get; set; }
        [Column("tabOrder")]
        public long? TabOrder { get; set; }
        [Column("tabVisible")]
        public long? TabVisible { get; set; }
        [Column("tabURL")]
        public string TabUrl { get; set; }
    }
}
