namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Tells whether the plug-in has expired.
    /// </summary>
    public interface ITimeBombService
    {
        /// <summary>
        /// Whole days left, 0 once expired.
        /// </summary>
        int GetRemainingDays();
        bool IsPluginExpired();
        bool IsPluginExpiringSoon();
    }
}
