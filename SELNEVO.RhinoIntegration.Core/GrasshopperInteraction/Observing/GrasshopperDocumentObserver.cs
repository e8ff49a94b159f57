using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using GHGit.Core.Diff.Events;
using Grasshopper.Kernel;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.RhinoIntegration.Core.Extensions;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

public class GrasshopperDocumentObserver
{
    private GH_Document _doc;
    private GH_VPArchive _beforeChanges;

    public GH_Document ObservedDocument => _doc;
    public GH_VPArchive ObservedDocumentSavedState => _beforeChanges;
    
    
    public event EventHandler<DocumentModifiedEventArgs>? ObservedDocumentModified;
    /// <summary>
    /// The args carry the current _doc, which a file path change may have replaced.
    /// </summary>
    public void NotifyObservedDocumentModified(DocumentModificationKind changeKind) =>
        ObservedDocumentModified?.Invoke(this, new DocumentModifiedEventArgs(_doc, changeKind));

    public event EventHandler<StartObservingDocumentEventArgs>? StartObserving;
    public void NotifyStartObserving() => StartObserving?.Invoke(this, new StartObservingDocumentEventArgs(_doc));

    public event EventHandler<StopObservingDocumentEventArgs>? StopObserving;
    public void NotifyStoppedObserving() => StopObserving?.Invoke(this, new StopObservingDocumentEventArgs(_doc));


    /// <summary>
    /// With a null document nothing is set or registered; Path then returns null and
    /// UnregisterEvents returns early.
    /// </summary>
    private GrasshopperDocumentObserver(GH_Document? doc)
    {
        if (doc == null)
            return;

        _doc = doc;
        _beforeChanges = _doc.ToVpArchive();

        RegisterEvents(_doc);
        NotifyStartObserving();
    }

    /// <summary>
    /// The given archive becomes the baseline, so changes made before observing started stay part
    /// of later diffs.
    /// </summary>
    private GrasshopperDocumentObserver(GH_Document doc, GH_VPArchive oldState)
    {
        _doc = doc;
        _beforeChanges = oldState;
        RegisterEvents(_doc);
        NotifyStartObserving();
    }


    public static GrasshopperDocumentObserver CreateObserver(GH_Document doc) => new(doc);

    public static GrasshopperDocumentObserver CreateObserverWithPreExistingChanges(GH_Document doc,
        GH_VPArchive preExistingChanges) => new(doc, preExistingChanges);

    public string? Path => _doc?.FilePath;

    private void RegisterEvents(GH_Document doc)
    {
        doc.UndoStateChanged += Doc_UndoChanged;
        doc.FilePathChanged += Doc_FilePathChanged;
        doc.ModifiedChanged += Doc_ModifiedChanged;
        doc.ObjectsDeleted += Doc_ObjectsDeleted;
    }

    private void Doc_ObjectsDeleted(object sender, GH_DocObjectEventArgs e)
    {
        // seems to be the easiest way to detect this change
        NotifyObservedDocumentModified(DocumentModificationKind.ContentChanged);
    }
    
    
    public void UnregisterEvents()
    {
        if (_doc == null)
            return;

        _doc.UndoStateChanged -= Doc_UndoChanged;
        _doc.FilePathChanged -= Doc_FilePathChanged;
        _doc.ModifiedChanged -= Doc_ModifiedChanged;
        _doc.ObjectsDeleted -= Doc_ObjectsDeleted;
    }

    /// <summary>
    /// The current document state becomes the baseline exposed as ObservedDocumentSavedState.
    /// </summary>
    private void ResetChangeBuffers() => _beforeChanges = _doc.ToVpArchive();

    private void Doc_ModifiedChanged(object sender, GH_DocModifiedEventArgs e)
    {
        // Only the switch to unmodified, meaning a save, is handled here; content edits are
        // reported by the undo and delete handlers.
        if (e.Document.IsModified)
            return;

        // Reset the 'before' buffer to the state of the last save.
        ResetChangeBuffers();
        NotifyObservedDocumentModified(DocumentModificationKind.Saved);
    }

    private void Doc_UndoChanged(object sender, GH_DocUndoEventArgs e)
    {
        // only these three can actually change the state of the document
        switch (e.Operation)
        {
            case GH_UndoOperation.Undo:
                NotifyObservedDocumentModified(DocumentModificationKind.ContentChanged);
                break;
            case GH_UndoOperation.Record:
                NotifyObservedDocumentModified(DocumentModificationKind.ContentChanged);
                break;
            case GH_UndoOperation.Redo:
                NotifyObservedDocumentModified(DocumentModificationKind.ContentChanged);
                break;
        }
    }

    /// <summary>
    /// In contrast to other change notifications, saving a file under a different name doesn't emit a <see cref="GH_Document.ModifiedChanged"/> event.
    /// Instead, the newly saved Gh doc emits a <see cref="GH_Document.FilePathChangedEventHandler"/> event.
    /// Further, it's important that this event is controlled by Rhino/Grasshopper/the os/any other external process with nondeterministic file IO (in contrast to every other event).
    /// Therefor, we wait (up to 5 secs, check every 100ms), whether the received file path is actually touchable.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void Doc_FilePathChanged(object sender, GH_DocFilePathEventArgs e)
    {
        // Later resets and notifications use the document that raised this event.
        _doc = e.Document;
        // The baseline is reset before the wait, so it stays reset even when the file never
        // appears and no notification is sent.
        ResetChangeBuffers();
        bool shouldNotify = false;
        // Polling runs on the thread pool so the sleeps don't block the event's thread; after the
        // await, execution continues on the captured synchronization context, if there is one.
        await Task.Run(() =>
        {
            //File may or may not yet exists on disk!
            for (int i = 0; i <= 50; i++) // 5 sec timeout
            {
                try
                {
                    if (File.Exists(e.NewFilePath))
                    {
                        shouldNotify = true;
                        break;
                    }
                }
                catch (Exception)
                {
                    // Still retry for 5 secs. It's possible that Rhino -or someone else- has a lock on it, and releases it soon
                }

                Thread.Sleep(100);
            }
        });

        if (shouldNotify)
            NotifyObservedDocumentModified(DocumentModificationKind.SavedWithNewName);
    }
}

public class DocumentModifiedEventArgs : EventArgs
{
    public readonly DocumentModificationKind changeKind;
    public readonly GH_Document doc;

    public DocumentModifiedEventArgs(GH_Document doc, DocumentModificationKind changeKind)
    {
        this.doc = doc;
        this.changeKind = changeKind;
    }
}

public class StartObservingDocumentEventArgs : EventArgs
{
    public readonly GH_Document Doc;
    public StartObservingDocumentEventArgs(GH_Document doc) => Doc = doc;
}
public class StopObservingDocumentEventArgs : EventArgs
{
    public readonly GH_Document Doc;
    public StopObservingDocumentEventArgs(GH_Document doc) => Doc = doc;
}
public class ActiveDocumentSwitchedEventArgs : EventArgs
{
    public readonly DiffUI.Core.Data.VPFileLocation ActiveDocumentLocationBefore;
    public readonly DiffUI.Core.Data.VPFileLocation ActiveDocumentLocationAfter;

    public ActiveDocumentSwitchedEventArgs(
        DiffUI.Core.Data.VPFileLocation activeDocumentLocationBefore,
        DiffUI.Core.Data.VPFileLocation activeDocumentLocationAfter)
    {
        ActiveDocumentLocationBefore = activeDocumentLocationBefore;
        ActiveDocumentLocationAfter = activeDocumentLocationAfter;
    }
}
