using SelvaRen.Microstation.Interfaces;

namespace SelvaRen.Microstation.Services
{
    /// <summary>
    /// The checks of <see cref="PointCloudService"/>.
    /// </summary>
    public interface IPointCloudService
    {
        int GetPointCloudCount(ICADFile file);
    }
}
