using System;
using Microsoft.Extensions.Logging;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction
{
    /// <summary>
    /// Base class for all plugins loaded ON TOP of a Grasshopper document
    /// </summary>
    public abstract class GrasshopperPlugIn
    {
        public event EventHandler PlugInLoaded;
        private void NotifyPlugInLoaded() => PlugInLoaded?.Invoke(this, EventArgs.Empty);

        public abstract void LoadPlugIn();

        // Standard grasshopper startup flow: 
        // 1. The Fabrication \ Grasshopper plugins load 
        // 2. In Grasshopper.Instances.DocumentServer.DocumentAdded, documents get loaded (both Rhino and Grasshopper plugins will thus know about the document) 
        // 3. Rhino plugins do other stuff and dependencies get resolved 
        // 4. Grasshopper plugins receive the first DOCUMENT_CONTEXT_CHANGED, which is too early in the flow. They have to wait for the next one to start executing
        private GrasshopperLoadStateObserver _loadObserver = new();
        /// <summary>
        /// LoadPlugIn runs on each GrasshopperFullyLoaded until one call completes without
        /// throwing.
        /// </summary>
        protected GrasshopperPlugIn()
        {
            _loadObserver.GrasshopperFullyLoaded += (o, e) =>
            {
                try
                {
                    LoadPlugIn();
                    // Unsubscribed only after success. If LoadPlugIn throws, the observer stays
                    // and the next event tries again.
                    _loadObserver.UnregisterEvents();
                    _loadObserver = null;
                    NotifyPlugInLoaded();
                }
                catch (Exception ex)
                {
                    // The exception is written and logged, not rethrown out of the event handler.
                    Rhino.RhinoApp.WriteLine($"{GetType().Name} failed to load: {ex.Message}");
                    GHGit.Core.Utilities.LoggerFactory.CreateLogger<GrasshopperPlugIn>().LogError(ex, "LoadPlugIn");
                }
            };
        }
    }
}
