/*
 * Backs a dialog of six on/off overlay flags plus a three-state "all" toggle, loaded from and
 * written back to the settings service. The constructor fills the flags from stored settings, or
 * turns everything on when no overlay section exists. The Save and Cancel commands then either
 * persist the current flags or reload the stored ones, and both end by raising CloseRequested.
 * Each flag setter recomputes ShowAll, and setting ShowAll to true or false pushes that value into
 * every flag, so the two sides keep each other in step through their setters.
 */
using System;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using SELNEVO.DiffUI.Core.Events;
using SELNEVO.DiffUI.Core.Interfaces;
using SELNEVO.DiffUI.Core.Models;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public class UIOverlaySettingsViewModel : ObservableObject
    {
        private readonly ISettingsService _settingsService;
        private readonly ILogger<UIOverlaySettingsViewModel> _logger;
        
        /// <summary>
        /// Backing fields for the six flags; Cancel writes these directly instead of going through
        /// the setters.
        /// </summary>
        private bool _showMoved;
        private bool _showDeleted;
        private bool _showAdded;
        private bool _showNewConnection;
        private bool _showRemovedConnection;
        private bool _showDataChanges;

        #region SettingsViewModel Implementation

        public UIOverlaySettingsViewModel(ISettingsService settingsService, ILogger<UIOverlaySettingsViewModel> logger)
        {
            _settingsService = settingsService;
            _logger = logger;
            Populate();
            CancelCommand = new RelayCommand(Cancel);
            SaveCommand = new RelayCommand(Save);
        }
        
        /// <summary>
        /// Populates the data in the view model
        /// </summary>
        void Populate()
        {
            // A null settings object or a missing overlay section falls through to the all-on
            // default.
            var settings = _settingsService.LoadSettings();
            if (settings?.UIOverlaySettings != null)
            {
                ShowAdded = settings.UIOverlaySettings.DisplayAdded;
                ShowDeleted = settings.UIOverlaySettings.DisplayDeleted;
                ShowMoved = settings.UIOverlaySettings.DisplayMoved;
                ShowNewConnection = settings.UIOverlaySettings.DisplayNewConnection;
                ShowRemovedConnection = settings.UIOverlaySettings.DisplayRemovedConnection;
                ShowDataChanges = settings.UIOverlaySettings.DisplayDataChanges;
                // Needed even after the six assignments: if every stored value equals the field's
                // current false, no setter fires and ShowAll would stay null instead of becoming
                // false.
                UpdateShowAll();
            }
            else
            {
                // Setting true cascades through UpdateIndividualFlags, turning all six flags on.
                ShowAll = true;
            }
        }

        #endregion
        
        /// <summary>
        /// Raised with true after a successful save and with false on cancel; it may have no
        /// handler attached.
        /// </summary>
        public event DialogCloseRequestedEventArgs.DialogCloseRequestedEventHandler CloseRequested;

        private void Save()
        {
            try
            {
                // Reloads the full settings and changes only the overlay section, so other
                // sections are written back as loaded.
                var settings = _settingsService.LoadSettings();
                if (settings.UIOverlaySettings == null)
                {
                    settings.UIOverlaySettings = new Models.Settings.UIOverlaySettings();
                }

                settings.UIOverlaySettings.DisplayAdded = ShowAdded;
                settings.UIOverlaySettings.DisplayMoved = ShowMoved;
                settings.UIOverlaySettings.DisplayDeleted = ShowDeleted;
                settings.UIOverlaySettings.DisplayNewConnection = ShowNewConnection;
                settings.UIOverlaySettings.DisplayRemovedConnection = ShowRemovedConnection;
                settings.UIOverlaySettings.DisplayDataChanges = ShowDataChanges;
                
                _settingsService.SaveSettings(settings);
            }
            catch (Exception e)
            {
                // Returning here skips CloseRequested, so a failed save leaves the dialog open
                // with the user's edits.
                _logger.LogError(e, e.Message);
                return;
            }
            var eventArgs = new DialogCloseRequestedEventArgs(true);
            CloseRequested?.Invoke(this, eventArgs);
        }


        public ICommand SaveCommand { get; set; }

        private void Cancel()
        {
            var eventArgs = new DialogCloseRequestedEventArgs(false);
            // Cancel throws away unsaved edits by reloading the stored values; a missing section
            // yields the values of a new UIOverlaySettings instance.
            var settings = _settingsService.LoadSettings();
            if (settings.UIOverlaySettings == null)
            {
                settings.UIOverlaySettings = new Models.Settings.UIOverlaySettings();
            }

            // Assigning the fields directly skips each setter's change notification and per-flag
            // ShowAll recomputation; UpdateShowAll below recomputes the tri-state once.
            _showAdded = settings.UIOverlaySettings.DisplayAdded;
            _showDeleted = settings.UIOverlaySettings.DisplayDeleted;
            _showMoved = settings.UIOverlaySettings.DisplayMoved;
            _showNewConnection = settings.UIOverlaySettings.DisplayNewConnection;
            _showRemovedConnection = settings.UIOverlaySettings.DisplayRemovedConnection;
            _showDataChanges = settings.UIOverlaySettings.DisplayDataChanges;
            UpdateShowAll();
            CloseRequested?.Invoke(this, eventArgs);
        }

        public ICommand CancelCommand { get; set; }
        
        #region SettingsViewModel Implementation

        public bool ShowMoved
        {
            get => _showMoved;
            set
            {
                // This equality guard is what ends the mutual recursion between the flag setters,
                // UpdateShowAll and the ShowAll setter.
                if (_showMoved != value)
                {
                    _showMoved = value;
                    OnPropertyChanged(nameof(ShowMoved));
                    UpdateShowAll();
                }
            }
        }

        public bool ShowDeleted
        {
            get => _showDeleted;
            set
            {
                if (_showDeleted != value)
                {
                    _showDeleted = value;
                    OnPropertyChanged(nameof(ShowDeleted));
                    UpdateShowAll();
                }
            }
        }

        public bool ShowAdded
        {
            get => _showAdded;
            set
            {
                if (_showAdded != value)
                {
                    _showAdded = value;
                    OnPropertyChanged(nameof(ShowAdded));
                    UpdateShowAll();
                }
            }
        }

        public bool ShowNewConnection
        {
            get => _showNewConnection;
            set
            {
                if (_showNewConnection != value)
                {
                    _showNewConnection = value;
                    OnPropertyChanged(nameof(ShowNewConnection));
                    UpdateShowAll();
                }
            }
        }

        public bool ShowRemovedConnection
        {
            get => _showRemovedConnection;
            set
            {
                if (_showRemovedConnection != value)
                {
                    _showRemovedConnection = value;
                    OnPropertyChanged(nameof(ShowRemovedConnection));
                    UpdateShowAll();
                }
            }
        }
        
        public bool ShowDataChanges
        {
            get => _showDataChanges;
            set
            {
                if (_showDataChanges != value)
                {
                    _showDataChanges = value;
                    OnPropertyChanged(nameof(ShowDataChanges));
                    UpdateShowAll();
                }
            }
        }
        
        private bool? _showAll;
        /// <summary>
        /// Three-state summary: true when all six flags are on, false when all are off, null when
        /// they are mixed.
        /// </summary>
        public bool? ShowAll
        {
            get => _showAll;
            set
            {
                if (_showAll != value)
                {
                    _showAll = value;
                    OnPropertyChanged(nameof(ShowAll));
                    // Only a definite value is pushed down; null, set when flags are mixed, leaves
                    // the flags untouched.
                    if (value.HasValue)
                    {
                        UpdateIndividualFlags(value.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Derives ShowAll from the flags. Example: with flags mixed and ShowAll null, a user
        /// setting ShowAll to true first sets ShowAdded; that setter calls this method, which sees
        /// a mix and resets ShowAll to null without cascading. The same happens as each later flag
        /// turns on, until the last one makes all six true, ShowAll becomes true again, and its
        /// second UpdateIndividualFlags call changes nothing.
        /// </summary>
        private void UpdateShowAll()
        {
            if (ShowAdded && ShowDeleted && ShowMoved && ShowNewConnection && ShowRemovedConnection && ShowDataChanges)
            {
                ShowAll = true;
            }
            else if (!ShowAdded && !ShowDeleted && !ShowMoved && !ShowNewConnection && !ShowRemovedConnection && !ShowDataChanges)
            {
                ShowAll = false;
            }
            else
            {
                ShowAll = null;
            }
        }

        /// <summary>
        /// Each assignment goes through a setter, so flags already at the value are skipped and the
        /// rest raise their own notifications.
        /// </summary>
        private void UpdateIndividualFlags(bool value)
        {
            ShowAdded = value;
            ShowDeleted = value;
            ShowMoved = value;
            ShowNewConnection = value;
            ShowRemovedConnection = value;
            ShowDataChanges = value;
        }
        
        #endregion
    }
}
