/*
 * Exposes the current Grasshopper document to the diff UI. It finds the repository around the
 * file, reads the file's saved state from disk, converts the in-memory document to an archive, and
 * reloads or replaces the document. The document is held in one field that SetActiveDoc swaps, and
 * the undo-state handler moves with it, so OpenedFileModified is raised only for the held
 * document. While no document is held, the queries return null.
 */
using System;

using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.GitIntegration.Data;

using Grasshopper;
using Grasshopper.Kernel;
using System.IO;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Changing;
using SELNEVO.IO.Hopper.FileIO;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.RhinoIntegration.Core.Extensions;

namespace SELNEVO.RhinoIntegration.Core.Services
{
    /// <remarks>
    /// This is set to the actively opened document by the GrasshopperState class.
    /// </remarks>
    public class CurrentGHFileProvider : ICurrentVPRepositoryProvider, IExternallyOpenedVPFile
    {
        private GH_Document _doc;
        /// <summary>
        /// A null document is accepted here, and nothing is subscribed until a document arrives.
        /// </summary>
        internal CurrentGHFileProvider(GH_Document doc) 
        {
            _doc = doc;
            if (_doc != null)
            {
                _doc.UndoStateChanged += CurrentFile_UndoStateChanged;
            }
        }

        private void CurrentFile_UndoStateChanged(object sender, GH_DocUndoEventArgs e)
        {
            OpenedFileModified?.Invoke(this, e);
        }

        /// <summary>
        /// Unsubscribes from the old document before switching so that edits to it stop raising
        /// OpenedFileModified. Passing null clears the document.
        /// </summary>
        public void SetActiveDoc(GH_Document doc)
        {
            if (_doc != null)
            {
                _doc.UndoStateChanged -= CurrentFile_UndoStateChanged;
            }
            _doc = doc;
            if (_doc != null)
            {
                _doc.UndoStateChanged += CurrentFile_UndoStateChanged;
            }
        }

        /// <summary>
        /// Only the file name is returned, because the repository is looked up at the file's own
        /// folder. With no document, Path.GetFileName(null) gives null.
        /// </summary>
        string ICurrentVPRepositoryProvider.GetVPFileRelativePath() => Path.GetFileName(_doc?.FilePath);

        VPRepository ICurrentVPRepositoryProvider.GetVPFileRepository()
        {
            if (_doc == null)
            {
                return null;
            }

            // An unsaved document has no folder to search, so no repository is returned.
            if (!_doc.IsFilePathDefined)
            {
                return null;
            }
            // The repository is looked up at the folder containing the file, e.g. C:\work\a.gh
            // gives C:\work. The success flag is ignored, and the out value is returned as it is.
            VPRepository.TryInitialize(Path.GetDirectoryName(_doc.FilePath), out VPRepository repository);
            return repository;
        }

        void ICurrentVPRepositoryProvider.SaveCurrentVPFile()
        {
            Instances.DocumentEditor?.ScriptAccess_SaveDocument();
        }

        public event EventHandler<EventArgs> OpenedFileModified;

        public bool ReloadFromDisk()
        {
            return GrasshopperFileRepository.ReloadActiveDoc();
        }

        GH_VPArchive IExternallyOpenedVPFile.GetStateOfFileOnDisk()
        {
            if (_doc == null || !_doc.IsFilePathDefined)
            {
                return null;
            }
            try
            {
                GHReader reader = new();
                // Reads the saved file, not the open document, so the result can be compared with
                // GetStateOfOpenedFile.
                var couldOpenFile = reader.TryReadFile(_doc.FilePath, out GHGit.Core.Data.VisualProgrammingArchive archive);
                if (!couldOpenFile)
                {
                    return null;
                }
                // Null is also returned when the read archive is not a GH_VPArchive, as well as on
                // a failed read or an exception.
                return archive as GH_VPArchive;
            }
            catch (Exception)
            {
                return null;
            }
        }

        GH_VPArchive IExternallyOpenedVPFile.GetStateOfOpenedFile() => _doc?.ToVpArchive();

        bool IExternallyOpenedVPFile.ReloadFromMemory(GH_VPArchive archive)
        {
            // Converts the given archive into a new Grasshopper document and replaces the held
            // document with it, passing true to Replace.
            return GrasshopperFileRepository.Replace(_doc, archive.ExtractInternalArchive().ToGhDocument(), true);
        }
    }
}
