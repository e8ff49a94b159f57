namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Asks the user for a remote repository to clone and the local folder to clone it into.
    /// </summary>
    public interface IRemoteRepoPickerService
    {
        /// <summary>
        /// Returns whether both values were given; the out values are meaningful only then.
        /// </summary>
        bool PickRemoteRepo(out string remoteUrl, out string localPath);
    }
}
