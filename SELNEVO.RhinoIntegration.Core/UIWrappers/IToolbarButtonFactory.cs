/*
 * Creates a toolbar button; the toolbar manager is given one such factory.
 */
namespace SELNEVO.RhinoIntegration.Core.UIWrappers
{
    public interface IToolbarButtonFactory
    {
        void CreateButton();
    }
}
