/*
 * Opens, finds, swaps and reloads Grasshopper documents held by the document server. Replace is
 * the core step: it adds the new document under the old one's file path and then removes the old
 * one. TryUndoChangeInActiveDoc and ReloadActiveDoc each rebuild a document from an archive and
 * swap it in through Replace.
 */
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using GHGit.Core.Diff.Events;
using Rhino;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.FileIO;
using SELNEVO.RhinoIntegration.Core.Extensions;
using SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Changing;

public static class GrasshopperFileRepository
{
    private static bool IsValidGhFilePath(string path)
    {
        string extension = Path.GetExtension(path);
        if (string.IsNullOrEmpty(extension)) return false;
        // The match is case-sensitive, so "model.GH" is rejected.
        if (extension is not ".gh" and not ".ghx") return false;
        return true;
    }
    public static bool TryFindOpenedDocument(string path, out GH_Document doc)
    {
        doc = null;
        if (!IsValidGhFilePath(path)) return false;
        
        doc = Instances.DocumentServer
                .Where(d => d.FilePath == path)
                .FirstOrDefault();

        return doc != null;
    }

    public static bool OpenFile(string path, bool makeActive)
    {
        if (!IsValidGhFilePath(path)) return false;
        Instances.DocumentServer.AddDocument(path, makeActive);
        // Success means that some loaded document has this path afterwards.
        return Instances.DocumentServer.Where(d => d.FilePath == path).Any();
    }

    public static bool Replace(GH_Document oldDoc, GH_Document newDoc, bool makeActive)
    {
        if (oldDoc == null || newDoc == null) return false;
        
        // The path is copied first so the replacement keeps the old document's location.
        newDoc.FilePath = oldDoc.FilePath;
        var beforeCount = Instances.DocumentServer.DocumentCount;
        Instances.DocumentServer.AddDocument(newDoc);
        var afterCount = Instances.DocumentServer.DocumentCount;
        // An unchanged document count means the server did not take the new document, so the old
        // one is kept and false is returned.
        if (beforeCount == afterCount) 
        {
            RhinoApp.WriteLine($"Failed to reload {oldDoc.DisplayName}");
            return false;
        }

        if (makeActive) 
            Instances.DocumentServer.PromoteDocument(newDoc);
        
        // The old document is removed only after the new one has been added and, if requested,
        // promoted to active.
        Instances.DocumentServer.RemoveDocument(oldDoc);
        return true;
    }

    
    public static bool TryUndoChangeInActiveDoc(GrasshopperState state, IDiffEvent change)
    {
        // The state applies the undo to its own unsaved copy first. The active document is then
        // rebuilt from that copy's inner archive.
        if (!state.TryUndoChangeInActiveDoc(change)) return false;
        
        var activeDoc = Instances.ActiveCanvas.Document;
        var newDoc = state.ActiveDocUnsavedVersion.ExtractInternalArchive().ToGhDocument();
        
        // These two calls bracket the swap, in this order.
        state.StartModifyActiveDocUnobserved();
        var success = Replace(activeDoc, newDoc, true);
        state.EndModifyActiveDocUnobserved();
        
        return success;
    }
    public static bool ReloadActiveDoc()
    {
        var active = Instances.ActiveCanvas.Document;
        var reader = new GHReader();
        if (!reader.TryReadFile(active.FilePath, out var archive)) return false;
        if (archive is not GH_VPArchive vpArchive) return false;
        // The viewport target and zoom are saved before the swap and restored afterwards, so the
        // reloaded document keeps the same view.
        var pt = Instances.ActiveCanvas.Viewport.Target;
        var zoom = Instances.ActiveCanvas.Viewport.Zoom;
        if(Replace(active, vpArchive.ExtractInternalArchive().ToGhDocument(), true))
        {
            Instances.ActiveCanvas.Viewport.Target = pt;
            Instances.ActiveCanvas.Viewport.Zoom = zoom;
            return true;
        }
        return false;
    }
    public static bool OpenComparisonFile(GrasshopperState state, GrasshopperDiffFile diffFile)
    {
        if (!OpenFile(diffFile.Path, true)) return false;
        // After the file opens, the state's recorded changes for the active document are
        // overwritten with the comparison file's changes.
        state.OverwriteChangesMadeToActiveDoc(diffFile.Changes);
        return true;
    }
}
