/*
 * Wraps a path in a VPRepository whose IsValid is false for null or non-repository paths.
 */
using LibGit2Sharp;
using SELNEVO.GitIntegration.Data;
using SELNEVO.GitIntegration.Models;

namespace SELNEVO.GitIntegration
{
  public static class RepositoryReader
  {
    public static VPRepository Read(string path)
    {
      return new VPRepository(path);
    }
  }
}
