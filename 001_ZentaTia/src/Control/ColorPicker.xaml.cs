/*
 * Draws a circular hue and saturation wheel into a bitmap, maps mouse positions on it to colors
 * and back, and keeps a view model's red, green and blue channels, brightness slider and selected
 * color in step. Most ways of choosing a color (wheel click or drag, preset ellipse, custom
 * swatch, SetColor, JustSyncColor) write the channels through SyncRGB, move the picker dot with
 * SetPickerPointPos and store both the selected color and the brightest reference color the slider
 * scales from. Changes coming back from the view model arrive through its RGBHandler event in
 * OnRGBChanged, the only place that passes the color on to ColorCommand. User custom colors live
 * as strings in the view model list, are mirrored as ellipses in ColorContainer after its first
 * child, and are saved through the app settings manager on each add or delete.
 */
using ZentaTia.i18n;
using ZentaTia.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ZentaTia.Control
{
    /// <summary>
    /// ColorPicker.xaml 的交互逻辑
    /// </summary>
    public partial class ColorPicker : System.Windows.Controls.UserControl
    {
        #region Private
        /// <summary>
        /// Size of the wheel bitmap and of the ColorWheel image; mouse positions are divided by the
        /// image size and picker positions are computed from it, so both must stay equal for the
        /// dot to land where the color was picked.
        /// </summary>
        private int _wheelWidth = 128;
        private int _wheelHeight = 128;
        /// <summary>
        /// Current wheel image, redrawn whenever the brightness changes so that picks sample the
        /// wheel at the slider's darkness.
        /// </summary>
        private BitmapSource _bitmap;
        private bool _OnlyChangeRGB = true;
        #endregion

        ColorPickerViewModel _viewModel;
        BindingExpression _RBinding, _GBinding, _BBinding, _SliderBinding;
        public ColorPicker()
        {
            InitializeComponent();
            // The wheel starts at full brightness until the slider or JustSyncColor redraws it.
            _bitmap = ColorWheelBitmap(_wheelWidth, _wheelHeight);
            ColorWheel.Source = _bitmap;
            ColorWheel.Width = _wheelWidth;
            ColorWheel.Height = _wheelHeight;
            _viewModel = new ColorPickerViewModel();
            this.DataContext = _viewModel;
            _viewModel.RGBHandler += OnRGBChanged;
            // The slider's reference starts as white, matching the full-brightness wheel just
            // drawn.
            SetLightMaxColor(Color.FromRgb(255, 255, 255));
            // Each stored string is parsed back to a color; since AddUserCustomColor inserts at
            // index 1, the last stored color ends up first among the swatches.
            foreach (string c in _viewModel.UserCustomColors)
            {
                Color color = (Color)ColorConverter.ConvertFromString(c);
                AddUserCustomColor(color);
            }
            _RBinding = RTBox.GetBindingExpression(TextBox.TextProperty);
            _GBinding = GTBox.GetBindingExpression(TextBox.TextProperty);
            _BBinding = BTBox.GetBindingExpression(TextBox.TextProperty);
            _SliderBinding = sld_HSVValue.GetBindingExpression(TextBox.TextProperty);
            // Focusing a channel box turns the view model flag on, so typed values also move the
            // dot and the reference in OnRGBChanged, unless JustSyncColor holds its lock.
            this.RTBox.GotFocus += GotFocus;
            this.GTBox.GotFocus += GotFocus;
            this.BTBox.GotFocus += GotFocus;
        }


        private void Control_Initialized(object sender, EventArgs e)
        {

        }

        #region Property
        /// <summary>
        /// Executed with the new Color each time OnRGBChanged handles a view model change; when
        /// null, nothing outside the control is told.
        /// </summary>
        public ICommand ColorCommand
        {
            get { return (ICommand)GetValue(ColorCommandProperty); }
            set { SetValue(ColorCommandProperty, value); }
        }
        public static readonly DependencyProperty ColorCommandProperty =
            DependencyProperty.Register("ColorCommand", typeof(ICommand), typeof(ColorPicker), new PropertyMetadata(null));
        #endregion

        #region Methods
        /// <summary>
        /// The selected color and the command always get the new color; the dot and the brightest
        /// reference only follow when the view model's _OnlyChangeRGB flag is true, which the focus
        /// and text handlers set and the slider's SyncRGB and JustSyncColor clear. Any exception is
        /// swallowed, so a failing step leaves the steps after it undone.
        /// </summary>
        public void OnRGBChanged(object s, RGBEventArgs e)
        {
            try
            {
                Color NewColor = e.Color;
                OnColorChanged(NewColor);
                if (_viewModel._OnlyChangeRGB)
                {
                    SetPickerPointPos(NewColor);
                }
                if (_viewModel._OnlyChangeRGB)
                {
                    SetLightMaxColor(NewColor);
                }
                NotifyParent(NewColor);
                return;
            }
            catch { }
        }
        #endregion
        #region EventFrontEnd
        private void SetLightMaxColor(Color c)
            => _viewModel.LightMaxColor = c;
        private void OnColorChanged(Color NewColor)
        {
            _viewModel.SelectedColor = NewColor;

        }

        private void NotifyParent(Color NewColor)
        {
            if (ColorCommand != null)
            {
                ColorCommand.Execute(NewColor);
            }
        }
        #endregion

        #region EventInColorPicker
        /// <summary>
        /// Keeps the hue and saturation of the brightest reference and sets its value to
        /// slider/255, so a slider at 51 asks for value 0.2; the resulting channels are written
        /// with the flag off, and the wheel is redrawn at that value so later picks match.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                // The slider can raise ValueChanged while InitializeComponent applies its XAML
                // value, before the view model exists; the lock makes it ignore moves caused by
                // JustSyncColor.
                if (_viewModel == null || _lock_OnlyChangeRGB) return;
                var 当前颜色 = _viewModel.SelectedColor;
                if (SelectedColorBox != null)
                {
                    _viewModel.lock_lightmaxcolor = true;
                    _viewModel.HSVValue = e.NewValue;
                    var 最亮颜色 = _viewModel.LightMaxColor;
                    // FromRgb rebuilds the reference with alpha 255, so the conversion always sees
                    // an opaque color.
                    var 最亮颜色SolidPart = Color.FromRgb(最亮颜色.R, 最亮颜色.G, 最亮颜色.B);
                    HSVColor hSVColor = new HSVColor(最亮颜色SolidPart);
                    hSVColor.Value = (float)_viewModel.HSVValue / 255;
                    var newColor = hSVColor.Color;
                    SyncRGB(newColor.R, newColor.G, newColor.B, false);
                    _bitmap = ColorWheelBitmap(_wheelWidth, _wheelHeight, (float)hSVColor.Value);
                    ColorWheel.Source = _bitmap;
                    _viewModel.lock_lightmaxcolor = false;
                }
            }
            catch { }
        }
        public void SetDefaultColor(object sender, EventArgs e)
        {
            string hexColor = ((System.Windows.Shapes.Rectangle)sender).Fill.ToString();
            Color color = (Color)ColorConverter.ConvertFromString(hexColor);
        }
        /// <summary>
        /// Samples the wheel under the mouse at the slider's current brightness; points outside the
        /// circle come back with alpha 0 and are ignored. The dot is placed from the sampled hue
        /// and saturation directly rather than from the RGB result.
        /// </summary>
        public void OnPickerColor(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            var point = e.GetPosition(ColorWheel);
            HSVColor hslColor;
            // Slider range 0 to 255 scaled to 0 to 1 and rounded to two places, e.g. 128 gives
            // 0.5.
            var newhsv = Math.Round(_viewModel.HSVValue / 255d, 2);
            // Positions are passed as fractions of the image size; on the 128 wheel a click at
            // (96, 64) gives (0.75, 0.5), which GetHSL turns into hue 0 and saturation 0.5.
            Color pixelColor = GetPixelColor(_bitmap, point.X / ColorWheel.Width, point.Y / ColorWheel.Height, out hslColor, newhsv);
            if (pixelColor.A == 0) return;

            SyncRGB(pixelColor.R, pixelColor.G, pixelColor.B);
            SetPickerPointPos(ColorWheel, hslColor);
            OnColorChanged(pixelColor);
            // The reference keeps the sampled hue at full brightness, which black would lose.
            SetLightMaxColor(new HSVColor(hslColor.Hue, hslColor.Saturation, 1).Color);
        }
        /// <summary>
        /// Does what OnPickerColor does, but only while the left button is pressed.
        /// </summary>
        public void OnDropPickerColor(object sender, MouseEventArgs e)
        {
            e.Handled = true;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var point = e.GetPosition(ColorWheel);
                HSVColor hslColor;
                var newhsv = Math.Round(_viewModel.HSVValue / 255d, 2);
                Color pixelColor = GetPixelColor(_bitmap, point.X / ColorWheel.Width, point.Y / ColorWheel.Height, out hslColor, newhsv);
                if (pixelColor.A == 0) return;
                SyncRGB(pixelColor.R, pixelColor.G, pixelColor.B);
                SetPickerPointPos(ColorWheel, hslColor);
                OnColorChanged(pixelColor);
                SetLightMaxColor(new HSVColor(hslColor.Hue, hslColor.Saturation, 1).Color);
            }
        }

        /// <summary>
        /// Leaves _OnlyChangeRGB as the last handler set it.
        /// </summary>
        private void SyncRGB(byte r, byte g, byte b)
        {
            _viewModel.Red = r;
            _viewModel.Green = g;
            _viewModel.Blue = b;

        }
        /// <summary>
        /// Besides the channels, stores onlyChangeRGB as the view model's flag, after the three
        /// channels are written.
        /// </summary>
        private void SyncRGB(byte r, byte g, byte b, bool onlyChangeRGB)
        {
            _viewModel.Red = r;
            _viewModel.Green = g;
            _viewModel.Blue = b;
            _viewModel._OnlyChangeRGB = onlyChangeRGB;

        }
        /// <summary>
        /// A preset ellipse's fill becomes both the selected color and the new brightest reference,
        /// and the slider moves to that color's value.
        /// </summary>
        public void ClickDefaultColor(object sender, MouseEventArgs e)
        {
            var color = (sender as System.Windows.Shapes.Ellipse).Fill as System.Windows.Media.SolidColorBrush;
            Color ThisColor = color.Color;
            SyncRGB(ThisColor.R, ThisColor.G, ThisColor.B);
            SetPickerPointPos(ThisColor);
            SetLightMaxColor(ThisColor);
            OnColorChanged(ThisColor);
            // The largest channel is the HSV value on a 0 to 255 scale, e.g. (200, 40, 10) sets
            // the slider to 200.
            var thisSliderValue = Math.Max(ThisColor.R, Math.Max(ThisColor.G, ThisColor.B));
            _viewModel.HSVValue = thisSliderValue;
        }
        /// <summary>
        /// Applies a color like a preset click but leaves the slider and the wheel image as they
        /// are.
        /// </summary>
        public void SetColor(Color c)
        {
            SyncRGB(c.R, c.G, c.B);
            SetPickerPointPos(c);
            SetLightMaxColor(c);
            OnColorChanged(c);

        }
        /// <summary>
        /// Applies a color set from outside: returns at once if the channels already match, and
        /// holds _lock_OnlyChangeRGB so the slider and focus or text handlers ignore the writes it
        /// makes. _OnlyChangeRGB is off while the view model is written and set back to true at the
        /// end. Unlike SetColor it also moves the slider to max(R, G, B) and redraws the wheel
        /// there, e.g. (0, 128, 64) gives slider 128 and a wheel at about 0.50.
        /// </summary>
        public void JustSyncColor(Color c)
        {
            if (_viewModel.Red == c.R && _viewModel.Green == c.G && _viewModel.Blue == c.B) return;
            _lock_OnlyChangeRGB = true;
            _viewModel._OnlyChangeRGB = false;
            SyncRGB(c.R, c.G, c.B);
            SetPickerPointPos(c);
            OnColorChanged(c);
            SetLightMaxColor(c);
            var thisSliderValue = Math.Max(c.R, Math.Max(c.G, c.B));
            _viewModel.HSVValue = thisSliderValue;
            _bitmap = ColorWheelBitmap(_wheelWidth, _wheelHeight, _viewModel.HSVValue / 255d);
            ColorWheel.Source = _bitmap;
            _viewModel._OnlyChangeRGB = true;
            _lock_OnlyChangeRGB = false;
        }
        #endregion
        #region funcs
        /// <summary>
        /// Each pixel's position around the centre gives hue and saturation via GetHSL, the
        /// brightness argument replaces the third component, and pixels with saturation above 1 lie
        /// outside the inscribed circle and get alpha 0, so only a disc shows. Bytes go in B, G, R,
        /// A order to match Bgra32, with a stride of width * 4.
        /// </summary>
        private BitmapSource ColorWheelBitmap(int width = 150, int height = 150, double brightness = 1f)
        {
            var stride = width * 4;
            var pixels = new byte[width * height * 4];

            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int p = 4 * (width * y + x);
                    double hue, saturation, lighting;
                    GetHSL(width, height, x, y, out hue, out saturation, out lighting);
                    lighting = brightness;
                    if (saturation <= 1)
                    {
                        HSVColor hslColor = new HSVColor(hue, saturation, lighting);
                        var color = hslColor.Color;
                        pixels[p] = color.B;
                        pixels[p + 1] = color.G;
                        pixels[p + 2] = color.R;
                        pixels[p + 3] = 255;
                    }
                    else
                    {
                        // Only alpha is written; the color bytes keep the zeros of the new array.
                        pixels[p + 3] = 0;
                    }
                }
            }
            PixelFormat pixelFormat = PixelFormats.Bgra32;
            var bitmap = BitmapSource.Create(width, height, 96, 96, pixelFormat, null, pixels, stride);
            return bitmap;
        }
        /// <summary>
        /// x and y are fractions of the bitmap size; hue and saturation come from that position and
        /// hsvValue replaces the brightness. Alpha is 0 outside the circle, which callers use to
        /// ignore the point. Any exception is rethrown as a plain Exception carrying only the
        /// message.
        /// </summary>
        public static Color GetPixelColor(BitmapSource bitmap, double x, double y, out HSVColor hslColor, double hsvValue)
        {
            try
            {
                double hue, saturation, lighting;
                GetHSL((int)bitmap.Width, (int)bitmap.Height, bitmap.Width * x, bitmap.Height * y, out hue, out saturation, out lighting);
                lighting = hsvValue;
                HSVColor hslColor2 = new HSVColor(hue, saturation, lighting);
                var rgbColor = hslColor2.Color;
                var color = System.Windows.Media.Color.FromArgb(
                    (saturation <= 1) ? (byte)255 : (byte)0,
                    rgbColor.R,
                    rgbColor.G,
                    rgbColor.B);
                hslColor = hslColor2;
                return color;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Polar form around the centre using integer halves of the size: hue is the angle in
        /// degrees counter-clockwise from the rightward axis, with y flipped because screen y grows
        /// downward, folded into [0, 360); saturation is distance over half the width, so 1 is the
        /// circle's edge and corners exceed 1. On 128 by 128, (64, 0) gives hue 90 and saturation
        /// 1. lighting is always 1 here and callers overwrite it.
        /// </summary>
        private static void GetHSL(int width, int height, double x, double y, out double hue, out double saturation, out double lighting)
        {
            hue = Math.Atan2(height / 2 - y, x - width / 2) * (180 / Math.PI);
            saturation = Math.Sqrt(Math.Pow(y - height / 2, 2) + Math.Pow(x - width / 2, 2)) / (width / 2);
            lighting = 1;

            if (hue < 0)
                hue = hue + 360;
            if (hue >= 360)
                hue = hue - 360;
        }
        /// <summary>
        /// Inverse of GetHSL; both axes use width/2, so the image is taken as square. Inputs are
        /// rounded to two places and written to the console. With width 128, hue 0 and saturation
        /// 0.5 the point is (96, 64).
        /// </summary>
        private static Point GetPos(int width, int height, double hue, double saturation, double lighting)
        {
            var pos = new Point();
            var num = width / 2;
            hue = Math.Round(hue, 2);
            saturation = Math.Round(saturation, 2);
            Console.WriteLine("Hue" + hue.ToString());
            Console.WriteLine("Saturation" + saturation.ToString());
            pos.X = width * saturation * Math.Cos(Math.PI * hue / 180) / 2 + num;
            pos.Y = num - num * saturation * Math.Sin(Math.PI * hue / 180);
            return pos;
        }
        private void SetPickerPointPos(Color color)
        {
            HSVColor hsvColor = new HSVColor(color);
            SetPickerPointPos(ColorWheel, hsvColor);
        }
        /// <summary>
        /// Offsets by half the dot's size so the dot is centred on the position; Canvas.SetLeft and
        /// SetTop only take effect while PickerPoint sits in a Canvas.
        /// </summary>
        private void SetPickerPointPos(Image image, HSVColor hsvColor)
        {
            var pos = GetPos((int)image.Width, (int)image.Height, hsvColor.Hue, hsvColor.Saturation, hsvColor.Value);
            Canvas.SetLeft(PickerPoint, pos.X - PickerPoint.Width / 2);
            Canvas.SetTop(PickerPoint, pos.Y - PickerPoint.Height / 2);
        }
        /// <summary>
        /// Applies the swatch color like a preset, but sets the slider from HSVColor's Value times
        /// 255 instead of max(R, G, B).
        /// </summary>
        public void ClickUserCustomColor(object sender, EventArgs e)
        {
            Color color = ((sender as System.Windows.Shapes.Ellipse).Fill as SolidColorBrush).Color;
            SyncRGB(color.R, color.G, color.B);
            SetPickerPointPos(color);
            SetLightMaxColor(color);
            OnColorChanged(color);
            HSVColor hsv = new HSVColor(color);
            _viewModel.HSVValue = hsv.Value * 255;
        }
        /// <summary>
        /// Refreshes the delete item's header from the current culture on each right-click, so a
        /// language change made after the swatch was created still shows.
        /// </summary>
        public void ClickUserCustomColorMenu(object sender, EventArgs e)
        {

            var item = (sender as Ellipse).ContextMenu.Items.GetItemAt(0) as MenuItem;
            item.Header = Strings.ResourceManager.GetString("COLOR_DELETE", TranslationSource.Instance.CurrentCulture);
        }
        /// <summary>
        /// The menu's PlacementTarget leads back to the swatch whose delete item was clicked; the
        /// list entry and the swatch are removed, then the list is stored in the settings model and
        /// saved.
        /// </summary>
        public void RightClickUserCustomColor(object sender, EventArgs e)
        {

            var contextMenu = (ContextMenu)((MenuItem)sender).Parent;
            var element1 = (System.Windows.Shapes.Ellipse)contextMenu.PlacementTarget;
            // Color.ToString gives the same "#AARRGGBB" text that Click_Add stores, so RemoveAll
            // finds every entry of it.
            string colorValue = ((element1.Fill) as SolidColorBrush).Color.ToString();
            _viewModel.UserCustomColors.RemoveAll(c => c == colorValue);
            ColorContainer.Children.Remove(element1);
            _viewModel.Settings.UserCustomColorModel.CustomColors = _viewModel.UserCustomColors;
            AppSettingsTool._manager.SaveAppSettings();
        }
        /// <summary>
        /// Adds the selected color as the newest custom color, trims past the limit and saves the
        /// list.
        /// </summary>
        private void Click_Add(object sender, RoutedEventArgs e)
        {
            var color = _viewModel.SelectedColor;
            // A color already shown moves to the end of the list, as AddUserCustomColor moves its
            // swatch to the front, so the list and the swatches stay one for one.
            _viewModel.UserCustomColors.Remove(color.ToString());
            _viewModel.UserCustomColors.Add(color.ToString());
            AddUserCustomColor(color);
            ListUserCustomColor();
            _viewModel.Settings.UserCustomColorModel.CustomColors = _viewModel.UserCustomColors;
            AppSettingsTool._manager.SaveAppSettings();


        }
        /// <summary>
        /// Index 0 of ColorContainer is never a swatch slot, and new swatches go in at index 1,
        /// ahead of older ones. A color that already has a swatch, compared with alpha included, is
        /// moved to index 1 instead of added twice.
        /// </summary>
        private void AddUserCustomColor(Color color)
        {
            for (int i = 1; i < ColorContainer.Children.Count; ++i)
            {
                if (ColorContainer.Children[i] is Ellipse)
                {
                    Ellipse e = (Ellipse)ColorContainer.Children[i];
                    if ((e.Fill as System.Windows.Media.SolidColorBrush).Color == color)
                    {
                        ColorContainer.Children.Remove(e);
                        ColorContainer.Children.Insert(1, e);
                        return;
                    }
                }
            }
            var ellipse = new Ellipse
            {
                Fill = new SolidColorBrush(color),
                Width = 16,
                Height = 16,
                Margin = new Thickness(0, 2, 4, 2)
            };
            ellipse.Style = (Style)this.Resources["SelectColor"];
            ellipse.MouseLeftButtonDown += this.ClickUserCustomColor;
            ellipse.MouseRightButtonDown += this.ClickUserCustomColorMenu;
            ellipse.ContextMenu = new ContextMenu();
            var item = new MenuItem();
            item.Click += this.RightClickUserCustomColor;
            item.Header = Strings.ResourceManager.GetString("COLOR_DELETE", TranslationSource.Instance.CurrentCulture);
            ellipse.ContextMenu.Items.Add(item);
            ColorContainer.Children.Insert(1, ellipse);
        }
        /// <summary>
        /// Removes one color past the limit: the list drops its oldest entry at index 0, and the
        /// container drops the child at limit + 1, which holds the oldest swatch since swatches
        /// start at 1; with limit 9, a tenth color removes child 10. One removal per call matches
        /// Click_Add adding one color at a time.
        /// </summary>
        private void ListUserCustomColor(int limit = 9)
        {
            if (_viewModel.UserCustomColors.Count > limit)
            {
                ColorContainer.Children.RemoveAt(limit + 1);
                _viewModel.UserCustomColors.RemoveAt(0);
            }
        }
        #region 由于光标离开值不变所设置的函数
        /// <summary>
        /// Held by JustSyncColor while it writes the view model, so the slider, focus and text
        /// handlers ignore the changes it causes.
        /// </summary>
        bool _lock_OnlyChangeRGB = false;
        private void GotFocus(object sender, EventArgs e)
        {
            if (_lock_OnlyChangeRGB) return;
            _viewModel._OnlyChangeRGB = true;
        }

        private void LostFocus(object sender, EventArgs e)
        {
            if (_lock_OnlyChangeRGB) return;
            _viewModel._OnlyChangeRGB = true;

        }

        private void RTBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_lock_OnlyChangeRGB) return;
            _viewModel._OnlyChangeRGB = true;
        }
        #endregion
        private void GTBox_TextInput(object sender, TextCompositionEventArgs e)
        {
            Console.WriteLine(e.Text);
        }

        private void GTBox_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Console.WriteLine(e.ToString());
        }

        private void GTBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Console.WriteLine(e.ToString());
        }
        #endregion
        /// <summary>
        /// Up and Down step the box's value by one within 0 to 255, digits are inserted at the
        /// caret or over the selection and capped at 255, Back, Delete, Left and Right pass
        /// through, and any other key is swallowed. After a change the slider is set from the
        /// largest view model channel.
        /// </summary>
        private void GTBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            #region only numeric key are allowed

            //if the key is up/down arrow, alter the text here and update the color code

            Console.WriteLine(e.ToString());
            byte text;
            // Text that is not a valid byte leaves text at 0, so Up from such text gives 1.
            byte.TryParse((sender as TextBox).Text, out text);

            if (e.Key == Key.Up)
            {
                if (text < 255)
                {
                    text++;
                }
                (sender as TextBox).Text = text.ToString();
                _viewModel.HSVValue = Math.Max(_viewModel.Red, Math.Max(_viewModel.Green, _viewModel.Blue));
                return;
            }
            else if (e.Key == Key.Down)
            {
                if (text > 0)
                {
                    text--;
                }
                (sender as TextBox).Text = text.ToString();
                _viewModel.HSVValue = Math.Max(_viewModel.Red, Math.Max(_viewModel.Green, _viewModel.Blue));
                return;
            }
            //digit keys are inserted into the text, capped at 255
            else if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                var textbox = sender as TextBox;

                if (textbox is null)
                    return;

                // NumPad keys come after D0 to D9 in the Key enum, so one comparison picks the
                // right base; NumPad7 gives 7.
                var i = e.Key >= Key.NumPad0 ? e.Key - Key.NumPad0 : e.Key - Key.D0;
                var allText = textbox.Text;

                if (textbox.SelectionLength == 0)
                    allText = allText.Insert(textbox.CaretIndex, i.ToString());
                else
                    allText = allText.Remove(textbox.SelectionStart, textbox.SelectionLength).Insert(textbox.SelectionStart, i.ToString());

                // Text 25 with the caret at the end and key 6 becomes 256, which is shown as 255.
                if (int.Parse(allText) > 255)
                    textbox.Text = 255.ToString();
                else
                    textbox.Text = allText;

                textbox.CaretIndex = textbox.Text.Length;
                _viewModel.HSVValue = Math.Max(_viewModel.Red, Math.Max(_viewModel.Green, _viewModel.Blue));
                // Marking the key handled keeps the box from inserting the digit a second time.
                e.Handled = true;
                return;
            }
            //allow the use of back, delete and left/right arrow keys
            else if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Left || e.Key == Key.Right)
            {
                // Left unhandled, so the box performs these edits and moves itself.
                return;
            }
            else
                e.Handled = true;

            #endregion
        }

    }
}
