/*
 * Backs the on-screen display settings page. It loads saved OSD settings into bool arrays and
 * color models that the XAML binds through an anonymous DataContext. It turns UI events back into
 * osdSettings changes and saves them, and a DispatcherTimer pushes the full OSD state to
 * OsdInfoSender once a second. The constructor must run the sync methods before DataContext is set
 * and InitializeComponent, and run the hotkey setup after it, because that setup looks up named
 * controls. Each handler edits osdSettings, rebuilds the matching array or string with a sync
 * method, then saves the settings; the timer picks the new values up on its next tick.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using ZentaTia.Models;
using ZentaTia.Service;
using ZentaTia.Utilities;
using ZentaTia.ViewModel;
using PredatorVGAUtil;
using Serilog;

namespace ZentaTia.Views
{
    public partial class OSDControlPage : UserControl
    {
        /// <summary>
        /// Created on the first color-picker open and reused for every later open.
        /// </summary>
        private DialogService _colorPickerWin = null;

        bool isDebugMode;
        /// <summary>
        /// Sampled once in the constructor, after the optional start of the OSD program; Timer_Tick
        /// reads it together with isDebugMode.
        /// </summary>
        bool isOSDRunning;

        /// <summary>
        /// Shared OSD settings; every handler on this page writes into this object and then saves
        /// through AppSettingsTool.
        /// </summary>
        private OSDSettingsModel osdSettings = AppSettingsTool.Manager.GlobalSettings.OSDSettings;

        /* Information in panel display control */
        private bool[] cbInfoPanelOptions = new bool[8];
        /// <summary>
        /// One flag per size in the order Small, Medium, Large, set by syncPanelSizeOption.
        /// </summary>
        private bool[] rbPanelSizeOptions = new bool[3];
        /// <summary>
        /// One flag per corner in the order LT, RT, LB, RB, set by syncPositionOption.
        /// </summary>
        private bool[] rbPositionOptions = new bool[4];

        /// <summary>
        /// Corner code sent to the OSD on each tick; the constructor replaces this start value
        /// through syncPositionOption.
        /// </summary>
        private string posStr = "LT";

        /// <summary>
        /// Same layout as cbInfoPanelOptions but as Visible or Collapsed, sent to the OSD on each
        /// tick.
        /// </summary>
        private Visibility[] infoPanelVisibilities = new Visibility[8];

        /// <summary>
        /// Each model holds the brush that the XAML binds and the color picker edits;
        /// syncSavedColor fills them from the saved colors.
        /// </summary>
        private ColorPickerDialogViewModel ReadingColorModel = new ColorPickerDialogViewModel("ReadingColor");
        private ColorPickerDialogViewModel TitleColorModel = new ColorPickerDialogViewModel("TitleColor");
        private ColorPickerDialogViewModel BackgroundColorModel = new ColorPickerDialogViewModel("BackgroundColor");

        // Hotkey parameters
        private string[] hotkeyCombo;
        /// <summary>
        /// 0, 1 or 2 for the combo box, derived from the modifier code in hotkeyCombo[0].
        /// </summary>
        private int leftHotkeySelectedIndex;

        private DispatcherTimer Timer = new DispatcherTimer();

        public OSDControlPage()
        {
            // Saved hotkey, colors and option arrays are loaded before DataContext is built, so
            // the bindings created by InitializeComponent see filled values.
            loadSavedHotkey();
            syncSavedColor();

            syncInfoInPanelOptions();
            syncPanelSizeOption();
            syncPositionOption();

            // When the saved settings have the OSD switched on, its program is started unless it
            // already runs.
            if (osdSettings.OnScreen)
            {
                StartOSDProgram();
            }
            // Checked after the start attempt, so a process just launched here normally counts as
            // running.
            if (!IsProcessRunning(AppPathUtility.PredatorVGAOSDName))
            {
                isOSDRunning = false;
            }
            else{
                isOSDRunning = true;
            }
            
            // Anonymous object whose property names are the binding paths used by the XAML; the
            // arrays and models are passed as references, so later sync calls change the same
            // instances the bindings hold.
            DataContext = new
            {
                OSD_Settings = this.osdSettings,
                CB_InfoPanel_Options = this.cbInfoPanelOptions,
                RB_PanelSize_Options = this.rbPanelSizeOptions,
                RB_Position_Options = this.rbPositionOptions,
                READING_COLOR = this.ReadingColorModel,
                TITLE_COLOR = this.TitleColorModel,
                BACKGROUND_COLOR = this.BackgroundColorModel
            };

            InitializeComponent();

            // Runs after InitializeComponent because it looks up HotkeyComboBox and hotkeyTextbox
            // by name.
            SetupHotkeyUI();
            SetupHotkeyZoneOpacity(osdSettings.OnScreen);
            // Tells the sender the saved on/off state right away instead of waiting for the first
            // tick.
            OsdInfoSender.Manager.EnableOSD(osdSettings.OnScreen);

            Timer.Tick += new EventHandler(Timer_Tick);
            // The DispatcherTimer ticks on the UI thread's dispatcher, so each tick reads the view
            // models and settings on the same thread as the handlers.
            Timer.Interval = new TimeSpan(0, 0, 1);
            Timer.Start();
        }

        /// <summary>
        /// Resends the whole OSD state on every tick rather than only changes, so a handler's edit
        /// reaches the OSD within about a second. Sending is skipped only when isDebugMode is set
        /// and the OSD was not running at construction.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (isDebugMode && !isOSDRunning){
                return;
            }
            OsdInfoSender.Manager.EnableOSD(this.osdSettings.OnScreen);
            OsdInfoSender.Manager.SendOSDGraphicData(this.GetGraphicData());
            OsdInfoSender.Manager.SendOSDItemsVisibility(this.infoPanelVisibilities);
            OsdInfoSender.Manager.SendOSDBgOpacity(this.osdSettings.BackgroundOpacity);
            // Colors are sent as the text of WPF Color.ToString(), the #AARRGGBB form.
            OsdInfoSender.Manager.SendOSDBackgroundColor(this.BackgroundColorModel.COLORBRUSH.Color.ToString());
            OsdInfoSender.Manager.SendOSDReadingColor(this.ReadingColorModel.COLORBRUSH.Color.ToString());
            OsdInfoSender.Manager.SendOSDTitleColor(this.TitleColorModel.COLORBRUSH.Color.ToString());
            OsdInfoSender.Manager.SendOSDPosition(posStr);
            // Panel size is sent by its enum name, for example Small.
            OsdInfoSender.Manager.SendOSDPanelSize(this.osdSettings.PanelSize.ToString());
            // Celsius is sent as °C; any other value is sent as Fahrenheit.
            OsdInfoSender.Manager.SendOSDTemperatureUnit(AppSettingsViewModel.Instance.TemperatureUint == Temperature_Scale.Celsius ? "°C" : "°F");

            // Row titles come from the current i18n strings and are resent each tick, so the OSD
            // labels follow the app language.
            OsdInfoSender.Manager.SendOSDPanelTran_GPU_Usage(i18n.Strings.OSD_GPU_USAGE);
            OsdInfoSender.Manager.SendOSDPanelTran_GPU_Tmp(i18n.Strings.OSD_GPU_TEMP);
            OsdInfoSender.Manager.SendOSDPanelTran_GPU_Volt(i18n.Strings.OSD_GPU_VOLTAGE);
            OsdInfoSender.Manager.SendOSDPanelTran_GPU_Clock(i18n.Strings.OSD_GPU_CLOCK);
            OsdInfoSender.Manager.SendOSDPanelTran_MEM_Clock(i18n.Strings.OSD_MEMORY_CLOCK);
            OsdInfoSender.Manager.SendOSDPanelTran_CPU_Usage(i18n.Strings.OSD_CPU_USAGE);
            OsdInfoSender.Manager.SendOSDPanelTran_MEM_Usage(i18n.Strings.SYSTEM_MEMORY_USAGE);
        }

        /// <summary>
        /// Builds a new table on each tick from the latest readings of the two view model
        /// singletons, under fixed key names.
        /// </summary>
        private Hashtable GetGraphicData(){
            System.Collections.Hashtable detailTable = new System.Collections.Hashtable() {                
                    {"CARDNAME", AppSettingsViewModel.Instance.CurrentDisplayCard},
                    {"GPUUSAGE", HomeViewModel.Instance.GPUUSAGE},
                    {"TEMPERATURE", HomeViewModel.Instance.TEMPERATURE},
                    {"GPUVOLTAGE", HomeViewModel.Instance.GPUVOLTAGE},
                    {"GPUFREQUENCY", HomeViewModel.Instance.GPUFREQUENCY},
                    {"VRAMFREQUENCY", HomeViewModel.Instance.VRAMFREQUENCY},
                    {"CPUUSAGE", HomeViewModel.Instance.CPUUSAGE},
                    {"MEMORYUSAGE", HomeViewModel.Instance.MEMORYUSAGE},
                };
                return detailTable;
        }

        /// <summary>
        /// GetProcessesByName takes the name without the .exe extension, which StartOSDProgram adds
        /// when launching; one or more matches counts as running.
        /// </summary>
        private bool IsProcessRunning(string processName)
        {
            if (Process.GetProcessesByName(processName).Length != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts the OSD program from this program's folder unless it already runs; it reads
        /// ShowOSD when it starts and serves the pipe that OsdInfoSender sends to.
        /// </summary>
        private void StartOSDProgram()
        {
            if (!IsProcessRunning(AppPathUtility.PredatorVGAOSDName))
            {
                Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AppPathUtility.PredatorVGAOSDName + ".exe"));
            }
        }


        /// <summary>
        /// Hotkey is stored as two comma-separated numbers, modifier code first and character code
        /// second, for example "17,65"; SetupHotkeyUI and the handlers index both entries, so the
        /// saved string needs at least two parts.
        /// </summary>
        private void loadSavedHotkey()
        {
            hotkeyCombo = osdSettings.Hotkey.Split(',');
        }

        /// <summary>
        /// Maps the saved modifier code to a combo index: 17 gives 0, 164 gives 1, 160 gives 2, and
        /// any other code shows index 0 while hotkeyCombo[0] keeps the unknown code. The text box
        /// shows the character of the second code, so "65" displays as A.
        /// </summary>
        void SetupHotkeyUI()
        {
            switch (Convert.ToInt32(hotkeyCombo[0]))
            {
                case 17:
                    leftHotkeySelectedIndex = 0;
                    break;
                case 164:
                    leftHotkeySelectedIndex = 1;
                    break;
                case 160:
                    leftHotkeySelectedIndex = 2;
                    break;
                default:
                    leftHotkeySelectedIndex = 0;
                    break;
            }

            ((ComboBox)this.FindName("HotkeyComboBox")).SelectedIndex = leftHotkeySelectedIndex;
            ((TextBox)this.FindName("hotkeyTextbox")).Text = ((char)Convert.ToInt32(hotkeyCombo[1])).ToString();
        }

        /// <summary>
        /// Reverse of the switch in SetupHotkeyUI. An index outside 0 to 2, such as -1 with nothing
        /// selected, leaves the code as it was but still saves and re-registers.
        /// </summary>
        void LeftHotkeyChanged(object sender, RoutedEventArgs e)
        {
            switch (((ComboBox)sender).SelectedIndex)
            {
                case 0:
                    hotkeyCombo[0] = "17";
                    break;
                case 1:
                    hotkeyCombo[0] = "164";
                    break;
                case 2:
                    hotkeyCombo[0] = "160";
                    break;
            }
            UpdateHotkeySetting();
        }

        /// <summary>
        /// Stores the key as its character code in decimal, for example 'Q' becomes "81", the form
        /// SetupHotkeyUI turns back into a character.
        /// </summary>
        void RightHotkeyChanged(char newValue)
        {
            hotkeyCombo[1] = Convert.ToUInt32(newValue).ToString();
            UpdateHotkeySetting();
        }

        /// <summary>
        /// Rebuilds the "modifier,char" string from both parts and saves the settings file. Only
        /// then does it ask the App to set up the hotkey combination again.
        /// </summary>
        void UpdateHotkeySetting()
        {
            osdSettings.Hotkey = String.Format("{0},{1}", hotkeyCombo[0], hotkeyCombo[1]);
            updateSettingsFile();

            // Call function to update hotkey registration
            ((App)Application.Current).SetupHotkeyCombination();
        }

        /// <summary>
        /// Accepts a letter or digit as the hotkey character and stores it; anything else empties
        /// the box and keeps the saved key.
        /// </summary>
        void HotkeyTextChangedEventHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                string changedText = ((TextBox)sender).Text;
                // Matches any character that is not an ASCII letter or digit.
                Regex r = new Regex("[^a-zA-Z0-9]");

                // Empty text only clears and refocuses; nothing is stored, and the lost-focus
                // handler later puts the saved key back.
                if (changedText.Length == 0)
                {
                    ((TextBox)sender).Text = "";
                    ((TextBox)sender).Focus();
                    return;
                }

                // One disallowed character anywhere rejects the whole entry, so "a-" is cleared
                // and the saved key stays.
                if (r.IsMatch(changedText) == true)
                {
                    ((TextBox)sender).Text = "";
                    ((TextBox)sender).Focus();
                    return;
                }

                ((TextBox)sender).Text = changedText.ToUpper();
                // Letters are upper-cased first, so "q" is stored as 'Q'; with more than one
                // character, such as "ab", only the first, 'A', becomes the key.
                RightHotkeyChanged(((TextBox)sender).Text[0]);

                // Focus is cleared after a valid key, so one keystroke finishes the edit.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope((TextBox)sender), null);
                Keyboard.ClearFocus();
            }
            catch (Exception ee)
            {
                // Any error during the edit is written to the console and to Serilog, and the box
                // is emptied and refocused for another try.
                Console.WriteLine(ee.ToString());
                Log.Logger.Error(ee.ToString());
                ((TextBox)sender).Text = "";
                ((TextBox)sender).Focus();
            }
        }

        /// <summary>
        /// Empties the box on focus so the next typed key is the whole entry.
        /// </summary>
        void HotkeyTextGotFocusHandler(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("Got Focus");
            ((TextBox)sender).Text = "";
        }

        /// <summary>
        /// If the box is left empty, shows the saved character again from hotkeyCombo[1]; a valid
        /// key has already been stored by this point.
        /// </summary>
        void HotkeyTextLostFocusHandler(object sender, RoutedEventArgs e)
        {
            if (((TextBox)sender).Text.Length == 0)
            {
                ((TextBox)sender).Text = ((char)Convert.ToInt32(hotkeyCombo[1])).ToString();
            }
        }

        /// <summary>
        /// Dims the hotkey area to 40% opacity while the OSD is off; the FindName check skips the
        /// change when HotkeyZone is not found.
        /// </summary>
        void SetupHotkeyZoneOpacity(bool enable)
        {
            if(this.FindName("HotkeyZone") != null){
                HotkeyZone.Opacity = enable ? 1 : 0.4;
            }
        }

        private void SwitchClick(object sender, RoutedEventArgs e)
        {            
            // IsChecked is null only in a toggle's third state; that case changes nothing.
            bool? checkStatus = (sender as ToggleButton).IsChecked;
            if (checkStatus == null)
            {
                return;
            }
            HandleCheckStatus(checkStatus.Value);
        }

        /// <summary>
        /// Applies opacity, the saved flag and the sender state first. When switching on, it starts
        /// the program before the forced show is sent, and it saves last. Switching off does not
        /// stop the OSD process; it only sends the hide request.
        /// </summary>
        private void HandleCheckStatus(bool checkStatus)
        {
            SetupHotkeyZoneOpacity(checkStatus);
            osdSettings.OnScreen = checkStatus;
            OsdInfoSender.Manager.EnableOSD(checkStatus);
            OsdInfoSender.Manager.forceSetShowHideOSDKey(checkStatus);
            if (checkStatus)
            {
                StartOSDProgram();
            }
            OsdInfoSender.Manager.forceShowHideOSD(checkStatus);
            updateSettingsFile();
        }

        private void cbCheckedChanged(object sender, RoutedEventArgs e)
        {
            // Each checkbox name maps to one InforsPanel flag: checking ORs the flag in,
            // unchecking XORs it. An unknown name changes no flag but still syncs the arrays and
            // saves.
            CheckBox cb = sender as CheckBox;
            Console.WriteLine("{0}, {1}", cb.Name, cb.IsChecked);

            switch (cb.Name)
            {
                case "cbMemory_Usage":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.MEMORYUSAGE;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.MEMORYUSAGE;
                    }
                    break;
                case "cbSystem_Time":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.SYSTEM_Time;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.SYSTEM_Time;
                    }
                    break;
                case "cbGPU_Usage":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.GPU_Usage;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.GPU_Usage;
                    }
                    break;
                case "cbGPU_Temperature":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.GPU_Temperature;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.GPU_Temperature;
                    }
                    break;
                case "cbGPU_Voltage":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.GPU_Voltage;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.GPU_Voltage;
                    }
                    break;
                case "cbGPU_Clock":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.GPU_Clock;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.GPU_Clock;
                    }
                    break;
                case "cbMemory_Clock":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.Memory_Clock;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.Memory_Clock;
                    }
                    break;
                case "cbCPU_Usage":
                    if (cb.IsChecked.Value == true)
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel | InforsPanel.CPU_Usage;
                    }
                    else
                    {
                        osdSettings.InformationsInPanel = osdSettings.InformationsInPanel ^ InforsPanel.CPU_Usage;
                    }
                    break;
            }
            syncInfoInPanelOptions();
            updateSettingsFile();
        }

        private void rbPanelSizeCheckedChanged(object sender, RoutedEventArgs e)
        {
            // Sets PanelSize from the name of the radio button that raised the event, whatever its
            // IsChecked value; an unknown name leaves the size as it was.
            RadioButton rb = sender as RadioButton;
            Console.WriteLine("{0}, {1}", rb.Name, rb.IsChecked);

            switch (rb.Name)
            {
                case "rbSmall":
                    osdSettings.PanelSize = PanelSize.Small;//small
                    break;
                case "rbMedium":
                    osdSettings.PanelSize = PanelSize.Medium;//medium
                    break;
                case "rbLarge":
                    osdSettings.PanelSize = PanelSize.Large;//large
                    break;
            }
            syncPanelSizeOption();
            updateSettingsFile();
        }

        private void rbPositionCheckedChanged(object sender, RoutedEventArgs e)
        {
            // Location encodes the corner. X of 0 means top and non-zero means bottom; Y of 0
            // means left and non-zero means right. So position_RT stores (0, 1), and
            // syncPositionOption decodes it back.
            RadioButton rb = sender as RadioButton;
            Console.WriteLine("{0}, {1}", rb.Name, rb.IsChecked);

            switch (rb.Name)
            {
                case "position_LT":
                    osdSettings.Location = new Point(0, 0);//LT
                    break;
                case "position_RT":
                    osdSettings.Location = new Point(0, 1);//RT
                    break;
                case "position_LB":
                    osdSettings.Location = new Point(1, 0);//LB
                    break;
                case "position_RB":
                    osdSettings.Location = new Point(1, 1);//RB
                    break;
            }
            syncPositionOption();
            updateSettingsFile();
        }

        private void OpenColorPicker(object sender, RoutedEventArgs e)
        {
            // Seeds the matching color model from the button's current background and opens the
            // picker over the main window while the mask is shown. After OpenDialog returns, it
            // copies the model's color into osdSettings. Each color button's Background must be a
            // SolidColorBrush, or the cast throws.
            Button btn = sender as Button;
            Console.WriteLine("{0}", btn.Background);

            if (_colorPickerWin == null)
            {
                _colorPickerWin = new DialogService(typeof(ColorPickerDialogView));
            }
            MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
            mainWin.showMask(true);
            switch (btn.Name)
            {
                case "btnReadingColor":
                    ReadingColorModel.COLORBRUSH = (SolidColorBrush)btn.Background;
                    _colorPickerWin.OpenDialog<DialogResults>(ReadingColorModel, Application.Current.MainWindow);
                    osdSettings.ReadingColor = ReadingColorModel.COLORBRUSH.Color;
                    break;
                case "btnTitleColor":
                    TitleColorModel.COLORBRUSH = (SolidColorBrush)btn.Background;
                    _colorPickerWin.OpenDialog<DialogResults>(TitleColorModel, Application.Current.MainWindow);
                    osdSettings.TitleColor = TitleColorModel.COLORBRUSH.Color;
                    break;
                case "btnBackgroundColor":
                    BackgroundColorModel.COLORBRUSH = (SolidColorBrush)btn.Background;
                    _colorPickerWin.OpenDialog<DialogResults>(BackgroundColorModel, Application.Current.MainWindow);
                    osdSettings.BackgroundColor = BackgroundColorModel.COLORBRUSH.Color;
                    break;
            }
            // Mask is hidden only after the dialog call returns; an unknown button name just shows
            // and hides the mask and saves.
            mainWin.showMask(false);
            updateSettingsFile();
        }

        /// <summary>
        /// The slider runs 0 to 100 over BackgroundOpacity, which the OSD divides by 100. The file
        /// is saved on every value change, so dragging saves many times.
        /// </summary>
        private void opSliderValueChange(object sender, RoutedEventArgs e)
        {
            // Sets no value itself; the timer sends osdSettings.BackgroundOpacity on each tick.
            updateSettingsFile();
        }

        private void updateSettingsFile()
        {
            // Every handler on this page ends here after changing osdSettings.
            AppSettingsTool.Manager.SaveAppSettings();
        }

        private void syncInfoInPanelOptions()
        {
            // Spreads the eight low bits of InformationsInPanel over both arrays in reverse: bit i
            // goes to index 7 - i, so index 0 holds the highest of the eight. For example, 129
            // (bits 0 and 7) sets indexes 7 and 0 and leaves the rest false and Collapsed. Bits
            // above 7 are ignored.
            int informationsInPanel = (int)this.osdSettings.InformationsInPanel;
            int optionCount = 8;//size of bool array
            for(int i = 0; i < optionCount; i++){
                // Shifting right by i and taking the remainder by 2 reads bit i as 0 or 1.
                var result = ((informationsInPanel >> i) % 2) > 0;
                cbInfoPanelOptions[optionCount-1-i] = result;
                infoPanelVisibilities[optionCount-1-i] = result ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void syncPanelSizeOption()
        {
            // Matches on the enum name and sets exactly one flag; any other name leaves the array
            // unchanged.
            switch (this.osdSettings.PanelSize.ToString())
            {
                case "Small":
                    rbPanelSizeOptions[0] = true;
                    rbPanelSizeOptions[1] = false;
                    rbPanelSizeOptions[2] = false;
                    break;
                case "Medium":
                    rbPanelSizeOptions[0] = false;
                    rbPanelSizeOptions[1] = true;
                    rbPanelSizeOptions[2] = false;
                    break;
                case "Large":
                    rbPanelSizeOptions[0] = false;
                    rbPanelSizeOptions[1] = false;
                    rbPanelSizeOptions[2] = true;
                    break;
                default: break;
            }
        }

        private void syncPositionOption()
        {
            // Only zero versus non-zero matters for each coordinate: any non-zero X reads as
            // bottom and any non-zero Y reads as right. For example, (1, 0) sets the third flag
            // and "LB".
            double value_X = this.osdSettings.Location.X;
            double value_Y = this.osdSettings.Location.Y;
            if (value_X == 0)
            {
                if (value_Y == 0)   
                {
                    rbPositionOptions[0] = true;
                    rbPositionOptions[1] = false;
                    rbPositionOptions[2] = false;
                    rbPositionOptions[3] = false;
                    posStr = "LT";
                }
                else
                {
                    rbPositionOptions[0] = false;
                    rbPositionOptions[1] = true;
                    rbPositionOptions[2] = false;
                    rbPositionOptions[3] = false;
                    posStr = "RT";
                }
            }
            else
            {
                if (value_Y == 0)   
                {
                    rbPositionOptions[0] = false;
                    rbPositionOptions[1] = false;
                    rbPositionOptions[2] = true;
                    rbPositionOptions[3] = false;
                    posStr = "LB";
                }
                else
                {
                    rbPositionOptions[0] = false;
                    rbPositionOptions[1] = false;
                    rbPositionOptions[2] = false;
                    rbPositionOptions[3] = true;
                    posStr = "RB";
                }
            }
        }

        private void syncSavedColor()
        {
            // Fresh brushes from the saved colors; this runs before DataContext is built, so the
            // bound models start with them.
            ReadingColorModel.COLORBRUSH = new SolidColorBrush(this.osdSettings.ReadingColor);
            TitleColorModel.COLORBRUSH = new SolidColorBrush(this.osdSettings.TitleColor);
            BackgroundColorModel.COLORBRUSH = new SolidColorBrush(this.osdSettings.BackgroundColor);
        }

        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the page takes logical and keyboard focus off the hotkey box, so its
            // lost-focus handling can restore an empty box.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope((TextBox)this.FindName("hotkeyTextbox")), null);
            Keyboard.ClearFocus();
        }
    }
}
