/*
 * Builds the dependency-injection service collection for the plug-in: logging routed to the shared
 * GHGit logger factory, then application services, view models and dialog services. An optional
 * callback receives the collection before it is stored, so callers can add or replace
 * registrations. GetServices returns that same collection, which the caller still has to build
 * into a provider.
 */
using System;
using GHGit.Core.DataAccess;
using GHGit.Core.Utilities;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.Eto.Custom;
using SELNEVO.DiffUI.EtoCore.Custom;
using SELNEVO.DiffUI.EtoCore.Services;
using SELNEVO.GitIntegration.DataAccess;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class ServicesContainer
    {
        private readonly IServiceCollection _services;

        public ServicesContainer(Action<IServiceCollection> injectAdditionalServicesFn = null)
        {
            var services = InitializeServices();
            // With Microsoft.Extensions.DependencyInjection, the last registration of a type wins
            // when a single instance is resolved, so this callback can override defaults
            // registered below.
            injectAdditionalServicesFn?.Invoke(services);
            _services = services;
        }

        public IServiceCollection GetServices()
        {
            return _services;
        }

        private static IServiceCollection InitializeServices()
        {
            // Singletons are created once per built provider, on first request. Transients are
            // created on each resolution, so every request for CreateFileVersionDialogViewModel
            // gets a fresh one, while ExportFileVersionDialogViewModel is shared. The repository
            // factory resolves IUserInfoService only when called, so that service can be
            // registered after it.
            ServiceCollection serviceCollection = new();

            // Logging
            serviceCollection.AddLogging(builder =>
                builder.AddProvider(new GHGit.Core.Utilities.LoggerProvider(GHGit.Core.Utilities.LoggerFactory.LoggerFactoryInstance)));

            // My Services
            serviceCollection
                .AddSingleton(provider =>
                    VersionedFilesRepositoryFactory.CreateInstance(provider.GetRequiredService<IUserInfoService>()))
                .AddTransient<ITimeBombService>(_ => new TimeBombService(new DateTime(2025, 6, 1)))
                .AddSingleton<IUpdateService, RhinoPluginUpdateService>()
                .AddSingleton<ILicenseDialogService, SELNEVO.DiffUI.EtoCore.Services.LicenseDialogService>()
                .AddTransient<ICreateNewFileVersionService, CreateNewFileVersionService>()
                .AddTransient<CreateFileVersionDialogViewModel>()
                .AddTransient<IShowConfirmationDialogService, RhinoShowConfirmationDialogService>()
                .AddSingleton<ExportFileVersionDialogViewModel>()
                .AddSingleton<IExportFileVersionService, SELNEVO.DiffUI.EtoCore.Services.ExportFileVersionService>()
                .AddSingleton<ActiveVPFileModel>()
                .AddSingleton<GhSidebarEtoViewModel>()
                .AddSingleton<IDiffEventZoomService, DiffEventZoomService>()
                .AddSingleton<DiffTreePanelViewModelWrapper>()
                .AddTransient<IFilePickerService, FilePickerService>()
                .AddSingleton<UIOverlaySettingsViewModel>()
                .AddTransient<UserInfoViewModel>()
                .AddSingleton<LicenseAgreementDialogViewModel>()
                .AddSingleton<IUserInfoService, RhinoUserInfoService>()
                .AddSingleton<ILicenseService, LicenseService>()
                .AddSingleton<ISettingsService, SettingsService>()
                .AddSingleton<ILogger>(_ => GHGit.Core.Utilities.LoggerFactory.CreateLogger<ServicesContainer>());

            return serviceCollection;
        }
    }
}
