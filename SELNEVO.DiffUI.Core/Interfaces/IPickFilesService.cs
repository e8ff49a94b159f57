namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Lets the user pick several files, e.g. two files to compare.
    /// </summary>
    public interface IPickFilesService
    {
        /// <summary>
        /// Returns whether files were picked; files is meaningful only then.
        /// </summary>
        bool PickFiles(out string[] files);
    }
}
