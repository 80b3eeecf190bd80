/*
 * Maps rows of runways keyed by Id. Each row has shared surface and lighting columns and a
 * mirrored set for each end, suffixed A and B. Three members have no column: two ILS flags, which
 * the entity only carries, and TotalLengthFeet, which is derived from TotalLength on each read.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CalroTra.Models
{
    [Table("runways")]
    public class Runways
    {
        /// <summary>
        /// With no backing column, these flags live only on the loaded object and start as false.
        /// </summary>
        [NotMapped]
        public bool rwyA_hasILS { get; set; }
        [NotMapped]
        public bool rwyB_hasILS { get; set; }
        /// <summary>
        /// Multiplies TotalLength by 3.28084 and rounds to two decimals; a null length gives 0.
        /// Example: 2500 gives 8202.1 and 100 gives 328.08. Being get-only and unmapped, it always
        /// follows the current TotalLength.
        /// </summary>
        [NotMapped]
        public double TotalLengthFeet {
            get
            {
                return Math.Round(this.TotalLength.HasValue ? this.TotalLength.Value * 3.28084 : 0,2);
            }
        }
        [Key]
        public long Id { get; set; }
        [Column("airport")]
        public string Airport { get; set; }
        [Column("width")]
        public double? Width { get; set; }
        [Column("surface")]
        public long? Surface { get; set; }
        [Column("shoulder")]
        public long? Shoulder { get; set; }
        [Column("smoothness")]
        public double? Smoothness { get; set; }
        [Column("centreLineLights")]
        public long? CentreLineLights { get; set; }
        [Column("edgeLighting")]
        public long? EdgeLighting { get; set; }
        [Column("autoSigns")]
        public long? AutoSigns { get; set; }
        [Column("runwayA")]
        public string RunwayA { get; set; }
        [Column("latitudeA")]
        public double? LatitudeA { get; set; }
        [Column("longitudeA")]
        public double? LongitudeA { get; set; }
        [Column("displacedThresholdA")]
        public double? DisplacedThresholdA { get; set; }
        [Column("overrunA")]
        public double? OverrunA { get; set; }
        [Column("runwayMarkingsA")]
        public long? RunwayMarkingsA { get; set; }
        [Column("approachLightingA")]
        public long? ApproachLightingA { get; set; }
        [Column("TDZLightingA")]
        public long? TdzlightingA { get; set; }
        [Column("REILA")]
        public long? Reila { get; set; }
        [Column("runwayB")]
        public string RunwayB { get; set; }
        [Column("latitudeB")]
        public double? LatitudeB { get; set; }
        [Column("longitudeB")]
        public double? LongitudeB { get; set; }
        [Column("displacedThresholdB")]
        public double? DisplacedThresholdB { get; set; }
        [Column("overrunB")]
        public double? OverrunB { get; set; }
        [Column("runwayMarkingsB")]
        public long? RunwayMarkingsB { get; set; }
        [Column("approachLightingB")]
        public long? ApproachLightingB { get; set; }
        [Column("TDZLightingB")]
        public long? TdzlightingB { get; set; }
        [Column("REILB")]
        public long? Reilb { get; set; }
        [Column("totalLength")]
        public double? TotalLength { get; set; }
    }
}
