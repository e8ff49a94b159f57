/*
 * Starts the plug-in inside Grasshopper. The assembly priority loader creates one plug-in object,
 * whose LoadPlugIn runs the expiry, licence and update checks on a short-lived provider. If the
 * checks pass, LoadPlugIn calls LoadBehindChecks. LoadBehindChecks builds the document state and
 * the main provider, then wires the active file model, sidebar, three menu-bound dialogs, overlay
 * and toolbar toggle, with some observers and managers shared between them.
 */
using System;
using GHGit.Core.Diff;
using Grasshopper.Kernel;
using Microsoft.Extensions.DependencyInjection;
using Rhino;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;
using SELNEVO.DiffUI.Core.ViewModels;
using SELNEVO.DiffUI.EtoCore.Custom;
using SELNEVO.DiffUI.EtoCore.Views;
using SELNEVO.RhinoIntegration.Core.Drawing;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface;
using SELNEVO.RhinoIntegration.Core.Services;
using SELNEVO.RhinoIntegration.Core.UIWrappers;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction
{
    /// <summary>
    /// The loader Grasshopper calls when it loads this plug-in assembly: it creates the plug-in, which loads once Grasshopper is fully loaded.
    /// </summary>
    public class BranchHopperAssemblyPriority : GH_AssemblyPriority
    {
        private static BranchHopperPlugIn _plugIn;

        public override GH_LoadingInstruction PriorityLoad()
        {
            // The static field keeps one plug-in instance across repeated PriorityLoad calls;
            // Proceed is returned either way.
            _plugIn ??= new BranchHopperPlugIn();
            return GH_LoadingInstruction.Proceed;
        }
    }

    /// <summary>
    /// Branch Hopper inside Grasshopper: checks the expiry and the licence agreement, then joins every part.
    /// </summary>
    public class BranchHopperPlugIn : GrasshopperPlugIn
    {
        private const string NAME = "Branch Hopper";

        public override void LoadPlugIn()
        {
            // This provider serves only the checks and is disposed when LoadPlugIn returns.
            // LoadBehindChecks builds its own provider with the document services added.
            using var services = new ServicesContainer().GetServices().BuildServiceProvider();

            var timeBomb = services.GetRequiredService<ITimeBombService>();
            // An expired plug-in stops here with a message, before the licence dialog appears; one
            // that expires soon only gets a warning.
            if (timeBomb.IsPluginExpired())
            {
                RhinoApp.WriteLine($"{NAME} has expired and is not loaded.");
                return;
            }
            if (timeBomb.IsPluginExpiringSoon())
            {
                RhinoApp.WriteLine($"{NAME} expires in {timeBomb.GetRemainingDays()} days.");
            }

            // A false result means the agreement was refused, and loading stops.
            if (!services.GetRequiredService<ILicenseDialogService>().ShowLicenseDialogIfRequired())
            {
                RhinoApp.WriteLine($"The licence agreement of {NAME} was not accepted: it is not loaded.");
                return;
            }

            var updates = services.GetRequiredService<IUpdateService>();
            if (updates.NewerVersionExists(services.GetRequiredService<ILicenseService>().GetBranchHopperVersion()))
            {
                RhinoApp.WriteLine($"{NAME} {updates.GetLatestVersion()} is available.");
            }

            LoadBehindChecks();
        }

        /// <summary>
        /// The services of the plug-in, with those of Grasshopper's open documents injected.
        /// </summary>
        public static ServiceProvider CreateServices(GrasshopperState state) => new ServicesContainer(s => s
                .AddSingleton(state.CreateProvider())
                .AddSingleton(state.CreateExternallyOpenedVPFile())
                .AddSingleton<IDiffTreeTaskManager, DiffTreeTaskManager>())
            .GetServices().BuildServiceProvider();

        /// <summary>
        /// Joins the parts into Grasshopper: the state of its documents, the services, the docked sidebar, the menu-bound
        /// dialogs, the overlay and the toolbar toggle. Reachable on its own, behind the checks, for tests and tries.
        /// </summary>
        public static IServiceProvider LoadBehindChecks()
        {
            // The state is created before the services because CreateServices registers singletons
            // drawn from it.
            var state = new GrasshopperState(new GrasshopperDocumentsUnsavedChangesCollection());
            var services = CreateServices(state);

            var activeFile = services.GetRequiredService<ActiveVPFileModel>();
            // The model takes the current location now and then follows every change of active
            // document. Without this first assignment, it would not hold a location until the
            // first switch.
            activeFile.ActiveFileLocation = state.ActiveDocLocation;
            state.ChangedToDifferentActiveDocument += (s, e) => activeFile.ActiveFileLocation = e.ActiveDocumentLocationAfter;

            // The dock manager and the overlay manager share one canvas observer. The docked panel
            // manager and the dialog manager share one menu manager.
            var canvasObserver = new GrasshopperCanvasObserver();
            var menuManager = new GrasshopperCustomMenuManager(new GrasshopperMenuObserver());

            var sidebar = new CanvasPanelEto(new GhSidebarEtoView { DataContext = services.GetRequiredService<GhSidebarEtoViewModel>() }, NAME);
            // The sidebar is opened from the View menu and docked to the right of the canvas.
            new GrasshopperMenuBoundDockedPanelManager(menuManager, new GrasshopperUIDockManager(canvasObserver))
                .AddMenuBoundDockedPanel(GrasshopperNativeMenu.View, NAME, sidebar, CanvasPanelDockPosition.Right);

            var dialogManager = new GrasshopperMenuBoundDialogManager(menuManager);
            // Each dialog factory gets the same provider, so the dialogs resolve from the same
            // services the sidebar uses.
            dialogManager.CreateMenuBoundDialog(GrasshopperNativeMenu.Display, $"{NAME} Overlay", new UISettingsDialogFactory(services));
            dialogManager.CreateMenuBoundDialog(GrasshopperNativeMenu.Edit, $"{NAME} User", new UserInfoDialogFactory(services));
            dialogManager.CreateMenuBoundDialog(GrasshopperNativeMenu.Help, $"{NAME} Licence", new LicenseDialogFactory(services));

            var overlaySettings = services.GetRequiredService<UIOverlaySettingsViewModel>();
            // The overlay artist and the toolbar toggle are given the same overlay settings
            // instance, so both work from one settings object.
            new GrasshopperOverlayManager(canvasObserver).AddOverlay(new DiffEventTagArtist(activeFile, overlaySettings));
            new GrasshopperToolbarManager().CreateButton(new ToolbarToggleButtonFactory(overlaySettings));

            return services;
        }
    }
}
