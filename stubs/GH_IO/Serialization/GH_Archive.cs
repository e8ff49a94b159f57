// Stand-in for McNeel's GH_IO (not available here): an archive is one root chunk ("Archive") plus
// (de)serialisation in our own binary format (see GH_BinaryFormat). Real Grasshopper files are not readable.

namespace GH_IO.Serialization
{
    public class GH_Archive
    {
        private const string RootName = "Archive";

        private GH_Chunk m_root;

        /// <summary>The root chunk; null until CreateNewRoot, a successful read, or AppendObject.</summary>
        public GH_Chunk GetRootNode => m_root;

        /// <summary>Creates an empty root chunk named "Archive"; an existing root is only replaced if <paramref name="overwrite"/>.</summary>
        public void CreateNewRoot(bool overwrite)
        {
            if (m_root == null || overwrite)
            {
                m_root = new GH_LooseChunk(RootName);
            }
        }

        public byte[] Serialize_Binary() => GH_BinaryFormat.Write(m_root);

        /// <summary>Replaces the root with the one in <paramref name="bytes"/>; false (archive unchanged) if they are not our format.</summary>
        public bool Deserialize_Binary(byte[] bytes)
        {
            if (!GH_BinaryFormat.TryRead(bytes, out var root))
            {
                return false;
            }

            m_root = root;
            return true;
        }

        /// <summary>False if the file is missing, unreadable or not our format.</summary>
        public bool ReadFromFile(string path)
        {
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return false;
            }

            return Deserialize_Binary(bytes);
        }

        /// <summary>
        /// Writes the archive to <paramref name="path"/>. Returns false if the file exists and
        /// <paramref name="overwrite"/> is false, or if writing fails. With <paramref name="createBackup"/> an
        /// existing file is first copied to the temp folder (GH_IO_Backups/&lt;file name&gt;.bak, one per file
        /// name), never next to the file.
        /// </summary>
        public bool WriteToFile(string path, bool overwrite, bool createBackup)
        {
            try
            {
                var fullPath = Path.GetFullPath(path);
                if (File.Exists(fullPath))
                {
                    if (!overwrite)
                    {
                        return false;
                    }

                    if (createBackup)
                    {
                        var backupFolder = Path.Combine(Path.GetTempPath(), "GH_IO_Backups");
                        Directory.CreateDirectory(backupFolder);
                        File.Copy(fullPath, Path.Combine(backupFolder, Path.GetFileName(fullPath) + ".bak"), true);
                    }
                }

                var folder = Path.GetDirectoryName(fullPath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }

                File.WriteAllBytes(fullPath, Serialize_Binary());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends a child chunk <paramref name="name"/> (index -1) to the root, creating the root if there is
        /// none, and lets <paramref name="obj"/> write into it. If Write returns false the chunk is removed again.
        /// </summary>
        public bool AppendObject(GH_ISerializable obj, string name)
        {
            if (obj == null)
            {
                return false;
            }

            CreateNewRoot(false);
            var chunk = (GH_Chunk)m_root.CreateChunk(name);
            if (obj.Write(chunk))
            {
                return true;
            }

            m_root.RemoveChunkInstance(chunk);
            return false;
        }

        /// <summary>Lets <paramref name="obj"/> read from the root's child <paramref name="name"/>; false if there is none.</summary>
        public bool ExtractObject(GH_ISerializable obj, string name)
        {
            var chunk = m_root?.FindChunk(name);
            if (obj == null || chunk == null)
            {
                return false;
            }

            return obj.Read(chunk);
        }
    }
}
