/*
 * Base class for view models that raise PropertyChanged by property name; no event is raised when
 * nothing is subscribed.
 */
using System.ComponentModel;

namespace RenlaLor.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
