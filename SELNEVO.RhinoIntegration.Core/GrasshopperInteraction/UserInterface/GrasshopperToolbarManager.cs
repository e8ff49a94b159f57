/*
 * Hands toolbar button creation to the given factory; it holds no state and keeps no reference to
 * the button.
 */
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;
using SELNEVO.RhinoIntegration.Core.UIWrappers;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.UserInterface
{
    public class GrasshopperToolbarManager
    {
        public void CreateButton(IToolbarButtonFactory toolbarButtonFactory)
        {
            toolbarButtonFactory.CreateButton();
        }
    }
}
