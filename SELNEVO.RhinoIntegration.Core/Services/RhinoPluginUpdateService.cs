/*
 * Downloads a flat JSON object of strings from a version address and uses it to answer update
 * questions: the latest version, the release type, and whether a version newer than a given one
 * exists. The download is first tried in the constructor. If it fails, the loaded flag stays false
 * and each later query tries again. The public methods log exceptions and return empty text, Dev
 * or false instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using SELNEVO.DiffUI.Core.Interfaces;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class RhinoPluginUpdateService : IUpdateService
    {
        /// <summary>
        /// The address comes from an environment variable when it is set, and otherwise from the
        /// built-in default.
        /// </summary>
        private string versionFileUrl = Environment.GetEnvironmentVariable("BRANCHHOPPER_VERSION_URL") ?? "https://version.updates.example/version.txt";
        private Dictionary<string, string> versionInfo;
        private bool loaded;
        private readonly ILogger<RhinoPluginUpdateService> _logger;

        public RhinoPluginUpdateService(ILogger<RhinoPluginUpdateService> logger)
        {
            _logger = logger;
            LoadVersionInfo();
        }

        private void LoadVersionInfo()
        {
            try
            {
                using var client = new WebClient();
                // The async download runs on the thread pool and is waited on through Result, so
                // the caller blocks until it finishes. A failure surfaces as an exception that is
                // caught below.
                var jsonData = Task.Run(async () =>
                {
                    return await client.DownloadStringTaskAsync(versionFileUrl);
                }).Result;
                // The response must be a JSON object with only string values, read here for the
                // keys Version and ReleaseType.
                versionInfo = JsonSerializer.Deserialize<Dictionary<string, string>>(jsonData);
                loaded = true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
                // Clearing the data makes the queries fall back to their defaults, and loaded
                // stays false so the next query retries.
                versionInfo = null;
            }
        }

        public string GetLatestVersion()
        {
            try
            {
                if (!loaded)
                {
                    LoadVersionInfo();
                }
                if (versionInfo is not null && versionInfo.TryGetValue("Version", out string version))
                {
                    return version;
                }
                // Empty text means no version is known; ParseToVersion turns it into 0.0.0.0.
                return "";
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
                return "";
            }
        }

        public ReleaseType GetReleaseType()
        {
            try
            {
                if (!loaded)
                {
                    LoadVersionInfo();
                }
                if (versionInfo is not null && versionInfo.TryGetValue("ReleaseType", out string releaseType))
                {
                    ReleaseType type;
                    // A value that matches no member, compared without case, leaves type at the
                    // enum's zero value.
                    Enum.TryParse<ReleaseType>(releaseType, true, out type);
                    return type;
                }
                // Dev is the fallback when no data or no ReleaseType key is available.
                return ReleaseType.Dev;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
                return ReleaseType.Dev;
            }
        }

        /// <summary>
        /// Parts that are missing become zero, e.g. "1.2" gives 1.2.0.0. A non-numeric part makes
        /// int.Parse throw, and NewerVersionExists catches that.
        /// </summary>
        private static Version ParseToVersion(string versionString)
        {
            if (string.IsNullOrWhiteSpace(versionString))
            {
                return new(0, 0, 0, 0);
            }
            var parts = versionString.Split('.');
            int major = parts.Length > 0 ? int.Parse(parts[0]) : 0;
            int minor = parts.Length > 1 ? int.Parse(parts[1]) : 0;
            int build = parts.Length > 2 ? int.Parse(parts[2]) : 0;
            int revision = parts.Length > 3 ? int.Parse(parts[3]) : 0;
            return new(major, minor, build, revision);
        }
        public bool NewerVersionExists(string currentVersion)
        {
            try
            {
                string latestVersion = GetLatestVersion();
                var newVersion = ParseToVersion(latestVersion);
                var oldVersion = ParseToVersion(currentVersion);
                return newVersion> oldVersion;
            }
            catch (Exception e)
            {
                _logger.LogError(e, e.Message);
                return false;
            }
        }
    }
}
