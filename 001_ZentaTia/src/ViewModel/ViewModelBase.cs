/*
 * Base for the view models: OnPropertyChanged raises PropertyChanged by name so WPF bindings
 * refresh, and Dispose is an empty virtual hook for subclasses.
 */
using System.ComponentModel;

namespace ZentaTia.ViewModel
{
    public class ViewModelBase :INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void Dispose()
        {
        }
    }
}
