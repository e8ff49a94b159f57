namespace SELNEVO.DiffUI.Core.Interfaces
{
    public enum ReleaseType
    {
        Dev
    }

    /// <summary>
    /// Tells whether a newer version of the plug-in was released.
    /// </summary>
    public interface IUpdateService
    {
        string GetLatestVersion();
        ReleaseType GetReleaseType();
        /// <summary>
        /// Tells whether a release newer than currentVersion exists.
        /// </summary>
        bool NewerVersionExists(string currentVersion);
    }
}
