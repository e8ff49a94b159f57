using GHGit.Core.Diff.Events;
using GHGit.Core.Diff.Tree;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.RhinoIntegration.Core.Extensions;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

public class GrasshopperDocumentChanges
{
    private readonly GH_VPArchive _beforeChanges;
    private GH_VPArchive _afterChanges;
    public DiffTree Changes => _changes;
    private DiffTree _changes;
    public GH_VPArchive BeforeChanges => _beforeChanges;
    public GH_VPArchive AfterChanges => _afterChanges;
    public GrasshopperDocumentChanges(GH_VPArchive beforeChanges, GH_VPArchive afterChanges)
    {
        _beforeChanges = beforeChanges;
        _afterChanges = afterChanges;
        // The diff runs from before to after, and the tree also receives both graphs.
        _changes = new DiffTree(
            GrasshopperDocumentDiffer.CalculateDiffEvents(_beforeChanges, _afterChanges),
            _beforeChanges.Graph,
            _afterChanges.Graph
        );
    }

    private GrasshopperDocumentChanges(Grasshopper.Kernel.GH_Document doc)
    {
        _beforeChanges = doc.ToVpArchive();
        _afterChanges = doc.ToVpArchive();
        // Both archives are taken from the same document back to back, so there is nothing to
        // diff.
        _changes = new DiffTree(); // Empty, because there are no diffs
    }

    /// <summary>
    /// Tries to remove a specified change from <see cref="Changes"/>, and overwrite the <see cref="AfterChanges"/> with an
    /// updated version w/o the specified change.
    /// </summary>
    /// <param name="change"></param>
    /// <returns></returns>
    public bool TryUndoChange(IDiffEvent change)
    {
        // An unknown change returns false before anything is touched, so both the tree and
        // AfterChanges stay as they were.
        if (!Changes.Remove(change))
            return false;

        // Change 'after' to be a clone of 'before'
        _afterChanges = _beforeChanges.Duplicate();

        // Apply all remaining changes to the clone, and store it -> undoing the specified change
        _afterChanges.ApplyChanges(Changes.GetDiffEvents());
        return true;
    }
}
