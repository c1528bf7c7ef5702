/*
 * Wraps one static CVGAControl shared by all instances. LoadDisplayCards recreates the controller,
 * lists each adaptor as a model with a unique description and its own ranges, and trims or pads
 * the per-card id lists in the global settings to the card count. Static readers fill hardware and
 * live-state snapshots, replacing the driver's CPU figure with a throttled performance-counter
 * reading. LED calls are recorded in four slots, one for the last call of any area and three per
 * zone, so PowerResume can replay them. Until LoadDisplayCards runs the controller is null, and
 * calls that use it do nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Windows.Media;
using PredatorVGA;
using ZentaTia.Utilities;
using Serilog;

namespace ZentaTia.Models
{
    public class DisplayCardModel
    {
        /// <summary>
        /// This single controller is shared by every instance and stays null until LoadDisplayCards
        /// runs.
        /// </summary>
        private static CVGAControl _VgaControl;
        private static List<DisplayCardModel> _dispcards = new List<DisplayCardModel>();
        /// <summary>
        /// CPU sampling state: the counter, the time of its last sample, and the last accepted
        /// value, where 0 means no value has been accepted yet.
        /// </summary>
        private static PerformanceCounter cpuCounter;
        private static DateTime lastCpuTime;
        private static double lastCpuUsage = 0;

        #region member variable

        /// <summary>
        /// These values are passed as the type byte of SetLEDBehavior.
        /// </summary>
        public enum LEDType
        {

            STATIC_COLOR = 0,
            VARIABLE_COLOR = 1,
        };

        public enum LEDStatus
        {

            OFF = 0,
            ON = 1,
        }

        /// <summary>
        /// The values match the IDs returned by CVGAControl.GetEffectID, which GetEffectID casts to
        /// this enum.
        /// </summary>
        public enum Effect
        {
            Static = 0x00,
            Breathing = 0x01,
            Heartbeat = 0x02,
            Blink = 0x03,
            BreathingRandom = 0x04,
            BlinkRandom = 0x05,
            ParallelRainbow = 0x06,
            SequentialRainbow = 0x07,
            BreathingRainbow = 0x08,
            Wave = 0x09,
            Risen = 0x0A,
            RainbowStack = 0x0B,
            Snake = 0x0F,
            Off = 0x99,
        }

        /// <summary>
        /// Bit flags tested against the mask from GetEffectOptionTypes; for example, a mask of 0x28
        /// has both Brightess and Color.
        /// </summary>
        public enum OptionType
        {
            Speed = 0x01,
            Duration = 0x02,
            Type = 0x04,
            Brightess = 0x08,
            Direction = 0x10,
            Color = 0x20,
        }

        /// <summary>
        /// Cast to a byte as the area argument of the LED calls, and mapped to a slot index by
        /// ConvertArea.
        /// </summary>
        public enum AreaType
        {
            All = 0x01,
            FrostBlade = 0x02,
            AeroBlade = 0x04,
            Logo = 0x08,
        }

        public enum DirType
        {
            LEFT,
            RIGHT,
        };

        public enum FanMode
        {
            //全速
            TURBO = 1,
            //標準
            DEFAULT = 0,
            //靜音
            SILENT = 2,
        };

        /// <summary>
        /// Filled by LoadDisplayCardParameters from the controller; the frequency bounds are
        /// rounded, but the steps are not.
        /// </summary>
        public double GPUFreqMax { get; set; }
        public double GPUFreqMin { get; set; }
        public double GPUFreqDefault { get; set; }
        public double GPUFreqStep { get; set; }
        public double GPUFreqOffset { get; set; }

        public double VRAMFreqMax { get; set; }
        public double VRAMFreqMin { get; set; }
        public double VRAMFreqStep { get; set; }

        public double GPUVoltageMax { get; set; }
        public double GPUVoltageMin { get; set; }
        public double GPUVoltageStep { get; set; }
        public double GPUVoltageDefault { get; set; }
        public double GPUVoltageOffset { get; set; }

        public double TemperatureMax { get; set; }
        public double TemperatureMin { get; set; }

        public double TemperatureDefault { get; set; }
        public double TemperatureStep { get; set; }
        public double TemperatureLimit { get; set; }

        public double PowerMax { get; set; }
        public double PowerMin { get; set; }

        public double PowerDefault { get; set; }
        public double PowerStep { get; set; }
        public double PowerLimit { get; set; }

        #endregion

        public string Description { get; set; }
        public string DeviceID { get; set; }
        public float VRAMFREQUENCY { get; internal set; }

        #region GPU Information

        /// <summary>
        /// Must run before the other calls. It can be called again, and each call rebuilds the card
        /// list and the controller from scratch.
        /// </summary>
        public static void LoadDisplayCards()
        {

            // Any counter left by an earlier load is disposed before a new one is created.
            cpuCounter?.Dispose();
            cpuCounter = new PerformanceCounter(
                "Processor Information",
                "% Processor Utility",
                "_Total");

            //初始化為 0 讀取一次
            cpuCounter.NextValue();
            // Opens the sampling window that GetCurrentVGAInformation measures against.
            lastCpuTime = DateTime.Now;

            // A previous controller is terminated, whether or not it found cards.
            if (_VgaControl != null)
            {
                _dispcards.Clear();
                _VgaControl.Terminate();
            }

            // Settings without a lighting section get the defaults before the controller reads
            // AccessI2CHardware from them.
            if (AppConfigModel.GlobalSettings.PulsarLightSettings == null)
            {
                AppConfigModel.GlobalSettings.PulsarLightSettings = new PulsarLightingSettingsModel();
            }

            _VgaControl = new CVGAControl(AppConfigModel.GlobalSettings.PulsarLightSettings.AccessI2CHardware);

            Log.Logger.Information("Initialize VGAControl.");
            // If initialization fails, the card list stays empty and the settings lists are left
            // as they are, but the new controller is still kept.
            if (_VgaControl.Initialize(PredatorVGAUtil.Util.GetSkipDisplayCardChecking()))
            {
                int numofcards = _VgaControl.GetNumOfAdaptors();
                Log.Logger.Information("GetNumOfAdaptors: {0}", numofcards);
                for (int idx = 0; idx < numofcards; idx++)
                {
                    // LoadDisplayCardParameters reads from whichever adaptor is selected, so the
                    // selection has to come first.
                    _VgaControl.SelectAdaptor(idx);
                    var dcm = new DisplayCardModel();
                    dcm.DeviceID = _VgaControl.GetAdaptorID(idx);
                    string des = _VgaControl.GetAdaptorName(idx);

                    // One specific adaptor name is swapped for a display name before it is logged
                    // and checked for duplicates.
                    if (des == "Intel(R) Arc(TM) A770 Graphics")
                    {
                        des = "Predator BiFrost Intel® Arc™ A770";
                    }

                    Log.Logger.Information("GetAdaptorName: {0}", des);
                    dcm.LoadDisplayCardParameters();
                    int cnt = 1;
                    dcm.Description = des;

                    // Duplicate names get a counter suffix starting at 2, so two cards named X
                    // become X and X(2), and a third becomes X(3).
                    while (_dispcards.Find(item => item.Description == dcm.Description) != null)
                    {
                        cnt++;
                        dcm.Description = String.Format("{0}({1})", des, cnt);
                    }

                    _dispcards.Add(dcm);
                }

                if (AppConfigModel.GlobalSettings.HomeSettings == null)
                {
                    AppConfigModel.GlobalSettings.HomeSettings = new HomeSettingsModel();
                }

                // Aligns the per-card id lists so that entry i belongs to card i. With 3 stored
                // ids and 2 cards the last id is dropped; with 1 id and 2 cards an empty entry is
                // added.
                if (AppConfigModel.GlobalSettings.HomeSettings.OverClockingId.Count > _dispcards.Count)
                {
                    AppConfigModel.GlobalSettings.HomeSettings.OverClockingId.RemoveRange(_dispcards.Count, AppConfigModel.GlobalSettings.HomeSettings.OverClockingId.Count - _dispcards.Count);
                }

                else if (AppConfigModel.GlobalSettings.HomeSettings.OverClockingId.Count < _dispcards.Count)
                {
                    while (AppConfigModel.GlobalSettings.HomeSettings.OverClockingId.Count != _dispcards.Count)
                    {
                        AppConfigModel.GlobalSettings.HomeSettings.OverClockingId.Add(string.Empty);
                    }
                }

                // Applies the same alignment to the lighting profile ids.
                if (AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId.Count > _dispcards.Count)
                {
                    AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId.RemoveRange(_dispcards.Count, AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId.Count - _dispcards.Count);
                }

                else if (AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId.Count < _dispcards.Count)
                {
                    while (AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId.Count != _dispcards.Count)
                    {
                        AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId.Add(string.Empty);
                    }
                }
            }


        }

        public static void PowerSuspend()
        {
            if (_VgaControl != null)
            {
                _VgaControl.Suspend();
            }
        }

        /// <summary>
        /// Replays the recorded lighting after the controller resumes. inResume stops SetEffect
        /// from overwriting the slots being read.
        /// </summary>
        public static void PowerResume()
        {
            inResume = true;

            if (_VgaControl != null)
            {
                _VgaControl.Resume();
            }

            // When the last call was for a single zone, the zone slots holding other areas are
            // replayed first, and the final call below then applies slot 0.
            if (lastArea[0] != AreaType.All)
            {
                for (int a = 1; a < 4; a++)
                {
                    if (lastArea[a] != lastArea[0])
                    {
                        SetEffect(lastArea[a], lastEffect[a], lastBrightness[a], lastSpeed[a], lastDuration[a], lastDirection[a], lastColor[a]);
                    }
                }
            }

            //設定 All
            SetEffect(lastArea[0], lastEffect[0], lastBrightness[0], lastSpeed[0], lastDuration[0], lastDirection[0], lastColor[0]);

            inResume = false;
        }

        /// <summary>
        /// Leaves a zeroed snapshot when no controller exists. Otherwise it copies the driver's
        /// state and then decides the CPU figure from the time since the last counter sample.
        /// </summary>
        public static void GetCurrentVGAInformation(out GPUInformationModel gpuinfo)
        {
            gpuinfo = new GPUInformationModel();
            if (_VgaControl != null)
            {
                double gpufreq = 0;
                double vramfreq = 0;
                double gpuvoltage = 0;
                double temperature = 0;
                double gpuusage = 0;
                double fps = 0;
                double cpuusage = 0;
                double fanspeed = 0;
                double vramusage = 0;
                double remainvram = 0;

                _VgaControl.GetGpuState(ref gpufreq, ref vramfreq, ref gpuvoltage, ref temperature, ref gpuusage, ref fps, ref cpuusage, ref fanspeed, ref vramusage);
                gpuinfo.GPUFREQUENCY = gpufreq;
                gpuinfo.VRAMFREQUENCY = vramfreq;
                gpuinfo.GPUVOLTAGE = gpuvoltage;
                gpuinfo.TEMPERATURE = temperature;
                gpuinfo.GPUUSAGE = gpuusage;
                gpuinfo.FPS = 30.0;
                gpuinfo.MEMORYUSAGE = remainvram;
                gpuinfo.CPUUSAGE = cpuusage;
                gpuinfo.FANSPEED = fanspeed;
                gpuinfo.VRAMUSAGE = vramusage;

                // Worked cases: at 0.5 s with a stored value, that value is returned; at 1.2 s the
                // counter is read and stored; at 3 s a reading is thrown away and the window
                // restarts, leaving the driver's CPU figure. Within 0.9 s with no stored value,
                // the counter is read.
                double time = ((DateTime.Now - lastCpuTime).TotalSeconds);

                //避免取得 CPU 使用率差太遠
                if (time < 0.9 && lastCpuUsage != 0)
                {
                    gpuinfo.CPUUSAGE = lastCpuUsage;
                    return;
                }

                //太遠取 CPU 使用率
                if (time < 2)
                {
                    gpuinfo.CPUUSAGE = cpuCounter.NextValue();
                    // The counter's value is capped at 100.
                    if (gpuinfo.CPUUSAGE > 100)
                    {
                        gpuinfo.CPUUSAGE = 100;
                    }

                    lastCpuTime = DateTime.Now;
                    lastCpuUsage = gpuinfo.CPUUSAGE;
                }
                else
                {
                    // A reading over a longer gap is not used, but it starts a new sample, so the
                    // next call reads the CPU usage again.
                    cpuCounter.NextValue();
                    lastCpuTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Memory size is divided by 1024, and bandwidth is divided by 1000 and rounded; for
        /// example, 16384 becomes 16 and 559800 becomes 560.
        /// </summary>
        public static void GetCurrentVGAHardwareInfo(out GPUHardwareInfoModel gpuinfo)
        {
            gpuinfo = new GPUHardwareInfoModel();
            if (_VgaControl != null)
            {
                string adaptorname = "";
                string gpuname = "";
                string tech = "";
                string diesize = "";
                string vendorname = "";
                string memorytype = "";
                string driverversion = "";
                string driverdate = "";
                double gpuclock = 0.0;
                double memorysize = 0.0;
                double memoryclock = 0.0;
                double buswidth = 0.0;
                double maxbandwidth = 0.0;

                _VgaControl.GetGpuInfo(ref adaptorname, ref gpuname, ref tech, ref diesize,
                                                ref vendorname, ref memorytype, ref driverversion, ref driverdate,
                                                ref gpuclock, ref memorysize, ref memoryclock, ref buswidth, ref maxbandwidth);
                gpuinfo.ADAPTORNAME = adaptorname;
                gpuinfo.GPUNAME = gpuname;
                gpuinfo.TECHNOLOGY = tech;
                gpuinfo.DIESIZE = diesize;
                gpuinfo.VENDORNAME = vendorname;
                gpuinfo.MEMORYTYPE = memorytype;
                gpuinfo.DRIVERVERSION = driverversion;
                gpuinfo.DRIVERDATE = driverdate;
                gpuinfo.GPUCLOCK = gpuclock;
                gpuinfo.MEMORYSIZE = memorysize / 1024.0;
                gpuinfo.MEMORYCLOCK = memoryclock;
                gpuinfo.BUSWIDTH = buswidth;
                gpuinfo.MAXBANDWIDTH = Math.Round(maxbandwidth / 1000.0);
            }
        }

        /// <summary>
        /// Returns false before LoadDisplayCards; otherwise returns the controller's own result.
        /// </summary>
        public bool SelectAdaptor(int idx)
        {
            if (_VgaControl != null)
                return _VgaControl.SelectAdaptor(idx);
            else
                return false;
        }

        /// <summary>
        /// Each local is reset to NaN before a ref call, so a value the controller does not set
        /// stays NaN instead of carrying over from the previous range.
        /// </summary>
        public void LoadDisplayCardParameters()
        {
            if (_VgaControl != null)
            {
                double minValue, maxValue, step, defValue;
                _VgaControl.GetTemperatureRange(out minValue, out maxValue, out step, out defValue);
                Log.Logger.Information("GetTemperatureRange: {0} {1} {2} {3}", minValue, maxValue, step, defValue);
                this.TemperatureMax = maxValue;
                this.TemperatureMin = minValue;
                this.TemperatureStep = step;
                this.TemperatureDefault = defValue;
                double curValue;
                _VgaControl.GetTemperatureLimit(out curValue);
                Log.Logger.Information("GetTemperatureLimit: {0}", curValue);
                this.TemperatureLimit = curValue;

                curValue = double.NaN;
                defValue = double.NaN;
                step = double.NaN;
                maxValue = double.NaN;
                minValue = double.NaN;
                _VgaControl.GetGPUFrequencyRange(ref minValue, ref maxValue, ref step, ref defValue);
                Log.Logger.Information("GetGPUFrequencyRange: {0} {1} {2} {3}", minValue, maxValue, step, defValue);
                _VgaControl.GetGPUFrequencyOffset(ref curValue);
                Log.Logger.Information("GetGPUFrequencyOffset: {0}", curValue);
                // The bounds and default are rounded to whole numbers, and a NaN stays NaN; the
                // step and offset keep their fractions.
                this.GPUFreqMax = Math.Round(maxValue);
                this.GPUFreqMin = Math.Round(minValue);
                this.GPUFreqDefault = Math.Round(defValue);
                this.GPUFreqStep = step;
                this.GPUFreqOffset = curValue;

                curValue = double.NaN;
                defValue = double.NaN;
                step = double.NaN;
                maxValue = double.NaN;
                minValue = double.NaN;
                _VgaControl.GetVRAMFrequencyRange(ref minValue, ref maxValue, ref step, ref defValue);
                Log.Logger.Information("GetVRAMFrequencyRange: {0} {1} {2} {3}", minValue, maxValue, step, defValue);
                this.VRAMFreqMax = Math.Round(maxValue);
                this.VRAMFreqMin = Math.Round(minValue);
                this.VRAMFreqStep = step;


                curValue = double.NaN;
                defValue = double.NaN;
                step = double.NaN;
                maxValue = double.NaN;
                minValue = double.NaN;
                _VgaControl.GetGPUVoltageRange(ref minValue, ref maxValue, ref step, ref defValue);
                Log.Logger.Information("GetGPUVoltageRange: {0} {1} {2} {3}", minValue, maxValue, step, defValue);

                _VgaControl.GetGPUVoltageOffset(ref curValue);
                Log.Logger.Information("GetGPUVoltageOffset: {0}", curValue);

                // Voltage and power values are stored without rounding.
                this.GPUVoltageMax = maxValue;
                this.GPUVoltageMin = minValue;
                this.GPUVoltageDefault = defValue;
                this.GPUVoltageStep = step;
                this.GPUVoltageOffset = curValue;


                curValue = double.NaN;
                defValue = double.NaN;
                step = double.NaN;
                maxValue = double.NaN;
                minValue = double.NaN;
                _VgaControl.GetPowerRange(ref minValue, ref maxValue, ref step, ref defValue);
                Log.Logger.Information("GetPowerRange: {0} {1} {2} {3}", minValue, maxValue, step, defValue);
                _VgaControl.GetPowerLimit(ref curValue);
                Log.Logger.Information("GetPowerLimit: {0}", curValue);
                this.PowerMax = maxValue;
                this.PowerMin = minValue;
                this.PowerDefault = defValue;
                this.PowerStep = step;
                this.PowerLimit = curValue;
            }
        }

        #endregion

        #region LED Effect
        /// <summary>
        /// Reuses and refills one shared collection, so any view bound to it sees the new list.
        /// </summary>
        public static ObservableCollection<string> GetEffectList(AreaType area)
        {
            if (_currentEffects != null && _currentEffects.Count > 0)
            {
                _currentEffects.Clear();
            }

            // Names are added in the area's own index order, which is the order the nEffect
            // arguments elsewhere refer to.
            int effectCount = CVGAControl.GetNumOfEffects((int)area);
            for (int i = 0; i < effectCount; i++)
            {
                string effectname = CVGAControl.GetEffectName((int)area, i);
                _currentEffects.Add(effectname);
            }
            return _currentEffects;
        }

        /// <summary>
        /// Builds a new list of translated names, looked up by the effect ID as two hex digits; for
        /// example, ID 0x0A looks up LIGHT_EFFECT0A. A missing resource adds null.
        /// </summary>
        public static ObservableCollection<string> GetEffectListForDisplay(AreaType area)
        {
            ObservableCollection<string> result = new ObservableCollection<string>();
            int effectCount = CVGAControl.GetNumOfEffects((int)area);
            for (int i = 0; i < effectCount; i++)
            {
                int effectId = CVGAControl.GetEffectID((int)area, i);
                string resourceKey = "LIGHT_EFFECT" + effectId.ToString("X2");
                result.Add(i18n.Strings.ResourceManager.GetString(resourceKey, i18n.TranslationSource.Instance.CurrentCulture));
            }

            return result;
        }

        public static string GetEffectName(AreaType area, int nEffect)
        {
            return CVGAControl.GetEffectName((int)area, nEffect);
        }

        /// <summary>
        /// Index of the named effect in the area's own list, or -1 when the area has no such effect.
        /// </summary>
        public static int GetEffectIndex(AreaType area, string effectName)
        {
            int effectCount = CVGAControl.GetNumOfEffects((int)area);
            for (int i = 0; i < effectCount; i++)
            {
                if (CVGAControl.GetEffectName((int)area, i) == effectName)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the OptionType bit mask for the effect, or 0 if the controller does not set it.
        /// </summary>
        public static int GetEffectOptionTypes(AreaType area, int nEffect)
        {
            int type = 0;
            CVGAControl.GetEffectOptionTypes((int)area, nEffect, ref type);
            return type;
        }

        /// <summary>
        /// The default colour is fixed and is the same for every effect; the other defaults come
        /// from the controller.
        /// </summary>
        public static void GetEffectDefault(AreaType area, int nEffect, out int defSpeed, out int defDuration, out int defBrightness, out int defDirection, out Color defColor)
        {
            CVGAControl.GetEffectDefault((int)area, nEffect, out defSpeed, out defDuration, out defBrightness, out defDirection);
            defColor = Color.FromRgb(0x00, 0xAE, 0xC7);
        }

        public static Effect GetEffectID(AreaType area, int nEffect)
        {
            return (Effect)CVGAControl.GetEffectID((int)area, nEffect);
        }

        /// <summary>
        /// Maps an area to its slot in the last* arrays: All is 0, Logo 1, AeroBlade 2, and
        /// FrostBlade or any other value 3.
        /// </summary>
        public static int ConvertArea(AreaType area)
        {
            if (area == AreaType.All)
                return 0;
            if (area == AreaType.Logo)
                return 1;
            if (area == AreaType.AeroBlade)
                return 2;

            return 3;
        }

        /// <summary>
        /// Records the call in slot 0, and also in the zone's own slot for a single zone, unless a
        /// resume is replaying. It then sends the behaviour, followed by the colour and brightness
        /// the effect's mask allows.
        /// </summary>
        public static void SetEffect(AreaType area, int nEffect, int nBrightness, int nSpeed, int nDuration, int nDirection, Color Color)
        {
            if (!inResume)
            {
                lastArea[0] = area;
                lastEffect[0] = nEffect;
                lastBrightness[0] = nBrightness;
                lastSpeed[0] = nSpeed;
                lastDuration[0] = nDuration;
                lastDirection[0] = nDirection;
                lastColor[0] = Color;

                int nArea = ConvertArea(area);
                if (nArea != 0)
                {
                    lastArea[nArea] = area;
                    lastEffect[nArea] = nEffect;
                    lastBrightness[nArea] = nBrightness;
                    lastSpeed[nArea] = nSpeed;
                    lastDuration[nArea] = nDuration;
                    lastDirection[nArea] = nDirection;
                    lastColor[nArea] = Color;
                }
            }

            // A negative index, such as -1 from GetEffectIndex, is recorded but not sent.
            if (_VgaControl != null && nEffect >= 0)
            {
                Log.Logger.Information("Select Effect: {0}, Color {1}", GetEffectName(area, nEffect), Color);

                int optionType = GetEffectOptionTypes(area, nEffect);
                // A static colour when the effect takes a user colour, otherwise a variable one.
                int type = ((optionType & (int)OptionType.Color) != 0) ? (int)LEDType.STATIC_COLOR : (int)LEDType.VARIABLE_COLOR;
                // For the Static effect the same behaviour is sent twice in a row.
                if (GetEffectID(area, nEffect) == Effect.Static)
                {
                    _VgaControl.SetLEDBehavior((byte)area, 1, (byte)nEffect, (byte)optionType,
                        (byte)nSpeed, (byte)nDuration, (byte)type, (byte)nDirection, (byte)nBrightness);
                }
                _VgaControl.SetLEDBehavior((byte)area, 1, (byte)nEffect, (byte)optionType,
                    (byte)nSpeed, (byte)nDuration, (byte)type, (byte)nDirection, (byte)nBrightness);

                // Colour and brightness are only sent when the mask includes them; a mask of 0x08
                // sends the brightness but not the colour.
                if ((optionType & (int)OptionType.Color) != 0)
                {
                    _VgaControl.SetLEDColor((byte)area, Color.R, Color.G, Color.B);
                }

                if ((optionType & (int)OptionType.Brightess) != 0)
                {
                    _VgaControl.SetLEDBrightness((byte)area, (byte)nBrightness);
                }
            }
        }

        /// <summary>
        /// Updates the area's own slot, and slot 0 while it holds the same area, so a resume
        /// replays every zone with its latest colour.
        /// </summary>
        public static void SetEffectColor(AreaType area, int nEffect, Color Color)
        {
            lastColor[ConvertArea(area)] = Color;
            if (lastArea[0] == area)
                lastColor[0] = Color;

            if (_VgaControl != null && nEffect >= 0)
            {
                int optionType = GetEffectOptionTypes(area, nEffect);

                if ((optionType & (int)OptionType.Color) != 0)
                {
                    _VgaControl.SetLEDColor((byte)area, Color.R, Color.G, Color.B);
                }
            }
        }

        /// <summary>
        /// Updates the recorded slots as with the colour.
        /// </summary>
        public static void SetEffectBrightness(AreaType area, int nEffect, int nBrightness)
        {
            lastBrightness[ConvertArea(area)] = nBrightness;
            if (lastArea[0] == area)
                lastBrightness[0] = nBrightness;

            if (_VgaControl != null && nEffect >= 0)
            {
                int optionType = GetEffectOptionTypes(area, nEffect);

                if ((optionType & (int)OptionType.Brightess) != 0)
                {
                    _VgaControl.SetLEDBrightness((byte)area, (byte)nBrightness);
                }
            }
        }
        #endregion

        #region overclocking

        /// <summary>
        /// Sends the temperature limit, then the power limit, then the fan mode and speed, with the
        /// profile mode passed as an int.
        /// </summary>
        public static void SetOverclocking(double freqOffset, double voltOffset, double tempLimit, double powerLimit, bool bAutoMode, int fanSpeed, ProfileMode PFMode)
        {
            if (_VgaControl != null)
            {

                _VgaControl.SetTemperatureLimit(tempLimit);

                _VgaControl.SetPowerLimit(powerLimit);

                _VgaControl.SetFanSpeed(bAutoMode, (int)PFMode, fanSpeed);
            }
        }

        #endregion
        /// <summary>
        /// A single shared collection refilled by GetEffectList.
        /// </summary>
        private static ObservableCollection<string> _currentEffects = new ObservableCollection<string>();

        /// <summary>
        /// Four recorded slots indexed by ConvertArea: slot 0 holds the last call for any area, and
        /// slots 1–3 the last call for each zone.
        /// </summary>
        private static AreaType[] lastArea = new AreaType[4];
        private static int[] lastEffect = new int[4];
        private static int[] lastBrightness = new int[4];
        private static int[] lastSpeed = new int[4];
        private static int[] lastDuration = new int[4];
        private static int[] lastDirection = new int[4];
        private static Color[] lastColor = new Color[4];
        /// <summary>
        /// True only while PowerResume replays, so the replayed calls do not rewrite the slots.
        /// </summary>
        private static bool inResume = false;

        /// <summary>
        /// The same list instance across reloads, cleared and refilled by LoadDisplayCards in
        /// adaptor index order.
        /// </summary>
        public static List<DisplayCardModel> DisplayCards
        {
            get { return _dispcards; }
        }
    }

    /// <summary>
    /// Live-state snapshot filled by GetCurrentVGAInformation.
    /// </summary>
    public class GPUInformationModel
    {
        public double GPUFREQUENCY { get; set; }
        public double VRAMFREQUENCY { get; set; }
        public double GPUVOLTAGE { get; set; }
        public double TEMPERATURE { get; set; }
        public double GPUUSAGE { get; set; }
        public double FPS { get; set; }
        public double CPUUSAGE { get; set; }
        public double FANSPEED { get; set; }
        public double VRAMUSAGE { get; set; }
        public double MEMORYUSAGE { get; set; }
    }

    /// <summary>
    /// Hardware snapshot filled by GetCurrentVGAHardwareInfo, with memory size and bandwidth
    /// already scaled.
    /// </summary>
    public class GPUHardwareInfoModel
    {
        public string ADAPTORNAME { get; set; }
        public string GPUNAME { get; set; }
        public string TECHNOLOGY { get; set; }
        public string DIESIZE { get; set; }
        public string VENDORNAME { get; set; }
        public string MEMORYTYPE { get; set; }
        public string DRIVERVERSION { get; set; }
        public string DRIVERDATE { get; set; }
        public double GPUCLOCK { get; set; }
        public double MEMORYSIZE { get; set; }
        public double MEMORYCLOCK { get; set; }
        public double BUSWIDTH { get; set; }
        public double MAXBANDWIDTH { get; set; }
    }
}
