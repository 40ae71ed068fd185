/*
 * Contract for fetching release notes asynchronously as one ReleaseNotes object.
 */
using System.Threading.Tasks;
using SelvaRen.UI.Models;

namespace SelvaRen.UI.Services
{
    public interface IReleaseNotesService
    {
        Task<ReleaseNotes> GetReleaseNotesAsync();
    }
}
