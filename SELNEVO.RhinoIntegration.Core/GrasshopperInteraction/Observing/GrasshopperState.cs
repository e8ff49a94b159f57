/*
 * Tracks the document on Grasshopper's active canvas and keeps an observer for each document added
 * to the document server. Observers' modification events are forwarded as ActiveDocumentModified,
 * and canvas switches as ChangedToDifferentActiveDocument. Added documents are registered in the
 * shared unsaved-changes collection, and removed or closed ones are detached from it. Queries for
 * unsaved changes always go through the collection for the current active document. To edit the
 * active document without change events, StartModifyActiveDocUnobserved and
 * EndModifyActiveDocUnobserved are called as a pair: the first detaches the observer and caches
 * its changes, and the second attaches a new observer seeded with the cached BeforeChanges, so the
 * diff still reaches back to the last save.
 */
using System;
using GHGit.Core.Diff.Events;
using GHGit.Core.Utilities;
using Grasshopper;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Microsoft.Extensions.Logging;
using System.Runtime.CompilerServices;
using SELNEVO.DiffUI.Core.Data;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.RhinoIntegration.Core.Services;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

public class GrasshopperState
{
    public string? ActiveDocName => GetActiveDocument()?.DisplayName;
    /// <summary>
    /// Null when the active document has no tracked entry.
    /// </summary>
    public GHGit.Core.Diff.Tree.DiffTree? ActiveDocUnsavedChanges => GetActiveDocumentUnsavedChanges()?.Changes;
    public string? ActiveDocPath => GetActiveDocument()?.FilePath;
    public VPFileLocation ActiveDocLocation => GetLocation(GetActiveDocument());

    internal GH_VPArchive? ActiveDocUnsavedVersion => GetActiveDocumentUnsavedChanges()?.AfterChanges;
    public event EventHandler<DocumentModifiedEventArgs>? ActiveDocumentModified;
    public void NotifyActiveDocumentModified(DocumentModifiedEventArgs args) =>
        ActiveDocumentModified?.Invoke(this, args);

    public event EventHandler<ActiveDocumentSwitchedEventArgs>? ChangedToDifferentActiveDocument;
    public void NotifyChangedToDifferentActiveDocument(ActiveDocumentSwitchedEventArgs args) =>
        ChangedToDifferentActiveDocument?.Invoke(this, args);

    private readonly GrasshopperDocumentsUnsavedChangesCollection _documentsUnsavedChangesCollection;
    private readonly CurrentGHFileProvider _currentGHFileProvider = new(null);

    /// <summary>
    /// Set only between StartModifyActiveDocUnobserved and EndModifyActiveDocUnobserved. The end
    /// call dereferences it, so the start call must have stored it.
    /// </summary>
    private GrasshopperDocumentChanges? _unobservedChangesCache;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;

    public GrasshopperState(GrasshopperDocumentsUnsavedChangesCollection documentsUnsavedChangesCollection)
    {
        _logger = GHGit.Core.Utilities.LoggerFactory.CreateLogger<GrasshopperState>();
        RegisterDocumentServerEvents();
        _documentsUnsavedChangesCollection = documentsUnsavedChangesCollection;
    }

    ~GrasshopperState() => UnregisterDocumentServerEvents();

    private GH_Document? GetActiveDocument() => Instances.ActiveCanvas?.Document;
    private GrasshopperDocumentChanges? GetActiveDocumentUnsavedChanges()
        => _documentsUnsavedChangesCollection.GetUnsavedChanges(GetActiveDocument());

    internal void StartModifyActiveDocUnobserved()
    {
        // Read before detaching, because DetachDocumentObserver removes the tracked entry these
        // changes come from.
        var currentChanges = GetActiveDocumentUnsavedChanges();

        // Stop observing the current doc - we don't need unobserved changes (and DC happy receiving them)
        // Restart observer afterwards
        if (!DetachDocumentObserver(GetActiveDocument()))
            return;

        // Document server events are paused as well, so documents added or removed during the edit
        // get no observers attached.
        UnregisterDocumentServerEvents();
        _unobservedChangesCache = currentChanges;
    }

    internal bool TryUndoChangeInActiveDoc(IDiffEvent change)
    {
        var changes = GetActiveDocumentUnsavedChanges();
        if (changes == null)
            return false;

        // Only the archived after state held by the collection is rebuilt. The live document is
        // not touched here.
        return changes.TryUndoChange(change);
    }

    internal void EndModifyActiveDocUnobserved()
    {
        // Uses the cached BeforeChanges as the new observer's saved state, then clears the cache.
        CreateAndAttachDocumentObserverWithPreexistingChanges(GetActiveDocument());
        RegisterDocumentServerEvents();
    }

    internal void OverwriteChangesMadeToActiveDoc(GrasshopperDocumentChanges changes)
    {
        _documentsUnsavedChangesCollection.OverwriteUnsavedChanges(GetActiveDocument(), changes);
        // Listeners are told of a content change without recomputing, so they read the overwritten
        // changes rather than a fresh diff.
        NotifyActiveDocumentModified(new(GetActiveDocument(),DocumentModificationKind.ContentChanged));
    }


    private void RegisterDocumentServerEvents()
    {
        Instances.DocumentServer.DocumentAdded += DocumentServer_DocumentAdded;
        Instances.DocumentServer.DocumentRemoved += DocumentServer_DocumentRemoved;
        Instances.ActiveCanvas.DocumentChanged -= ActiveCanvas_DocumentChanged; // once: unregistering leaves the canvas observed
        Instances.ActiveCanvas.DocumentChanged += ActiveCanvas_DocumentChanged;
    }

    private void ActiveCanvas_DocumentChanged(GH_Canvas sender, GH_CanvasDocumentChangedEventArgs e)
    {
        try
        {
            // When a doc is closed, it is -not- removed from the canvas: it is replaced with null.
            // -> We need to detach the observer (which will eventually detach the events from the doc)
            if (e.NewDocument == null && e.OldDocument?.Context == GH_DocumentContext.Close)
                DetachDocumentObserver(e.OldDocument);

            var changeEventArgs = new ActiveDocumentSwitchedEventArgs(GetLocation(e.OldDocument), GetLocation(e.NewDocument));
            // The provider follows the new document, which may be null after a close.
            _currentGHFileProvider.SetActiveDoc(e.NewDocument);

            NotifyChangedToDifferentActiveDocument(changeEventArgs);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "ActiveCanvas_DocumentChanged event handler failed");
        }
    }

    /// <summary>
    /// No document and a document without a file path both map to VPFileLocation.Empty.
    /// </summary>
    private static VPFileLocation GetLocation(GH_Document? doc)
        => doc == null || !doc.IsFilePathDefined ? VPFileLocation.Empty : VPFileLocation.FromFilePath(doc.FilePath);

    private void UnregisterDocumentServerEvents()
    {
        Instances.DocumentServer.DocumentAdded -= DocumentServer_DocumentAdded;
        Instances.DocumentServer.DocumentRemoved -= DocumentServer_DocumentRemoved;
    }

    private void DocumentServer_DocumentRemoved(GH_DocumentServer sender, GH_Document doc)
    {
        try
        {
            DetachDocumentObserver(doc);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DocumentServer_DocumentRemoved event handler failed");
        }
    }

    /// <summary>
    /// Returns false for an untracked document, which makes StartModifyActiveDocUnobserved leave
    /// events and the cache alone.
    /// </summary>
    private bool DetachDocumentObserver(GH_Document doc)
    {
        var observer = _documentsUnsavedChangesCollection.RemoveTrackedDocument(doc);

        if (observer == null)
            return false;

        UnregisterObserverEvents(observer);
        return true;
    }

    private void UnregisterObserverEvents(GrasshopperDocumentObserver observer)
    {
        observer.ObservedDocumentModified -= Observer_DocumentChanged;
        observer.StopObserving -= Observer_StopObserving;

        // Also unhooks the observer from the document's own Grasshopper events.
        observer.UnregisterEvents();
    }


    private void DocumentServer_DocumentAdded(GH_DocumentServer sender, GH_Document doc)
    {
        try
        {
            CreateAndAttachDocumentObserver(doc);

            // An added document counts as a switch only if it is already on the active canvas, and
            // the switch is reported as coming from an empty location.
            if (IsActive(doc))
            {
                var changeArgs = new ActiveDocumentSwitchedEventArgs(VPFileLocation.Empty, GetLocation(doc));
                NotifyChangedToDifferentActiveDocument(changeArgs);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "DocumentServer_DocumentAdded event handler failed");
        }
    }

    private bool IsActive(GH_Document doc) => Instances.ActiveCanvas.Document == doc;

    private void CreateAndAttachDocumentObserver(GH_Document doc)
    {
        var observer = GrasshopperDocumentObserver.CreateObserver(doc);
        RegisterObserverEvents(observer);
        _documentsUnsavedChangesCollection.AddTrackedDocument(observer);
    }

    private void CreateAndAttachDocumentObserverWithPreexistingChanges(GH_Document doc)
    {
        var observer = GrasshopperDocumentObserver.CreateObserverWithPreExistingChanges(doc, _unobservedChangesCache!.BeforeChanges);
        RegisterObserverEvents(observer);
        _documentsUnsavedChangesCollection.AddTrackedDocument(observer);
        _unobservedChangesCache = null;
    }

    private void RegisterObserverEvents(GrasshopperDocumentObserver observer)
    {
        observer.ObservedDocumentModified += Observer_DocumentChanged;
        observer.StopObserving += Observer_StopObserving;
    }

    private void Observer_StopObserving(object? sender, StopObservingDocumentEventArgs e)
    {

    }

    private void Observer_DocumentChanged(object? sender, DocumentModifiedEventArgs e)
    {
        try
        {
            // The document that changed need not be the active one. Its diff is recomputed, and
            // ActiveDocumentModified is still raised with its arguments.
            _documentsUnsavedChangesCollection.UpdateUnsavedChanges(e.doc);
            NotifyActiveDocumentModified(e);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Observer_DocumentChanged event handler failed");
        }
    }


    public ICurrentVPRepositoryProvider CreateProvider()
    {
        // Refreshes the shared provider with the current active document on each call and returns
        // that same instance.
        _currentGHFileProvider.SetActiveDoc(GetActiveDocument());
        return _currentGHFileProvider;
    }

    /// <summary>
    /// Null unless the provider instance also implements IExternallyOpenedVPFile.
    /// </summary>
    public IExternallyOpenedVPFile? CreateExternallyOpenedVPFile() => CreateProvider() as IExternallyOpenedVPFile;
}
