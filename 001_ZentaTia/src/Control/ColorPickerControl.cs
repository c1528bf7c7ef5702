/*
 * Holds the colour picker's state: a model of public fields for the selected colour, the brightest
 * colour, the brightness value and the RGB channels. A view model wraps these fields and raises
 * property-change notifications. Setting a channel while _OnlyChangeRGB is true raises RGBHandler
 * with the whole current colour, whose flags tell subscribers whether to refresh the wheel and the
 * slider. LightMaxColor turns an assigned colour into its full-value form and moves HSVValue to
 * that colour's largest channel. The constructor binds UserCustomColors to the persisted settings,
 * creating and saving a default model when it is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZentaTia.Utilities;
using System.Collections.ObjectModel;
using ZentaTia.ViewModel;
using System.Windows.Media;

namespace ZentaTia.Control
{
    /// <summary>
    /// RGBEventArgs contains also information about the values you are changing. 
    /// Knowing that is useful and gives you finer control over how you have to update your color.
    /// </summary>
    public class RGBEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the Color of the event.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// Gets or sets the Value (Brightness) of this RGB event.
        /// </summary>
        public double Bright { get; set; } = double.NaN;

        /// <summary>
        /// Gets or sets whether the color Picker wheel needs to be updated.
        /// </summary>
        public bool IsChangeWheel { get; set; } = true;

        /// <summary>
        /// Gets or sets whether the value slider needs to be updated.
        /// </summary>
        public bool IsChangeSlider { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="RGBEventArgs"/> class.
        /// </summary>
        /// <param name="r">The R.</param>
        /// <param name="g">The G.</param>
        /// <param name="b">The B.</param>
        public RGBEventArgs(byte r, byte g, byte b)
        {
            // Bright stays NaN and both update flags stay true when this constructor is used.
            this.Color = Color.FromRgb(r, g, b);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RGBEventArgs"/> class.
        /// </summary>
        /// <param name="r">The R.</param>
        /// <param name="g">The G.</param>
        /// <param name="b">The B.</param>
        /// <param name="isChangeWheel">if set to <c>true</c> [is change wheel].</param>
        /// <param name="isChangeSlider">if set to <c>true</c> [is change slider].</param>
        public RGBEventArgs(byte r, byte g, byte b, bool isChangeWheel, bool isChangeSlider)
        {
            this.Color = Color.FromRgb(r, g, b);
            this.IsChangeWheel = isChangeWheel;
            this.IsChangeSlider = isChangeSlider;
        }
    }




    /// <summary>
    /// 用MVVM的方式來記錄所有主要的數值變化
    /// </summary>
    public class ColorPickerModel
    {
        public System.Windows.Media.Color selectedColor;                //選定的數值
        public ObservableCollection<System.Windows.Media.Color> userSaveColor = new ObservableCollection<System.Windows.Media.Color>();          //儲存用戶色環調色盤的顏色(合併兩個List)
        public System.Windows.Media.Color lightMaxColor;                //色盤中最大亮度的RGB顏色(比selectedColor亮度還要高)
        /// <summary>
        /// Brightness is on the 0–255 channel scale, not 0–1, because LightMaxColor compares it
        /// with the largest channel byte.
        /// </summary>
        public double _HSVValue = 255;                                //目前亮度
        /// <summary>
        /// All three channels start at 255, which is white, the same as the view model's initial
        /// brush.
        /// </summary>
        public byte _Red = 255;                                     //Red值
        public byte _Green = 255;                                   // Green值
        public byte _Blue = 255;                                    // Blue值
    }


    /// <summary>
    /// Exposes the model through notifying properties and forwards channel changes to RGBHandler
    /// subscribers.
    /// </summary>
    public class ColorPickerViewModel : ViewModelBase
    {

        private ColorPickerModel _model;
        /// <summary>
        /// One brush instance is kept and only its Color is changed, so bindings to
        /// SelectedColorBrush keep the same object.
        /// </summary>
        private SolidColorBrush _selectedColorBrush = new SolidColorBrush(Colors.White);
        /// <summary>
        /// When false, the channel setters update without raising RGBHandler, so a caller can set
        /// R, G and B without one event per channel.
        /// </summary>
        public bool _OnlyChangeRGB { get; set; } = true;
        /// <summary>
        /// While true, assignments to LightMaxColor are ignored entirely.
        /// </summary>
        public bool lock_lightmaxcolor = false;

        /// <summary>
        /// Raised with the current channels each time a channel changes while _OnlyChangeRGB is
        /// true, or whenever HandleRGBConvert is called directly.
        /// </summary>
        public event EventHandler<RGBEventArgs> RGBHandler;

        #region 構造函數


        public ColorPickerViewModel()
        {
            _model = new ColorPickerModel();
            // Reading CustomColors throws NullReferenceException when the settings'
            // UserCustomColorModel is null, and the catch then installs a new model.
            try
            {
                this.UserCustomColors = Settings.UserCustomColorModel.CustomColors;
            }
            catch (NullReferenceException)
            {
                Settings.UserCustomColorModel = new ZentaTia.Models.UserCustomColorModel();
                this.UserCustomColors = Settings.UserCustomColorModel.CustomColors;
                AppSettingsTool._manager.SaveAppSettings();
            }
            finally
            {
                // The finally block runs on both paths, so the list is rebound and the settings
                // are saved on every construction, and twice after the catch.
                this.UserCustomColors = Settings.UserCustomColorModel.CustomColors;
                AppSettingsTool._manager.SaveAppSettings();
            }
        }
        public void HandleRGBConvert(byte r, byte g, byte b)
        {
            var e = new RGBEventArgs(r, g, b);
            RGBHandler?.Invoke(this, e);
        }
        /// <summary>
        /// This overload lets the caller say whether the wheel and the slider should refresh.
        /// </summary>
        public void HandleRGBConvert(byte r, byte g, byte b, bool wheel, bool slider)
        {
            var e = new RGBEventArgs(r, g, b, wheel, slider);
            RGBHandler?.Invoke(this, e);
        }
        #endregion

        #region 屬性
        public ObservableCollection<System.Windows.Media.Color> UserSaveColor
        {
            get
            {
                return _model.userSaveColor;
            }
            set
            {
                _model.userSaveColor = value;
            }
        }

        public System.Windows.Media.Color SelectedColor
        {
            get
            {
                return _model.selectedColor;
            }
            set
            {

                // An equal colour is ignored, so no notification is repeated.
                if (_model.selectedColor != value)
                {
                    _model.selectedColor = value;
                    this.OnPropertyChanged("SelectedColor");

                    // The brush follows the new colour, and its notification comes after the one
                    // for SelectedColor.
                    _selectedColorBrush.Color = SelectedColor;
                    this.OnPropertyChanged("SelectedColorBrush");
                }
            }
        }

        public SolidColorBrush SelectedColorBrush
        {
            get
            {
                return _selectedColorBrush;
            }
        }
        /// <summary>
        /// Stores the assigned colour with its HSV Value set to 1 instead of the colour itself, and
        /// may also move HSVValue.
        /// </summary>
        public System.Windows.Media.Color LightMaxColor
        {
            get
            {
                return _model.lightMaxColor;
            }
            set
            {
                if (lock_lightmaxcolor == true) return;

                HSVColor curHSV = new HSVColor(value);
                // This is the assigned colour's brightness on the 0–255 scale; for (100, 50, 0) it
                // is 100.
                double maxRGB = Math.Max(value.R, Math.Max(value.G, value.B));
                curHSV.Value = 1;
                System.Windows.Media.Color c = curHSV.ToColor();

                // Only a change in the derived colour updates HSVValue. A new colour with the same
                // hue and saturation but a different brightness can derive the same c and leave
                // HSVValue unchanged.
                if (_model.lightMaxColor != c)
                {
                    _model.lightMaxColor = c;
                    this.OnPropertyChanged("LightMaxColor");

                    // Gaps under half a step are ignored. With HSVValue at 100, a maxRGB of 100
                    // changes nothing, while a maxRGB of 180 sets HSVValue to 180.
                    if ((Math.Abs(maxRGB - HSVValue)) >= 0.5)
                    {

                        HSVValue = maxRGB;
                    }
                }
            }
        }
        public double HSVValue
        {
            get
            {
                return _model._HSVValue;
            }
            set
            {
                if (_model._HSVValue != value)
                {
                    _model._HSVValue = value;
                    this.OnPropertyChanged("HSVValue");
                }
            }
        }
        public byte Red
        {
            get
            {
                return _model._Red;
            }
            set
            {
                if (_model._Red != value)
                {
                    _model._Red = value;
                    // The event fires before the Red notification, carrying the new Red and the
                    // current Green and Blue.
                    if (_OnlyChangeRGB) HandleRGBConvert(Red, Green, Blue);
                    this.OnPropertyChanged("Red");
                    // HSVValue itself is not changed here. Its notification is raised again when
                    // the largest channel is more than 0.99 away from it; for example, channels
                    // (200, 0, 0) against an HSVValue of 255.
                    if (Math.Abs(Math.Max(Red, Math.Max(Green, Blue)) - HSVValue) > 0.99)
                    {
                        this.OnPropertyChanged("HSVValue");
                    }
                }
            }
        }
        public byte Green
        {
            get
            {
                return _model._Green;
            }
            set
            {
                if (_model._Green != value)
                {
                    _model._Green = value;
                    if (_OnlyChangeRGB) HandleRGBConvert(Red, Green, Blue);
                    this.OnPropertyChanged("Green");
                    if (Math.Abs(Math.Max(Red, Math.Max(Green, Blue)) - HSVValue) > 0.99)
                    {
                        this.OnPropertyChanged("HSVValue");
                    }
                }
            }
        }
        public byte Blue
        {

            get
            {
                return _model._Blue;
            }
            set
            {
                if (_model._Blue != value)
                {
                    _model._Blue = value;
                    if (_OnlyChangeRGB) HandleRGBConvert(Red, Green, Blue);
                    this.OnPropertyChanged("Blue");
                    if (Math.Abs(Math.Max(Red, Math.Max(Green, Blue)) - HSVValue) > 0.99)
                    {
                        this.OnPropertyChanged("HSVValue");
                    }
                }
            }
        }

        /// <summary>
        /// Read through the global settings manager on every access; the constructor's settings
        /// reads all go through here.
        /// </summary>
        public ZentaTia.Models.AppConfigModel Settings => Utilities.AppSettingsTool.Manager.GlobalSettings;
        
        
        /// <summary>
        /// Holds a reference to the settings' CustomColors list, so edits land in the settings
        /// object that gets saved.
        /// </summary>
        public List<string> UserCustomColors { get; set; }
        #endregion
    }
}
