/*
 * Serves localized text to bindings through one shared instance: its indexer takes a key like
 * BaseName.Key, finds the ResourceManager registered under that base name and reads the key in the
 * current culture. Setting CurrentCulture also updates the thread cultures and Strings.Culture and
 * raises PropertyChanged with an empty name, which WPF treats as every property, the indexer
 * included, having changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows;

namespace ZentaTia.i18n
{
    public partial class TranslationSource : INotifyPropertyChanged
    {
        public static TranslationSource Instance { get; } = new TranslationSource();
        public static ObservableCollection<string> LST_LCID = new ObservableCollection<string>()
        {
            "en-US", "bg-BG","cs-CZ", "da-DK", "de-DE", "el-GR",
            "es", "es-MX", "et-EE", "fi-FI", "fr-FR", "fr-CA",
            "hr-HR", "hu-HU", "id-ID", "it-IT", "ja-JP", "ko-KR",
            "lt-LT", "lv-LV",  "nb-NO","nl-NL", "pl-PL", "pt-BR",
            "pt-PT", "ro-RO","ru-RU", "sk-SK", "sl-SI", "sv-SE",
            "th-TH", "tr-TR","uk-UA", "zh-Hans", "zh-Hant"
        };
        
        private readonly Dictionary<string, ResourceManager> resourceManagerDictionary = new Dictionary<string, ResourceManager>();
        /// <summary>
        /// Starts from the culture the operating system was installed with.
        /// </summary>
        private CultureInfo currentCulture = CultureInfo.InstalledUICulture;
        public event PropertyChangedEventHandler PropertyChanged;

        public string this[string key]
        {
            get
            {
                // e.g. "App.Strings.Title" gives manager "App.Strings" and key "Title"; an unknown
                // manager or a missing key returns the whole key, so missing text shows as its
                // key.
                var (resourceManagerName, resourceKey) = SplitName(key);
                string text = null;
                if (resourceManagerDictionary.ContainsKey(resourceManagerName))
                {
                    text = resourceManagerDictionary[resourceManagerName].GetString(resourceKey, currentCulture);
                }
                return text ?? key;
            }

        }

        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                // Compared by reference, so another CultureInfo object for the same culture still
                // runs the update.
                if (!ReferenceEquals(currentCulture, value))
                {
                    currentCulture = value;
                    Thread.CurrentThread.CurrentCulture = value;
                    Thread.CurrentThread.CurrentUICulture = value;
                    Strings.Culture = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
                }
            }
        }

        public void AddResourceManager(ResourceManager resourceManager)
        {
            // The first manager added under a base name is kept; later ones with the same BaseName
            // are ignored.
            if (!resourceManagerDictionary.ContainsKey(resourceManager.BaseName))
            {
                resourceManagerDictionary.Add(resourceManager.BaseName, resourceManager);
            }
        }

        public static (string, string) SplitName(string name)
        {
            // A name without a dot gives -1 here and Substring then throws.
            int lastIndexOfDot = name.LastIndexOf('.');
            return (name.Substring(0, lastIndexOfDot), name.Substring(lastIndexOfDot + 1));
        }

    }
}
