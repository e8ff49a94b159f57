/*
 * Three kinds of document change: content edited, saved, and saved under a new name.
 */
namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

public enum DocumentModificationKind
{
    ContentChanged,
    Saved,
    SavedWithNewName
}
