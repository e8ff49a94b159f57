/*
 * Loads and saves the user's settings as a single UserSettings object.
 */
using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.DiffUI.Core.Interfaces
{
    public interface ISettingsService
    {
        UserSettings LoadSettings();
        void SaveSettings(UserSettings settings);
    }
}
