/*
 * Draws a scrolling chart of the latest 450 samples for each series, as a stroked polyline over a
 * gradient-filled polygon, and shows the newest, maximum and minimum values. Temperature charts
 * can show these values converted to Fahrenheit. PushData writes one sample per series into a ring
 * buffer and updates the texts. DrawLines then rebuilds every shape, reading from the oldest slot
 * forward so that the newest sample lands at the right edge. A static list shared by all instances
 * links the registered charts: hovering one moves a vertical line and value popup on every
 * registered chart to the same column, and leaving any chart closes them all.
 */
using ZentaTia.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ZentaTia.Models;

namespace ZentaTia.Control
{
    public partial class MonitoringLineChart : System.Windows.Controls.UserControl
    {
        public float MaxLimit { get; set; } = 100;
        public float MinLimit { get; set; } = 0;
        public string DeviceID { get; set; }
        public DeviceType DeviceType { get; set; }
        public string Title { get; set; }

        /// <summary>
        /// Ring buffer length per series and the chart width in columns: one sample per x unit,
        /// from column 0 to 449.
        /// </summary>
        private const int MaxNumOfData = 450;

        /// <summary>
        /// Bottom-right corner of each shadow polygon. WPF closes the polygon from the last data
        /// point back to this point, so the fill reaches the floor at y 99.
        /// </summary>
        private readonly System.Windows.Point LineShadowBottomRightPoint = new System.Windows.Point((MaxNumOfData-1), 99);

        /// <summary>
        /// Next slot to overwrite. Because writes go round the buffer, this is also the oldest
        /// sample and the one drawn at column 0.
        /// </summary>
        private int _oldestDataIdx = 0;
        private List<MonitoringLineChartModel[]> _linesChartModelData = new List<MonitoringLineChartModel[]>();
        private List<Polyline> _lines = new List<Polyline>();
        private List<Polygon> _linesShadow = new List<Polygon>();
        /// <summary>
        /// Running extremes of the first series' Value, never reset. The max starts at 0, and the
        /// min is lowered only by positive values below it, so the min text reads 200 until such a
        /// value arrives.
        /// </summary>
        private float _maxNum = 0;
        private float _minNum = 200;

        private Line _hoverLine;
        private bool _temperatureCtoF = false;
        public MonitoringLineChart()
        {
            InitializeComponent();

            // Vertical gradient that fades from translucent blue at the top to fully transparent
            // at the bottom, used as the shadow fill for the one series created here.
            var polygonColor = new LinearGradientBrush();
            polygonColor.StartPoint = new System.Windows.Point(0, 0);
            polygonColor.EndPoint = new System.Windows.Point(0, 1);
            polygonColor.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(80, 0, 180, 255), 0));
            polygonColor.GradientStops.Add(new GradientStop(System.Windows.Media.Color.FromArgb(0, 14, 216, 204), 1));
            AddLineDefinition("#00C8EC", polygonColor);

            // One hover line, 1 unit wide and spanning y 0 to 99, reused for every hover position.
            _hoverLine = HoverLineDefinition("#00C8EC", 1, 99);
            CloseTable.Visibility = Visibility.Hidden;
        }
        public System.Windows.Input.ICommand CloseCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(CloseCommandProperty);
            set => SetValue(CloseCommandProperty, value);
        }
        private void MonitoringLineChart_Loaded(object sender, EventArgs e)
        {
            // Only temperature charts convert the limit text, using whatever unit flag is set when
            // the control loads.
            MaxLimit_Text.Text = DeviceType == DeviceType.Temperature ? ConvertTemperature(_temperatureCtoF, MaxLimit).ToString() : MaxLimit.ToString() ;
            ChartTitle.Text = Title;
        }
        public void ChangeTitle(string title)
        {
            Title = title;
            ChartTitle.Text = Title;
        }
        float ConvertTemperature(bool CtoF,  float  orgTemperature)
        {
            return CtoF ? ((float)GeneralUtility.transfer_celsius_to_fahrenheit(orgTemperature)) : orgTemperature;
        }
        /// <summary>
        /// Unlike PushData, this converts all three texts without checking DeviceType.
        /// </summary>
        public void ChangeTemperatureUnit(bool CtoF)
        {
            _temperatureCtoF = CtoF;
            MaxLimit_Text.Text =  ConvertTemperature(_temperatureCtoF, MaxLimit).ToString();
            MaxText.Text = ConvertTemperature(_temperatureCtoF, _maxNum).ToString();
            MinText.Text = ConvertTemperature(_temperatureCtoF, _minNum).ToString();
        }
        /// <summary>
        /// Appends to the list shared by every instance; only charts added here receive hover sync
        /// and close calls, including the chart under the mouse.
        /// </summary>
        public static void SettingAllLineChart(List<MonitoringLineChart> lineCharts)
        {
            lineCharts.ForEach(lineChart => { _monitoringLineCharts.Add(lineChart); });
        }
        public static void SyncAnotherLineChartHoverLine(double x, double y)
        {
            _monitoringLineCharts.ForEach(monitoring => { monitoring.SyncHoverLinePosition(x, y); });
        }
        public static void CloseAllLineChartHoverLine()
        {
            _monitoringLineCharts.ForEach(monitoring => { monitoring.CloseHoverLine(); });
        }

        public void AddLineDefinition(string colorValue, System.Windows.Media.LinearGradientBrush polygonColor)
        {
            // Builds a fresh model object for each of the 450 slots, so every slot is non-null
            // before the first push.
            var data = Enumerable.Repeat((MonitoringLineChartModel)null, MaxNumOfData).Select(_ => new MonitoringLineChartModel()).ToArray();
            _linesChartModelData.Add(data);

            var line = new Polyline();
            line.Stroke = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(colorValue));
            line.StrokeThickness = 1;
            _lines.Add(line);

            var polygonShadow = new Polygon();
            polygonShadow.Stroke = System.Windows.Media.Brushes.Transparent;
            polygonShadow.Fill = polygonColor;
            _linesShadow.Add(polygonShadow);
        }
        /// <summary>
        /// Wraps one reading in a single model, so this overload works only while exactly one
        /// series is defined, as the constructor leaves it.
        /// </summary>
        public void PushData(float percentAge, float value, float temp)
        {
            PushData(new MonitoringLineChartModel { PercentAge = percentAge, Value = value, Temp = temp, PTime = System.DateTime.Now });
        }

        public void PushData(params MonitoringLineChartModel[] chartModel)
        {
            if (chartModel == null)
            {
                throw new ArgumentNullException();
            }
            // One model per series is required; with the constructor's single series, passing two
            // models throws.
            if (chartModel.Length != _linesChartModelData.Count)
            {
                throw new ArgumentOutOfRangeException();
            }

            for (int i = 0; i < _linesChartModelData.Count; i++)
            {
                // All series share one write position, so their samples stay column-aligned.
                _linesChartModelData[i][_oldestDataIdx] = chartModel[i];
            }
            // Only the first series drives the value, max and min texts. A value of zero, a
            // negative value or NaN shows as "0".
            float current = (chartModel[0]).Value;
            if (current > 0)
            {
                Usage_Value.Text = DeviceType == DeviceType.Temperature ? ConvertTemperature(_temperatureCtoF, current).ToString() : current.ToString();
            }
            else
            {
                Usage_Value.Text = "0";
            }

            // Advance and wrap: after a write at slot 449 the index returns to 0, which now holds
            // the oldest sample.
            ++_oldestDataIdx;
            if (_oldestDataIdx >= MaxNumOfData)
            {
                _oldestDataIdx -= MaxNumOfData;
            }
            if (current > _maxNum)
            {
                _maxNum = current;
            }
            if (current > 0 && current < _minNum)
            {
                _minNum = current;
            }
            MaxText.Text = DeviceType == DeviceType.Temperature ? ConvertTemperature(_temperatureCtoF, _maxNum).ToString() : _maxNum.ToString();
            MinText.Text = DeviceType == DeviceType.Temperature ? ConvertTemperature(_temperatureCtoF, _minNum).ToString() : _minNum.ToString();
            DrawLines();
        }

        private void DrawLines()
        {
            // Clearing the grid also removes the hover line until the next hover event adds it
            // back.
            ChartGrid.Children.Clear();
            for (int j = 0; j < _linesChartModelData.Count; j++)
            {
                _linesShadow[j].Points.Clear();
                _linesShadow[j].Points.Add(LineShadowBottomRightPoint); //set lineshadow initail points
                // If the oldest slot has no PercentAge, the floor point goes to the column where
                // slot 0 is drawn. For example, with _oldestDataIdx 100, slot 0 lands at column
                // 350, so the shadow starts under the first drawn point rather than at the left
                // edge.
                Point floorStartPoint = new Point(
                   float.IsNaN(_linesChartModelData[j][_oldestDataIdx].PercentAge) ? (MaxNumOfData - _oldestDataIdx) : 0,
                   99
                );
                _linesShadow[j].Points.Add(floorStartPoint);


                // First graphics line
                int graphicsLineX = 0;
                // Walks all 450 slots once, from the oldest round to the newest, giving each one
                // column whether or not it is drawn, so gaps keep their width.
                int oldestIdx = _oldestDataIdx;
                do
                {
                    if (!float.IsNaN(_linesChartModelData[j][oldestIdx].PercentAge))
                    {
                        float yAxle = _linesChartModelData[j][oldestIdx].PercentAge;
                        // Clamps to 0..100 and inverts it for screen coordinates, which grow
                        // downward. For example, 75 maps to y 26, 100 maps to 1 and 0 maps to 101.
                        float percentage = (100 - ((yAxle < 0) ? 0 : ((yAxle > 100) ? 100 : yAxle))) + 1;
                        _linesShadow[j].Points.Add(new Point(graphicsLineX, percentage));
                    }
                    ++graphicsLineX;
                    ++oldestIdx;

                    if (oldestIdx >= MaxNumOfData)
                    {
                        oldestIdx -= MaxNumOfData;
                    }
                } while (oldestIdx != _oldestDataIdx);
                ChartGrid.Children.Add(_linesShadow[j]);
            }
            // Lines are added after all shadows, so each polyline draws above every fill.
            for (int seriesIndex = 0; seriesIndex < _linesChartModelData.Count; seriesIndex++)
            {
                _lines[seriesIndex].Points.Clear();
                // First graphics line
                int graphicsLineX = 0;
                int oldestIdx = _oldestDataIdx;
                do
                {
                    if (!float.IsNaN(_linesChartModelData[seriesIndex][oldestIdx].PercentAge))
                    {
                        float yAxle = _linesChartModelData[seriesIndex][oldestIdx].PercentAge;
                        float percentage = (100 - ((yAxle < 0) ? 0 : ((yAxle > 100) ? 100 : yAxle))) + 1;
                        _lines[seriesIndex].Points.Add(new Point(graphicsLineX, percentage));
                    }
                    ++graphicsLineX;
                    ++oldestIdx;

                    if (oldestIdx >= MaxNumOfData)
                    {
                        oldestIdx -= MaxNumOfData;
                    }
                } while (oldestIdx != _oldestDataIdx);
                ChartGrid.Children.Add(_lines[seriesIndex]);
            }
        }

        private void ChartGrid_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point curPoint = e.GetPosition(ChartGrid);
            // Clamps to the last column so the index arithmetic in HandleHoverLinePosition stays
            // within one wrap.
            const int MAX_X = (MaxNumOfData - 1);
            if (curPoint.X > MAX_X)
            {
                curPoint.X = MAX_X;
            }
            // The x=0 column and charts with no series produce no hover update.
            if (curPoint.X == 0 || _linesChartModelData.Count <= 0)
            {
                return;
            }
            int x = (int)curPoint.X;
            int y = (int)curPoint.Y;
            // Truncated to whole columns and sent to every registered chart, so all hover lines
            // share the same x.
            SyncAnotherLineChartHoverLine(x, y);
        }
        public void SyncHoverLinePosition(double x, double y)
        {
            HandleHoverLinePosition(x, y);
        }

        private void HandleHoverLinePosition(double x, double y)
        {
            // Column x shows slot _oldestDataIdx + x, wrapped once. For example, oldest 300 and x
            // 200 give 500, which is read from slot 50. With both at most 449, a single
            // subtraction of 450 is enough.
            int DataIndex = (int)(_oldestDataIdx + x);
            float curValue = (DataIndex < MaxNumOfData) ? _linesChartModelData[0][DataIndex].Value : _linesChartModelData[0][DataIndex - MaxNumOfData].Value;
            System.DateTime curTime = (DataIndex < MaxNumOfData) ? _linesChartModelData[0][DataIndex].PTime : _linesChartModelData[0][DataIndex - MaxNumOfData].PTime;
            // The hover state comes from the first series' Value, not its PercentAge; a NaN value
            // hides the line and popup for that column.
            if (float.IsNaN(curValue))
            {
                DiscretedataPopup.IsOpen = false;
                ChartGrid.Children.Remove(_hoverLine);
            }
            else
            {
                // Removing before adding keeps a single instance in the grid and puts it above the
                // shapes that DrawLines added.
                ChartGrid.Children.Remove(_hoverLine);
                ChartGrid.Children.Add(_hoverLine);
                _hoverLine.X1 = x;
                _hoverLine.X2 = x;

                // Collapsed or hidden charts move their line but skip the popup.
                if (this.Visibility == Visibility.Visible)
                    ShowCurrentValue((int)x, (int)y, curValue, curTime);
            }
        }
        protected bool IsFullyOrPartiallyVisible(FrameworkElement child, FrameworkElement scrollViewer)
        {
            // The popup's bounds in viewer coordinates are intersected with the viewer's own
            // bounds. The result equals the child bounds only when the child lies wholly inside,
            // and the method also requires the main window to be active.
            Rect childBounds = child.TransformToAncestor(scrollViewer).TransformBounds(new Rect(new Point(0, 0), child.RenderSize));
            Rect bounds = new Rect(new Point(0, 0), scrollViewer.RenderSize);
            bounds.Intersect(childBounds);

            return (childBounds == bounds && System.Windows.Application.Current.MainWindow.IsActive);
        }
        private void ShowCurrentValue(int x, int y, float curValue, System.DateTime curTime)
        {
            try
            {
                // Shifts by half the popup width, in opposite directions depending on whether the
                // system menu alignment is right-handed.
                if (SystemParameters.MenuDropAlignment)
                {
                    DiscretedataPopup.HorizontalOffset = x + DiscretedataPopup.Width / 2;
                }
                else
                {
                    DiscretedataPopup.HorizontalOffset = x - DiscretedataPopup.Width / 2;
                }

                DiscretedataPopup.VerticalOffset = -40;
                Visual visual = this;
                // Climbs the visual tree until it reaches the nearest ScrollViewer ancestor, which
                // is used to test the popup's visibility.
                while ((((visual = VisualTreeHelper.GetParent(visual) as Visual) is ScrollViewer) == false))
                {
                }
                ScrollViewer scrollViewer = (visual as ScrollViewer);
                DiscretedataPopup.IsOpen = IsFullyOrPartiallyVisible(DiscretedataPopup, scrollViewer);
                Current_Value.Text = DeviceType == DeviceType.Temperature ? ConvertTemperature(_temperatureCtoF, curValue).ToString() : curValue.ToString();
                Current_Time.Text = curTime.ToString("HH:mm:ss");
            }
            catch { }

        }
        /// <summary>
        /// Resets the readout so a closed popup does not show a stale value or time.
        /// </summary>
        void OnblurRemoveLine()
        {
            if (DiscretedataPopup.IsOpen)
            {
                DiscretedataPopup.IsOpen = false;
            }
            ChartGrid.Children.Remove(_hoverLine);
            Current_Value.Text = "0";
            Current_Time.Text = "";
        }
        public void CloseHoverLine()
        {
            this.OnblurRemoveLine();
        }
        private void ChartGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (DiscretedataPopup.IsOpen)
            {
                DiscretedataPopup.IsOpen = false;
            }
            // Leaving one chart hides the hover line and popup on every registered chart.
            MonitoringLineChart.CloseAllLineChartHoverLine();
        }


        private System.Windows.Shapes.Line HoverLineDefinition(string colorValue, double w, double h)
        {
            var line = new Line();
            // Aliased edges keep the 1-unit line sharp instead of blurring it across two pixels.
            line.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            line.Stroke = new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString(colorValue));
            line.StrokeThickness = w;
            line.Y1 = 0;
            line.Y2 = h;
            return line;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The command receives this chart as its parameter before the chart collapses itself.
            this.CloseCommand.Execute(this);
            this.Visibility = Visibility.Collapsed;
        }

        private void Mouse_In(object sender, EventArgs e)
        {
            CloseTable.Visibility = Visibility.Visible;
        }

        private void Mouse_Out(object sender, EventArgs e)
        {
            CloseTable.Visibility = Visibility.Hidden;
        }
        #region private field

        /// <summary>
        /// Shared by all instances and filled only through SettingAllLineChart.
        /// </summary>
        private static List<MonitoringLineChart> _monitoringLineCharts = new List<MonitoringLineChart>();
        /// <summary>
        /// Backs CloseCommand so it can be bound from XAML; it defaults to null.
        /// </summary>
        public static readonly DependencyProperty CloseCommandProperty = DependencyProperty.Register("CloseCommand", typeof(System.Windows.Input.ICommand), typeof(MonitoringLineChart), new PropertyMetadata(null));
 #endregion
    }
}
