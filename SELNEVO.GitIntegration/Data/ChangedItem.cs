/*
 * Records one changed path, its item type worked out from the path, and an optional DiffTree of
 * graph changes that only modified VPFile entries carry.
 */
using System;
using GHGit.Core.Diff.Tree;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.FileIO;
using VisualProgrammingArchive = GHGit.Core.Data.VisualProgrammingArchive;

namespace SELNEVO.GitIntegration.Data
{
  /// <summary>A file system item changed in a repository.</summary>
  public class ChangedItem
  {
    public readonly string Path;
    public readonly ChangedItemType Type;
    public readonly DiffTree Changes;
    
    internal ChangedItem(string path, DiffTree changes = null)
    {
      Path = path;
      Type = GetItemType(path);
      Changes = changes;
    }
    
    internal static ChangedItemType GetItemType(string path)
    {
      if (path == null) throw new ArgumentNullException("null path has no item type!");
      // The match is on the extension alone and is case-sensitive. For example, "a.gh" is VPFile,
      // "a.GH" and "notes.txt" are File, and "Makefile" is Folder. A null path throws
      // ArgumentNullException.
      switch(System.IO.Path.GetExtension(path)) 
      {
          case "":
              return ChangedItemType.Folder;
          case ".gh":
          case ".ghx":
              return ChangedItemType.VPFile;
          default:
              return ChangedItemType.File;
      }
    }
  }
}
