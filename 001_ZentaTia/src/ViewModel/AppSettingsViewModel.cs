/*
 * Keeps the application settings as a single view model, created the first time Instance is read.
 * Its constructor loads the stored values from AppConfigModel.GlobalSettings.AppSettings, then
 * reads the GPU hardware info. Most setters raise a change notification, copy the value back into
 * the global settings and call AppSettingsTool.Manager.SaveAppSettings, so one assignment both
 * updates bindings and saves. The GPU info is turned into PROPITEM rows by reflection, sorted by
 * PROPITEMORDER, which also picks each row's localized label and unit suffix. UpdateCurVGAInfo
 * rebuilds those rows only when live clocks move outside a 25% band around the stored ones.
 */
using ZentaTia.Models;
using ZentaTia.Utilities;
using PredatorVGAUtil;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace ZentaTia.ViewModel
{
    public class AppSettingsViewModel : ViewModelBase
    {
        private static AppSettingsViewModel instance = null;

        private string _currentdisplaycard;
        private bool _isnewupdate;

        private string _lcid;
        /// <summary>
        /// Read once when the instance is built; CurrentVersion only returns it, and
        /// LoadFromSettings copies it into the app settings.
        /// </summary>
        private string _currentVersion = PredatorVGAUtil.Util.GetCurrentVersion();
        private DateTime? _lastcheck;

        private bool _checkonstartup = false;
        private bool _autoStartUpWithWindow = false;
        private bool _startUpMinimized = false;

        private Temperature_Scale _tempunit;
        private List<string> _displaycards = new List<string>();
        private int _logfrequency;

        private GPUHardwareInfoModel _gpuHardwareInfo;
        /// <summary>
        /// The order matters: settings are loaded through the setters first, then LoadCurVGAInfo
        /// fills _gpuHardwareInfo and LST_GPUHWINFO.
        /// </summary>
        AppSettingsViewModel()
        {
            LoadFromSettings();
            LoadCurVGAInfo();

        }


        public static AppSettingsViewModel Instance
        {
            get
            {
                // The first read builds the instance, which runs LoadFromSettings and
                // LoadCurVGAInfo; later reads return that same object.
                return instance ?? (instance = new AppSettingsViewModel());
            }
        }

        /// <summary>
        /// Unlike the other settings, this setter raises no change notification and stores nothing
        /// in the app settings.
        /// </summary>
        public string CurrentDisplayCard
        {
            get { return _currentdisplaycard; }
            set
            {
                if (_currentdisplaycard != value)
                {
                    _currentdisplaycard = value;
                }
            }
        }

        /// <summary>
        /// Read-only reference to a list that starts empty; nothing in this class adds to it.
        /// </summary>
        public List<string> DisplayCards
        {
            get { return _displaycards; }
        }



        public bool IsNewUpdate
        {
            get { return _isnewupdate; }
            set
            {
                if (_isnewupdate != value)
                {
                    _isnewupdate = value;
                    OnPropertyChanged("IsNewUpdate");
                }
            }
        }

        /// <summary>
        /// A new value is stored in the settings, set as the TranslationSource culture and saved. A
        /// LastCheck notification is also raised so its bindings read it again. The CultureInfo
        /// constructor throws on a null or unknown culture name, but only a value different from
        /// the current one gets that far.
        /// </summary>
        public string LCID
        {
            get { return _lcid; }
            set
            {
                if (_lcid != value)
                {
                    _lcid = value;
                    OnPropertyChanged("LCID");
                    AppConfigModel.GlobalSettings.AppSettings.LCID = _lcid;
                    // The UI text follows the chosen language.
                    i18n.TranslationSource.Instance.CurrentCulture = new System.Globalization.CultureInfo(_lcid);
                    OnPropertyChanged("LastCheck");
                    AppSettingsTool.Manager.SaveAppSettings();
                }
            }
        }

        public string CurrentVersion
        {
            get
            {
                return _currentVersion;
            }
        }

        /// <summary>
        /// Null means no check time is stored; the != test compares nullable values, so null to
        /// null counts as no change.
        /// </summary>
        public DateTime? LastCheck
        {
            get { return _lastcheck; }
            set
            {
                if (_lastcheck != value)
                {
                    _lastcheck = value;
                    OnPropertyChanged("LastCheck");
                    AppConfigModel.GlobalSettings.AppSettings.LastUpdate = _lastcheck;
                    AppSettingsTool.Manager.SaveAppSettings();
                }
            }
        }

        public bool CheckOnStartUp
        {
            get { return _checkonstartup; }
            set
            {
                if (_checkonstartup != value)
                {
                    _checkonstartup = value;
                    OnPropertyChanged("CheckOnStartUp");
                    AppConfigModel.GlobalSettings.AppSettings.CheckOnStartUp = _checkonstartup;
                    AppSettingsTool.Manager.SaveAppSettings();
                }
            }
        }

        /// <summary>
        /// Persisted through PredatorVGAUtil.Util.SetEnableAutoStart instead of the app settings,
        /// and SaveAppSettings is not called here.
        /// </summary>
        public bool AutoStartUpWithWindow
        {
            get { return _autoStartUpWithWindow; }
            set
            {
                if ( _autoStartUpWithWindow != value )
                {
                    _autoStartUpWithWindow = value;
                    PredatorVGAUtil.Util.SetEnableAutoStart( value );
                    OnPropertyChanged("AutoStartUpWithWindow");
                }
            }
        }

        public bool StartUpWithMinimized
        {
            get { return _startUpMinimized; }
            set
            {
                if( _startUpMinimized != value )
                {
                    _startUpMinimized = value;
                    OnPropertyChanged("StartUpWithMinimized");
                    // true maps to StartUpBehavior.Minimized and false to Normal; LoadFromSettings
                    // reads it back as "equals Minimized", so any other stored behavior loads as
                    // not minimized.
                    AppConfigModel.GlobalSettings.AppSettings.StartUpWith = _startUpMinimized==true ? StartUpBehavior.Minimized : StartUpBehavior.Normal;
                    AppSettingsTool.Manager.SaveAppSettings();
                }
            }
        }

        public Temperature_Scale TemperatureUint
        {
            get { return _tempunit; }
            set
            {
                if( _tempunit != value )
                {
                    _tempunit = value;
                    AppConfigModel.GlobalSettings.AppSettings.TemperatureUint = _tempunit;
                    OnPropertyChanged("TemperatureUint");
                    AppSettingsTool.Manager.SaveAppSettings();
                }
            }
        }

        public int LOGFrequency
        {
            get { return _logfrequency; }
            set
            {
                if( _logfrequency != value )
                {
                    _logfrequency = value;
                    OnPropertyChanged("LOGFrequency");
                    AppConfigModel.GlobalSettings.AppSettings.LOGFrequency = _logfrequency;
                    AppSettingsTool.Manager.SaveAppSettings();
                }
            }
        }

        /// <summary>
        /// Values are assigned through the setters, so each one that differs from its field raises
        /// a notification and, for most, saves the settings again; equal values are skipped. LCID
        /// comes first, so the culture is switched before the rest.
        /// </summary>
        public void LoadFromSettings()
        {
            LCID = AppConfigModel.GlobalSettings.AppSettings.LCID;
            
            CheckOnStartUp = AppConfigModel.GlobalSettings.AppSettings.CheckOnStartUp;
            LastCheck = AppConfigModel.GlobalSettings.AppSettings.LastUpdate;
            LOGFrequency = AppConfigModel.GlobalSettings.AppSettings.LOGFrequency;
            TemperatureUint = AppConfigModel.GlobalSettings.AppSettings.TemperatureUint;
            StartUpWithMinimized = AppConfigModel.GlobalSettings.AppSettings.StartUpWith == StartUpBehavior.Minimized;
            // Version is written into the settings object, but this method does not save it.
            AppConfigModel.GlobalSettings.AppSettings.Version = CurrentVersion;
            // The field is set directly, not through the setter, so loading reads the auto-start
            // state without calling SetEnableAutoStart again.
            _autoStartUpWithWindow = PredatorVGAUtil.Util.GetIsEnableAutoStart();
            OnPropertyChanged( "AutoStartUpWithWindow" );
            
        }

        public GPUHardwareInfoModel GPUHWINFO => _gpuHardwareInfo;
        /// <summary>
        /// Fills _gpuHardwareInfo through the out parameter, then turns each public property of it
        /// into one PROPITEM. Enum.Parse on the property name means every property name must
        /// exactly match a PROPITEMORDER member, or an ArgumentException is thrown. Rows are sorted
        /// by that enum value.
        /// </summary>
        public void LoadCurVGAInfo()
        {
            //check GPU
            
            DisplayCardModel.GetCurrentVGAHardwareInfo( out _gpuHardwareInfo );

            // On later calls the existing collection is cleared and refilled, so views bound to it
            // keep the same instance.
            if( LST_GPUHWINFO == null )
            {
                LST_GPUHWINFO = new ObservableCollection<PROPITEM>();
            }
            else
            {
                LST_GPUHWINFO.Clear();
            }
            foreach (var item in _gpuHardwareInfo.GetType().GetProperties().Select(p => new PROPITEM()
                {
                    Name = p.Name,
                    Value = p.GetValue(_gpuHardwareInfo),
                    Order = (PROPITEMORDER)Enum.Parse(typeof(PROPITEMORDER), p.Name)
                }).OrderBy(p => p.Order))
                LST_GPUHWINFO.Add(item);
            
            OnPropertyChanged(nameof( GPUHWINFO ));
            OnPropertyChanged( nameof( LST_GPUHWINFO ) );

        }

        /// <summary>
        /// Tolerance band for UpdateCurVGAInfo: with a live GPU clock of 1800 the band is 1350 to
        /// 2250, so a stored 1500 counts as unchanged; a live 2100 gives 1575 to 2625, and 1500
        /// falls outside.
        /// </summary>
        double DiffRatio = 0.25;
        /// <summary>
        /// Does nothing until LoadCurVGAInfo has created the list. Both clocks must be inside their
        /// bands for the early return; if either one is outside, both are overwritten and the rows
        /// are rebuilt. A live clock of 0 gives an empty band, so it always rebuilds.
        /// </summary>
        public void UpdateCurVGAInfo( double gpuClock, double memClock )
        {

            if( LST_GPUHWINFO == null )
                return;

            if( _gpuHardwareInfo.GPUCLOCK > gpuClock * ( 1 - DiffRatio ) && _gpuHardwareInfo.GPUCLOCK < gpuClock * ( 1 + DiffRatio ) && _gpuHardwareInfo.MEMORYCLOCK > memClock * ( 1 - DiffRatio ) && _gpuHardwareInfo.MEMORYCLOCK < memClock * ( 1 + DiffRatio ) )
                return;

            // Only the two clocks change; the other properties keep the values read by
            // LoadCurVGAInfo.
            _gpuHardwareInfo.GPUCLOCK = gpuClock;
            _gpuHardwareInfo.MEMORYCLOCK = memClock;
            if( LST_GPUHWINFO == null )
            {
                LST_GPUHWINFO = new ObservableCollection<PROPITEM>();
            }
            else
            {
                LST_GPUHWINFO.Clear();
            }
            foreach (var item in _gpuHardwareInfo.GetType().GetProperties().Select(p => new PROPITEM()
                {
                    Name = p.Name,
                    Value = p.GetValue(_gpuHardwareInfo),
                    Order = (PROPITEMORDER)Enum.Parse(typeof(PROPITEMORDER), p.Name)
                }).OrderBy(p => p.Order))
                LST_GPUHWINFO.Add(item);
            OnPropertyChanged(nameof(GPUHWINFO));
            OnPropertyChanged( nameof( LST_GPUHWINFO ) );
        }

        public ObservableCollection<PROPITEM> LST_GPUHWINFO { get; set; }
        /// <summary>
        /// One displayed row of GPU info; Order sets its position, its label and the unit added to
        /// its value.
        /// </summary>
        public class PROPITEM
        {
            private object _value;

            public string Name { get; set; }

            /// <summary>
            /// An Order outside ADAPTORNAME..DRIVERDATE returns the raw value. The clocks get "
            /// MHz", the bus width " bits", the memory size " GB" and the bandwidth " GB/s", so a
            /// GPUCLOCK value of 1500 reads "1500 MHz". Those cases call ToString on the stored
            /// value, so they need it to be non-null.
            /// </summary>
            public object Value
            {
                get
                {
                    if (Order < PROPITEMORDER.ADAPTORNAME || Order > PROPITEMORDER.DRIVERDATE)
                        return _value;
                    switch (Order)
                    {
                        case PROPITEMORDER.MEMORYCLOCK:
                        case PROPITEMORDER.GPUCLOCK: return $"{_value.ToString()} MHz";
                        case PROPITEMORDER.BUSWIDTH: return $"{_value.ToString()} bits";
                        case PROPITEMORDER.MEMORYSIZE: return $"{_value.ToString()} GB";
                        case PROPITEMORDER.MAXBANDWIDTH: return $"{_value.ToString()} GB/s";
                        default: return _value;
                    }
                }
                set { _value = value; }
            }

            public PROPITEMORDER Order { get; set; }

            /// <summary>
            /// Maps each Order to a localized string from i18n.Strings; an out-of-range Order gives
            /// an empty string.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    if (Order < PROPITEMORDER.ADAPTORNAME || Order > PROPITEMORDER.DRIVERDATE)
                        return string.Empty;
                    switch (Order)
                    {
                        case PROPITEMORDER.ADAPTORNAME: return i18n.Strings.SETTINGS_GPUINFO_NAME;
                        case PROPITEMORDER.GPUNAME: return i18n.Strings.GPU;
                        case PROPITEMORDER.TECHNOLOGY: return i18n.Strings.SETTINGS_GPUINFO_TECH;
                        case PROPITEMORDER.DIESIZE: return i18n.Strings.SETTINGS_GPUINFO_DIESIZE;
                        case PROPITEMORDER.VENDORNAME: return i18n.Strings.SETTINGS_GPUINFO_VENDER;
                        case PROPITEMORDER.GPUCLOCK: return i18n.Strings.OSD_GPU_CLOCK;
                        case PROPITEMORDER.MEMORYTYPE: return i18n.Strings.SETTINGS_GPUINFO_MEMTYPE;
                        case PROPITEMORDER.MEMORYCLOCK: return i18n.Strings.OSD_MEMORY_CLOCK;
                        case PROPITEMORDER.BUSWIDTH: return i18n.Strings.SETTINGS_GPUINFO_MEMBUSW;
                        case PROPITEMORDER.MEMORYSIZE: return i18n.Strings.SETTINGS_GPUINFO_MEMSIZE;
                        case PROPITEMORDER.MAXBANDWIDTH: return i18n.Strings.SETTINGS_GPUINFO_MEMBANDWIDTH;
                        case PROPITEMORDER.DRIVERVERSION: return i18n.Strings.SETTINGS_GPUINFO_DRIVERVER;
                        case PROPITEMORDER.DRIVERDATE: return i18n.Strings.SETTINGS_GPUINFO_DATE;
                        default: return string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Member names must equal the GPUHardwareInfoModel property names parsed in
        /// LoadCurVGAInfo; the numbers set row order and the ADAPTORNAME..DRIVERDATE range checked
        /// by PROPITEM.
        /// </summary>
        public enum PROPITEMORDER
        {
            ADAPTORNAME = 0,
            GPUNAME = 1,
            TECHNOLOGY = 2,
            DIESIZE = 3,
            VENDORNAME = 4,
            GPUCLOCK = 5,
            MEMORYTYPE = 6,
            MEMORYCLOCK = 7,
            BUSWIDTH = 8,
            MEMORYSIZE = 9,
            MAXBANDWIDTH = 10,
            DRIVERVERSION = 11,
            DRIVERDATE = 12
        }


    }


}
