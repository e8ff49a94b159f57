using Grasshopper;
using Rhino.Commands;
using System.Windows.Threading;
using System;
using System.Runtime.CompilerServices;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

public class GrasshopperLoadStateObserver
{
    public event EventHandler? GrasshopperFullyLoaded;

    public GrasshopperLoadStateObserver() => RegisterEvents();
    ~GrasshopperLoadStateObserver() => UnregisterEvents();

    private void RegisterEvents()
    {
        Command.EndCommand += RhinoCommand_EndCommand;
    }

    public void UnregisterEvents()
    {
        Command.EndCommand -= RhinoCommand_EndCommand;
        // Removing a handler that was never attached has no effect on the event.
        Instances.DocumentServer.DocumentAdded -= DocumentServer_DocumentAdded;
    }

    private void RhinoCommand_EndCommand(object? sender, CommandEventArgs e)
    {
        // Matching on the English command name makes the check independent of Rhino's UI language.
        if (e.CommandEnglishName != "Grasshopper")
            return;

        try
        {
            // This fires every time the Grasshopper command ends while all three servers exist, so
            // subscribers can be notified more than once.
            if (IsGrasshopperFullyLoaded())
                NotifyGrasshopperFullyLoaded();
        }
        catch
        {
            // silently ignore any exceptions here. Either gh is fully loaded, or it's not,
            // as seen by Instances.<etc>
            // If none of these queried states are true, silence all potential issues
        }
    }

    /// <summary>
    /// Uses the same check as the command handler, for a different load trigger.
    /// </summary>
    private void ComponentServer_GHAFileLoaded(object? sender, Grasshopper.Kernel.GH_GHALoadingEventArgs e)
    {
        try
        {
            if (IsGrasshopperFullyLoaded())
                NotifyGrasshopperFullyLoaded();
        }
        catch
        {
            // silently ignore any exceptions here. Either gh is fully loaded, or it's not,
            // as seen by Instances.<etc>
            // If none of these queried states are true, silence all potential issues
        }
    }

    private void DocumentServer_DocumentAdded(Grasshopper.Kernel.GH_DocumentServer sender, Grasshopper.Kernel.GH_Document doc)
    {
        try
        {
            if (IsGrasshopperFullyLoaded())
                NotifyGrasshopperFullyLoaded();
        }
        catch
        {
            // silently ignore any exceptions here. Either gh is fully loaded, or it's not,
            // as seen by Instances.<etc>
            // If none of these queried states are true, silence all potential issues
        }
    }

    private static bool IsGrasshopperFullyLoaded()
    {
        // All three Grasshopper singletons must exist, and any missing one means loading isn't
        // finished.
        return Instances.IsComponentServer && Instances.IsDocumentServer && Instances.IsDocumentEditor;
    }


    private void NotifyGrasshopperFullyLoaded() => GrasshopperFullyLoaded?.Invoke(this, EventArgs.Empty);
}
