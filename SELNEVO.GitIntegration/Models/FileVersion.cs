using LibGit2Sharp;

namespace SELNEVO.GitIntegration.Models
{
  /// <summary>Represents one version of a versioned file, without content.</summary>
  public struct FileVersion
  {
    /// <summary>The first line of the commit message.</summary>
    public string Name { get; set; }

    /// <summary>The SHA1 value of the commit.</summary>
    public string Sha1 { get; set; }

    /// <summary>The path to the versioned file, relative to its repository.</summary>
    public string RelativeFilePath { get; set; }

    public override string ToString()
    {
      // Null properties, as in a default instance, concatenate as empty text instead of throwing.
      return "FileVersion: " + Name + " for file " + RelativeFilePath + " at commit " + Sha1;
    }
  }
}
