/*
 * Looks up translated strings by key in the Strings resources for Strings.Culture; when a lookup
 * throws, the key itself is returned, and the second overload appends option to the found text.
 */
using ZentaTia.i18n;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows;

namespace ZentaTia.i18n
{
    public partial class TranslationSource : INotifyPropertyChanged
    {
        /// <summary>
        /// Notify all listeners of a change.
        /// </summary>
        public void OnPropertyChange()
        {
            // A null property name tells bindings that every property changed, so all bound texts
            // read again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        public string Get(string key)
        {
            try
            {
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
                return Strings.ResourceManager.GetString(key, Strings.Culture) + option;
            }
            catch
            {
                return key;
            }
        }
    }
}
