/*
 * Declares notification group identifiers and an on/off or up/down function mode.
 */
namespace SkyConnect
{
    public enum NOTIFICATION_GROUPS : uint
    {
        GROUP0,
        GROUP1,
        /// <summary>
        /// Members are numbered by position, so GROUP5 is 2 and GROUP10 is 3.
        /// </summary>
        GROUP5,
        GROUP10
    }

    public enum SkyFunctionMode
    {
        fmOnOff,
        fmUpDown
    }
}
