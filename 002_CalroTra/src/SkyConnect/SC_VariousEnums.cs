using System;

namespace SkyConnect
{
    public enum SkyCONNECT_DATATYPE
    {
        INVALID, // invalid data type
        INT32, // 32-bit integer number 
        INT64, // 64-bit integer number 
        FLOAT32,
        FLOAT64, // 64-bit floating-point number
        STRING8, // 8 - byte maximum string size
        STRING32, // 32 - byte maximum string size
        STRING64, // 64 - byte maximum string size
        STRING128, // 128 - byte maximum string size
        STRING256, // 256 - byte maximum string size
        STRING260, // 260 - byte maximum string size
        STRINGV, // variable length string 
        INITPOSITION, // see SkyCONNECT_DATA_INITPOSITION element
        MARKERSTATE, // see SkyCONNECT_DATA_MARKERSTATE element
        WAYPOINT, // see SkyCONNECT_DATA_WAYPOINT element
        LATLONALT, // see SkyCONNECT_DATA_LATLONALT element
        XYZ, // see SkyCONNECT_DATA_XYZ element
        MAX // enum termintor
    }

    [FlagsAttribute]
    public enum SkyCONNECT_DATA_REQUEST_FLAG
    {
        DEFAULT = 0x00000000, // requested data will be returned regardless of whether they have changed
        CHANGED = 0x00000001, // requested data will be returned only if they have changed
        TAGGED = 0x00000002 // data will be requested using the tagged format
    }

    public enum SkyCONNECT_PERIOD
    {
        NEVER, //  never used
        ONCE, // data are collected only once
        VISUAL_FRAME, //  data are collected once per visual frame 
        SIM_FRAME, // data are collected once per simulation frame
        SECOND // data are collected one per second
    }

    public enum NOTIFICATION_GROUPS : uint
    {
        GROUP0,
        GROUP1,
        GROUP5,
        GROUP10
    }

    public enum SkyFunctionMode
    {
        fmOnOff,
        fmUpDown
    }
}
