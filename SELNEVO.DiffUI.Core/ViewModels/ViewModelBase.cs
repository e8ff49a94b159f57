/*
 * Minimal INotifyPropertyChanged base: derived view models call OnPropertyChanged by name after
 * changing state, and the call does nothing without subscribers.
 */
using System.ComponentModel;

namespace SELNEVO.DiffUI.Core.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
