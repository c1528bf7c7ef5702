/*
 * Backs a display card's lighting editor. It keeps the selected lighting profile, moves one area's
 * effect, colour, brightness, speed, duration and direction between that profile's per-area arrays
 * and bindable properties, and sends changes through DisplayCardModel. Per-area values live in
 * slots 0 to 3 (All, Logo, AeroBlade, FrostBlade), chosen by ConvertArea. Switching Area stores
 * the outgoing slot and loads the incoming one. ZoneSync edits every zone through slot 0, while
 * ZoneSelect picks one zone and swaps the effect list. Several bool flags are raised around nested
 * property sets so that setters stay quiet that would otherwise send to the card or reset effect
 * defaults, and SetEffect reads them to decide whether to resend the other zones from the profile.
 */
using Microsoft.Win32;
using ZentaTia.Commands;
using ZentaTia.Models;
using ZentaTia.Utilities;
using Serilog;
using Serilog.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace ZentaTia.ViewModel
{
    public class LightViewModel : ViewModelBase
    {
        // 用户客户端显示的串列表
        public string[] PROFILENAMES { get; private set; }

        /// <summary>
        /// Holds the ProfileName of the selected profile; CURRENTPROFILE finds the profile by
        /// matching this name.
        /// </summary>
        private string _currProfileID;

        /// <summary>
        /// Raised while stored values are copied into the properties, so the setters neither store
        /// the area, reset effect defaults, nor send anything to the card; LoadArea clears it when
        /// it ends.
        /// </summary>
        private bool duringLoadArea;
        /// <summary>
        /// Raised only around the SetEffect call in the CURRENTPROFILEID setter, so the zones other
        /// than the current one are resent from the newly chosen profile.
        /// </summary>
        private bool duringSetProfile;
        /// <summary>
        /// Raised while ZoneSync or ZoneSelect swap the area and effect list; it stops EffectSelect
        /// from replacing the loaded values with effect defaults.
        /// </summary>
        private bool duringZoneSync;
        /// <summary>
        /// Raised while sync mode is turned off; like duringSetProfile, it makes SetEffect resend
        /// the other zones from the profile.
        /// </summary>
        private bool duringZoneSyncOff;
        /// <summary>
        /// Raised only while ZoneSelect replaces EffectListUI; while it is set, SetEffect sends
        /// just the current area.
        /// </summary>
        private bool duringEffectListSet;
        /// <summary>
        /// Highlight colour for zone paths that are selected or driven together in sync mode;
        /// unselected paths are drawn gray.
        /// </summary>
        private Color SelectPathColor = Color.FromRgb(0x00, 0xc8, 0xec);
        public LightViewModel()
        {
            // 讀取 ProfileModel 資料內容到 XAML Combox 內容
            if (LightingProfileManager.Current != null)
            {
                // Profile names in list order; the first becomes the selection, and setting
                // CURRENTPROFILEID runs the full profile load below.
                PROFILENAMES = LightingProfileManager.Current.List.Select(item=>item.ProfileName).ToArray();
                CURRENTPROFILEID = this.PROFILENAMES[0];
            }
        }

        // 用戶目前客戶 Combox 的選擇串列 ID=Name, Index = CURRENTPROFILEID
        public string CURRENTPROFILEID
        {
            // 當使用者切換 Profile 時須動作
            get => _currProfileID;
            // Switching reloads everything from the newly selected profile; nothing being edited
            // is stored into the previous profile first.
            set
            {
                Log.Information("Lighting Profile Change: {0} -> {1}", _currProfileID, value);
                _currProfileID = value;
                // Records the choice in the global settings for the card at DisplayCardIndex.
                ZentaTia.Models.AppConfigModel.GlobalSettings.PulsarLightSettings.LightingProfileId[ZentaTia.Models.AppConfigModel.GlobalSettings.DisplayCardIndex] = _currProfileID;
                // Raised before ZoneSync and ZoneSelect are copied, so their Area changes neither
                // store into the new profile nor load from it; LoadArea then does the one real
                // load and clears the flag.
                duringLoadArea = true;

                // ZoneSync runs its mode branch even when the value is unchanged, so the new
                // profile's sync mode is always reapplied.
                ZoneSync = CURRENTPROFILE.ZoneSync;
                ZoneSelect = CURRENTPROFILE.ZoneSelect;

                // Loads whichever area the zone setters left selected, for example All when the
                // profile has ZoneSync on.
                LoadArea(ConvertArea(_area));
                // With duringLoadArea now clear, SetEffect sends the zones other than the current
                // one from the profile, then the current one with the loaded values.
                duringSetProfile = true;
                SetEffect();
                duringSetProfile = false;

                // Asks bindings to reread canCreate.
                OnPropertyChanged("canCreate");
            }
        }

        // 取得目前編輯的 Profile
        public UserLightingProfileModel GetCurrentProfile()
        {
            // Flushes the area being edited into the profile arrays first, so the returned profile
            // includes unsaved edits; unlike StoreCurrentProfile it does not call
            // LightingProfileManager.StoreProfile.
            StoreArea(ConvertArea(_area));
            UserLightingProfileModel profile = CURRENTPROFILE;
            profile.ZoneSync = this.ZoneSync;
            profile.ZoneSelect = this.ZoneSelect;
            return profile;
        }

        // 儲存目前的 Area 狀態至 Profile
        private void StoreArea(int nArea)
        {
            // No profile matches the current name, or there is no manager, so there is nothing to
            // store.
            if (CURRENTPROFILE == null)
            {
                return;
            }

            // Writes into slot nArea of each per-area array, for example slot 2 for AeroBlade.
            CURRENTPROFILE.EffectColor[nArea] = _areaColor;
            CURRENTPROFILE.Effect[nArea] = this.Effect;
            CURRENTPROFILE.Brightness[nArea] = this.Brightness;
            CURRENTPROFILE.Speed[nArea] = this.Speed;
            CURRENTPROFILE.Duration[nArea] = this.Duration;
            CURRENTPROFILE.Direction[nArea] = this.Direction;
        }
        // 儲存目前的 Area 狀態至 Profile
        public void StoreCurrentProfile()
        {
            if (CURRENTPROFILE == null)
            {
                return;
            }

            // Same flush as GetCurrentProfile, then the zone mode, then persistence through the
            // manager.
            StoreArea(ConvertArea(_area));
            CURRENTPROFILE.ZoneSync = this.ZoneSync;
            CURRENTPROFILE.ZoneSelect = this.ZoneSelect;
            LightingProfileManager.StoreProfile(CURRENTPROFILE);
        }
        // 載入指定的 Area 狀態至目前顯示
        private void LoadArea(int nArea)
        {
            // Keeps the setters below from sending each value to the card and stops Effect from
            // moving EffectSelect, which is why the index is matched by name further down.
            duringLoadArea = true;
            AreaColor = CURRENTPROFILE.EffectColor[nArea];
            // In sync mode all three zone swatches show the shared slot 0 colour; otherwise each
            // shows its own slot, 1 to 3.
            LogoColor = this.ZoneSync ? CURRENTPROFILE.EffectColor[0] : CURRENTPROFILE.EffectColor[1];
            AeroBladeColor = this.ZoneSync ? CURRENTPROFILE.EffectColor[0] : CURRENTPROFILE.EffectColor[2];
            FrostBladeColor = this.ZoneSync ? CURRENTPROFILE.EffectColor[0] : CURRENTPROFILE.EffectColor[3];
            Effect = CURRENTPROFILE.Effect[nArea];
            Brightness = CURRENTPROFILE.Brightness[nArea];
            Speed = CURRENTPROFILE.Speed[nArea];
            Duration = CURRENTPROFILE.Duration[nArea];
            Direction = CURRENTPROFILE.Direction[nArea];

            
            // Falls back to the first effect when the stored name is not in EffectList.
            EffectSelect = EffectList.IndexOf(_Effect);
            if (EffectSelect < 0)
            {
                EffectSelect = 0;
            }

            // Loading ends here, so later edits are stored and sent again.
            duringLoadArea = false;
        }

        DisplayCardModel.AreaType _area = DisplayCardModel.AreaType.All;
        /// <summary>
        /// Setting a different area saves the values being edited into the old area's slot and
        /// loads the new one's; for example, Logo to AeroBlade stores slot 1, then loads slot 2.
        /// While duringLoadArea is set, only the area itself changes.
        /// </summary>
        public DisplayCardModel.AreaType Area
        {
            get => _area;
            set
            {
                if (_area != value)
                {
                    if (!duringLoadArea)
                        StoreArea(ConvertArea(_area));
                    _area = value;
                    if (!duringLoadArea)
                        LoadArea(ConvertArea(_area));
                }
            }
        }
        /// <summary>
        /// Maps an area to its slot in the profile arrays: All 0, Logo 1, AeroBlade 2, and any
        /// other value 3.
        /// </summary>
        public int ConvertArea(ZentaTia.Models.DisplayCardModel.AreaType area)
        {
            switch (area)
            {
                case DisplayCardModel.AreaType.All:
                    return (0);
                case DisplayCardModel.AreaType.Logo:
                    return (1);
                case DisplayCardModel.AreaType.AeroBlade:
                    return (2);
                default:
                    return (3);
            }
        }
        /// <summary>
        /// Reverse of ConvertArea; any number other than 0, 1 or 2 gives FrostBlade.
        /// </summary>
        public ZentaTia.Models.DisplayCardModel.AreaType InverseConvertArea(int area)
        {
            switch (area)
            {
                case 0:
                    return (DisplayCardModel.AreaType.All);
                case 1:
                    return (DisplayCardModel.AreaType.Logo);
                case 2:
                    return (DisplayCardModel.AreaType.AeroBlade);
                default:
                    return (DisplayCardModel.AreaType.FrostBlade);
            }
        }


        Color _areaColor = Color.FromRgb(255, 0, 0);
        /// <summary>
        /// Colour of the area being edited; StoreArea saves it, and SetEffect and SetEffectColor
        /// send it. The setter notifies even when the value is unchanged.
        /// </summary>
        public Color AreaColor {
            get => _areaColor;
            set
            {
                _areaColor = value;
                OnPropertyChanged("AreaColor");
            }
        }

        ObservableCollection<string> _EffectListUI;
        /// <summary>
        /// Effect names shown to the user for the current area, replaced whenever the zone changes.
        /// </summary>
        public ObservableCollection<string> EffectListUI
        {
            get => _EffectListUI;
            set
            {
                _EffectListUI = value;
                OnPropertyChanged("EffectListUI");
            }
        }

        ObservableCollection<string> _EffectList;
        /// <summary>
        /// Effect names for the current area, used to turn a stored name into an index and back;
        /// its setter raises no change notification.
        /// </summary>
        public ObservableCollection<string> EffectList
        {
            get => _EffectList;
            set
            {
                _EffectList = value;
            }
        }

        int _EffectSelect;
        /// <summary>
        /// Index into EffectList of the chosen effect.
        /// </summary>
        public int EffectSelect
        {
            get => _EffectSelect;
            set
            {
                if (_EffectSelect != value)
                {
                    _EffectSelect = value;
                    OnPropertyChanged("EffectSelect");

                    // Outside a load or a zone switch, the area's defaults for the new effect
                    // replace speed, duration, brightness, direction and colour. They are applied
                    // under duringLoadArea so the setters don't each send to the card.
                    if (!duringLoadArea && !duringZoneSync)
                    {
                        DisplayCardModel.GetEffectDefault(_area, _EffectSelect, out int speed, out int duration, out int brightness, out int direction, out Color color);
                        duringLoadArea = true;
                        Speed = speed;
                        Duration = duration;
                        Brightness = brightness;
                        Direction = direction;
                        AreaColor = color;
                        duringLoadArea = false;
                    }
                }

                // Runs even when the index is unchanged, so the option visibilities and colour
                // picker are refreshed on every set.
                if (_EffectSelect >= 0)
                {
                    // Skipped only when a zone switch and a load are both in progress.
                    if (!duringZoneSync || !duringLoadArea)
                    {
                        // Keeps the effect name in step with the index.
                        _Effect = _EffectList[_EffectSelect];

                        // Bit flags for the effect's options. For example, Speed, Brightess and
                        // Color show speed and brightness and enable the colour picker.
                        int effectOptionType = DisplayCardModel.GetEffectOptionTypes(_area, _EffectSelect);
                        // A bit that is not set collapses its control; for example, an effect
                        // without the Direction bit hides the direction buttons.
                        VisibleBrightness = ((effectOptionType & (int)DisplayCardModel.OptionType.Brightess) != 0) ? Visibility.Visible : Visibility.Collapsed;
                        VisibleSpeed = ((effectOptionType & (int)DisplayCardModel.OptionType.Speed) != 0) ? Visibility.Visible : Visibility.Collapsed;
                        VisibleDirection = ((effectOptionType & (int)DisplayCardModel.OptionType.Direction) != 0) ? Visibility.Visible : Visibility.Collapsed;
                        VisibleDuration = ((effectOptionType & (int)DisplayCardModel.OptionType.Duration) != 0) ? Visibility.Visible : Visibility.Collapsed;

                            

                        // SetEffect is skipped during a load, but the visibilities and colour
                        // picker below still update.
                        if (!duringLoadArea)
                        {
                            SetEffect();
                        }
                        if((effectOptionType& (int)DisplayCardModel.OptionType.Color) != 0)
                        {
                            ColorPickerEnabled = true;
                        }
                        else
                        {
                            ColorPickerEnabled = false;
                        }

                    }
                }
            }
        }

        private Visibility _VisibleBrightness;
        /// <summary>
        /// Each of the four option visibilities notifies only when it changes.
        /// </summary>
        public Visibility VisibleBrightness
        {
            get => _VisibleBrightness;
            set
            {
                if (_VisibleBrightness != value)
                {
                    _VisibleBrightness = value;
                    OnPropertyChanged("VisibleBrightness");
                }
            }
        }
        private Visibility _VisibleSpeed;
        public Visibility VisibleSpeed
        {
            get => _VisibleSpeed;
            set
            {
                if (_VisibleSpeed != value)
                {
                    _VisibleSpeed = value;
                    OnPropertyChanged("VisibleSpeed");
                }
            }
        }
        private Visibility _VisibleDuration;
        public Visibility VisibleDuration
        {
            get => _VisibleDuration;
            set
            {
                if (_VisibleDuration != value)
                {
                    _VisibleDuration = value;
                    OnPropertyChanged("VisibleDuration");
                }
            }
        }
        private Visibility _VisibleDirection;
        public Visibility VisibleDirection
        {
            get => _VisibleDirection;
            set
            {
                if (_VisibleDirection != value)
                {
                    _VisibleDirection = value;
                    OnPropertyChanged("VisibleDirection");
                }
            }
        }
        

        bool _ZoneSync = true;
        /// <summary>
        /// Turning sync on edits every zone through the All area; turning it off returns to
        /// per-zone editing at ZoneSelect. The mode work below runs even when the value is
        /// unchanged, so profile loads reapply it.
        /// </summary>
        public bool ZoneSync
        {
            get => _ZoneSync;
            set
            {
                if (_ZoneSync != value)
                {
                    _ZoneSync = value;
                    OnPropertyChanged("ZoneSync");
                    OnPropertyChanged("ZoneLogoEnable");
                }

                if (_ZoneSync)
                {
                    // Keeps EffectSelect from overwriting the values with effect defaults while
                    // the area and list change.
                    duringZoneSync = true;
                    Log.Information("Set Zone Sync");

                    // Zone 1+2+3 sync
                    DisplayCardModel.AreaType area = DisplayCardModel.AreaType.All;
                    // Stores the area being left and loads slot 0, unless a profile load is
                    // running.
                    Area = DisplayCardModel.AreaType.All;
                    EffectList = DisplayCardModel.GetEffectList(area);
                    EffectListUI = DisplayCardModel.GetEffectListForDisplay(Area);
                    // Keeps the same effect if the All list has it by name, otherwise the first.
                    EffectSelect = EffectList.IndexOf(_Effect);
                    if (EffectSelect < 0)
                    {
                        EffectSelect = 0;
                    }

                    // The backing fields are cleared directly, because the ZoneLogo, ZoneAeroBlade
                    // and ZoneFrostBlade setters would change ZoneSelect.
                    _ZoneLogo = false;
                    _ZoneAeroBlade = false;
                    _ZoneFrostBlade = false;
                    // Per-zone radio buttons are hidden, and all three paths are lit at full
                    // opacity to show they move together.
                    RbLogoIsShow = Visibility.Hidden;
                    RbAeroBladeIsShow = Visibility.Hidden;
                    RbFrostBladeIsShow = Visibility.Hidden;
                    PathLogoColor = new SolidColorBrush(SelectPathColor);
                    PathAeroBladeColor = new SolidColorBrush(SelectPathColor);
                    PathFrostBladeColor = new SolidColorBrush(SelectPathColor);
                    PathAeroBladeOp =  1;
                    PathFrostBladeOp = 1;
                    PathLogoOp = 1;

                    OnPropertyChanged("ZoneLogo");
                    OnPropertyChanged("ZoneAeroBlade");
                    OnPropertyChanged("ZoneFrostBlade");

                    duringZoneSync = false;
                }
                else
                {
                    // Makes SetEffect, reached through the zone setters below, resend the other
                    // zones from the profile.
                    duringZoneSyncOff = true;
                    
                    RbLogoIsShow = Visibility.Visible;
                    RbAeroBladeIsShow = Visibility.Visible;
                    RbFrostBladeIsShow = Visibility.Visible;
                    // Setting the selected zone's flag to true calls ZoneSelect, which switches
                    // Area and the effect list to that zone even when ZoneSelect itself is
                    // unchanged.
                    ZoneLogo = (_ZoneSelect == ZoneType.Logo);
                    ZoneAeroBlade = (_ZoneSelect == ZoneType.AeroBlade);
                    ZoneFrostBlade = (_ZoneSelect == ZoneType.FrostBlade);
                    // Every path goes gray here; when bindings read the ZoneLogo, ZoneAeroBlade
                    // and ZoneFrostBlade getters after the notifications below, the selected path
                    // is lit again.
                    PathLogoColor = new SolidColorBrush(Colors.Gray);
                    PathAeroBladeColor = new SolidColorBrush(Colors.Gray);
                    PathFrostBladeColor = new SolidColorBrush(Colors.Gray);

                    OnPropertyChanged("ZoneLogo");
                    OnPropertyChanged("ZoneAeroBlade");
                    OnPropertyChanged("ZoneFrostBlade");

                    duringZoneSyncOff = false;
                }
            }
        }
        ZoneType _ZoneSelect = ZoneType.Logo;
        /// <summary>
        /// Chooses the single zone edited when sync is off; while synced it only records the choice
        /// and clears the zone flags.
        /// </summary>
        public ZoneType ZoneSelect
        {
            get => _ZoneSelect;
            set
            {
                if (_ZoneSelect != value)
                {
                    _ZoneSelect = value;
                    // Backing fields are set directly so at most one zone flag is true, and none
                    // in sync mode.
                    _ZoneLogo = (value == ZoneType.Logo) && !_ZoneSync;
                    _ZoneAeroBlade = (value == ZoneType.AeroBlade && !_ZoneSync);
                    _ZoneFrostBlade = (value == ZoneType.FrostBlade && !_ZoneSync);
                    OnPropertyChanged("ZoneLogo");
                    OnPropertyChanged("ZoneAeroBlade");
                    OnPropertyChanged("ZoneFrostBlade");
                }

                // Zone select sync
                if (!_ZoneSync)
                {
                    duringZoneSync = true;

                    DisplayCardModel.AreaType area;
                    // When neither the logo nor the AeroBlade flag is set, FrostBlade is chosen.
                    if (_ZoneLogo)
                    {
                        Log.Information("Select Zone Logo");
                        area = DisplayCardModel.AreaType.Logo;
                        // The Area setter stores the previous area's values and loads this zone's
                        // slot.
                        Area = DisplayCardModel.AreaType.Logo;
                        EffectList = DisplayCardModel.GetEffectList(area);
                    }
                    else if (_ZoneAeroBlade)
                    {
                        Log.Information("Select Zone AeroBlade");
                        area = DisplayCardModel.AreaType.AeroBlade;
                        Area = DisplayCardModel.AreaType.AeroBlade;
                        EffectList = DisplayCardModel.GetEffectList(area);
                    }
                    else
                    {
                        Log.Information("Select Zone FrostBlade");
                        area = DisplayCardModel.AreaType.FrostBlade;
                        Area = DisplayCardModel.AreaType.FrostBlade;
                        EffectList = DisplayCardModel.GetEffectList(area);
                    }
                    // While the shown list is replaced, SetEffect sends only the current area.
                    duringEffectListSet = true;
                    EffectListUI = DisplayCardModel.GetEffectListForDisplay(Area);
                    duringEffectListSet = false;
                    // Keeps the effect by name if this zone offers it, otherwise the first;
                    // because duringZoneSync is set, the loaded values are kept instead of effect
                    // defaults.
                    EffectSelect = EffectList.IndexOf(_Effect);
                    if (EffectSelect < 0)
                    {
                        EffectSelect = 0;
                    }

                    duringZoneSync = false;
                }
            }
        }
        bool _ZoneLogo = false;
        /// <summary>
        /// When sync is off, the getter also recolours the logo path: highlight at opacity 1 if
        /// selected, gray at 0.7 if not. Setting true selects the logo zone; setting false changes
        /// nothing else.
        /// </summary>
        public bool ZoneLogo
        {
            get
            {
                if (ZoneSync)
                    return _ZoneLogo;

                if (_ZoneLogo)
                {
                    PathLogoColor = new SolidColorBrush(SelectPathColor);
                    PathLogoOp = 1;
                }
                else
                {
                    PathLogoColor = new SolidColorBrush(Colors.Gray);
                    PathLogoOp = 0.7;
                }
                return _ZoneLogo;
            }
            set
            {
                if (_ZoneLogo != value)
                {
                    _ZoneLogo = value;
                    if (_ZoneLogo)
                        ZoneSelect = ZoneType.Logo;
                }
            }
        }
        bool _ZoneAeroBlade = false;
        /// <summary>
        /// Same pattern as ZoneLogo, for the AeroBlade path and zone.
        /// </summary>
        public bool ZoneAeroBlade
        {
            get
            {
                if (ZoneSync)
                    return _ZoneAeroBlade;


                if (_ZoneAeroBlade)
                {
                    PathAeroBladeColor = new SolidColorBrush(SelectPathColor);
                    PathAeroBladeOp = 1;
                }
                else
                {
                    PathAeroBladeColor = new SolidColorBrush(Colors.Gray);
                    PathAeroBladeOp = 0.7;
                }
                return _ZoneAeroBlade;
            }
            set
            {
                if (_ZoneAeroBlade != value)
                {
                    _ZoneAeroBlade = value;
                    if (_ZoneAeroBlade)
                        ZoneSelect = ZoneType.AeroBlade;
                }
            }
        }
        bool _ZoneFrostBlade = false;
        /// <summary>
        /// Same pattern as ZoneLogo, for the FrostBlade path and zone.
        /// </summary>
        public bool ZoneFrostBlade
        {
            get
            {
                if (ZoneSync)
                    return _ZoneFrostBlade;

                if (_ZoneFrostBlade)
                {
                    PathFrostBladeColor = new SolidColorBrush(SelectPathColor);
                    PathFrostBladeOp = 1;
                }
                else
                {
                    PathFrostBladeColor = new SolidColorBrush(Colors.Gray);
                    PathFrostBladeOp = 0.7;
                }
                return _ZoneFrostBlade;
            }
            set
            {
                if (_ZoneFrostBlade != value)
                {
                    _ZoneFrostBlade = value;
                    if (_ZoneFrostBlade)
                        ZoneSelect = ZoneType.FrostBlade;
                }
            }
        }
        /// <summary>
        /// True only when sync is off; values set on it are ignored.
        /// </summary>
        public bool ZoneLogoEnable
        {
            get => !_ZoneSync;
            set
            {
                ;
            }
        }


        Color _LogoColor = Color.FromRgb(255, 0, 0);
        /// <summary>
        /// A new colour rebuilds LogoBrush and notifies that brush rather than LogoColor. Unlike
        /// the two blade colours it has no ZoneSync check, so in sync mode the logo swatch sets the
        /// shared All colour.
        /// </summary>
        public Color LogoColor
        {
            get => _LogoColor;
            set
            {
                if (_LogoColor != value)
                {
                    _LogoColor = value;
                    _LogoBrush = new SolidColorBrush(_LogoColor);
                    OnPropertyChanged("LogoBrush");

                    if (!duringLoadArea)
                    {
                        AreaColor = value;
                        SetEffectColor();
                    }
                }
            }
        }

        Brush _LogoBrush = Brushes.Red;
        /// <summary>
        /// Read-only swatch brush, starting red to match the initial colour.
        /// </summary>
        public Brush LogoBrush => _LogoBrush;

        Color _AeroBladeColor = Color.FromRgb(0, 255, 0);
        /// <summary>
        /// Outside a load and only when sync is off, a new colour becomes the area colour and is
        /// sent; in sync mode only the swatch brush changes.
        /// </summary>
        public Color AeroBladeColor
        {
            get => _AeroBladeColor;
            set
            {
                if (_AeroBladeColor != value)
                {
                    _AeroBladeColor = value;
                    _AeroBladeBrush = new SolidColorBrush(_AeroBladeColor);
                    OnPropertyChanged("AeroBladeBrush");

                    if (!duringLoadArea && !_ZoneSync)
                    {
                        AreaColor = value;
                        SetEffectColor();
                    }
                }
            }
        }

        Brush _AeroBladeBrush = Brushes.Green;
        public Brush AeroBladeBrush => _AeroBladeBrush;

        Color _FrostBladeColor = Color.FromRgb(0, 0, 255);
        /// <summary>
        /// Same as AeroBladeColor, for the FrostBlade swatch.
        /// </summary>
        public Color FrostBladeColor
        {
            get => _FrostBladeColor;
            set
            {
                if (_FrostBladeColor != value)
                {
                    _FrostBladeColor = value;
                    _FrostBladeBrush = new SolidColorBrush(_FrostBladeColor);
                    OnPropertyChanged("FrostBladeBrush");

                    if (!duringLoadArea && !_ZoneSync)
                    {
                        AreaColor = value;
                        SetEffectColor();
                    }
                }
            }
        }




        Brush _FrostBladeBrush = Brushes.Blue;
        public Brush FrostBladeBrush => _FrostBladeBrush;


        string _Effect = "";
        /// <summary>
        /// Name of the chosen effect, whether taken from the profile or from EffectList.
        /// </summary>
        public string Effect
        {
            get => _Effect;
            set
            {
                if (_Effect != value)
                {
                    _Effect = value;
                    OnPropertyChanged("Effect");
                }

                // Outside a load, the index follows the name, falling back to 0 for a name not in
                // EffectList; that index change then goes through EffectSelect's defaults and send
                // logic.
                if (!duringLoadArea)
                {
                    EffectSelect = EffectList.IndexOf(_Effect);
                    if (EffectSelect < 0)
                    {
                        EffectSelect = 0;
                    }
                    OnPropertyChanged("EffectSelect");
                }
            }
        }

        int _Speed = 5;
        /// <summary>
        /// Speed and Duration resend the whole effect on change; SetEffect ignores the call during
        /// a load.
        /// </summary>
        public int Speed
        {
            get => _Speed;
            set
            {
                if (_Speed != value)
                {
                    _Speed = value;
                    OnPropertyChanged("Speed");
                    SetEffect();
                }
            }
        }

        int _Duration = 5;
        public int Duration
        {
            get => _Duration;
            set
            {
                if (_Duration != value)
                {
                    _Duration = value;
                    OnPropertyChanged("Duration");
                    SetEffect();
                }
            }
        }
        int _Brightness = 3;
        public int Brightness
        {
            get => _Brightness;
            set
            {
                if (_Brightness != value)
                {
                    _Brightness = value;
                    OnPropertyChanged("Brightness");
                    // A brightness change sends only the brightness.
                    SetEffectBrightness();
                }
            }
        }
        int _Direction = 0;
        /// <summary>
        /// 0 is left and 1 is right, as LeftDirChecked and RightDirChecked read it. The setter
        /// notifies those two names instead of Direction.
        /// </summary>
        public int Direction
        {
            get => _Direction;
            set
            {
                if (_Direction != value)
                {
                    _Direction = value;
                    OnPropertyChanged("LeftDirChecked");
                    OnPropertyChanged("RightDirChecked");
                    SetEffect();
                }
            }
        }

        /// <summary>
        /// Bound as a radio pair: checking one writes its direction and sends the effect, while the
        /// unchecking of the other finds the value already matching and does nothing. For example,
        /// checking right sets 1 and sends; then LeftDirChecked = false sees that _Direction == 0
        /// is false and returns.
        /// </summary>
        public bool LeftDirChecked
        {
            get => (_Direction == 0);
            set
            {
                if (value != (_Direction == 0))
                {
                    // Unchecking left means right (1); checking left means left (0).
                    _Direction = (value == false) ? 1 : 0;
                    OnPropertyChanged("LeftDirChecked");
                    if (value == true)
                        SetEffect();
                }
            }
        }

        public bool RightDirChecked
        {
            get => (_Direction == 1);
            set
            {
                if (value != (_Direction == 1))
                {
                    _Direction = (value == false) ? 0 : 1;
                    OnPropertyChanged("RightDirChecked");
                    if (value == true)
                        SetEffect();
                }
            }
        }
        private Visibility _rbLogoIsShow = Visibility.Hidden;
        /// <summary>
        /// Visibility of the per-zone selection buttons, hidden until sync is turned off.
        /// </summary>
        public Visibility RbLogoIsShow
        {
            get => _rbLogoIsShow;
            set
            {
                if (_rbLogoIsShow != value)
                {
                    _rbLogoIsShow = value;
                    OnPropertyChanged("RbLogoIsShow");
                }
            }
        }
        private Visibility _rbAeroBladeIsShow = Visibility.Hidden;
        public Visibility RbAeroBladeIsShow
        {
            get => _rbAeroBladeIsShow;
            set
            {
                if (_rbAeroBladeIsShow != value)
                {
                    _rbAeroBladeIsShow = value;
                    OnPropertyChanged("RbAeroBladeIsShow");
                }
            }
        }
        private Visibility _rbFrostBladeIsShow = Visibility.Hidden;
        public Visibility RbFrostBladeIsShow
        {
            get => _rbFrostBladeIsShow;
            set
            {
                if (_rbFrostBladeIsShow != value)
                {
                    _rbFrostBladeIsShow = value;
                    OnPropertyChanged("RbFrostBladeIsShow");
                }
            }
        }
        /// <summary>
        /// Path opacities start at 0.3; the zone logic later sets 1 or 0.7.
        /// </summary>
        private double _pathLogoOp = 0.3;
        public double PathLogoOp
        {
            get => _pathLogoOp;
            set
            {
                if (_pathLogoOp != value)
                {
                    _pathLogoOp = value;
                    OnPropertyChanged("PathLogoOp");
                }
            }
        }
        private double _pathAeroBladeOp = 0.3;
        public double PathAeroBladeOp
        {
            get => _pathAeroBladeOp;
            set
            {
                if (_pathAeroBladeOp != value)
                {
                    _pathAeroBladeOp = value;
                    OnPropertyChanged("PathAeroBladeOp");
                }
            }
        }
        private double _pathFrostBladeOp = 0.3;
        public double PathFrostBladeOp
        {
            get => _pathFrostBladeOp;
            set
            {
                if (_pathFrostBladeOp != value)
                {
                    _pathFrostBladeOp = value;
                    OnPropertyChanged("PathFrostBladeOp");
                }
            }
        }
        private SolidColorBrush _pathLogoColor = new SolidColorBrush(Colors.Gray);
        /// <summary>
        /// Notifies on every set, even when the same brush is passed again.
        /// </summary>
        public SolidColorBrush PathLogoColor
        {
            get => _pathLogoColor;
            set
            {
                if (_pathLogoColor != value)
                {
                    _pathLogoColor = value;
                }

                OnPropertyChanged("PathLogoColor");
            }
        }
        private SolidColorBrush _pathAeroBladeColor = new SolidColorBrush(Colors.Gray);
        public SolidColorBrush PathAeroBladeColor
        {
            get => _pathAeroBladeColor;
            set
            {
                if (_pathAeroBladeColor != value)
                {
                    _pathAeroBladeColor = value;
                }

                OnPropertyChanged("PathAeroBladeColor");
            }
        }
        private SolidColorBrush _pathFrostBladeColor = new SolidColorBrush(Colors.Gray);
        public SolidColorBrush PathFrostBladeColor
        {
            get => _pathFrostBladeColor;
            set
            {
                if (_pathFrostBladeColor != value)
                {
                    _pathFrostBladeColor = value;
                }

                OnPropertyChanged("PathFrostBladeColor");
            }
        }

        /// <summary>
        /// Sends the current area's settings to the card. During a profile load or a leave from
        /// sync mode, it first resends each of the other zones from the profile. GetEffectIndex gives
        /// -1 when a stored effect name is not in that zone's list.
        /// </summary>
        private void SetEffect()
        {
            // Nothing is sent during a load.
            if (!duringLoadArea)
            {
                // When the current area is All, each of the three zones is resent from its slot
                // before All is sent; for a single zone, only the two others are. For example, on
                // a profile load with AeroBlade selected, Logo gets slot 1 and FrostBlade slot 3,
                // then AeroBlade gets the live values.
                if((duringZoneSyncOff || duringSetProfile )&& !duringEffectListSet)
                {
                    if(_area!= DisplayCardModel.AreaType.Logo)
                    {
                        int logoIndex = ConvertArea(DisplayCardModel.AreaType.Logo);
                        int logoEffectIndex = DisplayCardModel.GetEffectIndex(DisplayCardModel.AreaType.Logo, CURRENTPROFILE.Effect[logoIndex]);
                        DisplayCardModel.SetEffect(DisplayCardModel.AreaType.Logo, logoEffectIndex, CURRENTPROFILE.Brightness[logoIndex], CURRENTPROFILE.Speed[logoIndex], CURRENTPROFILE.Duration[logoIndex], CURRENTPROFILE.Direction[logoIndex],CURRENTPROFILE.EffectColor[logoIndex]);
                    }

                    if (_area != DisplayCardModel.AreaType.AeroBlade)
                    {
                        int aeroBladeIndex = ConvertArea(DisplayCardModel.AreaType.AeroBlade);
                        int aeroBladeEffectIndex = DisplayCardModel.GetEffectIndex(DisplayCardModel.AreaType.AeroBlade, CURRENTPROFILE.Effect[aeroBladeIndex]);
                        DisplayCardModel.SetEffect(DisplayCardModel.AreaType.AeroBlade, aeroBladeEffectIndex, CURRENTPROFILE.Brightness[aeroBladeIndex], CURRENTPROFILE.Speed[aeroBladeIndex], CURRENTPROFILE.Duration[aeroBladeIndex], CURRENTPROFILE.Direction[aeroBladeIndex], CURRENTPROFILE.EffectColor[aeroBladeIndex]);
                    }

                    if (_area != DisplayCardModel.AreaType.FrostBlade)
                    {
                        int frostBladeIndex = ConvertArea(DisplayCardModel.AreaType.FrostBlade);
                        int frostBladeEffectIndex = DisplayCardModel.GetEffectIndex(DisplayCardModel.AreaType.FrostBlade, CURRENTPROFILE.Effect[frostBladeIndex]);
                        DisplayCardModel.SetEffect(DisplayCardModel.AreaType.FrostBlade, frostBladeEffectIndex, CURRENTPROFILE.Brightness[frostBladeIndex], CURRENTPROFILE.Speed[frostBladeIndex], CURRENTPROFILE.Duration[frostBladeIndex], CURRENTPROFILE.Direction[frostBladeIndex], CURRENTPROFILE.EffectColor[frostBladeIndex]);
                    }
                }
                // The current area is sent with the live values, its effect given by the index
                // into EffectList.
                DisplayCardModel.SetEffect(_area, _EffectSelect, _Brightness, _Speed, _Duration, _Direction,_areaColor);
                OnPropertyChanged("SimulateLightingEffect");
            }
        }
        /// <summary>
        /// Sends only the area colour for the current effect.
        /// </summary>
        private void SetEffectColor()
        {
            if (!duringLoadArea)
            {
                DisplayCardModel.SetEffectColor(_area, _EffectSelect,_areaColor);
                OnPropertyChanged("SimulateLightingEffect");
            }
        }
        /// <summary>
        /// Sends only brightness and, unlike the other two senders, raises no
        /// SimulateLightingEffect notification.
        /// </summary>
        private void SetEffectBrightness()
        {
            if (!duringLoadArea)
            {
                DisplayCardModel.SetEffectBrightness(_area, _EffectSelect, _Brightness);
            }
        }

        // 確定使用者是否可以繼續創建
        public bool canCreate
        {
            // True when a manager exists and holds fewer than ProfileMaxCount profiles.
            get
            {
                if (LightingProfileManager.Current == null)
                {
                    return false;
                }

                return LightingProfileManager.Current.List.Count() < LightingProfileManager.ProfileMaxCount;
            }
        }
        /// <summary>
        /// Looks the profile up by name on each read and returns the first match, or null; with
        /// duplicate names the first wins.
        /// </summary>
        public UserLightingProfileModel CURRENTPROFILE
        {
            get
            {
                if(LightingProfileManager.Current == null)
                {
                    return null;
                }

                var items = LightingProfileManager.Current.List.Where(item => item.ProfileName == CURRENTPROFILEID);

                if (items.Count() <= 0)
                {
                    return null;
                }

                return items.First();
            }
        }
        /// <summary>
        /// Returns a new HandleCommand on each read; its action only writes the parameter to the
        /// console.
        /// </summary>
        public ICommand ColorPickerCommand {
            get
            {
                return new HandleCommand(ColorPickerAction);
            }
        }

        private void ColorPickerAction(object parameter)
        {
            Console.WriteLine(parameter);
        }
        /// <summary>
        /// Colour picker availability follows the effect's Color option bit, and its opacity dims to
        /// 0.3 when it is off.
        /// </summary>
        bool _colorPickerEnabled = true;
        /// <summary>
        /// The setter notifies on every set, even for an unchanged value.
        /// </summary>
        public bool ColorPickerEnabled
        {
            get => _colorPickerEnabled;
            set
            {
                _colorPickerEnabled = value;
                if (_colorPickerEnabled)
                {
                    ColorPickerOpy = 1;
                }
                else
                {
                    ColorPickerOpy = 0.3;
                }
                OnPropertyChanged("ColorPickerEnabled");
            }
        }

        double _colorPickerOpy = 1;
        public double ColorPickerOpy
        {
            get => _colorPickerOpy;
            set
            {
                _colorPickerOpy = value;
                OnPropertyChanged("ColorPickerOpy");
            }
        }
    }
}
