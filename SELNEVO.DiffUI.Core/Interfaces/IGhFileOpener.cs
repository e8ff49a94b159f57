namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// Opens a Grasshopper file in the host.
    /// </summary>
    public interface IGhFileOpener
    {
        /// <summary>
        /// filename is the path of the Grasshopper file to open.
        /// </summary>
        void OpenFile(string filename);
    }
}
