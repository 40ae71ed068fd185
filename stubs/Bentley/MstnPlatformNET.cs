/*
 * STAND-IN for MicroStation's host API (Bentley.MstnPlatformNET): the session's COM application,
 * answered from design files in the stand-in JSON format (DesignFileData.cs).
 */
using Bentley.Interop.MicroStationDGN;

namespace Bentley.MstnPlatformNET.InteropServices
{
    public static class Utilities
    {
        /// <summary>The one application of the session.</summary>
        public static Application ComApp { get; } = new Application();
    }
}
