/*
 * Keeps one TrackedDocument per attached observer, pairing it with the unsaved changes between the
 * observer's saved-state archive and the document's current archive. Lookups go by the observed
 * GH_Document compared with ==. Each method taking a document returns null or does nothing when
 * that document is not tracked. Changes are computed when a document is added, recomputed by
 * UpdateUnsavedChanges, or replaced whole by OverwriteUnsavedChanges.
 */
using System.Collections.Generic;
using System.Linq;
using GHGit.Core.Diff.Tree;
using Grasshopper.Kernel;
using SELNEVO.RhinoIntegration.Core.Extensions;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

public class GrasshopperDocumentsUnsavedChangesCollection
{
    private readonly List<TrackedDocument> _trackedDocuments = new();

    internal void AddTrackedDocument(GrasshopperDocumentObserver observer)
    {
        // We track the difference between the received observer state and the observers current state. 
        _trackedDocuments.Add(new TrackedDocument(observer));
    }

    /// <summary>
    /// Returns the removed observer so the caller can unhook its events. If several entries watch
    /// the same document, only the first match is removed.
    /// </summary>
    internal GrasshopperDocumentObserver? RemoveTrackedDocument(GH_Document doc)
    {
        if (!TryFind(doc, out var foundTrackedDocument))
            return null;

        _trackedDocuments.Remove(foundTrackedDocument);
        return foundTrackedDocument.DocObserver;
    }

    internal GrasshopperDocumentChanges? GetUnsavedChanges(GH_Document doc)
    {
        if (!TryFind(doc, out var foundTrackedDocument))
            return null;

        return foundTrackedDocument.Changes;
    }
    
    /// <summary>
    /// Rebuilds the diff from a fresh archive of the document, so the result reflects it as it is
    /// at call time.
    /// </summary>
    internal GrasshopperDocumentChanges? UpdateUnsavedChanges(GH_Document doc)
    {
        if (!TryFind(doc, out var foundTrackedDocument))
            return null;

        foundTrackedDocument.UpdateChanges();
        return foundTrackedDocument.Changes;
    }

    internal void OverwriteUnsavedChanges(GH_Document doc, GrasshopperDocumentChanges changes)
    {
        if (!TryFind(doc, out var foundTrackedDocument))
            return;

        foundTrackedDocument.OverwriteChanges(changes);
    }
    
    private bool TryFind(GrasshopperDocumentObserver observer, out TrackedDocument? trackedDocument)
    {
        trackedDocument = _trackedDocuments.Where(t => t.DocObserver == observer).FirstOrDefault();
        return trackedDocument != null;
    }

    private bool TryFind(GH_Document doc,
        out TrackedDocument? trackedDocument)
    {
        trackedDocument = _trackedDocuments.Where(t => t.DocObserver.ObservedDocument == doc).FirstOrDefault();
        return trackedDocument != null; // can be null, if the doc isn't tracked.
    }
}

internal class TrackedDocument
{
    internal readonly GrasshopperDocumentObserver DocObserver;

    internal GrasshopperDocumentChanges? Changes { get; private set; }
    
    /// <summary>
    /// Only the after side is snapshotted anew. The before side stays at the observer's saved
    /// state, so changes accumulate until the observer resets that state on save.
    /// </summary>
    internal void UpdateChanges() => Changes = new(
        DocObserver.ObservedDocumentSavedState,
        DocObserver.ObservedDocument.ToVpArchive()
    );


    internal void OverwriteChanges(GrasshopperDocumentChanges changes) => Changes = changes;
    internal TrackedDocument(GrasshopperDocumentObserver docObserver)
    {
        DocObserver = docObserver;
        // Changes are filled right away, so GetUnsavedChanges returns a value for a document as
        // soon as it is added.
        UpdateChanges();
    }

}
