/*
 * Minimal INotifyPropertyChanged base. OnPropertyChanged raises PropertyChanged with the given
 * name and does nothing when no handler is attached.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel;
using SELNEVO.DiffUI.Core.ViewModels;

namespace SELNEVO.DiffUI.Core.Models
{
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
