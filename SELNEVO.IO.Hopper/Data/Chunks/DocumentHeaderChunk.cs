/*
 * Wraps the DocumentHeader chunk as five typed properties: a Guid id, a preview string, a mesh
 * type number and two colours. Each property reads and writes one keyed item of the chunk through
 * ChunkBase under its key constant. The full constructor assigns all five through the setters, so
 * it writes the same keyed items a later assignment would.
 */
using System;
using System.Drawing;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    internal class DocumentHeaderChunk : ChunkBase
    {
        #region Constants
        const string DOCUMENTID_ITEM_KEY = "DocumentID";
        const string PREVIEW_ITEM_KEY = "Preview";
        const string PREVIEWMESHTYPE_ITEM_KEY = "PreviewMeshType";
        const string PREVIEWNORMAL_ITEM_KEY = "PreviewNormal";
        const string PREVIEWSELECTED_ITEM_KEY = "PreviewSelected";
        #endregion

        #region Overrides
        protected override string ChunkName => "DocumentHeader";
        #endregion

        #region Constructors
        public DocumentHeaderChunk() : base() { }

        public DocumentHeaderChunk(Guid documentId, string preview, int previewMeshType, Color previewNormal, Color previewSelected) : base()
        {
            DocumentId = documentId;
            Preview = preview;
            PreviewMeshType = previewMeshType;
            PreviewNormal = previewNormal;
            PreviewSelected = previewSelected;
        }
        #endregion

        #region Properties
        public Guid DocumentId
        {
            // The generic argument types each getter, so DocumentId reads the item under
            // DocumentID as a Guid.
            get => ExtractKeyedItem<Guid>(DOCUMENTID_ITEM_KEY);
            set => OverrideKeyedItem(DOCUMENTID_ITEM_KEY, value);
        }
        public string Preview
        {
            get => ExtractKeyedItem<string>(PREVIEW_ITEM_KEY);
            set => OverrideKeyedItem(PREVIEW_ITEM_KEY, value);
        }
        public int PreviewMeshType
        {
            get => ExtractKeyedItem<int>(PREVIEWMESHTYPE_ITEM_KEY);
            set => OverrideKeyedItem(PREVIEWMESHTYPE_ITEM_KEY, value);
        }
        public Color PreviewNormal
        {
            // The two colours are kept under separate keys, PreviewNormal and PreviewSelected, so
            // swapping the constants would swap the colours read back.
            get => ExtractKeyedItem<Color>(PREVIEWNORMAL_ITEM_KEY);
            set => OverrideKeyedItem(PREVIEWNORMAL_ITEM_KEY, value);
        }
        public Color PreviewSelected
        {
            get => ExtractKeyedItem<Color>(PREVIEWSELECTED_ITEM_KEY);
            set => OverrideKeyedItem(PREVIEWSELECTED_ITEM_KEY, value);
        }
        #endregion
    }
}
