/*
 * Fetches release notes as JSON over HTTP and turns them into a ReleaseNotes object. If anything
 * in the fetch or parse fails, it falls back to a fixed two-release sample. The address comes from
 * an environment variable when that variable is set, and otherwise from the built-in constant. One
 * HttpClient, created in the constructor, is reused for every request.
 */
namespace SelvaRen.UI.Services;

using System;
using System.Net.Http;
using System.Threading.Tasks;
using SelvaRen.UI.Models;
using Newtonsoft.Json;

/// <summary>
///     Service for handling release notes.
/// </summary>
public class ReleaseNotesService : IReleaseNotesService
{
    /// <summary>
    /// Default address, used only when the environment variable below is unset.
    /// </summary>
    private const string ReleaseNotesUrl = "https://downloads.cadvendor.example/releases/notes.json";
    /// <summary>
    /// Read on every call, so changing this variable redirects later fetches without a rebuild.
    /// </summary>
    private const string ReleaseNotesUrlVariable = "SELVAREN_RELEASE_NOTES_URL";
    /// <summary>
    /// Shared by all calls on this instance instead of opening a new client per request.
    /// </summary>
    private readonly HttpClient _httpClient;

    /// <summary>
    ///     Initializes a new instance of the <see cref="ReleaseNotesService" /> class.
    /// </summary>
    public ReleaseNotesService()
    {
        _httpClient = new HttpClient();
    }

    /// <inheritdoc />
    public async Task<ReleaseNotes> GetReleaseNotesAsync()
    {
        // Network errors, a malformed address and invalid JSON all land in the catch, so callers
        // never see an exception, only sample data.
        try
        {
            // ConfigureAwait(true) resumes on the captured context, such as the UI thread.
            var response = await _httpClient.GetStringAsync(Environment.GetEnvironmentVariable(ReleaseNotesUrlVariable) ?? ReleaseNotesUrl).ConfigureAwait(true);
            // A response body of literal null deserializes to null, so this yields an empty
            // ReleaseNotes instead of returning null.
            return JsonConvert.DeserializeObject<ReleaseNotes>(response) ?? new ReleaseNotes();
        }
        catch (Exception)
        {
            // If fetching fails, return sample data as fallback
            return GetSampleReleaseNotes();
        }
    }

    /// <summary>
    ///     Gets sample release notes as a fallback when the remote file cannot be fetched.
    /// </summary>
    /// <returns>Sample release notes.</returns>
    private ReleaseNotes GetSampleReleaseNotes()
    {
        // Two releases, newer first; the older one sets only Improvements and BugFixes.
        return new ReleaseNotes
        {
            Releases = new System.Collections.Generic.List<Release>
            {
                new Release
                {
                    Version = "2.4.0",
                    Date = DateTime.Parse("2024-01-15"),
                    Changes = new ReleaseChanges
                    {
                        NewFeatures = new System.Collections.Generic.List<string>
                        {
                            "Added cloud synchronization for rule sets",
                            "New consolidated reporting features"
                        },
                        Improvements = new System.Collections.Generic.List<string>
                        {
                            "Enhanced ProjectWise integration",
                            "Improved rule set management interface"
                        },
                        BugFixes = new System.Collections.Generic.List<string>
                        {
                            "Fixed issue with DGN file processing",
                            "Resolved memory leak in processing queue"
                        }
                    }
                },
                new Release
                {
                    Version = "2.3.5",
                    Date = DateTime.Parse("2023-12-10"),
                    Changes = new ReleaseChanges
                    {
                        Improvements = new System.Collections.Generic.List<string>
                        {
                            "Performance optimizations for large files"
                        },
                        BugFixes = new System.Collections.Generic.List<string>
                        {
                            "Fixed crash when processing corrupt files"
                        }
                    }
                }
            }
        };
    }
}
