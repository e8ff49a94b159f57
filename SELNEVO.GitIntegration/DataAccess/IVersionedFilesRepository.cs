/*
 * Declares the contract for reading, listing, creating and activating file versions within a
 * repository.
 */
using SELNEVO.GitIntegration.Data;
using SELNEVO.GitIntegration.Models;
using System.Collections.Generic;

namespace SELNEVO.GitIntegration.DataAccess
{
    public interface IVersionedFilesRepository
    {
        VersionedFile Read(VPRepository repo, FileVersion version);
        IEnumerable<FileVersion> ReadAll(VPRepository repo, string path);
        FileVersion Create(VPRepository repo, string path, string name);
        /// <summary>
        /// The nullable return allows for a path that has no active version.
        /// </summary>
        FileVersion? TryGetActiveVersion(VPRepository repo, string path);
        /// <summary>
        /// The result reports whether the version was made active.
        /// </summary>
        bool TryMakeVersionActive(VPRepository repo, FileVersion version);
    }
}
