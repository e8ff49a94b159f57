/*
 * Creates a new user-info dialog on each call, binds it to the user-info view model from the
 * service provider, and wraps it for IDialog. GetRequiredService throws if that view model is not
 * registered.
 */
using System;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Views;
using Microsoft.Extensions.DependencyInjection;

namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public class UserInfoDialogFactory : IDialogFactory
    {
        private readonly IServiceProvider serviceProvider;

        public UserInfoDialogFactory(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }
        public IDialog CreateDialog()
        {
            var control = new UserInfoDialog();
            control.DataContext = serviceProvider.GetRequiredService<UserInfoViewModel>();
            return new UserInfoDialogWrapper(control);
        }
    }
}
