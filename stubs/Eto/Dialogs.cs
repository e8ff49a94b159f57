// Stand-in for the Eto.Forms UI toolkit (no served package): common dialogs keep their values; ShowDialog returns DialogResult.Cancel at once (no user to pick).
using System.Collections.ObjectModel;

namespace Eto.Forms
{
    public enum DialogResult
    {
        None,
        Ok,
        Cancel
    }

    public abstract class CommonDialog
    {
        public DialogResult ShowDialog(Window parent)
        {
            return DialogResult.Cancel;
        }
    }

    // "Name|*.ext;*.ext2", the form callers pass to Filters.Add.
    public class FileFilter
    {
        public FileFilter(string name, params string[] extensions)
        {
            Name = name;
            Extensions = extensions;
        }

        public string Name { get; set; }

        public string[] Extensions { get; set; }

        public static implicit operator FileFilter(string filter)
        {
            var parts = filter.Split('|');
            var extensions = parts.Length > 1 ? parts[1].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            return new FileFilter(parts[0], extensions);
        }
    }

    public abstract class FileDialog : CommonDialog
    {
        public Collection<FileFilter> Filters { get; } = new Collection<FileFilter>();

        public string FileName { get; set; }
    }

    public class SaveFileDialog : FileDialog
    {
    }

    public class OpenFileDialog : FileDialog
    {
    }

    public class SelectFolderDialog : CommonDialog
    {
        public string Directory { get; set; }
    }
}
