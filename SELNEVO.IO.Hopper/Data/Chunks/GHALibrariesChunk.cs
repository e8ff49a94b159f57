/*
 * Models a definition's plug-in libraries as a GHALibraries chunk that holds a Count item and
 * Library child chunks. Each LibraryChunk stores the assembly name and version, author, id, name
 * and version as keyed items. The collection getter reads as many library chunks as the stored
 * Count gives, so Count has to be written to agree with the libraries. The constructor sets Count
 * before the libraries.
 */
using System;
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks
{
    /// <summary>
    /// Lists the plug-in libraries (GHA files) whose components a definition uses
    /// </summary>
    internal class GHALibrariesChunk : ChunkBase
    {
        #region Constants
        const string COUNT_ITEM_KEY = "Count";
        #endregion

        #region Overrides
        protected override string ChunkName => "GHALibraries";
        #endregion

        #region Constructors
        public GHALibrariesChunk() : base() { }

        public GHALibrariesChunk(int count, IEnumerable<LibraryChunk> libraries) : base()
        {
            // Count goes in first because the Libraries getter depends on it. The count argument
            // is stored as given; it is not taken from the libraries sequence.
            Count = count;
            Libraries = libraries;
        }
        #endregion

        #region Properties
        public int Count
        {
            get => ExtractKeyedItem<int>(COUNT_ITEM_KEY);
            set => OverrideKeyedItem(COUNT_ITEM_KEY, value);
        }
        public IEnumerable<LibraryChunk> Libraries
        {
            // Every read of Libraries reads Count again and passes it to ExtractChunkCollection.
            get => ExtractChunkCollection<LibraryChunk>(Count);
            set => OverrideChunkCollection(value);
        }
        #endregion
    }

    internal class LibraryChunk : ChunkBase
    {
        #region Constants
        /// <summary>
        /// AssemblyName is stored under the key AssemblyFullName, so an item must carry the key
        /// constant, not the property name.
        /// </summary>
        const string ASSEMBLYNAME_ITEM_KEY = "AssemblyFullName";
        const string ASSEMBLYVERSION_ITEM_KEY = "AssemblyVersion";
        const string AUTHOR_ITEM_KEY = "Author";
        const string ID_ITEM_KEY = "Id";
        const string NAME_ITEM_KEY = "Name";
        const string VERSION_ITEM_KEY = "Version";
        #endregion

        #region Overrides
        protected override string ChunkName => "Library";
        #endregion

        #region Constructors
        public LibraryChunk() : base() { }

        /// <summary>
        /// The index goes to the base constructor; every other argument goes through the setters.
        /// </summary>
        public LibraryChunk(string assemblyName, string assemblyVersion, string author, Guid id, string name, string version, int index) : base(index)
        {
            AssemblyName = assemblyName;
            AssemblyVersion = assemblyVersion;
            Author = author;
            Id = id;
            Name = name;
            Version = version;
        }
        #endregion

        #region Properties
        public string AssemblyName
        {
            get => ExtractKeyedItem<string>(ASSEMBLYNAME_ITEM_KEY);
            set => OverrideKeyedItem(ASSEMBLYNAME_ITEM_KEY, value);
        }
        public string AssemblyVersion
        {
            get => ExtractKeyedItem<string>(ASSEMBLYVERSION_ITEM_KEY);
            set => OverrideKeyedItem(ASSEMBLYVERSION_ITEM_KEY, value);
        }
        public string Author
        {
            get => ExtractKeyedItem<string>(AUTHOR_ITEM_KEY);
            set => OverrideKeyedItem(AUTHOR_ITEM_KEY, value);
        }
        public Guid Id
        {
            get => ExtractKeyedItem<Guid>(ID_ITEM_KEY);
            set => OverrideKeyedItem(ID_ITEM_KEY, value);
        }
        public string Name
        {
            get => ExtractKeyedItem<string>(NAME_ITEM_KEY);
            set => OverrideKeyedItem(NAME_ITEM_KEY, value);
        }
        public string Version
        {
            get => ExtractKeyedItem<string>(VERSION_ITEM_KEY);
            set => OverrideKeyedItem(VERSION_ITEM_KEY, value);
        }
        #endregion
    }
}
