namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Lets the user pick a folder (a dialog of the host).
    /// </summary>
    public interface IFolderPickerService
    {
        /// <summary>
        /// Returns whether a folder was picked; folderPath is meaningful only then.
        /// </summary>
        bool PickFolder(out string folderPath, string initialPath = "");
    }
}
