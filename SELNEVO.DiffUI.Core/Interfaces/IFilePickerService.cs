namespace SELNEVO.DiffUI.Core.Interfaces
{
    public enum FilePickMode
    {
        Open,
        Save
    }

    /// <summary>
    /// Lets the user pick a file (a dialog of the host).
    /// </summary>
    public interface IFilePickerService
    {
        /// <summary>
        /// mode chooses an open or a save dialog; filePath is meaningful only on true.
        /// </summary>
        bool PickFile(string filter, out string filePath, FilePickMode mode);
    }
}
