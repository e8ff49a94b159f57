/*
 * Exercises VPRepository on real git repositories in new temp folders. NewRepository commits a
 * definition and a text file on master, and NewRemote clones one bare so it can act as a remote
 * reached by path. Each test drives VPRepository for the user's actions, and opens the same folder
 * with LibGit2Sharp's Repository to check heads, branches and stashes, disposing it at once. The
 * tests cover working-copy changes, branches and stashes, remotes, merging a definition edited on
 * two branches, and file versions kept through the versioned-files repository.
 */
using GHGit.Core.DataAccess;
using GHGit.Core.Diff.Events;
using LibGit2Sharp;
using SELNEVO.GitIntegration.Data;
using SELNEVO.GitIntegration.DataAccess;
using Xunit;

namespace BranchHopper.Tests
{
    public class GitTests
    {
        /// <summary>
        /// The author of every commit, and the identity UserInfo hands to the versions repository.
        /// </summary>
        internal const string User = "Tester", Mail = "tester@users.example";

        /// <summary>A repository holding sample.gh and notes.txt in one commit on master.</summary>
        internal static VPRepository NewRepository(out string folder)
        {
            folder = Sample.TempFolder();
            // TryInitialize both creates the repository and returns an object over it; the files
            // are staged and committed through that object.
            Assert.True(VPRepository.TryInitialize(folder, out var repo));
            new Sample().Save(Path.Combine(folder, "sample.gh"));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "notes");
            repo.StageChanges();
            repo.CommitChanges("first", User, Mail);
            // The caller gets a new VPRepository opened over the folder, not the one used for the
            // first commit.
            return new VPRepository(folder);
        }

        /// <summary>A bare repository cloned from a new one, as a remote given by its path.</summary>
        internal static string NewRemote()
        {
            NewRepository(out var source);
            var bare = Sample.TempFolder();
            // The source repository is left behind; only the bare copy is used, given as a folder
            // path.
            Repository.Clone(source, bare, new CloneOptions { IsBare = true });
            return bare;
        }

        private static string Head(string folder)
        {
            // Disposed on return, so this handle does not keep the folder open.
            using var repo = new Repository(folder);
            return repo.Head.Tip.Sha;
        }

        [Fact]
        public void OpensAndInitializesFolders()
        {
            var folder = Sample.TempFolder();
            var repo = new VPRepository(folder);

            // A folder with no repository is not valid, and it reports no changed items rather
            // than failing.
            Assert.False(repo.IsValid);
            Assert.Empty(repo.GetChangedItems());
            Assert.True(repo.TryInitialize());
            Assert.True(repo.IsValid);
            Assert.True(new VPRepository(folder).IsValid);
            // Initializing a folder that does not exist fails.
            Assert.False(VPRepository.TryInitialize(Path.Combine(folder, "missing"), out _));
        }

        [Fact]
        public void ChangedItemsStageCommitAndRevert()
        {
            var repo = NewRepository(out var folder);
            // Only the slider value differs, so the definition shows one root event of kind
            // DataChanged.
            new Sample { SliderValue = 9 }.Save(Path.Combine(folder, "sample.gh"));
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "more notes");

            var items = repo.GetChangedItems().ToList();
            var gh = items.Single(i => i.Path == "sample.gh");
            Assert.Equal(ChangedItemType.VPFile, gh.Type);
            Assert.Equal(DiffEventType.DataChanged, gh.Changes.GetRootNodes().Single().EventType);
            // Files that are not definitions carry no diff events and are typed File.
            Assert.Null(items.Single(i => i.Path == "notes.txt").Changes);
            Assert.Equal(ChangedItemType.File, items.Single(i => i.Path == "notes.txt").Type);

            Assert.False(repo.HasStagedChanges());
            repo.StageChange(gh);
            Assert.True(repo.HasStagedChanges());
            repo.UnstageChange(gh);
            Assert.False(repo.HasStagedChanges());
            repo.StageChanges();
            // After staging everything, unstaging the listed items leaves nothing staged.
            repo.UnstageChanges(items);
            Assert.False(repo.HasStagedChanges());

            // Reverting discards the working edit and puts back the committed text.
            repo.RevertChanges(items.Single(i => i.Path == "notes.txt"));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(folder, "notes.txt")));
            repo.StageChange("sample.gh");
            var sha = repo.CommitChanges("slider", User, Mail);
            Assert.Equal(sha, Head(folder));
            // The notes edit was reverted and the definition committed, so nothing is left to
            // report.
            Assert.Empty(repo.GetChangedItems());
        }

        [Fact]
        public void BranchesSwitchCheckoutAndStash()
        {
            var repo = NewRepository(out var folder);
            var first = Head(folder);
            Assert.Equal("master", repo.CurrentBranch);
            Assert.Equal(new[] { "master" }, repo.LocalBranches);

            // With false the branch is only created; with true, as in the next successful call,
            // the repository also switches to it. A missing start point fails.
            Assert.True(repo.TryCreateBranch("feature", "master", false));
            Assert.Equal("master", repo.CurrentBranch);
            Assert.False(repo.TryCreateBranch("other", "missing", false));
            Assert.True(repo.TryCreateBranch("other", "master", true));
            // A new object over the folder sees the switch, so the current branch is read from
            // git.
            Assert.Equal("other", new VPRepository(folder).CurrentBranch);
            Assert.Equal("other", repo.CurrentBranch);
            Assert.True(repo.TrySwitchBranch("feature"));
            Assert.Equal("feature", repo.CurrentBranch);
            Assert.False(repo.TrySwitchBranch("missing"));

            new Sample { SliderValue = 9 }.Save(Path.Combine(folder, "sample.gh"));
            // Stashing takes the definition edit out of the working copy and leaves one stash
            // entry.
            repo.StashChanges(User, Mail);
            Assert.Empty(repo.GetChangedItems());
            using (var git = new Repository(folder))
            {
                Assert.Single(git.Stashes);
            }

            repo.StageChanges();
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "second");
            repo.StageChanges();
            repo.CommitChanges("second", User, Mail);
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "unsaved");
            // Checking out one file at the first commit overwrites its unsaved text but leaves the
            // branch as it was.
            Assert.True(repo.TryCheckout("notes.txt", first));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(folder, "notes.txt")));
            Assert.Equal("feature", new VPRepository(folder).CurrentBranch);
            Assert.False(repo.TryCheckout("notes.txt", "0000000000000000000000000000000000000000"));
        }

        [Fact]
        public void CloneFetchPullPushAndRemoteBranches()
        {
            var remote = NewRemote();
            var target = Path.Combine(Sample.TempFolder(), "mine");
            Assert.True(VPRepository.TryClone(remote, target, out var mine));
            Assert.True(VPRepository.TryClone(remote, Path.Combine(Sample.TempFolder(), "theirs"), out var theirs));
            Assert.False(VPRepository.TryClone(Path.Combine(remote, "missing"), Sample.TempFolder(), out _));

            // The other clone commits and pushes master, then pushes a new branch that starts at
            // that same commit.
            File.WriteAllText(Path.Combine(theirs.TrackedPath, "notes.txt"), "theirs");
            theirs.StageChanges();
            var pushed = theirs.CommitChanges("theirs", User, Mail);
            theirs.Push();
            Assert.True(theirs.TryCreateBranch("new", "master", false) && theirs.TrySwitchBranch("new"));
            theirs.Push();
            using (var git = new Repository(remote))
            {
                Assert.Equal(pushed, git.Branches["new"].Tip.Sha);
                // This branch is made only in the remote, so mine can know it only as a remote
                // branch.
                git.CreateBranch("feature", git.Head.Tip);
            }

            // Fetching moves origin/master to the pushed commit; mine's head stays behind until
            // the pull.
            mine.Fetch(string.Empty);
            using (var git = new Repository(target))
            {
                Assert.Equal(pushed, git.Branches["origin/master"].Tip.Sha);
                Assert.NotEqual(pushed, git.Head.Tip.Sha);
            }
            mine.Pull(User, Mail);
            Assert.Equal(pushed, Head(target));
            // Checks out the remote-only branch as a local branch and switches to it.
            Assert.True(mine.TryCheckoutRemoteBranch("feature"));
            Assert.Equal("feature", new VPRepository(target).CurrentBranch);
            mine.Pull(User, Mail);
            File.WriteAllText(Path.Combine(target, "notes.txt"), "feature");
            mine.StageChanges();
            var onFeature = mine.CommitChanges("feature", User, Mail);
            // Pushing from the local feature branch moves the remote's feature branch to the new
            // commit.
            mine.Push();
            Assert.True(mine.TrySwitchBranch("master") && mine.TrySwitchBranch("feature"));
            using (var git = new Repository(remote))
            {
                Assert.Equal(onFeature, git.Branches["feature"].Tip.Sha);
            }
            Assert.False(mine.TryCheckoutRemoteBranch("missing"));
        }

        [Fact]
        public void MergeOfOneDefinitionEditedOnTwoBranches()
        {
            var repo = NewRepository(out var folder);
            var file = Path.Combine(folder, "sample.gh");
            var notes = Path.Combine(folder, "notes.txt");
            // Three lines, so each branch can change a different line of notes.txt.
            File.WriteAllText(notes, "a\nb\nc\n");
            repo.StageChanges();
            repo.CommitChanges("notes", User, Mail);
            Assert.True(repo.TryCreateBranch("theirs", "master", true));
            // Theirs changes the slider and the number and adds Extra. Ours, below, moves the
            // addition and drops the panel-to-B wire, so the two edits touch different parts of
            // the definition.
            new Sample { SliderValue = 8, NumberValue = 3, WithExtra = true }.Save(file);
            File.WriteAllText(notes, "a\nb\nc theirs\n");
            repo.StageChanges();
            repo.CommitChanges("their edit", User, Mail);
            Assert.True(repo.TrySwitchBranch("master"));
            new Sample { AddX = 150, WirePanelToAdd = false }.Save(file);
            File.WriteAllText(notes, "a ours\nb\nc\n");
            repo.StageChanges();
            repo.CommitChanges("our edit", User, Mail);

            Assert.True(repo.TryMerge("master", "theirs", User, Mail));

            using (var git = new Repository(folder))
            {
                // Two parents show that a merge commit was made.
                Assert.Equal(2, git.Head.Tip.Parents.Count());
            }
            Assert.True(new SELNEVO.IO.Hopper.FileIO.GHReader().TryReadFile(file, out var merged));
            // The merged file must equal a sample with all five edits combined, with no diff
            // events between them. The notes file merges line by line.
            Assert.Empty(DiffEventFactory.CreateDiffEventStream(merged, FileIOTests.Read(new Sample { AddX = 150, WirePanelToAdd = false, SliderValue = 8, NumberValue = 3, WithExtra = true })));
            Assert.Equal("a ours\nb\nc theirs\n", File.ReadAllText(notes));

            // a clean merge: the branches changed different files
            Assert.True(repo.TrySwitchBranch("theirs"));
            new Sample { WithExtra = true }.Save(Path.Combine(folder, "plot.gh"));
            repo.StageChanges();
            repo.CommitChanges("their plot", User, Mail);
            Assert.True(repo.TrySwitchBranch("master"));
            File.WriteAllText(Path.Combine(folder, "readme.md"), "ours");
            repo.StageChanges();
            repo.CommitChanges("our readme", User, Mail);
            Assert.True(repo.TryMerge("master", "theirs", User, Mail));
            // Their new definition is present after the merge.
            Assert.True(File.Exists(Path.Combine(folder, "plot.gh")));

            // the same line of a text file edited on both branches: no merge commit
            Assert.True(repo.TrySwitchBranch("theirs"));
            // Each side rewrites notes.txt as one different line, which conflicts. The definitions
            // also differ, but in parts that would merge on their own.
            File.WriteAllText(notes, "theirs");
            new Sample { SliderValue = 2 }.Save(file);
            repo.StageChanges();
            repo.CommitChanges("their notes", User, Mail);
            Assert.True(repo.TrySwitchBranch("master"));
            File.WriteAllText(notes, "ours");
            new Sample { AddX = 120 }.Save(file);
            repo.StageChanges();
            var ours = repo.CommitChanges("our notes", User, Mail);
            // The merge fails as a whole: no commit is made and head stays at our last commit.
            Assert.False(repo.TryMerge("master", "theirs", User, Mail));
            Assert.Equal(ours, Head(folder));
        }

        /// <summary>
        /// Gives the versions repository the fixed test identity.
        /// </summary>
        private class UserInfo : IUserInfoService
        {
            public string GetCurrentUserName() => User;

            public string GetCurrentUserEmail() => Mail;
        }

        [Fact]
        public void FileVersionsAreCreatedListedReadAndMadeActive()
        {
            var repo = NewRepository(out var folder);
            var versions = VersionedFilesRepositoryFactory.CreateInstance(new UserInfo());
            var file = Path.Combine(folder, "sample.gh");
            // An unrelated edit that must stay out of the version commits.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "unversioned");
            new Sample { SliderValue = 1 }.Save(file);
            // Creating a version commits the current state of that one file under the given name.
            var v1 = versions.Create(repo, "sample.gh", "v_001");
            var v1Bytes = File.ReadAllBytes(file);
            new Sample { SliderValue = 2 }.Save(file);
            var v2 = versions.Create(repo, "sample.gh", "v_002");

            // Versions are listed newest first, and the repository's first commit counts as a
            // version under its message.
            Assert.Equal(new[] { "v_002", "v_001", "first" }, versions.ReadAll(repo, "sample.gh").Select(v => v.Name));
            // Only notes.txt is left changed, since creating versions committed the definition and
            // nothing else.
            Assert.Equal("notes.txt", repo.GetChangedItems().Single().Path);
            var read = versions.Read(repo, v1);
            Assert.Equal(v1Bytes, read.Content);
            Assert.Equal(Mail, read.AuthorMail);
            // The latest created version is the active one.
            Assert.Equal(v2.Sha1, versions.TryGetActiveVersion(repo, "sample.gh").Value.Sha1);

            // Making v1 active writes its committed bytes back into the working file.
            Assert.True(versions.TryMakeVersionActive(repo, v1));
            Assert.Equal(v1Bytes, File.ReadAllBytes(file));
        }
    }
}
