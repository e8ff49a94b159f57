/*
 * Pairs a set of Grasshopper document changes with the temporary file that
 * TempFactory.CopyToTempFile produces from the original file path when the object is constructed.
 */
using GHGit.Core.FileSystem;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction
{
    public class GrasshopperDiffFile(GrasshopperDocumentChanges changes, string originalFilePath) : TemporaryFile(TempFactory.CopyToTempFile(originalFilePath))
    {
        public readonly GrasshopperDocumentChanges Changes = changes;
    }
}
