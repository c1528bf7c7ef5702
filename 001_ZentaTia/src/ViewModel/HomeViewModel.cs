/*
 * A single shared view model for a GPU tuning page holds the selected overclocking profile, its
 * editable limits (core boost clock, power, temperature, voltage, fan), the card's range for each
 * limit, and live sensor readings. LoadDisplayCardParameters fills the ranges from a
 * DisplayCardModel found by its description and then picks a profile. Setting CURRENTPROFILEID
 * copies that profile's values in and applies them through DisplayCardModel.SetOverclocking.
 * Slider commands change the limits and raise DirtyFlag, which compares them with the profile;
 * SyncCurrentProfile and SaveCustomProfile write them back and persist them. Temperatures are held
 * in the profile's scale and converted to the display unit from AppSettingsViewModel on every read
 * and write.
 */
using ZentaTia.Commands;
using ZentaTia.Models;
using ZentaTia.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace ZentaTia.ViewModel
{
    public class HomeViewModel : ViewModelBase
    {
        /// <summary>
        /// Created on the first read of Instance; the private constructor keeps every caller on
        /// this one object.
        /// </summary>
        private static HomeViewModel instance = null;
        public static HomeViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new HomeViewModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// Names of the current profile list, set by LoadDisplayCardParameters; null until a card
        /// has been loaded.
        /// </summary>
        public String[] PROFILENAMES { get; private set; }

        private double _coreBoostClockValue = 100;
        private double _powerLimitValue = 50;
        private double _temperatureLimitValue = 10;
        private string _currProfileID;
        public string CURRENTPROFILEID
        {
            get => _currProfileID;
            // The field is assigned first so that CURRENTPROFILE, which looks the profile up by
            // this ID, resolves to the new profile. The new ID must name a profile in the current
            // list, because CURRENTPROFILE is dereferenced below without a null check.
            set
            {
                if (_currProfileID != value)
                {
                    Serilog.Log.Logger.Information("OC Profile Change: {0} -> {1}", _currProfileID, value);
                    _currProfileID = value;
                    OnPropertyChanged("CURRENTPROFILEID");
                    OnPropertyChanged("IsCustomProfile");
                    // The choice is remembered per display card, in the slot at the configured
                    // card index.
                    AppConfigModel.GlobalSettings.HomeSettings.OverClockingId[AppConfigModel.GlobalSettings.DisplayCardIndex] = _currProfileID;
                    CoreBoostClockValue = CURRENTPROFILE.CoreBoostClock;
                    // Goes through the native setter because the profile's limit is already in the
                    // profile's scale and needs no unit conversion.
                    TemperatureLimitValue_Native = CURRENTPROFILE.TemperatureLimit;
                    PowerLimitValue = CURRENTPROFILE.PowerLimit;
                    // Voltage is held in the view model at 1000 times the profile value and
                    // divided back for the card, so a profile value of 1.05 becomes 1050 here.
                    GPUVoltageLimitValue = CURRENTPROFILE.GPUVoltageLimit * 1000;
                    AEROBLADE = CURRENTPROFILE.AeroBlade;
                    FROSTBLADE = CURRENTPROFILE.FrostBlade;
                    FANSPEEDOPTION = CURRENTPROFILE.FanSpeedOption;
                    OnPropertyChanged("FanSpeedPercent");
                    OnPropertyChanged("canCreate");
                    // Applies the new profile to the card at once; fan control is automatic
                    // exactly when the option is Auto.
                    DisplayCardModel.SetOverclocking(
                            _coreBoostClockValue,
                            _gpuVoltageLimitValue / 1000,
                            _temperatureLimitValue,
                            _powerLimitValue,
                            _fanSpeedOption == FanSpeedOption.Auto,
                            AEROBLADE,
                            CURRENTPROFILE.PFMode);
                }
            }
        }
        public bool IsCustomProfile
        {
            get
            {
                // Reads false while no profile list is loaded or while the ID matches no profile.
                return (CURRENTPROFILE != null && CURRENTPROFILE.PFMode == ProfileMode.CustomUser);
            }
        }
        public bool canCreate
        {
            get
            {
                if (ProfileManager.Current == null)
                {
                    return false;
                }
                else
                {
                    // Only profiles beyond the standard ones count toward the maximum: with 7
                    // profiles, 3 of them standard, and a maximum of 5, 4 < 5, so another one can
                    // be created.
                    return (ProfileManager.Current.List.Count() - ProfileManager.StdProfileCount) < ProfileManager.ProfileMaxCount;
                }
            }
            // Stores nothing; any assignment only tells bindings to re-read the computed value.
            set
            {
                OnPropertyChanged("canCreate");
            }
        }
        public UserProfileModel CURRENTPROFILE
        {
            get
            {
                if (ProfileManager.Current == null)
                {
                    return null;
                }

                // Matches by ProfileName. If several profiles share the name, the first in list
                // order wins; no match returns null.
                IEnumerable<UserProfileModel> list = ProfileManager.Current.List.Where(item => item.ProfileName == CURRENTPROFILEID);
                if (list.Count() > 0)
                {
                    return list.First();
                }
                return null;
            }
        }
        private HomeViewModel()
        {
            // The subscription lasts for the object's whole lifetime, so unit changes in the
            // settings reach the temperature properties.
            AppSettingsViewModel.Instance.PropertyChanged +=
                new PropertyChangedEventHandler(SettingChanged);
        }

        private void SettingChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a unit change matters here: the stored values stay in the profile's scale and
            // just need to be re-read through the conversion.
            if (e.PropertyName == "TemperatureUint")
            {
                OnPropertyChanged("TemperatureOffset");
                OnPropertyChanged("TEMPERATURE");
                // The limit's range and value are shown in the unit too.
                NotifyTemperatureParametersLoaded();
            }
        }

        /// <summary>
        /// Core Clock  
        /// </summary>
        public ICommand CoreBoostClockCommand
        {
            get
            {
                return new HandleCommand(CoreBoostClockAction);
            }
        }
        /// <summary>
        /// Core Clock  
        /// </summary>
        private void CoreBoostClockAction(object parameter)
        {
            // The parameter must be a boxed double, such as a slider value; any other type throws
            // on the cast.
            CoreBoostClockValue = (double)parameter;
            OnPropertyChanged("DirtyFlag");
        }

        public double CoreBoostClockValue
        {
            get => _coreBoostClockValue;
            set
            {
                if (_coreBoostClockValue != value)
                {
                    _coreBoostClockValue = value;
                    OnPropertyChanged("CoreBoostClockValue");
                    // The offset is derived from this value, so its binding is refreshed as well.
                    OnPropertyChanged("GPUFREQUENCYOFFSET");
                }
            }
        }

        /// <summary>
        /// Power Limit  
        /// </summary>
        public ICommand PowerLimitCommand
        {
            get
            {
                return new HandleCommand(PowerLimitAction);
            }
        }
        /// <summary>
        /// Power Limit  
        /// </summary>
        private void PowerLimitAction(object parameter)
        {
            PowerLimitValue = (double)parameter;
            OnPropertyChanged("DirtyFlag");
        }


        public double PowerLimitValue
        {
            get => _powerLimitValue;
            set
            {
                if (_powerLimitValue != value)
                {
                    _powerLimitValue = value;
                    OnPropertyChanged("PowerLimitValue");
                    OnPropertyChanged("PowerOffset");
                }
            }
        }

        private double _powermax;
        /// <summary>
        /// Card power range and step, filled by LoadDisplayCardParameters.
        /// </summary>
        public double PowerMax
        {
            get => _powermax;
            set
            {
                if (_powermax != value)
                {
                    _powermax = value;
                    OnPropertyChanged("PowerMax");

                }
            }
        }

        private double _powermin;
        public double PowerMin
        {
            get => _powermin;
            set
            {
                if (_powermin != value)
                {
                    _powermin = value;
                    OnPropertyChanged("PowerMin");
                }
            }
        }

        private double _powerstep;
        public double PowerStep
        {
            get => _powerstep;
            set
            {
                if (_powerstep != value)
                {
                    _powerstep = value;
                    OnPropertyChanged("PowerStep");
                }
            }
        }

        public double PowerOffset
        {
            // Distance of the limit above the card's minimum: a limit of 50 with a minimum of 20
            // gives 30.
            get => _powerLimitValue - _powermin;
        }

        /// <summary>
        /// Temperature Limit  
        /// </summary>
        public ICommand TemperatureLimitCommand
        {
            get
            {
                return new HandleCommand(TemperatureLimitAction);
            }
        }
        /// <summary>
        /// Temperature Limit   
        /// </summary>
        private void TemperatureLimitAction(object parameter)
        {
            // While NotifyTemperatureParametersLoaded raises the range notifications, datalock is
            // set, and a command run at that time leaves the limit unchanged. DirtyFlag is
            // refreshed in either case.
            if (!datalock)
            {
                TemperatureLimitValue = (double)parameter;
            }
            OnPropertyChanged("DirtyFlag");
        }

        public double TemperatureLimitValue
        {
            // Reads convert from the profile's scale to the display unit; the setter converts the
            // other way, into the profile's scale.
            get => GetTemperatureValue(_temperatureLimitValue);
            set
            {
                if (_temperatureLimitValue != value)
                {
                    _temperatureLimitValue = SetTemperatureValue(value);
                    OnPropertyChanged("TemperatureLimitValue");
                    OnPropertyChanged("TemperatureOffset");
                }
            }
        }

        /// <summary>
        /// Write-only entry point that takes a value already in the profile's scale and stores it
        /// without conversion.
        /// </summary>
        public double TemperatureLimitValue_Native
        {
            set
            {
                if (_temperatureLimitValue != value)
                {
                    _temperatureLimitValue = value;
                    OnPropertyChanged("TemperatureLimitValue");
                    OnPropertyChanged("TemperatureOffset");
                }
            }
        }

        private double _temperaturemax;
        public double TemperatureMax
        {
            get => GetTemperatureValue(_temperaturemax);
            set
            {
                if (_temperaturemax != value)
                {
                    _temperaturemax = SetTemperatureValue(value);
                    OnPropertyChanged("TemperatureMax");
                }
            }
        }

        private double _temperaturemin;
        public double TemperatureMin
        {
            get => GetTemperatureValue(_temperaturemin);
            set
            {
                if (_temperaturemin != value)
                {
                    _temperaturemin = SetTemperatureValue(value);
                    OnPropertyChanged("TemperatureMin");
                }
            }
        }

        public double _temperaturestep;
        public double TemperatureStep
        {
            // Steps are temperature differences, so they use the "step" conversion, which scales
            // without the 32-degree shift: a 5 °C step reads as 9 °F.
            get => GetTemperatureValue(_temperaturestep,"step");
            set
            {
                if (_temperaturestep != value)
                {
                    _temperaturestep = SetTemperatureValue(value, "step");
                    OnPropertyChanged("TemperatureStep");
                }
            }
        }

        public double TemperatureOffset
        {
            // Also a difference: a limit of 90 and a minimum of 60 in Celsius give 30, which shows
            // as 54 in Fahrenheit.
            get => GetTemperatureValue(_temperatureLimitValue - _temperaturemin, "step");
        }
        private bool datalock = false;
        public void NotifyTemperatureParametersLoaded()
        {
            // The three range notifications are raised under datalock. The limit and DirtyFlag are
            // refreshed only after the lock is released, so bound controls get the new range
            // before the value.
            datalock = true;
            OnPropertyChanged("TemperatureMax");
            OnPropertyChanged("TemperatureMin");
            OnPropertyChanged("TemperatureStep");
            datalock = false;
            OnPropertyChanged("TemperatureLimitValue");
            OnPropertyChanged("DirtyFlag");
        }

        private double GetTemperatureValue(double convertValue, string parameter = null)
        {
            // Stays NaN when the display unit is neither Celsius nor Fahrenheit, or when the
            // parameter is anything other than null or "step".
            double getvalue = Double.NaN;
            // When the display unit equals the profile's scale, the value passes through
            // unchanged. With no current profile, the comparison against a null scale is false, so
            // the value is converted as if it were stored in the other unit.
            if (AppSettingsViewModel.Instance.TemperatureUint == CURRENTPROFILE?.TemperatureScale)
            {
                getvalue = convertValue;
            }
            else if (AppSettingsViewModel.Instance.TemperatureUint == Temperature_Scale.Celsius)
            {
                if (parameter == null)
                {
                    getvalue = GeneralUtility.transfer_fahrenheit_to_celsius(convertValue);
                }
                else if (parameter == "step")
                {
                    getvalue = convertValue  * 5 / 9;
                }
            }
            else if (AppSettingsViewModel.Instance.TemperatureUint == Temperature_Scale.Fahrenheit)
            {
                if (parameter == null)
                {
                    getvalue = GeneralUtility.transfer_celsius_to_fahrenheit(convertValue);
                }
                else if (parameter == "step")
                {
                    getvalue = convertValue * 9 / 5;
                }
            }

            return getvalue;
        }

        private double SetTemperatureValue(double convertValue, string parameter = null)
        {
            double setvalue = Double.NaN;
            // With no profile there is no target scale, so NaN is returned.
            if (CURRENTPROFILE == null)
            {
                return setvalue;
            }
            // The branch is chosen by the profile's own scale: a Celsius profile receives
            // Fahrenheit input converted to Celsius, and a Fahrenheit profile receives the
            // reverse.
            if (AppSettingsViewModel.Instance.TemperatureUint == CURRENTPROFILE.TemperatureScale)
            {
                setvalue = convertValue;
            }
            else if (CURRENTPROFILE.TemperatureScale == Temperature_Scale.Celsius)
            {
                if (parameter == null)
                {
                    setvalue = GeneralUtility.transfer_fahrenheit_to_celsius(convertValue);
                }
                else if (parameter == "step")
                {
                    setvalue = convertValue * 5 / 9;
                }
            }
            else if (CURRENTPROFILE.TemperatureScale == Temperature_Scale.Fahrenheit)
            {
                if (parameter == null)
                {
                    setvalue = GeneralUtility.transfer_celsius_to_fahrenheit(convertValue);
                }
                else if (parameter == "step")
                {
                    setvalue = convertValue * 9 / 5;
                }
            }

            return setvalue;
        }
        /// <summary>
        /// Last sensor temperature, read through the same conversion as the limits; 50 is shown
        /// until the first update.
        /// </summary>
        private double _temperature = 50;

        private int _fanSpeedPercent;
        public int FanSpeedPercent
        {
            get
            {
                // In a custom profile with manual fan control, the percentage is the AEROBLADE
                // value itself, and the setter writes AEROBLADE too, so the two stay in step in
                // both directions.
                if (IsCustomProfile && (FANSPEEDOPTION == FanSpeedOption.Manual))
                {
                    return _aeroblade;
                }
                return _fanSpeedPercent;
            }
            set
            {
                if (_fanSpeedPercent != value)
                {
                    _fanSpeedPercent = value;
                    if (IsCustomProfile && (FANSPEEDOPTION == FanSpeedOption.Manual))
                    {
                        AEROBLADE = value;
                    }
                    OnPropertyChanged("FanSpeedPercent");
                }
            }
        }

        private int _aeroblade;

        public int AEROBLADE
        {
            get => _aeroblade;
            set
            {
                if (_aeroblade != value)
                {
                    _aeroblade = value;
                    OnPropertyChanged("AEROBLADE");
                }
            }
        }

        /// <summary>
        /// Aero Blade  
        /// </summary>
        public ICommand AeroBladeCommand
        {
            get
            {
                return new HandleCommand(AeroBladeCommandAction);
            }
        }
        /// <summary>
        /// Aero Blade  
        /// </summary>
        private void AeroBladeCommandAction(object parameter)
        {
            // Fan blade speed can be set by hand only in a custom profile with the Manual option;
            // otherwise the command returns without even refreshing DirtyFlag.
            if (!IsCustomProfile || FANSPEEDOPTION != FanSpeedOption.Manual)
            {
                return;
            }
            // The slider's double is truncated to int, so 55.7 becomes 55.
            AEROBLADE = (int)(double)parameter;
            // Mirroring into FanSpeedPercent keeps its field equal to AEROBLADE, so the same value
            // shows after leaving manual mode until the next sensor update.
            FanSpeedPercent = AEROBLADE;
            OnPropertyChanged("DirtyFlag");
        }

        private int _frostblade;
        /// <summary>
        /// Frost Blade
        /// </summary>
        public int FROSTBLADE
        {
            get => _frostblade;
            set
            {
                if (_frostblade != value)
                {
                    _frostblade = value;
                    OnPropertyChanged("FROSTBLADE");
                }
            }
        }

        private static String[] _fanspeedoptionnames;

        public static String[] FanSpeedOptionNames
        {
            get
            {
                if (_fanspeedoptionnames == null)
                {
                    // Names come in the enum's declaration order and are cached after the first
                    // read.
                    _fanspeedoptionnames = Enum.GetNames(typeof(FanSpeedOption)).ToArray();
                }
                return _fanspeedoptionnames;
            }
        }
        private FanSpeedOption _fanSpeedOption;

        public FanSpeedOption FANSPEEDOPTION
        {
            get => _fanSpeedOption;
            set
            {
                if (_fanSpeedOption != value)
                {
                    _fanSpeedOption = value;
                    OnPropertyChanged("FANSPEEDOPTION");
                    OnPropertyChanged("FanSpeedPercent");
                }
                // DirtyFlag is raised on every assignment, whether the option changed or not.
                OnPropertyChanged("DirtyFlag");
            }
        }

        private double _gpufrequency;
        /// <summary>
        /// Live readings like this one are set by GPUInfoListener; the MAX, MIN and STEP properties
        /// that follow are card ranges set by LoadDisplayCardParameters.
        /// </summary>
        public double GPUFREQUENCY
        {
            get => _gpufrequency;
            set
            {
                if (_gpufrequency != value)
                {
                    _gpufrequency = value;
                    OnPropertyChanged("GPUFREQUENCY");
                }
            }
        }

        private double _gpufrequencymax;
        public double GPUFREQUENCYMAX
        {
            get => _gpufrequencymax;
            set
            {
                if (_gpufrequencymax != value)
                {
                    _gpufrequencymax = value;
                    OnPropertyChanged("GPUFREQUENCYMAX");
                }
            }
        }

        private double _gpufrequencymin;
        public double GPUFREQUENCYMIN
        {
            get => _gpufrequencymin;
            set
            {
                if (_gpufrequencymin != value)
                {
                    _gpufrequencymin = value;
                    OnPropertyChanged("GPUFREQUENCYMIN");
                }
            }
        }

        private double _gpufrequencystep;
        public double GPUFREQUENCYSTEP
        {
            get => _gpufrequencystep;
            set
            {
                if (_gpufrequencystep != value)
                {
                    _gpufrequencystep = value;
                    OnPropertyChanged("GPUFREQUENCYSTEP");
                }
            }
        }

        private double _gpufrequencyoffset;
        public double GPUFREQUENCYOFFSET
        {
            // Distance of the boost clock above the card's minimum frequency, computed on each
            // read.
            get => _coreBoostClockValue - _gpufrequencymin;
        }

        private double _vramfrequency;
        public double VRAMFREQUENCY
        {
            get => _vramfrequency;
            set
            {
                if (_vramfrequency != value)
                {
                    _vramfrequency = value;
                    OnPropertyChanged("VRAMFREQUENCY");
                }
            }
        }

        private double _vramfreqmax;
        public double VRAMFREQMAX
        {
            get => _vramfreqmax;
            set
            {
                if (_vramfreqmax != value)
                {
                    _vramfreqmax = value;
                    OnPropertyChanged("VRAMFREQMAX");
                }
            }
        }

        private double _vramfreqmin;
        public double VRAMFREQMIN
        {
            get => _vramfreqmin;
            set
            {
                if (_vramfreqmin != value)
                {
                    _vramfreqmin = value;
                    OnPropertyChanged("VRAMFREQMIN");
                }
            }
        }

        private double _vramfreqstep;
        public double VRAMFREQSTEP
        {
            get => _vramfreqstep;
            set
            {
                if (_vramfreqstep != value)
                {
                    _vramfreqstep = value;
                    OnPropertyChanged("VRAMFREQSTEP");
                }
            }
        }

        /// <summary>
        /// GPU Voltage Limit  
        /// </summary>
        public ICommand GPUVoltageLimitCommand
        {
            get
            {
                return new HandleCommand(GpuVoltageLimitCommandAction);
            }
        }
        /// <summary>
        /// GPU Voltage Limit  
        /// </summary>
        private void GpuVoltageLimitCommandAction(object parameter)
        {
            GPUVoltageLimitValue = (double)parameter;
            OnPropertyChanged("DirtyFlag");
        }

        private double _gpuVoltageLimitValue;
        /// <summary>
        /// Held in the scaled units, like the voltage ranges it is checked against.
        /// </summary>
        public double GPUVoltageLimitValue
        {
            get => _gpuVoltageLimitValue;
            set
            {
                if (_gpuVoltageLimitValue != value)
                {
                    _gpuVoltageLimitValue = value;
                    OnPropertyChanged("GPUVoltageLimitValue");
                    OnPropertyChanged("GPUVOLTAGEOFFSET");
                }
            }
        }

        private double _gpuvoltage;
        public double GPUVOLTAGE
        {
            get => _gpuvoltage;
            set
            {
                if (_gpuvoltage != value)
                {
                    _gpuvoltage = value;
                    OnPropertyChanged("GPUVOLTAGE");
                }
            }
        }

        private double _gpuvoltagemax;
        public double GPUVOLTAGEMAX
        {
            get => _gpuvoltagemax;
            set
            {
                if (_gpuvoltagemax != value)
                {
                    _gpuvoltagemax = value;
                    OnPropertyChanged("GPUVOLTAGEMAX");
                }
            }
        }

        private double _gpuvoltagemin;
        public double GPUVOLTAGEMIN
        {
            get => _gpuvoltagemin;
            set
            {
                if (_gpuvoltagemin != value)
                {
                    _gpuvoltagemin = value;
                    OnPropertyChanged("GPUVOLTAGEMIN");
                }
            }
        }

        private double _gpuvoltagestep;
        public double GPUVOLTAGESTEP
        {
            get => _gpuvoltagestep;
            set
            {
                if (_gpuvoltagestep != value)
                {
                    _gpuvoltagestep = value;
                    OnPropertyChanged("GPUVOLTAGESTEP");
                }
            }
        }

        public double GPUVOLTAGEOFFSET
        {
            // Both terms are in the scaled units, so the offset is too.
            get => _gpuVoltageLimitValue - _gpuvoltagemin;
        }

        public double TEMPERATURE
        {
            get => GetTemperatureValue(_temperature);
            set
            {
                // Notifies on every assignment, including an unchanged reading.
                _temperature = value;
                OnPropertyChanged("TEMPERATURE");
            }
        }

        private double _gpuusage;
        public double GPUUSAGE
        {
            get => _gpuusage;
            set
            {
                if (_gpuusage != value)
                {
                    _gpuusage = value;
                    OnPropertyChanged("GPUUSAGE");
                }
            }
        }

        private double _fps;
        public double FPS
        {
            get => _fps;
            set
            {
                if (_fps != value)
                {
                    _fps = value;
                    OnPropertyChanged("FPS");
                }
            }
        }

        private double _cpuusage;
        public double CPUUSAGE
        {
            get => _cpuusage;
            set
            {
                if (_cpuusage != value)
                {
                    _cpuusage = value;
                    OnPropertyChanged("CPUUSAGE");
                }
            }
        }

        private double _memoryusage;
        public double MEMORYUSAGE
        {
            get => _memoryusage;
            set
            {
                if (_memoryusage != value)
                {
                    _memoryusage = value;
                    OnPropertyChanged("MEMORYUSAGE");
                }
            }
        }

        public bool DirtyFlag
        {
            get
            {
                // A custom profile counts every tunable value. Temperature is compared in the
                // profile's scale, and voltage after scaling the profile value by 1000 to match
                // the field.
                if(IsCustomProfile)
                {
                    return ((_coreBoostClockValue != CURRENTPROFILE.CoreBoostClock) ||
                    (_gpuVoltageLimitValue != (CURRENTPROFILE.GPUVoltageLimit * 1000)) ||
                    (_powerLimitValue != CURRENTPROFILE.PowerLimit) ||
                    (_temperatureLimitValue != CURRENTPROFILE.TemperatureLimit) ||
                    (AEROBLADE != CURRENTPROFILE.AeroBlade) ||
                    (_fanSpeedOption != CURRENTPROFILE.FanSpeedOption));
                }
                // Non-custom profiles compare only AEROBLADE and the fan option. The result is
                // false when no profile is selected, which SyncCurrentProfile relies on before it
                // dereferences CURRENTPROFILE.
                if (CURRENTPROFILE == null)
                {
                    return false;
                }
                return ((AEROBLADE != CURRENTPROFILE.AeroBlade) ||
                (_fanSpeedOption != CURRENTPROFILE.FanSpeedOption));
            }
        }
        public void GPUInfoListener(object sender, GPUInformationModel e)
        {
            // The incoming argument is replaced by a fresh reading from the card, so the event's
            // own payload is not used.
            DisplayCardModel.GetCurrentVGAInformation(out e);
            GPUFREQUENCY = e.GPUFREQUENCY;
            VRAMFREQUENCY = e.VRAMFREQUENCY;
            // Scaled by 1000 to match the voltage ranges.
            GPUVOLTAGE = e.GPUVOLTAGE * 1000;
            TEMPERATURE = e.TEMPERATURE;
            GPUUSAGE = e.GPUUSAGE;
            CPUUSAGE = e.CPUUSAGE;
            FPS = e.FPS;
            MEMORYUSAGE = e.MEMORYUSAGE;

            // In a custom profile with manual fan control, the percentage is AEROBLADE, so a
            // sensor reading must not overwrite it.
            if(!IsCustomProfile || FANSPEEDOPTION != FanSpeedOption.Manual)
            {
                // Raw fan speed becomes a percentage of 4000, rounded and clamped to 20..100: 2000
                // gives 50, 500 gives 12.5, which rounds to 12 and is raised to 20, and 5000 gives
                // 125, which is capped at 100.
                FanSpeedPercent = Math.Max(20, Math.Min(100, (int)Math.Round(e.FANSPEED * 100 / 4000.0)));
            }
        }

        public static string GetEnumAttributeName<T>(T val)
        {
            return GeneralUtility.GetEnumDescriptionAttr(val);
        }

        public void LoadDisplayCardParameters(string strVGAName)
        {
            // The card is matched by its description; if none matches, the method does nothing.
            DisplayCardModel d = DisplayCardModel.DisplayCards.Where(card => card.Description == strVGAName).FirstOrDefault();
            if (d != null)
            {
                // Selects the adaptor at the configured card index before its ranges are read.
                d.SelectAdaptor(AppConfigModel.GlobalSettings.DisplayCardIndex);

                // Written straight to the fields, in the card's values, without conversion; the
                // notifications come from NotifyTemperatureParametersLoaded at the end.
                _temperaturemin = d.TemperatureMin;
                _temperaturemax = d.TemperatureMax;
                _temperaturestep = d.TemperatureStep;
                _temperatureLimitValue = d.TemperatureLimit;

                GPUFREQUENCYMAX = d.GPUFreqMax;
                GPUFREQUENCYMIN = d.GPUFreqMin;
                GPUFREQUENCYSTEP = d.GPUFreqStep;

                PowerMax = d.PowerMax;
                PowerMin = d.PowerMin;
                PowerStep = d.PowerStep;
                PowerLimitValue = d.PowerLimit;

                VRAMFREQMAX = d.VRAMFreqMax;
                VRAMFREQMIN = d.VRAMFreqMin;
                VRAMFREQSTEP = d.VRAMFreqStep;

                // The voltage range, step and starting limit are scaled by 1000 like every other
                // voltage value here.
                GPUVOLTAGEMAX = d.GPUVoltageMax * 1000;
                GPUVOLTAGEMIN = d.GPUVoltageMin * 1000;
                GPUVOLTAGESTEP = d.GPUVoltageStep * 1000;
                GPUVoltageLimitValue = d.GPUVoltageOffset * 1000;

                if (ProfileManager.Current != null)
                {
                    PROFILENAMES = ProfileManager.Current.List.Select(item => item.ProfileName).ToArray();
                    // The saved profile ID is restored only when the configured card is the one
                    // being loaded; if that ID is no longer in the list, the first profile is
                    // used.
                    if (DisplayCardModel.DisplayCards[AppConfigModel.GlobalSettings.DisplayCardIndex].Description == strVGAName)
                    {
                        if (PROFILENAMES.Where(item => item == AppConfigModel.GlobalSettings.HomeSettings.OverClockingId[AppConfigModel.GlobalSettings.DisplayCardIndex]).Count() > 0)
                        {
                            CURRENTPROFILEID = AppConfigModel.GlobalSettings.HomeSettings.OverClockingId[AppConfigModel.GlobalSettings.DisplayCardIndex];
                        }
                        else
                        {
                            CURRENTPROFILEID = PROFILENAMES[0];
                        }
                    }
                    // If no profile has been chosen yet, the first name is used, while an ID left
                    // from an earlier load is kept. The list must hold at least one profile for
                    // either indexing.
                    if (CURRENTPROFILEID == null)
                    {
                        CURRENTPROFILEID = PROFILENAMES[0];
                    }
                }

                // Direct field write of the profile's temperature, whose notification comes from the
                // call below.
                UserProfileModel currentProfile = ProfileManager.Current?.List.Where(item => item.ProfileName == CURRENTPROFILEID).FirstOrDefault();
                // The CURRENTPROFILEID setter runs only when the ID changes, so the profile's
                // values are copied in again here, which also covers reselecting the same ID.
                if (currentProfile != null)
                {
                    _temperatureLimitValue = currentProfile.TemperatureLimit;
                    GPUVoltageLimitValue = currentProfile.GPUVoltageLimit * 1000;
                    FANSPEEDOPTION = currentProfile.FanSpeedOption;
                    FROSTBLADE = currentProfile.FrostBlade;
                    AEROBLADE = currentProfile.AeroBlade;
                }
                NotifyTemperatureParametersLoaded();
            }
        }

        public void SaveCustomProfile(string strVGAName = null)
        {
            string vganame = strVGAName;
            // Without a name, the profiles are saved under the current list's name.
            if (strVGAName == null)
            {
                vganame = ProfileManager.Current.ListName;
            }
            SyncCurrentProfile();
            ProfileManager.SaveProfiles(vganame);
            // After syncing, the profile matches the view model, so the refreshed DirtyFlag reads
            // false.
            OnPropertyChanged("DirtyFlag");
        }

        public void SyncCurrentProfile()
        {
            // Nothing is written or applied unless something differs; a true DirtyFlag also
            // implies that a current profile exists.
            if (DirtyFlag)
            {
                if(IsCustomProfile)
                {
                    // Values are truncated to int on the way into the profile, so a clock of
                    // 1850.6 is stored as 1850.
                    CURRENTPROFILE.CoreBoostClock = (int)_coreBoostClockValue;
                    // Voltage returns to profile units, 1050 becoming 1.05.
                    CURRENTPROFILE.GPUVoltageLimit = _gpuVoltageLimitValue / 1000;
                    CURRENTPROFILE.PowerLimit = (int)_powerLimitValue;
                    CURRENTPROFILE.TemperatureLimit = (int)_temperatureLimitValue;
                    CURRENTPROFILE.FanSpeedOption = _fanSpeedOption;
                }
                else
                {
                    CURRENTPROFILE.FanSpeedOption = _fanSpeedOption;
                }

                // The fan blade values are written for every profile type.
                CURRENTPROFILE.AeroBlade = AEROBLADE;
                CURRENTPROFILE.FrostBlade = FROSTBLADE;

                // The card receives the same set of values as on a profile switch, so hardware and
                // profile agree after the sync.
                DisplayCardModel.SetOverclocking(
                            _coreBoostClockValue,
                            _gpuVoltageLimitValue / 1000,
                            _temperatureLimitValue,
                            _powerLimitValue,
                            _fanSpeedOption == FanSpeedOption.Auto,
                            AEROBLADE,
                            CURRENTPROFILE.PFMode);
            }
        }

        public void ResetToCurrentProfile()
        {
            // Only custom profiles are reset; for any other profile the call does nothing.
            if (IsCustomProfile)
            {
                CoreBoostClockValue = CURRENTPROFILE.CoreBoostClock;
                GPUVoltageLimitValue = CURRENTPROFILE.GPUVoltageLimit * 1000;
                PowerLimitValue = CURRENTPROFILE.PowerLimit;
                _temperatureLimitValue = CURRENTPROFILE.TemperatureLimit;//don't use TemperatureLimitValue it will convert the unit
                OnPropertyChanged("TemperatureLimitValue");
                OnPropertyChanged("TemperatureOffset");
                FANSPEEDOPTION = CURRENTPROFILE.FanSpeedOption;

                AEROBLADE = CURRENTPROFILE.AeroBlade;
                // Raised because in manual mode the percentage reads AEROBLADE, which was just
                // restored.
                OnPropertyChanged("FanSpeedPercent");
            }
        }

    }
}
