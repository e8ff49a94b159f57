namespace GHGit.Core.DataAccess
{
    /// <summary>
    /// Provides the identity of the current user, e.g. for commits.
    /// </summary>
    public interface IUserInfoService
    {
        /// <summary>
        /// Name given for the current user.
        /// </summary>
        string GetCurrentUserName();

        string GetCurrentUserEmail();
    }
}
