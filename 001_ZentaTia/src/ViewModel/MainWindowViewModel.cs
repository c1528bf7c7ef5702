/*
 * Supplies the main window's bindable state: a lazily created shared instance, a waiting flag and
 * a title taken from the entry assembly's name.
 */
using ZentaTia.Commands;
using ZentaTia.Models;
using System.ServiceModel;
using System.Text.Json;
using Serilog;
using ZentaTia.Utilities;
using System.Reflection;

namespace ZentaTia.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {
        static MainWindowViewModel instance = null;
        /// <summary>
        /// Created on the first read with no locking; the constructor is public, so other instances
        /// can also exist.
        /// </summary>
        public static MainWindowViewModel Instance { get
            {
                if (instance == null)
                {
                    instance = new MainWindowViewModel();
                }
                return instance;
            } }
        private bool _isWaiting;

        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
        /// </summary>
        public bool IsWaiting
        {
            get => _isWaiting;
            set
            {
                _isWaiting = value;
                OnPropertyChanged("IsWaiting");
            }
        }

        public string Title {
            get
            {
                return Assembly.GetEntryAssembly().GetName().Name;
            }
                }

        public MainWindowViewModel()
        {
        }
    }
}
