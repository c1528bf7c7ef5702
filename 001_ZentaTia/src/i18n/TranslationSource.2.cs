using ZentaTia.i18n;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows;

namespace ZentaTia.i18n
{
    public class TranslationSource : INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance, used both for lookups and as the holder of the culture.
        /// </summary>
        private static readonly TranslationSource instance = new TranslationSource();
        public static TranslationSource Instance { get { return instance; } }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify all listeners of a change.
        /// </summary>
        public void OnPropertyChange()
        {
            // A null property name tells WPF that every property changed, so all bindings to this
            // source refresh.
            PropertyChanged(this, new PropertyChangedEventArgs(null));
        }

        public string Get(string key)
        {
            try
            {
                // A missing key gives null. The key itself is returned only when the lookup
                // throws.
                return Strings.ResourceManager.GetString(key, Strings.Culture);
            }
            catch
            {
                return key;
            }
        }
        public string Get(string key, string option)
        {
            try
            {
                // option is appended to the looked-up text.
                return Strings.ResourceManager.GetString(key, Strings.Culture) + option;
            }
            catch
            {
                return key;
            }
        }

        /// <summary>
        /// The current CultureInfo.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get => Strings.Culture;
            set
            {
                // Setting the same culture does nothing, so bindings refresh only on a real
                // change.
                if (!Equals(Strings.Culture, value))
                {
                    // Only the calling thread's cultures change.
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    Strings.Culture = value;
                    OnPropertyChange();
                }

            }
        }
    }
}
