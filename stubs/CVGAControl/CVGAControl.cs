// Stand-in for the vendor's graphics-card control library, which drives the card's tuning, fan and
// LEDs through its driver: a device, so it is not rebuilt. It emulates one adaptor with fixed
// ranges, one effect table for its LED areas, and readings that follow what the setters were given.
using System;

namespace PredatorVGA
{
    public class CVGAControl
    {
        // Option bits, as the main program's DisplayCardModel.OptionType reads them.
        private const int Speed = 0x01, Duration = 0x02, Brightness = 0x08, Direction = 0x10, Color = 0x20;

        private struct EffectInfo
        {
            public string Name;
            public int ID;
            public int Options;

            public EffectInfo(string name, int id, int options)
            {
                Name = name;
                ID = id;
                Options = options;
            }
        }

        // Every area (all zones 0x01, or one zone) offers the same effects in the same order; the
        // main program looks a zone's effect up by its index in the list of another area.
        private static readonly EffectInfo[] Effects =
        {
            new EffectInfo("Static", 0x00, Brightness | Color),
            new EffectInfo("Breathing", 0x01, Speed | Duration | Brightness | Color),
            new EffectInfo("Heartbeat", 0x02, Speed | Duration | Brightness | Color),
            new EffectInfo("Blink", 0x03, Speed | Duration | Brightness | Color),
            new EffectInfo("BreathingRandom", 0x04, Speed | Duration | Brightness),
            new EffectInfo("BlinkRandom", 0x05, Speed | Duration | Brightness),
            new EffectInfo("ParallelRainbow", 0x06, Speed | Duration | Brightness),
            new EffectInfo("SequentialRainbow", 0x07, Speed | Duration | Brightness | Direction),
            new EffectInfo("BreathingRainbow", 0x08, Speed | Duration | Brightness),
            new EffectInfo("Wave", 0x09, Speed | Duration | Brightness | Direction | Color),
            new EffectInfo("Risen", 0x0A, Speed | Brightness),
            new EffectInfo("RainbowStack", 0x0B, Speed | Brightness | Direction),
            new EffectInfo("Snake", 0x0F, Speed | Brightness | Direction),
            new EffectInfo("Off", 0x99, 0),
        };

        private readonly DateTime started = DateTime.Now;
        private bool initialized;
        private double temperatureLimit = 90;
        private double powerLimit = 190;
        private bool fanAuto = true;
        private int fanSpeed = 50;
        // Last LED settings per area bit (0x01, 0x02, 0x04, 0x08): behaviour bytes, colour, brightness.
        private readonly byte[][] ledBehavior = new byte[16][];
        private readonly byte[][] ledColor = new byte[16][];
        private readonly byte[] ledBrightness = new byte[16];

        public CVGAControl(bool accessI2CHardware)
        {
        }

        public bool Initialize(bool skipCheck)
        {
            initialized = true;
            return true;
        }

        public void Terminate()
        {
            initialized = false;
        }

        public void Suspend()
        {
        }

        public void Resume()
        {
        }

        public int GetNumOfAdaptors()
        {
            return initialized ? 1 : 0;
        }

        public bool SelectAdaptor(int index)
        {
            return index == 0;
        }

        public string GetAdaptorID(int index)
        {
            return @"PCI\VEN_8086&DEV_56A0&SUBSYS_00000000&REV_08\0";
        }

        public string GetAdaptorName(int index)
        {
            return "Intel(R) Arc(TM) A770 Graphics";
        }

        /// <summary>
        /// Readings of a card whose load swings slowly between 10% and 90%; the temperature stays
        /// under the limit set, and the fan follows the temperature in auto mode or the speed set
        /// in manual mode (4000 rpm at 100%).
        /// </summary>
        public void GetGpuState(ref double gpuFreq, ref double vramFreq, ref double gpuVoltage, ref double temperature, ref double gpuUsage, ref double fps, ref double cpuUsage, ref double fanSpeed, ref double vramUsage)
        {
            double load = 0.5 + 0.4 * Math.Sin((DateTime.Now - started).TotalSeconds / 10);
            gpuUsage = Math.Round(load * 100, 1);
            gpuFreq = Math.Round(2000 + 400 * load);
            vramFreq = 2187;
            gpuVoltage = Math.Round(0.8 + 0.2 * load, 3);
            temperature = Math.Round(Math.Min(temperatureLimit, 40 + 50 * load), 1);
            fps = 60;
            cpuUsage = Math.Round(20 + 30 * load, 1);
            fanSpeed = fanAuto ? Math.Round(temperature / temperatureLimit * 3000) : this.fanSpeed * 40;
            vramUsage = Math.Round(16384 * load * 0.6);
        }

        public void GetGpuInfo(ref string adaptorName, ref string gpuName, ref string technology, ref string dieSize, ref string vendorName, ref string memoryType, ref string driverVersion, ref string driverDate, ref double gpuClock, ref double memorySize, ref double memoryClock, ref double busWidth, ref double maxBandwidth)
        {
            adaptorName = GetAdaptorName(0);
            gpuName = "ACM-G10";
            technology = "6 nm";
            dieSize = "406 mm²";
            vendorName = "Intel";
            memoryType = "GDDR6";
            driverVersion = "31.0.101.4502";
            driverDate = "2023-06-14";
            gpuClock = 2100;
            memorySize = 16384;
            memoryClock = 2187;
            busWidth = 256;
            maxBandwidth = 560000;
        }

        public void GetTemperatureRange(out double min, out double max, out double step, out double def)
        {
            min = 60;
            max = 100;
            step = 1;
            def = 90;
        }

        public void GetTemperatureLimit(out double value)
        {
            value = temperatureLimit;
        }

        public void GetGPUFrequencyRange(ref double min, ref double max, ref double step, ref double def)
        {
            min = 2000;
            max = 2700;
            step = 10;
            def = 2400;
        }

        public void GetGPUFrequencyOffset(ref double value)
        {
            value = 0;
        }

        public void GetVRAMFrequencyRange(ref double min, ref double max, ref double step, ref double def)
        {
            min = 2000;
            max = 2187.5;
            step = 1;
            def = 2187.5;
        }

        public void GetGPUVoltageRange(ref double min, ref double max, ref double step, ref double def)
        {
            min = 0.8;
            max = 1.2;
            step = 0.01;
            def = 1.0;
        }

        public void GetGPUVoltageOffset(ref double value)
        {
            value = 1.0;
        }

        public void GetPowerRange(ref double min, ref double max, ref double step, ref double def)
        {
            min = 120;
            max = 250;
            step = 1;
            def = 190;
        }

        public void GetPowerLimit(ref double value)
        {
            value = powerLimit;
        }

        public void SetLEDBehavior(byte area, byte mode, byte effect, byte optionType, byte speed, byte duration, byte type, byte direction, byte brightness)
        {
            ledBehavior[area & 0x0F] = new[] { mode, effect, optionType, speed, duration, type, direction, brightness };
        }

        public void SetLEDColor(byte area, byte r, byte g, byte b)
        {
            ledColor[area & 0x0F] = new[] { r, g, b };
        }

        public void SetLEDBrightness(byte area, byte brightness)
        {
            ledBrightness[area & 0x0F] = brightness;
        }

        public void SetTemperatureLimit(double value)
        {
            temperatureLimit = value;
        }

        public void SetPowerLimit(double value)
        {
            powerLimit = value;
        }

        public void SetFanSpeed(bool auto, int profileMode, int speed)
        {
            fanAuto = auto;
            fanSpeed = speed;
        }

        public static int GetNumOfEffects(int area)
        {
            return Effects.Length;
        }

        public static string GetEffectName(int area, int index)
        {
            return Effects[index].Name;
        }

        public static int GetEffectID(int area, int index)
        {
            return Effects[index].ID;
        }

        public static void GetEffectOptionTypes(int area, int index, ref int options)
        {
            options = Effects[index].Options;
        }

        public static void GetEffectDefault(int area, int index, out int speed, out int duration, out int brightness, out int direction)
        {
            speed = 5;
            duration = 5;
            brightness = 3;
            direction = 0;
        }
    }
}
