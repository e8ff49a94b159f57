/*
 * Wraps a git working directory through LibGit2Sharp, opening and disposing a new Repository on
 * each call instead of holding one. Validity, the current branch and the local branch names are
 * cached here, and the branch methods update that cache. Change listing diffs the HEAD tree
 * against the working directory; for modified VPFile entries it parses both sides into archives
 * and compares them into a DiffTree. TryMerge runs a normal git merge. On conflicts, it rebuilds
 * each VPFile changed on both sides from two patches made against the common base, writes the
 * results, stages everything and commits.
 */
using GHGit.Core.Diff.Events;
using GHGit.Core.Diff.Tree;
using LibGit2Sharp;
using SELNEVO.GitIntegration.Models;
using SELNEVO.IO.Hopper.Data;
using SELNEVO.IO.Hopper.FileIO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VisualProgrammingArchive = GHGit.Core.Data.VisualProgrammingArchive;
using Path = System.IO.Path;

namespace SELNEVO.GitIntegration.Data
{  
  public class VPRepository
  {
    private readonly string _path;
    /// <summary>
    /// Starts true. The constructor clears it for a null or non-repository path, and TryInitialize
    /// sets it again once git init produced a valid repository.
    /// </summary>
    public bool IsValid { get; private set; } = true;
    public string CurrentBranch { get; private set; } = string.Empty; 
    /// <summary>
    /// This is a snapshot taken when the repository was opened or initialized, extended by
    /// TryCheckoutRemoteBranch and TryCreateBranch. Branches made outside this instance only show
    /// up in a new instance. TrySwitchBranch, TryCreateBranch and TryMerge check names against this
    /// list, not against the repository.
    /// </summary>
    public IEnumerable<string> LocalBranches { get; private set; } = Enumerable.Empty<string>();

    public VPRepository(string path)
    {
      _path = path;
      if (path == null || !Repository.IsValid(path))
      {
        IsValid = false;
        return;
      }
      using (var repo = new Repository(path))
      {
        CurrentBranch = repo.Head.FriendlyName;
        // ToList materialises the names while the repository is still open; a lazy query would
        // otherwise run after disposal.
        LocalBranches = repo.Branches.Select(b => b.FriendlyName).ToList();
      }
    }

    public string TrackedPath => _path;

    /// <summary>
    /// Returns true without touching disk when already valid. Otherwise it runs git init in the
    /// tracked path, checks the result, and only then reloads the branch cache and marks the
    /// instance valid.
    /// </summary>
    public bool TryInitialize()
    {
      if (IsValid) return true;
      Repository.Init(TrackedPath);
      if (!Repository.IsValid(TrackedPath)) return false;
      using (var repo = new Repository(TrackedPath))
      {
        CurrentBranch = repo.Head.FriendlyName;
        LocalBranches = repo.Branches.Select(b => b.FriendlyName).ToList();
      }
      IsValid = true;
      return IsValid;
    }

    /// <summary>
    /// Fails with a null repo only when the directory is missing. The out value is set whenever the
    /// directory exists, even if init still left it invalid, so callers must check the return value
    /// rather than null.
    /// </summary>
    public static bool TryInitialize(string path, out VPRepository repo)
    {
      repo = null;
      if (!Directory.Exists(path)) return false;
      repo = new VPRepository(path);
      if (repo.IsValid) return true;
      Repository.Init(path);
      repo = new VPRepository(path);
      return repo.IsValid;
    }

    /// <summary>
    /// Both this overload and the one below read the old blob and the new content, parse them with
    /// GHReader and diff the two archives. This one also returns a TreePatch built on the old graph
    /// and the old archive itself. TryMerge applies the patch and writes that archive. It does not
    /// check the file type, so the caller filters to VPFile paths first. Non-modified entries give
    /// a ChangedItem with null Changes, and null patch and archive.
    /// </summary>
    private static ChangedItem GetChanges(Repository repo, TreeEntryChanges item, out TreePatch patch, out GH_VPArchive archive)
    {
      //LibGit2Sharp returns nonzero if there are either uncommited changes or if there are other
      //difference between two repos (?) so even if we have one commit we have a difference. Handle with this.
      patch = null;
      archive = null;
      if (item.Status == ChangeKind.Modified)
      {
        var oldBlob = repo.Lookup<Blob>(item.OldOid);
        var newBlob = repo.Lookup<Blob>(item.Oid);
        var reader = new GHReader();
        var oldStream = new MemoryStream();
        var newStream = new MemoryStream();

        // When the new object id is not in the object database, the new side is read from the file
        // on disk, using the entry's path relative to the working directory.
        if (newBlob == null)
        {
          using (var fs = new FileStream(Path.Combine(repo.Info.WorkingDirectory, item.Path), FileMode.Open))
          {
            fs.CopyTo(newStream);
          }
        }
        else
        {
          newBlob.GetContentStream().CopyTo(newStream);
        }
        
        oldBlob.GetContentStream().CopyTo(oldStream);
        reader.TryReadStream(oldStream, out VisualProgrammingArchive oldVp);
        reader.TryReadStream(newStream, out VisualProgrammingArchive newVp);
        var oldArchive = oldVp as GH_VPArchive;
        var newArchive = newVp as GH_VPArchive;
        var diffTree = new DiffTree(DiffEventFactory.CreateDiffEventStream(oldArchive, newArchive), oldArchive.Graph, newArchive.Graph);
        
        var change = new ChangedItem(item.Path, diffTree);
        patch =  new TreePatch(diffTree, oldArchive.Graph);
        archive = oldArchive;
        return change;
        
      }
      return new ChangedItem(item.Path, null);

    }
    
    /// <summary>
    /// Only entries that are both Modified and VPFile get a DiffTree. Added, deleted, renamed and
    /// plain-file entries come back with null Changes.
    /// </summary>
    private static ChangedItem GetChanges(Repository repo, TreeEntryChanges item)
    {
      //LibGit2Sharp returns nonzero if there are either uncommited changes or if there are other
      //difference between two repos (?) so even if we have one commit we have a difference. Handle with this.
      if (item.Status == ChangeKind.Modified && ChangedItem.GetItemType(item.Path) == ChangedItemType.VPFile)
      {
        var oldBlob = repo.Lookup<Blob>(item.OldOid);
        var newBlob = repo.Lookup<Blob>(item.Oid);
        var reader = new GHReader();
        var oldStream = new MemoryStream();
        var newStream = new MemoryStream();

        if (newBlob == null)
        {
          using (var fs = new FileStream(Path.Combine(repo.Info.WorkingDirectory, item.Path), FileMode.Open))
          {
            fs.CopyTo(newStream);
          }
        }
        else
        {
          newBlob.GetContentStream().CopyTo(newStream);
        }

        oldBlob.GetContentStream().CopyTo(oldStream);
        reader.TryReadStream(oldStream, out VisualProgrammingArchive oldArchive);
        reader.TryReadStream(newStream, out VisualProgrammingArchive newArchive);
        var diffTree = new DiffTree(DiffEventFactory.CreateDiffEventStream(oldArchive, newArchive), oldArchive.Graph, newArchive.Graph);
        return new ChangedItem(item.Path, diffTree);

      }
      return new ChangedItem(item.Path, null);

    }

    
    /// <summary>
    /// Returns an empty sequence for an invalid instance. The result is built into a list inside
    /// the using block, so it stays readable after the repository is closed.
    /// </summary>
    public IEnumerable<ChangedItem> GetChangedItems()
    {
      if (!IsValid) return Enumerable.Empty<ChangedItem>();
      var changes = new List<ChangedItem>();
      using (var repo = new Repository(_path))
      {
        Tree headTree;
        try
        {
         // With no commit yet, Tip is null and reading Tree throws; the catch turns that into an
         // empty result.
         headTree = repo.Head.Tip.Tree;
        }
        catch (Exception e)
        {
          // probably no commit exists!
          System.Console.WriteLine("No commits on repo because of " + e.Message + ", aborting");
          return Enumerable.Empty<ChangedItem>();
        }
        
        // Comparing the HEAD tree against the working directory alone reports every change between
        // the last commit and the files on disk, whether staged or not.
        foreach (var item in repo.Diff.Compare<TreeChanges>(headTree, DiffTargets.WorkingDirectory))
        {
          changes.Add(GetChanges(repo, item));
        }
      }

      return changes;
    }
    
    /// <summary>
    /// Lists the commits that touched relFilePath in topological order. Each one becomes a
    /// FileVersion with the commit's short message as Name. ToList runs the query before the
    /// repository is disposed.
    /// </summary>
    internal IEnumerable<FileVersion> GetAllVersions(string relFilePath)
    {
      using (var repo = new Repository(_path))
      {
        return repo.Commits.QueryBy(relFilePath, new CommitFilter {SortBy = CommitSortStrategies.Topological})
          .Select(entry => new FileVersion
          {
            Name = entry.Commit.MessageShort,
            Sha1 = entry.Commit.Sha,
            RelativeFilePath = relFilePath
          })
          .ToList();
      }
    }

    /// <summary>
    /// Returns null when the commit is unknown, when the path is absent from that commit, or when
    /// the path names something other than a blob, such as a folder. Otherwise it reads the blob's
    /// full stored size in bytes and attaches the commit author's email.
    /// </summary>
    internal VersionedFile GetVersionedFile(FileVersion version)
    {
      using (var repo = new Repository(_path))
      {
        var targetedCommit = repo.Lookup<Commit>(version.Sha1);
        if (targetedCommit == null) return null;
        var entry = targetedCommit[version.RelativeFilePath];
        if (entry == null || entry.TargetType != TreeEntryTargetType.Blob) return null;
        var blob = entry.Target as Blob;
        var size = repo.ObjectDatabase.RetrieveObjectMetadata(blob.Id).Size;
        using (var binaryReader = new BinaryReader(blob.GetContentStream()))
        {
          var content = binaryReader.ReadBytes((int)size);
          return VersionedFile.CreateInstance(version, content, targetedCommit.Author.Email);
        }
      }
    }
    
    /// <summary>
    /// Creates a local branch at the tip of origin/branchName, sets it to track that remote branch
    /// and checks it out. Any exception, including a missing remote branch whose lookup gives null,
    /// is logged and reported as false.
    /// </summary>
    public bool TryCheckoutRemoteBranch(string branchName)
    {
      var result = false;
      using (var repo = new Repository(_path))
      {
        string branch = "origin/" + branchName;
        Branch remoteBranch = null;
        try
        {
          remoteBranch = repo.Branches[branch];
          var localBranch = repo.CreateBranch(branchName, remoteBranch.Tip);
          repo.Branches.Update(localBranch, b => b.Remote = "origin",
            b => b.UpstreamBranch = "refs/heads/" + branchName);
          CurrentBranch = Commands.Checkout(repo, branchName).FriendlyName;
          // The cache grows by one name; for example ["main"] becomes ["main", "dev"] after
          // checking out "dev".
          LocalBranches = LocalBranches.Concat(Enumerable.Repeat(localBranch.FriendlyName, 1));
          result = true;
        }
        catch (Exception)
        {
          System.Console.WriteLine("Failed to find branch " + branch + " in remote");
        }
      }

      return result;
    }

    public bool TrySwitchBranch(string branch)
    {
      // Only names in the cached list are accepted, so a branch created outside this instance is
      // rejected here.
      if (string.IsNullOrEmpty(branch) || !LocalBranches.Contains(branch)) return false;
      using (var repo = new Repository(_path))
      {
        var localBranch = repo.Branches.Where(b => b.FriendlyName == branch).Single();
        Branch target;
        try
        {
          target = Commands.Checkout(repo, localBranch);
        }
        catch (CheckoutConflictException)
        {
          return false;
        }
        if (target != null)
        {
          CurrentBranch = target.FriendlyName;
          return true;
        }
        return false;
      }
    }

    /// <summary>
    /// Creates newBranch at the tip of a cached local baseBranch. Checkout is optional and only
    /// then moves CurrentBranch, but the new name is always added to the cache.
    /// </summary>
    public bool TryCreateBranch(string newBranch, string baseBranch, bool checkout)
    {
      if (string.IsNullOrEmpty(baseBranch) || !LocalBranches.Contains(baseBranch)) return false;
      using (var repo = new Repository(_path))
      {
        Branch source;
        try {
          source = repo.Branches[baseBranch];
        }
        catch (Exception e)
        {
          Console.WriteLine(e.Message);
          return false;
        }

        if (source == null) return false;
        var result = repo.CreateBranch(newBranch, source.Tip);
        if (checkout)
        {
          CurrentBranch = Commands.Checkout(repo, result).FriendlyName;
        }
        LocalBranches = LocalBranches.Concat(Enumerable.Repeat(result.FriendlyName, 1));
        return true;
      }
    }
    
    /// <summary>
    /// Uses the same signature as author and committer and returns the new commit's SHA. Whatever
    /// is in the index at that moment is committed.
    /// </summary>
    private static string CommitChanges(Repository repo, string commitMessage, Signature signature)
    {
      return repo.Commit(commitMessage, signature, signature).Sha;
    }
    
      public string CommitChanges(string commitMessage, string name, string email)
      {
        // The signature is timestamped with the current UTC time at the moment of the call.
        var signature = new Signature(name, email, DateTimeOffset.UtcNow);
        using (var repo = new Repository(_path))
        {
          return CommitChanges(repo, commitMessage, signature);
        }
      }

      private static void StageChanges(Repository repo) 
      {
        // The "*" pathspec stages every changed path in the working directory, not only VPFile
        // entries.
        Commands.Stage(repo, "*");
      }
      
      public void StageChanges() 
      {
        using (var repo = new Repository(_path))
        {
          StageChanges(repo);
        }
      }
      
      private static void StageChange(Repository repo, string path) 
      {
        Commands.Stage(repo, path);
      }
      
      public void StageChange(string path) 
      {
        using (var repo = new Repository(_path))
        {
          StageChange(repo, path);
        }
      }
      
      private static void StageChange(Repository repo, ChangedItem change) 
      {
        Commands.Stage(repo, change.Path);
      }
      
      public void StageChange(ChangedItem change) 
      {
        using (var repo = new Repository(_path))
        {
          StageChange(repo, change);
        }
      }

      public void UnstageChange(ChangedItem change)
      {
        using (var repo = new Repository(_path))
        {
          Commands.Unstage(repo, change.Path);
        }
      }
      
      public void UnstageChanges() 
      {
        using (var repo = new Repository(_path))
        {
          Commands.Unstage(repo, "*");
        }
      }

      public void UnstageChanges(IEnumerable<ChangedItem> changes)
      {
        using (var repo = new Repository(_path))
        {
          Commands.Unstage(repo, changes.Select(c => c.Path));
        }
      }
      
  
      /// <summary>
      /// Counts index entries that are modified or newly added relative to HEAD. The repository
      /// status is read fresh on each call.
      /// </summary>
      private static bool HasStagedChanges(Repository repo)
      {
        var result = repo.RetrieveStatus();
        return result.Staged.Count() > 0 || result.Added.Count() > 0;
      }
      
      public bool HasStagedChanges()
      {
        using (var repo = new Repository(_path))
        { 
          return HasStagedChanges(repo);
        }
      }

      public void StashChanges(string name, string email)
      {
        using (var repo = new Repository(_path))
        {
          // Stashes the current working directory and index changes with default modifiers, under
          // a signature timestamped now.
          repo.Stashes.Add(new Signature(name, email, DateTimeOffset.UtcNow), StashModifiers.Default);
        }
      }

      public void RevertChanges(ChangedItem change)
      {
        using(var repo = new Repository(_path))
        {
          // Force overwrites the working copy, so local edits to that path are discarded in favour
          // of the HEAD version.
          var options = new CheckoutOptions { CheckoutModifiers = CheckoutModifiers.Force };
          repo.CheckoutPaths(repo.Head.FriendlyName, new[] { change.Path }, options);
        } 
      }

      
      
      /// <summary>
      /// Force-checks out one path as it was in the target commit, overwriting the working file.
      /// The public overload reports false only when the SHA does not resolve to a commit.
      /// </summary>
      private static bool TryCheckout(Repository repo, Commit targetCommit, string relativeFilePath)
      {
        repo.CheckoutPaths(targetCommit.Sha, new[] { relativeFilePath }, new CheckoutOptions { CheckoutModifiers = CheckoutModifiers.Force });
        return true;
      }

      public bool TryCheckout(string relativeFilePath, string sha1OfTargetCommit)
      {
        using (var repo = new Repository(_path))
        {
          var commit = repo.Lookup<Commit>(sha1OfTargetCommit);
          if (commit == null) return false;
          return TryCheckout(repo, commit, relativeFilePath);
        }
      }

      public void Pull(string name, string email)
      {
        using (var repo = new Repository(_path))
        {
          Signature signature = new Signature(name, email, DateTimeOffset.UtcNow);
          // The signature is used for any merge commit that the pull creates; default pull options
          // apply.
          Commands.Pull(repo, signature, new PullOptions { });
        }
      }

      public void Fetch(string remote)
      {
        using (var repo = new Repository(_path))
        {
          // A null or empty remote falls back to "origin". The empty refspec list means the
          // remote's configured refspecs are fetched.
          Commands.Fetch(repo, string.IsNullOrEmpty(remote) ? "origin" : remote, Enumerable.Empty<string>(), new FetchOptions(), $"Fetching from {repo}");
        }
      }

      //Push only works for the current branch
      public void Push()
      {
        using (var repo = new Repository(_path))
        {
          // Single throws unless CurrentBranch names exactly one branch, so an empty CurrentBranch
          // fails here.
          var branch = repo.Branches.Where(b => b.FriendlyName == CurrentBranch).Single();
          // Before pushing, the branch is set to track origin under its own canonical name, so the
          // push targets a remote branch with the same name.
          repo.Network.Push(repo.Branches.Update(branch, b => b.Remote = "origin", b => b.UpstreamBranch = branch.CanonicalName));
        }
      }
      /// <summary>
      /// Creates the target directory if it is missing. A clone exception is only logged; success
      /// is then judged by whether the directory is a valid repository afterwards.
      /// </summary>
      public static bool TryClone(string remoteUrl, string localDirectory, out VPRepository repo)
      {
        repo = null;
        //This creates a *NEW DIRECTORY*
        if (!Directory.Exists(localDirectory))
        {
          Directory.CreateDirectory(localDirectory);
        }

        try
        {
          Repository.Clone(remoteUrl, localDirectory);
        }
        catch (Exception e)
        {
          System.Console.WriteLine(e.Message);
        }
        repo = new VPRepository(localDirectory);
        if (repo.IsValid) return true;
        repo = null;
        return false;
      }
      /// <summary>
      /// Both names must be non-empty and in the cached branch list. The method checks out the
      /// receiving branch and merges the other branch into it. Any outcome other than conflicts,
      /// such as up-to-date, fast-forward or a merge commit, returns true at once. Any exception
      /// inside the try, including a missing merge base or patches that cannot be merged, is logged
      /// and gives false.
      /// </summary>
      public bool TryMerge(string receivingBranch, string mergedBranch, string authorName, string authorEmail)
      {
        if (string.IsNullOrEmpty(receivingBranch) || string.IsNullOrEmpty(mergedBranch)) return false;
        if (!LocalBranches.Contains(receivingBranch) || !LocalBranches.Contains(mergedBranch)) return false;
        var signature = new Signature(authorName, authorEmail, DateTimeOffset.UtcNow);
        Branch receiving = null;
        Branch merged = null;
        var archives = new Dictionary<string, VisualProgrammingArchive>();
        try
        {
          using (var repo = new Repository(_path))
          {
            receiving = repo.Branches[receivingBranch];
            merged = repo.Branches[mergedBranch];
            if (receiving == null || merged == null) return false;
            Commands.Checkout(repo, receiving);
            var result = repo.Merge(merged, signature);
            if (result.Status != MergeStatus.Conflicts) return true;
            if (result.Status == MergeStatus.Conflicts)
            {
              //Not fastforwaring 
              var ourCommit = repo.Head.Tip;
              var theirCommit = merged.Tip;
              var commonBase = repo.ObjectDatabase.FindMergeBase(ourCommit, theirCommit);
              if (commonBase == null)
              {
                throw new ArgumentException($"Failed to find common base for {ourCommit} and {theirCommit}!");
              }
              // Both diffs start from the common base, so each side's changes are measured from
              // the same starting version.
              var treeChanges1 = repo.Diff.Compare<TreeChanges>(commonBase.Tree, ourCommit.Tree);
              var treeChanges2 = repo.Diff.Compare<TreeChanges>(commonBase.Tree, theirCommit.Tree);
              var changedTrees1 = new Dictionary<string, TreeEntryChanges>();
              var changedTrees2 = new Dictionary<string, TreeEntryChanges>();
              foreach (var modTree in treeChanges1.Modified)
              {
                changedTrees1.Add(modTree.Path, modTree);
              }

              foreach (var modTree in treeChanges2.Modified)
              {
                changedTrees2.Add(modTree.Path, modTree);
              }

              // Only paths modified on both sides are handled. For example, "a.gh" changed in both
              // branches is patched, while "b.txt" changed only in the merged branch is left to
              // git. A conflicted non-VPFile path aborts with false.
              foreach (var filename in changedTrees1.Keys.Where(changedTrees2.ContainsKey))
              {
                if (ChangedItem.GetItemType(filename) != ChangedItemType.VPFile)
                {
                  if (repo.Index.Conflicts[filename] != null) return false;
                  continue;
                }
                // Both patches are built against the base version of the file, and the archive
                // returned here is that base version. The merged patch is applied to it, and that
                // archive is what gets written.
                var change1 = GetChanges(repo, changedTrees1[filename], out TreePatch patch1,
                  out GH_VPArchive archive);
                var change2 = GetChanges(repo, changedTrees2[filename], out TreePatch patch2,
                  out _);
                if (!patch1.TryMerge(patch2)){
                  throw new ArgumentException($"Failed to merge {change1} and {change2}!");
                }

                if (!patch1.TryPatch())
                {
                  Console.WriteLine("Failed to apply patch!");
                  return false;
                }
                
                // The key is the absolute path in the working directory, matching where GHWriter
                // writes the patched archive.
                var path = Path.Combine(repo.Info.WorkingDirectory, change1.Path);
                archives.Add(path, archive);
              }
            }
          }
        }
        catch (Exception e)
        {
          Console.WriteLine(e);
          return false;
        }
        // Writing happens after the repository handle is closed. A failed write returns false and
        // skips staging and committing.
        var writer = new GHWriter();
        foreach (var file in archives.Keys)
          {
            if (!writer.TryWrite(archives[file], file))
            {
              Console.WriteLine("Failed to apply patch!");
              return false;
            }
          }
        // StageChanges stages all working-directory changes, not just the patched files. When
        // nothing ends up staged, no commit is made and the result is false.
        StageChanges();
        if (!HasStagedChanges()) {
          return false;
          
        }
        CommitChanges($"Merge-patched vp files with changes from {mergedBranch}", authorName, authorEmail);
        return true;
      }
  }
}
