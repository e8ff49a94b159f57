using GH_IO.Serialization;

using GHGit.Core.Data;
using GHGit.Core.Data.Graph;

using System.Drawing;
using SELNEVO.IO.Hopper.Data.Chunks;
using SELNEVO.IO.Hopper.Data.MappedTypes;

using Point = System.Drawing.Point;
using GHGit.Core.Diff.Events;
using SELNEVO.IO.Hopper.FileIO;

namespace SELNEVO.IO.Hopper.Data;

/// <summary>
/// A complete serialization mapping container. Is extendable to provide serializability for
/// non-native Data types
/// </summary>
public class GH_VPArchive : VisualProgrammingArchive
{
  #region Properties

  public readonly Guid ArchiveId;

  public readonly string Preview;

  public readonly int MeshType;

  public readonly Color NormalPreview;

  public readonly Color SelectedPreview;

  public readonly DateTime Date;

  public readonly string Description;

  public readonly string Name;

  public readonly Bitmap? Thumbnail;

  public readonly Point ProjectionTarget;

  public readonly float ProjectionZoom;

  public readonly int RcpLayoutGroupCount;

  public readonly List<PluginData> PlugIns = [];

  public readonly List<RevisionData> Revisions = [];

  public readonly List<NamedView> NamedViews = [];

  public readonly IDictionary<string, object> AuthorData = new Dictionary<string, object>();

  public readonly List<SolutionState> SolutionStates = [];

  #endregion

  #region Constructors

  /// <summary>
  /// Reads the whole archive once. Every field is readonly, so later graph changes never update
  /// them. DocumentHeader, DefinitionProperties and RcpLayout are read without null checks and must
  /// be present. Author, thumbnail, libraries and state server are optional.
  /// </summary>
  public GH_VPArchive(GH_Archive archive, NodeGraph graph) : base(graph)
  {
    var root = new RootChunk(archive.GetRootNode);

    var definition = root.Definition;

    var thumbnail = root.Thumbnail;
    
    var header = definition.DocumentHeader;
    
    var props = definition.DefinitionProperties;
    
    var rcp = definition.RcpLayout;
    
    var libs = definition.GHALibraries;
    
    var author = definition.Author;

    //We can only embed mark-up data in the archive, and leave the interpretation to the consumer.
    if (author != null)
    {
      // Without an author chunk, AuthorData stays an empty dictionary.
      AuthorData = author.ExtractAllItems();
    }

    Thumbnail = thumbnail?.Thumbnail;
    
    ArchiveId = header.DocumentId;
    
    Preview = header.Preview;
    
    MeshType = header.PreviewMeshType;
    
    NormalPreview = header.PreviewNormal;
    
    SelectedPreview = header.PreviewSelected;

    RcpLayoutGroupCount = rcp.GroupCount;
    Date = props.Date;
    Description = props.Description;
    Name = props.Name;

    Revisions.AddRange(props.Revisions.Revisions.Select(r => new RevisionData(r)));
    
    //The imaging target 
    ProjectionTarget = props.Projection.Target;
    ProjectionZoom = props.Projection.Zoom;

    // View chunks are read only when the count is positive.
    if (props.Views.ViewCount > 0)
    {
      NamedViews.AddRange(props.Views.Views.Select(v => new NamedView(v)));
    }

    //This is a rare but possible scenario where a document has been saved without any solver history.
    if (definition.StateServer?.StatesCount > 0)
    {
      // A null StateServer makes the comparison false, so no states are read.
      SolutionStates.AddRange(definition.StateServer.States.Select(s => new SolutionState(s)));
    }

    //This wonderful chunk group will exist in the rare case that the document uses a component that is not built-in to
    //Rhino/GH. We must carry this through in some capacity, provided it exists
    if (libs != null)
    {
      PlugIns.AddRange(libs.Libraries.Select
                       (l => new PluginData
                       {
                         Name = l.Name,
                         Version = l.Version,
                         Author = l.Author,
                         Id = l.Id,
                         AssemblyName = l.AssemblyName,
                         AssemblyVersion = l.AssemblyVersion
                       }));
    }
    
    return;

  }

  #endregion

  #region Methods

  /// <summary>
  /// Only the graph receives the events. Archive-level fields keep the values they had at
  /// construction.
  /// </summary>
  public override void ApplyChanges(IEnumerable<IDiffEvent> changeEvents) => Graph.ApplyChanges(changeEvents);

  public GH_Archive ExtractInternalArchive() =>  GHWriter.Convert(this);

  /// <summary>
  /// Builds a copy by converting to a GH_Archive and reading it back, so the copy holds only what
  /// that round trip carries.
  /// </summary>
  public GH_VPArchive Duplicate() => GHReader.Read(ExtractInternalArchive());

  #endregion

}
