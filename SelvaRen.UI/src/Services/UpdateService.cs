/*
 * Runs an external updater executable in two steps. A hidden run with /justcheck reports through
 * its exit code whether updates exist; only exit code 0 leads to a visible run with /checknow,
 * after which the method blocks until no updater process remains. Other exit codes and a missing
 * updater are logged as diagnostics, and exceptions from running the updater are logged rather
 * than thrown.
 */
using SelvaRen.Logging;
using System;
using System.Diagnostics;
using System.Linq;
using SelvaRen.Shared.Wrappers;
using SelvaRen.Shared.Services;

namespace SelvaRen.UI.Services
{
	public class UpdateService : IUpdateService
	{
		private readonly ILoggingService _loggingService;
		private readonly string _updaterPath;
		private readonly IFileSystemWrapper _fileSystemWrapper;

		public UpdateService(ILoggingService loggingService, IFileSystemWrapper fileSystemWrapper, IEnvironmentService environmentService)
		{
			_fileSystemWrapper = fileSystemWrapper;
			_loggingService = loggingService;

			// Get the path to the updater
			_updaterPath = _fileSystemWrapper.Combine(
				environmentService.LocalApplicationDataPath,
				"Brivovan",
				"SelvaRen",
				"SelvaRen Updater.exe"
			);
		}

		public void CheckAndRunUpdates()
		{
			if (!_fileSystemWrapper.Exists(_updaterPath))
			{
				_loggingService.LogDiagnostics($"Updater not found at path: {_updaterPath}");
				return;
			}

			try
			{
				// First, run a check to see if updates are available
				using var checkProcess = new Process
				{
					StartInfo = new ProcessStartInfo
					{
						FileName = _updaterPath,
						Arguments = "/justcheck",
						UseShellExecute = false,
						CreateNoWindow = true
					}
				};

				checkProcess.Start();
				// WaitForExit has no timeout, so the caller is blocked until the check ends;
				// ExitCode is only readable after the process has exited.
				checkProcess.WaitForExit();

				var exitCode = checkProcess.ExitCode;
				if (exitCode == 0) // Updates are available
				{
					// Run the actual update with UI
					using var updateProcess = new Process
					{
						StartInfo = new ProcessStartInfo
						{
							FileName = _updaterPath,
							Arguments = "/checknow",
							UseShellExecute = true,
							CreateNoWindow = false
						}
					};

					updateProcess.Start();
					updateProcess.WaitForExit();

					// Wait for updater to close
					while (Process.GetProcesses()
						.Where(p =>
						{
							try
							{
								// MainModule throws for processes that cannot be inspected; those
								// count as non-matching, and every process is disposed once
								// tested.
								var module = p.MainModule;
								return module?.FileName?.IndexOf("SelvaRen Updater.exe", StringComparison.OrdinalIgnoreCase) >= 0;
							}
							catch { return false; }
							finally { p.Dispose(); }
						})
						.ToList().Any())
					{
						// Just wait for updater to close before continuing
					}
				}
				else
				{
					// Every non-zero exit code, whether no updates or an error, ends here and is
					// only logged.
					_loggingService.LogDiagnostics($"No update needed/or update failed: '{GetUpdateStatusMessage(exitCode)}'");
				}
			}
			catch (Exception ex)
			{
				_loggingService.LogDiagnostics($"Error during update process: {ex.Message}");
			}
		}

		/// <summary>
		/// Turns the updater's exit codes into readable text for the diagnostics log; unlisted
		/// codes are reported by number.
		/// </summary>
		private string GetUpdateStatusMessage(int exitCode)
		{
			return exitCode switch
			{
				0 => "Updates found or updates match filters",
				-536870895 => "No updates available or no updates matching filters",
				-536870887 => "Silent update attempted but automatic updates are disabled",
				-536870886 => "Silent update attempted but frequency check interval not elapsed",

				-536870911 => "PATH_EXPAND_ERROR: Unable to expand a dynamic path",
				-536870910 => "CONFIG_FILE_NOT_FOUND: Unable to find the Updater configuration file",
				-536870909 => "UNDEFINED_CONFIG_FILE_FORMAT: Invalid updates configuration file format",
				-536870908 => "UNDEFINED_FILE_VERSION: Unable to extract file version",
				-536870907 => "UNABLE_TO_SAVE_FILE: Unable to save file, check permissions",
				-536870906 => "INVALID_COMMAND_LINE: Command line not recognized",
				-536870905 => "INVALID_CLIENT_CONFIG: Invalid Updater configuration file",
				-536870898 => "INVALID_SERVER_CONFIG: Missing or invalid updates configuration file signature",
				-536870892 => "ERROR_INVALID_UPDATE_ENTRY: Invalid updates configuration file entries",
				-536870888 => "ERROR_URL_NOT_FOUND: Updates configuration or update file missing from web server",
				-536870873 => "ERROR_ALREADY_RUNNING: An instance of the Updater is already running",
				-536870872 => "Updates found but are outside the license maintenance plan",
				-536870871 => "ERROR_LICENSE_CHECK_INSTALL_DENY: Updates install not allowed by license check script",
				_ => $"Unknown exit code: {exitCode}"
			};
		}
	}
}
