/*
 * Declares the parameterless callback type that status-change subscribers must match.
 */
using System.Runtime.InteropServices;

namespace WMPLib
{
    [TypeIdentifier("6bf52a50-394a-11d3-b153-00c04f79faa6", "WMPLib._WMPOCXEvents_StatusChangeEventHandler")]
    public delegate void _WMPOCXEvents_StatusChangeEventHandler();
}
