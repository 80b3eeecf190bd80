/*
 * Plain container of five settable integer properties, with no defaults or checks.
 */
namespace SkyConnect
{
    public class ReferenceSpeeds
    {
        public int vne { get; set; }
        public int vno { get; set; }
        public int vfe { get; set; }
        public int vs { get; set; }
        public int vso { get; set; }
    }
}
