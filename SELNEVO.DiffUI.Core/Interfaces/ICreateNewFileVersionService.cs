/*
 * Creates a new version of a file; takes no arguments and returns nothing.
 */
namespace SELNEVO.DiffUI.Core.Interfaces
{
    public interface ICreateNewFileVersionService
    {
        void CreateNewFileVersion();
    }
}
