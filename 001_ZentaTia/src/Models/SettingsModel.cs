/*
 * Defines the persisted settings tree. AppConfigModel gathers sections for home, lighting,
 * monitoring, on-screen display, app behaviour and custom colors. Each section's constructor fills
 * its own defaults, and the static CreateDefaultSettings builds a complete default tree into the
 * shared GlobalSettings.
 */
using System;
using System.Collections.Generic;

namespace ZentaTia.Models;

/// <summary>
/// 首頁設定儲存類別
/// </summary>
public class HomeSettingsModel
{
    public List<string> OverClockingId { get; set; }
    public bool EnableCoreBoost { get; set; }

    public HomeSettingsModel()
    {
        // Lists start empty rather than null, so callers can add to them and iterate without null
        // checks; the same holds for the other list properties below.
        OverClockingId = [];
        EnableCoreBoost = false;
    }
}

/// <summary>
/// 自訂色彩儲存類別
/// </summary>
public class UserCustomColorModel
{
    /// <summary>
    /// 使用者預設色彩，預設為#fff
    /// </summary>
    public string? DefautColor { get; set; }
    /// <summary>
    /// 使用者自訂色彩清單
    /// </summary> 
    public List<string> CustomColors { get; set; }
    public UserCustomColorModel()
    {
        DefautColor = "#fff";
        CustomColors = [];
    }
}

/// <summary>
/// Pulsar平台光影設定儲存類別
/// </summary>
public class PulsarLightingSettingsModel
{ 
    public List<string> LightingProfileId { get; set; }
    public bool AccessI2CHardware { get; set; }

    public PulsarLightingSettingsModel()
    {
        LightingProfileId = [];
        // Unlike EnableCoreBoost, this flag starts enabled.
        AccessI2CHardware = true;
    }
}

/// <summary>
/// 監控選項儲存類別
/// </summary>
public class MonitoringSettingsModel
{
    public List<bool> CheckList { get; set; }

    public MonitoringSettingsModel()
    {
        CheckList = [];
    }
}
/// <summary>
/// OSD設定儲存類別
/// </summary>
public class OSDSettingsModel
{ 
    public bool OnScreen { get; set; }
    public string Hotkey { get; set; }
    public bool OSDOnScreenshot { get; set; }
    public InforsPanel InformationsInPanel { get; set; }
    public System.Windows.Media.Color ReadingColor { get; set; }
    public System.Windows.Media.Color TitleColor { get; set; }
    public System.Windows.Media.Color BackgroundColor { get; set; }
    public int BackgroundOpacity { get; set; }
    public PanelSize PanelSize { get; set; }
    public System.Windows.Point Location { get; set; }

    public OSDSettingsModel()
    {
        OnScreen = false;
        OSDOnScreenshot = false;
        // The raw value 255 is cast to the enum rather than naming a member, and it is stored as
        // is.
        InformationsInPanel = (InforsPanel)255;
        BackgroundOpacity = 100;
        PanelSize = PanelSize.Small;
        // ConvertFromString returns object, hence the cast to Color; six-digit #RRGGBB strings
        // parse with alpha 255, so all three default colors are opaque.
        ReadingColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00C8EC");
        TitleColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#C0C0C0");
        BackgroundColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000");
        // Called last so Hotkey is non-null after construction; the same method can later restore
        // the default.
        SetupDefaultHotkey();
    }

    public void SetupDefaultHotkey()
    {
        // Joins the two unsigned numbers with a comma, so the stored text is "17,79".
        Hotkey = string.Format("{0},{1}", 17u, 79u);
    }
}

/// <summary>
/// 應用程式設定儲存類別
/// </summary>
public class AppSettingsModel
{ 
    /// <summary>
    /// LCID, Version and LastUpdate are left null by the constructor.
    /// </summary>
    public string? LCID { get; set; }
    public string? Version { get; set; }
    public DateTime? LastUpdate { get; set; }

    public bool CheckOnStartUp { get; set; }
    public StartUpBehavior StartUpWith { get; set; }
    public Temperature_Scale TemperatureUint { get; set; }
    public int LOGFrequency { get; set; }

    public AppSettingsModel()
    {
        StartUpWith = StartUpBehavior.Window;
        TemperatureUint = Temperature_Scale.Celsius;
        LOGFrequency = 1;
        CheckOnStartUp = true;
    }
}

/// <summary>
/// 組態設定
/// </summary>
public class AppConfigModel
{
    public Serilog.Events.LogEventLevel LogLevel { get; set; }
    public int DisplayCardIndex { get; set; }
    public HomeSettingsModel HomeSettings { get; set; }
    public PulsarLightingSettingsModel PulsarLightSettings { get; set; }
    public MonitoringSettingsModel MonitoringSettings { get; set; }
    public OSDSettingsModel OSDSettings { get; set; }
    public AppSettingsModel AppSettings { get; set; }
    public UserCustomColorModel UserCustomColorModel { get; set; }

    /// <summary>
    /// Shared process-wide instance; it is null until assigned, for example by
    /// CreateDefaultSettings.
    /// </summary>
    public static AppConfigModel? GlobalSettings { get; set; }

    /// <summary>
    /// Replaces any existing GlobalSettings with a fresh default tree; each section comes from its
    /// own constructor, so changes to those defaults flow through here.
    /// </summary>
    public static void CreateDefaultSettings()
    {
        GlobalSettings = new AppConfigModel()
        { 
            UserCustomColorModel = new UserCustomColorModel()
        };
        // Verbose is Serilog's lowest level, so every log event passes at this default.
        GlobalSettings.LogLevel = Serilog.Events.LogEventLevel.Verbose;
        GlobalSettings.DisplayCardIndex = -1;
        GlobalSettings.HomeSettings = new HomeSettingsModel();
        GlobalSettings.PulsarLightSettings = new PulsarLightingSettingsModel();
        GlobalSettings.MonitoringSettings = new MonitoringSettingsModel();
        GlobalSettings.OSDSettings = new OSDSettingsModel();
        GlobalSettings.AppSettings = new AppSettingsModel();
    }
}
