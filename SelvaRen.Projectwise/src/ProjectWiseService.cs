/*
 * Locates an installed document-management client through the registry, loads its native API and
 * drives it through initialization, login, document selection, copy-out and cleanup. Three flags
 * hold the shared state. `_isInstalled` is set once by the constructor, `_isInitialized` by
 * `Initialize`, and `_isLoggedIn` by `Login`. Callers must run `Initialize`, then `Login`, before
 * `CopyOutDocument` or `SelectDocument`; otherwise those methods show a warning and return an
 * empty or false result. Failures are reported to the user through message boxes rather than
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using static SelvaRen.Projectwise.PInvoke;

namespace SelvaRen.Projectwise
{
    public class ProjectWiseService : IProjectWiseService
    {
        /// <summary>
        /// Capacity of every native string buffer, and the maximum length the login dialog may
        /// write back for the data source name.
        /// </summary>
        private const int MAXIMUM_STRING_LENGTH = 1024;
        /// <summary>
        /// Passed as the owner window to the login and document-selection dialogs.
        /// </summary>
        private readonly nint _windowHandle;
        private bool _isInitialized;
        private bool _isInstalled;
        private bool _isLoggedIn;

        /// <summary>
        /// Only probes the registry, so constructing the service makes no native call and does not
        /// need the native library to be loadable.
        /// </summary>
        public ProjectWiseService()
        {
            CheckInstalled();
        }

        /// <summary>
        /// Acts only after a successful `Initialize`: it logs out of the active data source if
        /// there is one, then unloads the module and uninitializes, reversing the order used by
        /// `Initialize`.
        /// </summary>
        public void Cleanup()
        {
            if (_isInitialized)
            {
                IntPtr dataSourceHandle = aaApi_GetActiveDatasource();
                if (dataSourceHandle != IntPtr.Zero)
                {
                    aaApi_LogoutByHandle(dataSourceHandle);
                }
                _ = wpsWDcw_UnloadModule(0);
                _ = aaApi_Uninitialize();
            }
        }

        /// <summary>
        /// Returns the local path of the copied file, or an empty string when the guard fails or
        /// the copy fails. The file is placed in the API's current working directory.
        /// </summary>
        public string CopyOutDocument(int projectId, int documentId)
        {
            if (!EnsureInitializedAndLoggedIn())
            {
                return string.Empty;
            }

            StringBuilder copiedFilePath = new StringBuilder(MAXIMUM_STRING_LENGTH);

            bool success = aaApi_CopyOutDocument(
                projectId,
                documentId,
                aaApi_GetWorkingDirectory(),
                copiedFilePath,
                copiedFilePath.Capacity);

            // A true result with nothing written to the buffer also counts as failure.
            if (!success || string.IsNullOrEmpty(copiedFilePath.ToString()))
            {
                _ = MessageBox.Show("Failed to copy out document", "Warning", MessageBoxButton.OK);
                return string.Empty;
            }

            return copiedFilePath.ToString();
        }

        /// <summary>
        /// The select call returns a count, and names are then read by index from 0 to count-1.
        /// There is no initialization check here; `Login` calls this only after checking
        /// `_isInitialized`.
        /// </summary>
        public List<string> GetDataSources()
        {
            List<string> dataSources = new List<string>();
            int totalDataSources = aaApi_SelectDatasources();
            for (int i = 0; i < totalDataSources; i++)
            {
                dataSources.Add(aaApi_GetDatasourceFullName(i));
            }

            return dataSources;
        }

        /// <summary>
        /// When loading the native library fails with `DllNotFoundException` or
        /// `BadImageFormatException`, the installation's bin folder is added to the process Path
        /// and initialization is tried once more. For example, an install path of C:\App becomes
        /// C:\App\bin at the front of Path.
        /// </summary>
        public bool Initialize()
        {
            if (!_isInstalled)
            {
                _ = MessageBox.Show("ProjectWise is not installed", "Warning", MessageBoxButton.OK);
                return false;
            }

            try
            {
                _isInitialized = aaApi_Initialize(512);
                // Module setup runs only when the API initialized successfully.
                if (_isInitialized)
                {
                    _ = aaApi_EnableMenuCommand(0, 30869, true);
                    _ = wpsWDcw_InitModule(0);
                }
                return _isInitialized;
            }
            catch (DllNotFoundException)
            {
                // An exception thrown while retrying inside this handler is not caught by the
                // later handlers and leaves `Initialize`.
                string pathName = GetProjectWisePath();
                if (pathName != null)
                {
                    AppendToEnvironmentPath(System.IO.Path.Combine(pathName, "bin"));
                    _isInitialized = aaApi_Initialize(512);
                    if (_isInitialized)
                    {
                        _ = aaApi_EnableMenuCommand(0, 30869, true);
                        _ = wpsWDcw_InitModule(0);
                    }
                }
                return _isInitialized;
            }
            catch (BadImageFormatException)
            {
                string pathName = GetProjectWisePath();
                if (pathName != null)
                {
                    AppendToEnvironmentPath(System.IO.Path.Combine(pathName, "bin"));
                    _isInitialized = aaApi_Initialize(512);
                    if (_isInitialized)
                    {
                        _ = aaApi_EnableMenuCommand(0, 30869, true);
                        _ = wpsWDcw_InitModule(0);
                    }
                }
                return _isInitialized;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Needs at least one data source. The first one pre-fills the dialog, and the buffer lets
        /// the dialog write back the chosen name.
        /// </summary>
        public bool Login()
        {
            if (!_isInitialized)
            {
                _ = MessageBox.Show("ProjectWise is not initialized", "Warning", MessageBoxButton.OK);
                return false;
            }

            List<string> dataSources = GetDataSources();
            if (dataSources.Count == 0)
            {
                _ = MessageBox.Show("Please connect to some datasources through ProjectWise explorer", "Warning", MessageBoxButton.OK);
                return false;
            }

            StringBuilder defaultDataSourceName = new StringBuilder(dataSources[0], MAXIMUM_STRING_LENGTH);
            DialogReturnCodes response = (DialogReturnCodes)aaApi_LoginDlgExt(
                _windowHandle,
                "Log In",
                LoginType.NoIcon,
                defaultDataSourceName,
                MAXIMUM_STRING_LENGTH,
                string.Empty,
                string.Empty,
                string.Empty);

            // Any result other than OK, including cancel, clears `_isLoggedIn` even if an earlier
            // login succeeded.
            _isLoggedIn = response == DialogReturnCodes.IDOK;
            return _isLoggedIn;
        }

        /// <summary>
        /// The ids are in/out: the dialog overwrites them with the chosen document. They stay
        /// overwritten even when the later file check returns false.
        /// </summary>
        public bool SelectDocument(ref int projectId, ref int documentId)
        {
            if (!EnsureInitializedAndLoggedIn())
            {
                return false;
            }

            if ((DialogReturnCodes)aaApi_SelectDocumentDlg(_windowHandle, "Select Document", 0, ref projectId, ref documentId) != DialogReturnCodes.IDOK)
            {
                return false;
            }

            var documentFileName = new StringBuilder(MAXIMUM_STRING_LENGTH);
            // The file name itself is discarded; the call only confirms that the chosen document
            // has file content.
            bool success = aaApi_GetDocumentFileName(projectId, documentId, documentFileName, documentFileName.Capacity);
            if (!success)
            {
                _ = MessageBox.Show("Please select document with file content. Multiple functions will not work on Empty document container without file", "Warning", MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Changes only this process's Path. The folder is prepended so it is searched before
        /// existing entries, and nothing is added if the text already appears anywhere in Path.
        /// </summary>
        private void AppendToEnvironmentPath(string path)
        {
            try
            {
                string currentPath = Environment.GetEnvironmentVariable("Path", EnvironmentVariableTarget.Process);
                if (string.IsNullOrEmpty(currentPath))
                {
                    Environment.SetEnvironmentVariable("Path", path, EnvironmentVariableTarget.Process);
                    return;
                }

                if (currentPath.Contains(path))
                {
                    return;
                }

                string updatedPath = path + ";" + currentPath;
                // Rejects a result of 32767 characters or more; this `ApplicationException` is not
                // caught here.
                if (updatedPath.Length >= short.MaxValue)
                {
                    throw new ApplicationException(
                        "Cannot add to 'Path' environment variable because the resulting value would be too long.");
                }

                Environment.SetEnvironmentVariable("Path", updatedPath, EnvironmentVariableTarget.Process);
            }
            catch (System.Security.SecurityException ex)
            {
                _ = MessageBox.Show("Could not write to 'Path' environment variable.\n" + ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        private void CheckInstalled()
        {
            // Counts as installed only when the registry search yields a non-empty install path.
            _isInstalled = !string.IsNullOrEmpty(GetProjectWisePath());
        }

        private bool EnsureInitializedAndLoggedIn()
        {
            if (!_isInitialized || !_isLoggedIn)
            {
                _ = MessageBox.Show("Please Initialize & Login to ProjectWise before this action", "Warning", MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Searches two product keys under HKLM in order. Each version subkey with a parseable
        /// Version value at or above the current minimum is accepted, and the minimum then rises to
        /// that version. The starting minimum "08.11" parses to 8.11. The search stops at the first
        /// accepted subkey that has a non-empty PathName.
        /// </summary>
        private string GetProjectWisePath()
        {
            string pathName = null;
            try
            {
                var version = new Version("08.11");
                string[] productKeyNames = new string[] { @"SOFTWARE\Bentley\ProjectWise Explorer", @"SOFTWARE\Bentley\ProjectWise" };
                foreach (string productKeyName in productKeyNames)
                {
                    using (var key = Microsoft.Win32.Registry.LocalMachine)
                    using (var productKey = key.OpenSubKey(productKeyName))
                    {
                        if (productKey == null)
                        {
                            continue;
                        }

                        string[] versionKeyNames = productKey.GetSubKeyNames();
                        if (versionKeyNames == null)
                        {
                            continue;
                        }

                        foreach (string versionKeyName in versionKeyNames)
                        {
                            using (var versionKey = productKey.OpenSubKey(versionKeyName))
                            {
                                if (versionKey == null)
                                {
                                    continue;
                                }

                                var versionString = (string)versionKey.GetValue("Version");
                                if (versionString == null)
                                {
                                    continue;
                                }
                                if (Version.TryParse(versionString, out var newVersion) && newVersion >= version)
                                {
                                    pathName = (string)versionKey.GetValue("PathName");
                                    version = newVersion;
                                    if (!string.IsNullOrEmpty(pathName))
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        // The second product key is skipped once any PathName value, even an empty
                        // one, was read.
                        if (pathName != null)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return pathName;
        }
    }
}
