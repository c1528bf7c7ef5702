/*
 * Holds the state of an on-screen display panel as bindable properties: item labels, hardware
 * readings, layout sizes, colors, position and visibility. Every setter compares the incoming
 * value with the stored one and only on a difference stores it and raises OnPropertyChanged with
 * the property's name, so bindings refresh only on real changes. One shared instance is reached
 * through Manager, which creates it on first use and starts a one-second timer that keeps
 * SYSTEMTIME current. POSITION, PANELSIZE and BACKGROUNDCOLOR also raise their own events before
 * the notification, so a window can move, resize or recolor itself.
 */
using RenlaLor.Properties;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using RenlaLor.ViewModel;

namespace RenlaLor
{
    public class OSDSettingManager : ViewModelBase
    {
        private static DispatcherTimer Timer;
        static OSDSettingManager _manager;

        private Visibility _panelVisibility = Visibility.Collapsed;
        /// <summary>
        /// Format "h:mm:ss tt" gives a 12-hour clock with an AM/PM designator, e.g. 3:07:09 PM; the
        /// timer rewrites this every second with the same format.
        /// </summary>
        private String _systemTime = DateTime.Now.ToString("h:mm:ss tt");
        private String _cardName = "";

        /// <summary>
        /// Starts at "LT", one of the four codes SetOSDPosition maps to a vertical alignment.
        /// </summary>
        private String _positionStr = "LT";
        private String _panelSize = "Small";
        private double _ratio = 1.0;
        private int _fontSize = 10;
        private int _valueFontSize = 12;
        private int _imgWidth = 16;
        private int _imgHeight = 20;

        /// <summary>
        /// The float literals widen to 0.0; these readings stay zero until SetGraphicData supplies
        /// values.
        /// </summary>
        private double _gpuUsage = 0.0f;
        private double _temperature = 0.0f;
        private double _gpuVoltage = 0.0f;
        private double _gpuFrequency = 0.0f;
        private double _vramFrequency = 0.0f;
        private double _cpuUsage = 0.0f;
        private double _memoryUsage = 0.0f;
        /// <summary>
        /// Not initialized, so opacity is 0 until OPACITY is set.
        /// </summary>
        private double _opacity;

        /// <summary>
        /// Eight slots, all at default(Visibility), which is Visible, so every item shows until
        /// ITEMVISIBLEARRAY is replaced.
        /// </summary>
        Visibility[] _itemVisibleArray = new Visibility[8];

        /// <summary>
        /// The three default brushes are parsed from hex color strings by BrushConverter when the
        /// instance is built.
        /// </summary>
        private SolidColorBrush _readingcolor = (SolidColorBrush)new BrushConverter().ConvertFromString("#00C8EC");
        private SolidColorBrush _titlecolor = (SolidColorBrush)new BrushConverter().ConvertFromString("#C0C0C0");
        private SolidColorBrush _backgroundcolor = (SolidColorBrush)new BrushConverter().ConvertFromString("#000000");
        /// <summary>
        /// Defaults to VerticalAlignment.Top, the enum's zero value, matching the default "LT"
        /// position.
        /// </summary>
        private VerticalAlignment _stackVertAlign;
        private bool _enable;

        public String STR_GPU_USAGE
        {
            get { return _gpuUsageStr; }
            set
            {
                // String.Equals compares text, so assigning equal text raises no notification; a
                // null value is stored, and after that the next assignment calls Equals on null
                // and throws NullReferenceException.
                if (!_gpuUsageStr.Equals(value))
                {
                    _gpuUsageStr = value;
                    OnPropertyChanged("STR_GPU_USAGE");
                }
            }
        }

        public String STR_GPU_TMP
        {
            get { return _gpuTmpStr; }
            set
            {
                if (!_gpuTmpStr.Equals(value))
                {
                    _gpuTmpStr = value;
                    OnPropertyChanged("STR_GPU_TMP");
                }
            }
        }

        public String STR_GPU_VOLT
        {
            get { return _gpuVoltStr; }
            set
            {
                if (!_gpuVoltStr.Equals(value))
                {
                    _gpuVoltStr = value;
                    OnPropertyChanged("STR_GPU_VOLT");
                }
            }
        }

        public String STR_GPU_CLOCK
        {
            get { return _gpuClockStr; }
            set
            {
                if (!_gpuClockStr.Equals(value))
                {
                    _gpuClockStr = value;
                    OnPropertyChanged("STR_GPU_CLOCK");
                }
            }
        }

        public String STR_MEM_CLOCK
        {
            get { return _memClockStr; }
            set
            {
                if (!_memClockStr.Equals(value))
                {
                    _memClockStr = value;
                    OnPropertyChanged("STR_MEM_CLOCK");
                }
            }
        }

        public String STR_CPU_USAGE
        {
            get { return _cpuUsageStr; }
            set
            {
                if (!_cpuUsageStr.Equals(value))
                {
                    _cpuUsageStr = value;
                    OnPropertyChanged("STR_CPU_USAGE");
                }
            }
        }

        public String STR_MEM_USAGE
        {
            get { return _memUsageStr; }
            set
            {
                if (!_memUsageStr.Equals(value))
                {
                    _memUsageStr = value;
                    OnPropertyChanged("STR_MEM_USAGE");
                }
            }
        }

        public String STR_TEMP_UNIT
        {
            get { return _tempUnit; }
            set
            {
                if (!_tempUnit.Equals(value))
                {
                    _tempUnit = value;
                    OnPropertyChanged("STR_TEMP_UNIT");
                }
            }
        }
        public Visibility PANEL_VISIBILITY
        {
            set
            {
                if (_panelVisibility != value)
                {
                    _panelVisibility = value;
                    OnPropertyChanged("PANEL_VISIBILITY");
                }
            }
            get { return _panelVisibility; }

        }

        public bool ENABLE
        {
            get => _enable;
            set
            {
                if (_enable != value)
                {
                    _enable = value;
                    OnPropertyChanged("ENABLE");
                }
            }
        }

        public String SYSTEMTIME
        {
            set
            {
                // String != compares text, so a tick within the same second raises nothing and a
                // new second raises one notification.
                if (_systemTime != value)
                {
                    _systemTime = value;
                    OnPropertyChanged("SYSTEMTIME");
                }
            }
            get { return _systemTime; }
        }
        public String CARDNAME
        {
            get { return _cardName; }
            set
            {
                if (!_cardName.Equals(value))
                {
                    _cardName = value;
                    OnPropertyChanged("CARDNAME");
                }
            }
        }
        public double GPUUSAGE
        {
            set
            {
                // The check compares the raw value with the stored rounded-up one: storing 42.3
                // keeps 43, and sending 42.3 again compares 43 with 42.3, so a fractional reading
                // re-notifies on every set even when unchanged.
                if (_gpuUsage != value)
                {
                    // Math.Ceiling rounds up to a whole number, e.g. 42.1 becomes 43 and 42.0
                    // stays 42.
                    _gpuUsage = Math.Ceiling(value);
                    OnPropertyChanged("GPUUSAGE");
                }
            }
            get { return _gpuUsage; }
        }

        public double TEMPERATURE
        {
            set
            {
                if (_temperature != value)
                {
                    _temperature = value;
                    OnPropertyChanged("TEMPERATURE");
                }
            }
            get { return _temperature; }
        }

        public double GPUVOLTAGE
        {
            set
            {
                if (_gpuVoltage != value)
                {
                    _gpuVoltage = value;
                    OnPropertyChanged("GPUVOLTAGE");
                }
            }
            get { return _gpuVoltage; }
        }
        public double GPUFREQUENCY
        {
            set
            {
                if (_gpuFrequency != value)
                {
                    _gpuFrequency = value;
                    OnPropertyChanged("GPUFREQUENCY");
                }
            }
            get { return _gpuFrequency; }
        }
        public double VRAMFREQUENCY
        {
            set
            {
                if (_vramFrequency != value)
                {
                    _vramFrequency = value;
                    OnPropertyChanged("VRAMFREQUENCY");
                }
            }
            get { return _vramFrequency; }
        }
        public double CPUUSAGE
        {
            set
            {
                if (_cpuUsage != value)
                {
                    // Rounded up like GPUUSAGE, with the same repeat notification for fractional
                    // input.
                    _cpuUsage = Math.Ceiling(value);
                    OnPropertyChanged("CPUUSAGE");
                }
            }
            get { return _cpuUsage; }
        }
        public double MEMORYUSAGE
        {
            set
            {
                if (_memoryUsage != value)
                {
                    // Rounded up like GPUUSAGE, with the same repeat notification for fractional
                    // input.
                    _memoryUsage = Math.Ceiling(value);
                    OnPropertyChanged("MEMORYUSAGE");
                }
            }
            get { return _memoryUsage; }
        }
        public Visibility[] ITEMVISIBLEARRAY
        {
            set
            {
                // Array comparison is by reference: changing elements of the current array raises
                // nothing, while a new array raises a notification even if its contents are equal.
                if (_itemVisibleArray!=value)
                {
                    _itemVisibleArray = value;
                    OnPropertyChanged("ITEMVISIBLEARRAY");
                }
            }
            get { return _itemVisibleArray; }
        }

        public SolidColorBrush READINGCOLOR
        {
            set
            {
                // SolidColorBrush has no equality operator, so this compares references; a freshly
                // parsed brush of the same color still counts as a change.
                if(_readingcolor != value)
                {
                    _readingcolor = value;
                    OnPropertyChanged("READINGCOLOR");
                }
            }
            get { return _readingcolor; }
        }
        public SolidColorBrush TITLECOLOR
        {
            set
            {
                if(_titlecolor != value)
                {
                    _titlecolor = value;
                    OnPropertyChanged("TITLECOLOR");
                }
            }
            get { return _titlecolor; }
        }
        public SolidColorBrush BACKGROUNDCOLOR
        {
            set
            {
                if(_backgroundcolor != value)
                {
                    _backgroundcolor = value;
                    // Raises ChangeBgColor with the new brush before the property notification;
                    // the null-conditional call skips it when nothing is subscribed.
                    ChangeBgColor?.Invoke(BACKGROUNDCOLOR);
                    OnPropertyChanged("BACKGROUNDCOLOR");
                }
            }
            get { return _backgroundcolor; }
        }
        public double OPACITY
        {
            set
            {
                if (_opacity != value)
                {
                    _opacity = value;
                    OnPropertyChanged("OPACITY");
                }
            }
            get { return _opacity; }
        }
        public String POSITION
        {
            get { return _positionStr; }
            set
            {
                if (!_positionStr.Equals(value))
                {
                    _positionStr = value;
                    // Raises ChangePosition with the new code before the notification, so a
                    // subscriber can move the window; unknown codes pass through unchanged.
                    ChangePosition?.Invoke(POSITION);
                   
                    OnPropertyChanged("POSITION");
                }
            }
        }
        public String PANELSIZE
        {
            get { return _panelSize; }
            set
            {
                if (!_panelSize.Equals(value))
                {
                    _panelSize = value;
                    // Raises ChangePanelSize with the new size string before the notification, so
                    // a subscriber can apply it.
                    ChangePanelSize?.Invoke(PANELSIZE);
                    OnPropertyChanged("PANELSIZE");
                }
            }
        }
        
        public double RATIO
        {
            set
            {
                if (_ratio != value)
                {
                    _ratio = value;
                    OnPropertyChanged("RATIO");
                }
            }
            get { return _ratio; }
        }
        public int FONTSIZE
        {
            set
            {
                if (_fontSize != value)
                {
                    _fontSize = value;
                    OnPropertyChanged("FONTSIZE");
                }
            }
            get { return _fontSize; }
        }
        public int VALUEFONTSIZE
        {
            set
            {
                if (_valueFontSize != value)
                {
                    _valueFontSize = value;
                    OnPropertyChanged("VALUEFONTSIZE");
                }
            }
            get { return _valueFontSize; }
        }
        public int IMGWIDTH
        {
            set
            {
                if (_imgWidth != value)
                {
                    _imgWidth = value;
                    OnPropertyChanged("IMGWIDTH");
                }
            }
            get { return _imgWidth; }
        }
        public int IMGHEIGHT
        {
            set
            {
                if (_imgHeight != value)
                {
                    _imgHeight = value;
                    OnPropertyChanged("IMGHEIGHT");
                }
            }
            get { return _imgHeight; }
        }
        public VerticalAlignment STACKVERTALIGN
        {
            get { return _stackVertAlign; }
            set
            {
                if (_stackVertAlign != value)
                {
                    _stackVertAlign = value;
                    OnPropertyChanged("STACKVERTALIGN");
                }
            }
        }

        /// <summary>
        /// Lazily creates the single instance, then on first access also creates the timer; the
        /// check order guarantees _manager exists before its Timer_Tick is attached.
        /// </summary>
        public static OSDSettingManager Manager
        {
            get
            {
                if (_manager == null)
                {
                    _manager = new OSDSettingManager();

                }
                if (Timer == null)
                {
                    // The parameterless DispatcherTimer binds to the dispatcher of the calling
                    // thread, so ticks run on the thread that first reads Manager.
                    Timer = new DispatcherTimer();
                    Timer.Tick += _manager.Timer_Tick;
                    // TimeSpan(0, 0, 1) is one second, so the clock string is refreshed about once
                    // per second.
                    Timer.Interval = new TimeSpan(0, 0, 1);
                    Timer.Start();
                }
                return _manager;
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            SYSTEMTIME = DateTime.Now.ToString("h:mm:ss tt");
        }

        /// <summary>
        /// Default label texts shown by the STR_ properties; they are set at construction like the
        /// other field initializers.
        /// </summary>
        private String _gpuUsageStr = "GPU Usage";
        private String _gpuTmpStr = "GPU Temperatur";
        private String _gpuVoltStr = "GPU Voltage";
        private String _gpuClockStr = "GPU Clock";
        private String _memClockStr = "Memory Clock";
        private String _cpuUsageStr = "CPU Usage";
        private String _memUsageStr = "Memory Usage";
        private String _tempUnit = "°C";

        /// <summary>
        /// Each of the three events carries the new value just stored, raised only when that
        /// property actually changes.
        /// </summary>
        public delegate void OSDWindowPositionEventHandler(String position);
        public event OSDWindowPositionEventHandler ChangePosition;

        public delegate void OSDWindowPanelSizeEventHandler(String panelSize);
        public event OSDWindowPanelSizeEventHandler ChangePanelSize;

        public delegate void OSDWindowBgColorEventHandler(SolidColorBrush bgColor);
        public event OSDWindowBgColorEventHandler ChangeBgColor;
    }

}
