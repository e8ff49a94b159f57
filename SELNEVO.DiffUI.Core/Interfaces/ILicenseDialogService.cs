namespace SELNEVO.DiffUI.Core.Interfaces
{
    public interface ILicenseDialogService
    {
        /// <summary>
        /// Shows the licence agreement unless it was accepted before.
        /// </summary>
        /// <returns>True if the licence is accepted after the call.</returns>
        bool ShowLicenseDialogIfRequired();
    }
}
