using System;

namespace ZentaTia.Models
{
    /// <summary>
    /// Tuning profile kinds, in the order default.xml lists them; the value goes to the card as its
    /// fan profile mode.
    /// </summary>
    public enum ProfileMode
    {
        Default = 0,
        Turbo = 1,
        Silent = 2,
        CustomUser = 3,
    }

    public enum Temperature_Scale
    {
        Celsius = 0,
        Fahrenheit,
    }

    public enum FanSpeedOption
    {
        Auto = 0,
        Manual,
    }

    /// <summary>
    /// The lighting template holds one profile per name before CustomUser.
    /// </summary>
    public enum LightingProfileMode
    {
        Default,
        CustomUser,
    }

    public enum ZoneType
    {
        Logo,
        AeroBlade,
        FrostBlade,
    }

    /// <summary>
    /// Items of the on-screen display panel; the OSD page's check box k shows bit 7-k.
    /// </summary>
    [Flags]
    public enum InforsPanel
    {
        SYSTEM_Time = 0x01,
        MEMORYUSAGE = 0x02,
        CPU_Usage = 0x04,
        Memory_Clock = 0x08,
        GPU_Clock = 0x10,
        GPU_Voltage = 0x20,
        GPU_Temperature = 0x40,
        GPU_Usage = 0x80,
    }

    public enum PanelSize
    {
        Small,
        Medium,
        Large,
    }

    public enum StartUpBehavior
    {
        Window,
        Normal,
        Minimized,
    }

    /// <summary>
    /// The zero value is what a dialog closed without an answer returns.
    /// </summary>
    public enum DialogResults
    {
        Confirm,
        Cancel,
        Yes,
        Ok,
    }

    /// <summary>
    /// Chart kinds of the monitoring page; the value indexes MonitoringSettings.CheckList.
    /// </summary>
    public enum DeviceType
    {
        CPUUsage,
        GPUUsage,
        MemClock,
        GPUClock,
        Temperature,
        GPUVoltage,
        FanSpeed,
        MemUsage,
    }
}
