/*
 * Contract for opening a DGN design file through interop, either on its own or together with the
 * session Application.
 */
using Bentley.Interop.MicroStationDGN;

namespace SelvaRen.Microstation.Services
{
    public interface IDesignFileService
    {
        DesignFile OpenDesignFileInSession(string filePath, out Application application);
        DesignFile OpenDesignFile(string filePath);
    }
}
