/*
 * Exports several file versions, given as their view models, in one call.
 */
using System.Collections.Generic;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.Core.Interfaces
{
    public interface IExportFileVersionService
    {
        void ExportFileVersion(IEnumerable<GHFileVersionViewModel> versions);
    }
}
