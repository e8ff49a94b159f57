/*
 * Opens a Grasshopper file by name through the shared file repository, passing true as its second
 * argument.
 */
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Changing;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    public class OpenGhFileService : IGhFileOpener
    {
        public void OpenFile(string filename)
        {
            GrasshopperFileRepository.OpenFile(filename, true);
        }
    }
}
