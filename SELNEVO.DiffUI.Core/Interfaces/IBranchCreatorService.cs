namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Asks the user for a new branch: its name, the branch it starts from and whether to check it out.
    /// </summary>
    public interface IBranchCreatorService
    {
        /// <summary>
        /// Try pattern: the out values are meant to be used only when this returns true.
        /// </summary>
        bool TryCreateBranch(out string branchName, out string baseBranchName, out bool checkout);
    }
}
