using SELNEVO.GitIntegration.Data;

namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Gives the repository of the file open in the host.
    /// </summary>
    public interface ICurrentVPRepositoryProvider
    {
        /// <summary>
        /// The repository holding the open file.
        /// </summary>
        VPRepository GetVPFileRepository();

        /// <summary>
        /// The path of the open file, relative to its repository.
        /// </summary>
        string GetVPFileRelativePath();

        /// <summary>
        /// Writes the open file to disk.
        /// </summary>
        void SaveCurrentVPFile();
    }
}
