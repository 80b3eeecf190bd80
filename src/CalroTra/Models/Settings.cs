/*
 * Maps rows of the settings table keyed by setting_id, holding a value string per group and name
 * plus three nullable flag columns for visibility, editability and system use; apart from the key,
 * its columns match Datasettings.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("settings")]
    public class Settings
    {
        [Key]
        [Column("setting_id")]
        public long SettingId { get; set; }
        [Column("setting_group")]
        public string SettingGroup { get; set; }
        [Column("setting_name")]
        public string SettingName { get; set; }
        [Column("setting_value")]
        public string SettingValue { get; set; }
        [Column("setting_isvisible")]
        public long? SettingIsvisible { get; set; }
        [Column("setting_iseditable")]
        public long? SettingIseditable { get; set; }
        [Column("setting_issystem")]
        public long? SettingIssystem { get; set; }
    }
}
