/*
 * Per-user settings kept as JSON in a file under the app data path; Load reads the file and Save
 * writes it back indented.
 */
namespace SELNEVO.DiffUI.Core.Models
{
    public class UserSettings
    {
        private const string FILENAME = "BranchHopperSettings.json";
        public LicenseAgreement LicenseAgreement { get; set; }
        public SELNEVO.DiffUI.Core.Models.Settings.UIOverlaySettings UIOverlaySettings { get; set; }

        private static string GetSettingsFilePath()
        {
            return System.IO.Path.Combine(GHGit.Core.FileSystem.DirectoryUtils.GetValidAppDataPath(), FILENAME);
        }

        /// <summary>
        /// Any failure, such as a missing file or unreadable JSON, returns Default instead.
        /// </summary>
        public static UserSettings Load()
        {
            try
            {
                return System.Text.Json.JsonSerializer.Deserialize<UserSettings>(System.IO.File.ReadAllText(GetSettingsFilePath()));
            }
            catch (System.Exception)
            {
                return Default;
            }
        }

        /// <summary>
        /// Created once, so every failed Load returns this same object. It holds no
        /// LicenseAgreement, so it reads as not accepted.
        /// </summary>
        private static UserSettings Default { get; set; } = new UserSettings()
        {
            UIOverlaySettings = SELNEVO.DiffUI.Core.Models.Settings.UIOverlaySettings.CreateDefault()
        };

        public void Save()
        {
            // Serialization runs outside the try; only errors from writing the file are swallowed.
            var jsonText = System.Text.Json.JsonSerializer.Serialize(this, new System.Text.Json.JsonSerializerOptions()
            {
                WriteIndented = true,
            });
            try
            {
                System.IO.File.WriteAllText(GetSettingsFilePath(), jsonText);
            }
            catch (System.Exception)
            {
                // ignored
            }
        }
    }
}
