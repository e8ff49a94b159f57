using SELNEVO.DiffUI.WPFCore.Views;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public class LicenseDialogFactory : IDialogFactory
    {
        public IDialog CreateDialog()
        {
            var control = new LicenseAgreementControl();
            return new LicenceDialogWPF(control);
        }
    }
}
