/*
 * Opens a design file read-only through MicroStation's COM application, either in the running
 * session, also handing back the application, or for program-only access.
 */
using Bentley.Interop.MicroStationDGN;

namespace SelvaRen.Microstation.Services
{
    public class DesignFileService : IDesignFileService
    {
        public DesignFile OpenDesignFileInSession(string filePath, out Application application)
        {
            application = Bentley.MstnPlatformNET.InteropServices.Utilities.ComApp;
            // V7-format files prompt the user before they are opened.
            return application.OpenDesignFile(filePath, true, MsdV7Action.msdV7ActionAskUser);
        }

        public DesignFile OpenDesignFile(string filePath)
        {
            return Bentley.MstnPlatformNET.InteropServices.Utilities.ComApp.OpenDesignFileForProgram(filePath, true);
        }
    }
}
