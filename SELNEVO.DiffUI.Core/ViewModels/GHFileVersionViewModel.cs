/*
 * Wraps one stored file version for display in lists, exposing its name and loading its bytes on
 * demand. Content asks the versioned-files repository on every read, so each access repeats the
 * read. It yields null when that read returns null.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SELNEVO.GitIntegration.DataAccess;
using SELNEVO.GitIntegration.Models;
using SELNEVO.GitIntegration.Data;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class GHFileVersionViewModel : ObservableObject
    {
        private readonly FileVersion _model;
        private readonly IVersionedFilesRepository _filesRepo;
        private readonly VPRepository _vcRepo;

        public GHFileVersionViewModel(FileVersion model,
                                           IVersionedFilesRepository filesRepo,
                                           VPRepository vcRepo)
        {
            _model = model;
            _filesRepo = filesRepo;
            _vcRepo = vcRepo;
        }

        public string Name => _model.Name;
        public byte[] Content => _filesRepo.Read(_vcRepo, _model)?.Content;

        public override string ToString()
        {
            return _model.Name;
        }

        public FileVersion Version => _model;
    }
}
