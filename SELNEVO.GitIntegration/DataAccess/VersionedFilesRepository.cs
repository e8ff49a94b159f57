/*
 * Implements file versioning on top of VPRepository: a version is a commit that holds only one
 * staged file. Reading versions lists the commits that touched the path. Making a version active
 * writes that commit's bytes over the working file. Author name and email for new commits come
 * from the injected user info service.
 */
using GHGit.Core.DataAccess;
using SELNEVO.GitIntegration.Data;
using SELNEVO.GitIntegration.Models;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SELNEVO.GitIntegration.DataAccess
{
  public static class VersionedFilesRepositoryFactory
  {
    public static IVersionedFilesRepository CreateInstance(IUserInfoService userInfoService)
    {
      return new VersionedFilesRepository(userInfoService);
    }
  }
    
  internal class VersionedFilesRepository : IVersionedFilesRepository
  {
    private readonly IUserInfoService _userInfoService;

    internal VersionedFilesRepository(IUserInfoService userInfoService)
    {
      _userInfoService = userInfoService;
    }

    /// <summary>
    /// Unstages everything first so the commit holds only this path. If the file matches HEAD,
    /// nothing gets staged and the result is a default FileVersion with null fields.
    /// </summary>
    FileVersion IVersionedFilesRepository.Create(VPRepository repo, string path, string name)
    {
      if (repo.HasStagedChanges())
      {
        repo.UnstageChanges();
      }
      repo.StageChange(path);
      if (!repo.HasStagedChanges()) 
      {
        return default(FileVersion);
        
      }
      var sha1 = repo.CommitChanges(name, _userInfoService.GetCurrentUserName(), _userInfoService.GetCurrentUserEmail());
      return new FileVersion { Name = name, Sha1 = sha1, RelativeFilePath = path};
    }

    VersionedFile IVersionedFilesRepository.Read(VPRepository repo, FileVersion version)
    {
      return repo.GetVersionedFile(version);
    }

    IEnumerable<FileVersion> IVersionedFilesRepository.ReadAll(VPRepository repo, string path)
    {
      return repo.GetAllVersions(path);
    }

    /// <summary>
    /// The active version is the first commit in GetAllVersions' topological order, or null when no
    /// commit touched the path.
    /// </summary>
    FileVersion? IVersionedFilesRepository.TryGetActiveVersion(VPRepository repo, string path)
    {
      return repo.GetAllVersions(path).Cast<FileVersion?>().FirstOrDefault();
    }

    /// <summary>
    /// Builds the target path as the tracked path plus the version's relative path. It returns
    /// false only when writing the file throws.
    /// </summary>
    bool IVersionedFilesRepository.TryMakeVersionActive(VPRepository repo, FileVersion version)
    {
      var versionedFile = repo.GetVersionedFile(version);
      var path = Path.Combine(repo.TrackedPath, version.RelativeFilePath);
      try
      {
        File.WriteAllBytes(path, versionedFile.Content);
      }
      catch (System.Exception)
      {
        return false;
      }
      return true;
    }
  }
}
