using System;
using SELNEVO.IO.Hopper.Data;

namespace SELNEVO.DiffUI.Core.Interfaces
{
    /// <summary>
    /// The file open in the host's editor.
    /// </summary>
    public interface IExternallyOpenedVPFile
    {
        /// <summary>
        /// ActiveVPFileModel recomputes its working copy changes whenever this is raised.
        /// </summary>
        event EventHandler<EventArgs> OpenedFileModified;

        bool ReloadFromDisk();

        GH_VPArchive GetStateOfFileOnDisk();

        GH_VPArchive GetStateOfOpenedFile();

        /// <summary>
        /// Replaces the editor's content with archive; false means it was not loaded.
        /// </summary>
        bool ReloadFromMemory(GH_VPArchive archive);
    }
}
