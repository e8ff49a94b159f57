// Stand-in for McNeel's Grasshopper (host program, not available here): a document holds its definition as a GH_IO chunk "Definition"; its objects are read from that chunk.
using System.Drawing;
using GH_IO;
using GH_IO.Serialization;

namespace Grasshopper.Kernel
{
    public enum GH_DocumentContext
    {
        None,
        Loaded,
        Close
    }

    public enum GH_UndoOperation
    {
        Record,
        Undo,
        Redo
    }

    public class GH_Document : GH_ISerializable
    {
        public delegate void UndoStateChangedEventHandler(object sender, GH_DocUndoEventArgs e);

        public delegate void ModifiedChangedEventHandler(object sender, GH_DocModifiedEventArgs e);

        public delegate void FilePathChangedEventHandler(object sender, GH_DocFilePathEventArgs e);

        public delegate void ObjectsDeletedEventHandler(object sender, GH_DocObjectEventArgs e);

        private GH_LooseChunk _definition = new GH_LooseChunk("Definition");
        private List<IGH_DocumentObject> _objects = new List<IGH_DocumentObject>();
        private string _filePath;

        public event UndoStateChangedEventHandler UndoStateChanged;

        public event ModifiedChangedEventHandler ModifiedChanged;

        public event FilePathChangedEventHandler FilePathChanged;

        public event ObjectsDeletedEventHandler ObjectsDeleted;

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                if (_filePath == value)
                {
                    return;
                }
                _filePath = value;
                FilePathChanged?.Invoke(this, new GH_DocFilePathEventArgs(this, value));
            }
        }

        public bool IsFilePathDefined => !string.IsNullOrEmpty(_filePath);

        public string DisplayName => IsFilePathDefined ? Path.GetFileNameWithoutExtension(_filePath) : "unnamed";

        public bool IsModified { get; private set; }

        public GH_DocumentContext Context { get; internal set; }

        // The top-level objects: components and free-standing parameters.
        public IReadOnlyList<IGH_DocumentObject> Objects => _objects;

        // A free-standing parameter or a component's input/output parameter; null if there is none.
        public IGH_Param FindParameter(Guid instanceGuid)
        {
            return _objects
                .SelectMany(o => o is GH_Component component ? component.Params : new[] { o as IGH_Param })
                .OfType<IGH_Param>()
                .FirstOrDefault(p => p.InstanceGuid == instanceGuid);
        }

        // Records an edit (call it after changing the definition, e.g. through GH_Archive.ExtractObject):
        // marks the document modified and raises UndoStateChanged with Record, as Grasshopper does for a user's edit.
        public void RecordUndoEvent(string name)
        {
            // The name is ignored and nothing is kept for Undo or Redo; only the modified flag and
            // the event happen in this stub, while Grasshopper stores a named undo record.
            SetModified(true);
            UndoStateChanged?.Invoke(this, new GH_DocUndoEventArgs(GH_UndoOperation.Record));
        }

        internal void SetModified(bool modified)
        {
            IsModified = modified;
            ModifiedChanged?.Invoke(this, new GH_DocModifiedEventArgs(this));
        }

        /// <summary>
        /// Copies back the definition chunk as Read stored it, so what is written is what Read
        /// received rather than the current objects; Grasshopper instead writes out each of its
        /// objects.
        /// </summary>
        public bool Write(GH_IWriter writer)
        {
            ((GH_Chunk)writer).CopyValuesFromChunk(_definition);
            return true;
        }

        // Replaces the definition with the reader's chunk and rebuilds Objects; raises ObjectsDeleted for objects that are gone.
        public bool Read(GH_IReader reader)
        {
            var definition = new GH_LooseChunk("Definition");
            definition.CopyValuesFromChunk((GH_Chunk)reader);
            var oldObjects = _objects;
            _definition = definition;
            _objects = ReadObjects(definition);
            var deleted = oldObjects.Where(o => _objects.All(n => n.InstanceGuid != o.InstanceGuid)).ToList();
            if (deleted.Count > 0)
            {
                ObjectsDeleted?.Invoke(this, new GH_DocObjectEventArgs(this, deleted));
            }
            return true;
        }

        // Definition > DefinitionObjects > Object[i] > Container; param_input[i] / param_output[i] chunks make it a component.
        private static List<IGH_DocumentObject> ReadObjects(GH_Chunk definition)
        {
            // Each object becomes a bare GH_Param or GH_Component, chosen only by whether
            // param_input or param_output chunks exist; Grasshopper instead builds each object as
            // the registered type named in its chunk.
            var objects = new List<IGH_DocumentObject>();
            if (!(definition.FindChunk("DefinitionObjects") is GH_Chunk definitionObjects))
            {
                return objects;
            }
            foreach (var objectChunk in ChildChunks(definitionObjects, "Object"))
            {
                if (!(objectChunk.FindChunk("Container") is GH_Chunk container))
                {
                    continue;
                }
                var paramChunks = ChildChunks(container, "param_input").Concat(ChildChunks(container, "param_output")).ToList();
                if (paramChunks.Count == 0)
                {
                    objects.Add(new GH_Param(ReadGuid(container), ReadAttributes(container, true)));
                    continue;
                }
                var componentParams = paramChunks.Select(p => new GH_Param(ReadGuid(p), ReadAttributes(p, false))).ToList();
                objects.Add(new GH_Component(ReadGuid(container), ReadAttributes(container, true), componentParams));
            }
            return objects;
        }

        private static IEnumerable<GH_Chunk> ChildChunks(GH_Chunk parent, string name)
        {
            return parent.Chunks.OfType<GH_Chunk>().Where(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static object ItemValue(GH_Chunk chunk, string name)
        {
            return chunk?.Items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase))?.InternalData;
        }

        private static Guid ReadGuid(GH_Chunk chunk)
        {
            return ItemValue(chunk, "InstanceGuid") is Guid guid ? guid : Guid.Empty;
        }

        private static GH_Attributes ReadAttributes(GH_Chunk owner, bool isTopLevel)
        {
            var attributes = owner.FindChunk("Attributes") as GH_Chunk;
            var bounds = ItemValue(attributes, "Bounds") is RectangleF b ? b : RectangleF.Empty;
            var pivot = ItemValue(attributes, "Pivot") is PointF p ? p : PointF.Empty;
            return new GH_Attributes(bounds, pivot, isTopLevel);
        }
    }

    public class GH_DocUndoEventArgs : EventArgs
    {
        internal GH_DocUndoEventArgs(GH_UndoOperation operation)
        {
            Operation = operation;
        }

        public GH_UndoOperation Operation { get; }
    }

    public class GH_DocModifiedEventArgs : EventArgs
    {
        internal GH_DocModifiedEventArgs(GH_Document document)
        {
            Document = document;
        }

        public GH_Document Document { get; }
    }

    public class GH_DocFilePathEventArgs : EventArgs
    {
        internal GH_DocFilePathEventArgs(GH_Document document, string newFilePath)
        {
            Document = document;
            NewFilePath = newFilePath;
        }

        public GH_Document Document { get; }

        public string NewFilePath { get; }
    }

    public class GH_DocObjectEventArgs : EventArgs
    {
        internal GH_DocObjectEventArgs(GH_Document document, IList<IGH_DocumentObject> objects)
        {
            Document = document;
            Objects = objects;
        }

        public GH_Document Document { get; }

        public IList<IGH_DocumentObject> Objects { get; }
    }
}
