using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Linq;
using System.Windows.Input;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.GitIntegration.DataAccess;

namespace SELNEVO.DiffUI.Core.ViewModels;

public class CreateFileVersionDialogViewModel : ObservableObject
{
    private readonly ICurrentVPRepositoryProvider _vpRepositoryProvider;
    private readonly IVersionedFilesRepository _versionedFilesRepository;

    /// <summary>
    /// The fallback name is generated if no explicit name was provided.
    /// In this case NewVersionName is empty.
    /// </summary>
    private string _versionNameFallback;

    public event EventHandler? CloseRequested;

    public CreateFileVersionDialogViewModel(ICurrentVPRepositoryProvider vpRepositoryProvider,
        IVersionedFilesRepository versionedFilesRepository)
    {
        _vpRepositoryProvider = vpRepositoryProvider;
        _versionedFilesRepository = versionedFilesRepository;
    }

    /// <summary>
    /// The version number is the count of existing versions plus one, padded to three digits. Four
    /// existing versions give v_005. Without a valid repository or path the result is v_001.
    /// </summary>
    private string GetFreeVersionName()
    {
        var vpRepo = _vpRepositoryProvider.GetVPFileRepository();
        var relativeVPFilePath = _vpRepositoryProvider.GetVPFileRelativePath();

        if (vpRepo == null || string.IsNullOrEmpty(relativeVPFilePath) || !vpRepo.IsValid)
            return "v_001";

        // PadLeft never truncates, so version 1000 becomes v_1000.
        return "v_" + (_versionedFilesRepository.ReadAll(vpRepo, relativeVPFilePath).Count() + 1).ToString().PadLeft(3, '0');
    }

    /// <summary>
    /// Must be called if the dialog gets shown
    /// </summary>
    public void UpdateSuggestedVersionName()
    {
        // The fallback is computed only here. Until this runs, OkCommand stays disabled unless a
        // name is typed.
        _versionNameFallback = GetFreeVersionName();

        VersionNameSuggestion = $"Version Name ({_versionNameFallback})";
        OnPropertyChanged(nameof(VersionNameSuggestion));

        ((RelayCommand)OkCommand).NotifyCanExecuteChanged();
        // Every read of OkCommand returns a new command, so bindings are told to read it again.
        OnPropertyChanged(nameof(OkCommand));
    }

    /// <summary>
    /// The watermark, which is shown if no explicit version name was provided.
    /// </summary>
    public string VersionNameSuggestion { get; private set; }

    private string _newVersionName;

    /// <summary>
    /// The name of the version. An empty name will be replaced with a self generated name.
    /// <see cref="_versionNameFallback"/>
    /// </summary>
    public string NewVersionName
    {
        get => _newVersionName;
        set
        {
            if (_newVersionName == value)
                return;

            _newVersionName = value;

            OnPropertyChanged(nameof(NewVersionName));

            ((RelayCommand)OkCommand).NotifyCanExecuteChanged();
            OnPropertyChanged(nameof(OkCommand));
        }
    }


    private string _description;

    /// <summary>
    /// The description of the version
    /// </summary>
    public string Description
    {
        get => _description;
        set { if (_description == value) return; _description = value; OnPropertyChanged(nameof(Description)); }
    }

    private void Ok()
    {
        // The file is saved before its path and repository are read.
        _vpRepositoryProvider.SaveCurrentVPFile();

        var relativeFilePath = _vpRepositoryProvider.GetVPFileRelativePath();

        // When the file has no relative path, the dialog closes without creating a version.
        if (string.IsNullOrEmpty(relativeFilePath))
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
            return;
        }

        var repo = _vpRepositoryProvider.GetVPFileRepository();

        if (!repo.IsValid)
        {
            // When initialization fails, the dialog stays open and no version is created.
            if (!repo.TryInitialize()) return;
        }

        string name = NewVersionName;

        // Apply the generated fallback name if no explicit name was provided.
        if (string.IsNullOrEmpty(name))
            name = _versionNameFallback;

        _versionedFilesRepository.Create(repo, relativeFilePath, name);

        CloseRequested?.Invoke(null, EventArgs.Empty);
    }

    /// <summary>
    /// Enabled when a non-blank name was typed or a fallback has been generated.
    /// </summary>
    public ICommand OkCommand => new RelayCommand(Ok, () => !string.IsNullOrWhiteSpace(NewVersionName) || !string.IsNullOrWhiteSpace(_versionNameFallback));

    private void Cancel()
    {
        CloseRequested?.Invoke(null, EventArgs.Empty);
    }

    public ICommand CancelCommand => new RelayCommand(Cancel);
}
