// Stand-in for McNeel's Grasshopper (host program, not available here): the list of open documents; .gh files are opened through GH_IO.
using System.Collections;
using GH_IO.Serialization;

namespace Grasshopper.Kernel
{
    public class GH_DocumentServer : IEnumerable<GH_Document>
    {
        public delegate void DocumentAddedEventHandler(GH_DocumentServer sender, GH_Document doc);

        public delegate void DocumentRemovedEventHandler(GH_DocumentServer sender, GH_Document doc);

        private readonly List<GH_Document> _documents = new List<GH_Document>();

        internal GH_DocumentServer()
        {
        }

        public event DocumentAddedEventHandler DocumentAdded;

        public event DocumentRemovedEventHandler DocumentRemoved;

        public int DocumentCount => _documents.Count;

        // Opens the file (ReadFromFile + ExtractObject(doc, "Definition")); a file that is open already is not read again.
        // Returns null if the file cannot be read.
        public GH_Document AddDocument(string path, bool makeActive)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            var doc = _documents.FirstOrDefault(d => d.IsFilePathDefined && SamePath(d.FilePath, path));
            if (doc == null)
            {
                var archive = new GH_Archive();
                if (!archive.ReadFromFile(path))
                {
                    return null;
                }
                doc = new GH_Document();
                if (!archive.ExtractObject(doc, "Definition"))
                {
                    return null;
                }
                doc.FilePath = path;
                AddDocument(doc);
            }
            if (makeActive)
            {
                PromoteDocument(doc);
            }
            return doc;
        }

        public void AddDocument(GH_Document doc)
        {
            if (doc == null || _documents.Contains(doc))
            {
                return;
            }
            _documents.Add(doc);
            doc.Context = GH_DocumentContext.Loaded;
            DocumentAdded?.Invoke(this, doc);
        }

        // Moves the document to the front and shows it on the canvas.
        public void PromoteDocument(GH_Document doc)
        {
            if (!_documents.Remove(doc))
            {
                return;
            }
            _documents.Insert(0, doc);
            if (Instances.ActiveCanvas != null)
            {
                Instances.ActiveCanvas.Document = doc;
            }
        }

        // Closes the document: its Context becomes Close before the canvas drops it (the canvas then shows no document).
        public bool RemoveDocument(GH_Document doc)
        {
            if (!_documents.Contains(doc))
            {
                return false;
            }
            doc.Context = GH_DocumentContext.Close;
            if (Instances.ActiveCanvas != null && Instances.ActiveCanvas.Document == doc)
            {
                Instances.ActiveCanvas.Document = null;
            }
            _documents.Remove(doc);
            DocumentRemoved?.Invoke(this, doc);
            return true;
        }

        public IEnumerator<GH_Document> GetEnumerator()
        {
            return _documents.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private static bool SamePath(string a, string b)
        {
            return string.Equals(Path.GetFullPath(a), Path.GetFullPath(b), StringComparison.Ordinal);
        }
    }

    public class GH_GHALoadingEventArgs : EventArgs
    {
    }
}
