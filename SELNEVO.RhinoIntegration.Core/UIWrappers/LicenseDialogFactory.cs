/*
 * Builds a new license-agreement dialog on each call: a fresh agreement control bound to a view
 * model taken from the service provider, inside the WPF license window. GetRequiredService throws
 * if that view model is not registered.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.WPFCore.Views;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public class LicenseDialogFactory : IDialogFactory
    {
        private readonly IServiceProvider serviceProvider;

        public LicenseDialogFactory(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }
        public IDialog CreateDialog()
        {
            var control = new LicenseAgreementControl();
            control.DataContext = serviceProvider.GetRequiredService<LicenseAgreementDialogViewModel>();
            return new LicenceDialogWPF(control);
        }
    }
}
