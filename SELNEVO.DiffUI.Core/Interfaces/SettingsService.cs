/*
 * Forwards loading and saving to UserSettings' own Load and Save, through explicit members
 * callable only via ISettingsService.
 */
namespace SELNEVO.DiffUI.Core.Interfaces
{
    public class SettingsService : ISettingsService
    {
        SELNEVO.DiffUI.Core.Models.UserSettings ISettingsService.LoadSettings()
        {
            return SELNEVO.DiffUI.Core.Models.UserSettings.Load();
        }

        void ISettingsService.SaveSettings(SELNEVO.DiffUI.Core.Models.UserSettings settings)
        {
            settings.Save();
        }
    }
}
