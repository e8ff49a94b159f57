/*
 * Turns two Grasshopper document states into a stream of diff events. Live documents are first
 * serialized with ToVpArchive, and archive pairs go straight to DiffEventFactory.
 */
using System.Collections.Generic;
using GHGit.Core.Diff.Events;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.RhinoIntegration.Core.Extensions;
using Grasshopper.Kernel;

namespace SELNEVO.RhinoIntegration.Core.GrasshopperInteraction.Observing;

internal static class GrasshopperDocumentDiffer
{
    /// <summary>
    /// Both documents are snapshotted at call time, so later edits do not affect the result.
    /// </summary>
    internal static IEnumerable<IDiffEvent> CalculateDiffEvents(GH_Document firstDoc, GH_Document secondDoc)
        => CalculateDiffEvents(firstDoc.ToVpArchive(), secondDoc.ToVpArchive());

    internal static IEnumerable<IDiffEvent> CalculateDiffEvents(GH_VPArchive firstArchive, GH_VPArchive secondArchive) =>
        DiffEventFactory.CreateDiffEventStream(firstArchive, secondArchive);
}
