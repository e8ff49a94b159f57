namespace SELNEVO.GitIntegration.Models
{
  /// <summary>Represents a versioned file, with a version model and its content.</summary>
  public class VersionedFile
  {
    /// <summary>The version information of the file.</summary>
    public FileVersion Version { get; private set; }

    /// <summary>The raw data stored in the file.</summary>
    public byte[] Content { get; private set; }

    /// <summary>The email address of the VP file's author.</summary>
    public string AuthorMail { get; private set; }

    /// <summary>Creates an instance of a VersionedFile from specified properties.</summary>
    /// <param name="version">The version information of the file.</param>
    /// <param name="content">The actual serialized file content.</param>
    /// <param name="authorMail">The email address of the VP file's author.</param>
    internal static VersionedFile CreateInstance(FileVersion version, byte[] content, string authorMail)
    {
      // No argument is checked, so nulls are kept. The array is stored as passed, not copied, so
      // later changes by the caller show through Content.
      return new VersionedFile { Version = version, Content = content, AuthorMail = authorMail };
    }
  }
}
