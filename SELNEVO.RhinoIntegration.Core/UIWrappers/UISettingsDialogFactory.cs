/*
 * Creates a new overlay-settings dialog on each call, sets its data context to the overlay
 * settings view model from the service provider, and wraps it for IDialog. GetRequiredService
 * throws when that view model is not registered.
 */
using System;

using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Views;

using Microsoft.Extensions.DependencyInjection;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public class UISettingsDialogFactory : IDialogFactory
    {
        private readonly IServiceProvider serviceProvider;

        public UISettingsDialogFactory(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }
        public IDialog CreateDialog()
        {
            var control = new UIOverlaySettingsDialog();
            control.DataContext = serviceProvider.GetRequiredService<UIOverlaySettingsViewModel>();
            return new UISettingsDialogWrapper(control);
        }
    }
}
