namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

/// <summary>
/// The headers of Grasshopper's main menu; each name is the header's text.
/// </summary>
public enum GrasshopperNativeMenu
{
    /// <summary>
    /// Headers are found by comparing ToString() with their text, so renaming a member breaks the
    /// lookup of its header.
    /// </summary>
    File,
    Edit,
    View,
    Display,
    Solution,
    Help
}
