/*
 * Static math helpers for progress indicators: converting degrees to radians, turning a value into
 * a clamped 0 to 100 share of a range, and moving a circle's center according to where an arc's
 * endpoints and axis crossings lie. GetActualCenter finds which multiples of 90 degrees lie
 * strictly inside the arc. It picks one of three layouts by how many there are, and calls
 * GetMinMaxValue to read extremes of the endpoints' bounding box in the two-crossing case. No
 * method keeps state, so they can be called in any order.
 */
using System.Linq;
using System.Windows;

namespace ZentaTia.Control
{
    internal class HelperClass
    {
        #region Methods
        /// <summary>
        /// Multiplies by pi over 180, so 90 gives about 1.5708 and 180 gives pi.
        /// </summary>
        internal static double DegreeToRadianConverter(double degree)
        {
            return (degree * System.Math.PI) / 180;
        }

        /// <summary>
        /// Reads one extreme of the box spanned by two points, chosen by an axis angle: 0 or 360
        /// gives the smaller X, 90 the smaller Y, 180 the larger X and 270 the larger Y. Any other
        /// angle gives 0; for (3,8) and (5,2) at 90 the result is 2.
        /// </summary>
        internal static double GetMinMaxValue(Point point1, Point point2, int degree)
        {
            double minX = System.Math.Min(point1.X, point2.X);
            double minY = System.Math.Min(point1.Y, point2.Y);
            double maxX = System.Math.Max(point1.X, point2.X);
            double maxY = System.Math.Max(point1.Y, point2.Y);

            switch (degree)
            {
                case 0:
                case 360:
                    return minX;
                case 90:
                    return minY;
                case 180:
                    return maxX;
                case 270:
                    return maxY;
            }

            return 0;
        }

        internal static Point GetActualCenter(Point centerPoint, double radius, double startAngle, double endAngle)
        {
            Point point = centerPoint;
            // Counts the multiples of 90 degrees needed to cover both angles on either side of
            // zero. Integer division truncates each angle, so start 0 and end 270 give max(0, 3) =
            // 3, then (3 + 1) * 2 + 1 = 9 slots.
            var pathRange = (System.Math.Max(System.Math.Abs((int)startAngle / 90), System.Math.Abs((int)endAngle / 90)) + 1) * 2 + 1;

            double[] pathValues = new double[pathRange];
            int index = 0;

            // Fills the slots symmetrically around zero; with 9 slots i runs from -4 to 4, giving
            // -360, -270, ..., 360.
            for (int i = -(pathRange / 2); i < pathRange / 2 + 1; i++)
            {
                pathValues[index] = i * 90;
                index++;
            }

            var arrayParts = new System.Collections.Generic.List<int>();

            // Keeps only multiples strictly inside the arc, whichever angle is larger, and folds
            // each into 0 to 359, so -90 becomes 270. For 0 to 270 the list is {90, 180}; a
            // multiple equal to an endpoint is left out.
            if (startAngle < endAngle)
            {
                for (int i = 0; i < pathValues.Count(); i++)
                {
                    if (pathValues[i] > startAngle && pathValues[i] < endAngle)
                    {
                        arrayParts.Add(pathValues[i] % 360 < 0 ? (int)(pathValues[i] % 360 + 360) : (int)(pathValues[i] % 360));
                    }
                }
            }
            else
            {
                for (int i = 0; i < pathValues.Count(); i++)
                {
                    if (pathValues[i] < startAngle && pathValues[i] > endAngle)
                    {
                        arrayParts.Add(pathValues[i] % 360 < 0 ? (int)(pathValues[i] % 360 + 360) : (int)(pathValues[i] % 360));
                    }
                }
            }

            // Arc endpoints on the circle from the usual cosine and sine parametrisation of the
            // angles.
            var startRadian = (System.Math.PI * 2) * startAngle / 360;
            var endRadian = (System.Math.PI * 2) * endAngle / 360;
            Point pointStart = new Point(centerPoint.X + (radius * System.Math.Cos(startRadian)), centerPoint.Y + (radius * System.Math.Sin(startRadian)));
            Point pointEnd = new Point(centerPoint.X + (radius * System.Math.Cos(endRadian)), centerPoint.Y + (radius * System.Math.Sin(endRadian)));

            // Any count other than 0, 1 or 2 returns the center unchanged.
            switch (arrayParts.Count)
            {
                // No axis crossing: on each axis the endpoint coordinate farther from the center
                // is taken, the midpoint between it and the center is formed, and the center is
                // reflected through that midpoint. For center (0,0), radius 10 and arc 0 to 60,
                // the endpoints are (10,0) and (5,8.66), so the midpoint is (5,4.33) and the
                // result is (-5,-4.33).
                case 0:
                    var x = System.Math.Abs(centerPoint.X - pointStart.X) > System.Math.Abs(centerPoint.X - pointEnd.X) ? pointStart.X : pointEnd.X;
                    var y = System.Math.Abs(centerPoint.Y - pointStart.Y) > System.Math.Abs(centerPoint.Y - pointEnd.Y) ? pointStart.Y : pointEnd.Y;
                    var centerVertexPoint = new Point(System.Math.Abs(centerPoint.X + x) / 2, System.Math.Abs(centerPoint.Y + y) / 2);
                    point.X = (centerPoint.X + centerPoint.X) - centerVertexPoint.X;
                    point.Y = (centerPoint.Y + centerPoint.Y) - centerVertexPoint.Y;

                    break;
                // One crossing: two helper points are built from the crossing point and the
                // endpoints, depending on which axis is crossed, and their midpoint becomes the
                // vertex.
                case 1:
                    Point point1 = new Point();
                    Point point2 = new Point();
                    var pointRadian = (System.Math.PI * 2) * arrayParts[0] / 360;
                    var pointV = new Point(centerPoint.X + (radius * System.Math.Cos(pointRadian)), centerPoint.Y + (radius * System.Math.Sin(pointRadian)));
                    switch (arrayParts.ElementAt(0))
                    {
                        case 0:
                        case 360:
                            point2 = new Point(centerPoint.X, pointEnd.Y);
                            point1 = new Point(pointV.X, pointStart.Y);
                            break;
                        case 90:
                            point2 = new Point(pointEnd.X, centerPoint.Y);
                            point1 = new Point(pointStart.X, pointV.Y);
                            break;
                        case 180:
                            point1 = new Point(pointV.X, pointStart.Y);
                            point2 = new Point(centerPoint.X, pointEnd.Y);
                            break;
                        case 270:
                            point1 = new Point(pointStart.X, pointV.Y);
                            point2 = new Point(pointEnd.X, centerPoint.Y);
                            break;
                    }
                    var vertexPoint = new Point((point1.X + point2.X) / 2, (point1.Y + point2.Y) / 2);
                    // Moves the center by its offset from the vertex on each axis, but only where
                    // that offset is less than the radius; otherwise that axis keeps the center
                    // coordinate.
                    point.X = centerPoint.X + ((centerPoint.X - vertexPoint.X) < radius ? (centerPoint.X - vertexPoint.X) : 0);
                    point.Y = centerPoint.Y + ((centerPoint.Y - vertexPoint.Y) < radius ? (centerPoint.Y - vertexPoint.Y) : 0);

                    break;
                // Two crossings: circle points are formed at the crossing angles with their roles
                // swapped, so pointStart1 sits at the second crossing and pointEnd1 at the first.
                case 2:
                    var startRadian1 = (System.Math.PI * 2) * arrayParts[0] / 360;
                    var endRadian1 = (System.Math.PI * 2) * arrayParts[1] / 360;
                    Point pointStart1 = new Point(centerPoint.X + (radius * System.Math.Cos(endRadian1)), centerPoint.Y + (radius * System.Math.Sin(endRadian1)));
                    Point pointEnd1 = new Point(centerPoint.X + (radius * System.Math.Cos(startRadian1)), centerPoint.Y + (radius * System.Math.Sin(startRadian1)));
                    Point point3;
                    // For crossings {0, 90} or {180, 270} the corner takes X from the first
                    // crossing and Y from the second; otherwise the other way round.
                    if ((arrayParts[0] == 0 && arrayParts[1] == 90) || (arrayParts[0] == 180 && arrayParts[1] == 270))
                    { point3 = new Point((pointEnd1.X), (pointStart1.Y)); }
                    else
                    { point3 = new Point((pointStart1.X), (pointEnd1.Y)); }
                    Point point4;
                    // point4 combines endpoint extremes chosen by the crossing angles through
                    // GetMinMaxValue; when the first crossing is 0 or 180 it supplies the X
                    // extreme, otherwise the second does.
                    if (arrayParts[0] == 0 || arrayParts[0] == 180)
                    { point4 = new Point((GetMinMaxValue(pointStart, pointEnd, arrayParts[0])), (GetMinMaxValue(pointStart, pointEnd, arrayParts[1]))); }
                    else
                    { point4 = new Point((GetMinMaxValue(pointStart, pointEnd, arrayParts[1])), (GetMinMaxValue(pointStart, pointEnd, arrayParts[0]))); }
                    // Midpoint of the two corners on each axis, or 0 where half their distance
                    // reaches the radius. A 0 there then means no shift on that axis in the next
                    // two lines.
                    Point point5 = new Point((System.Math.Abs(point3.X - point4.X)) / 2 >= radius ? 0 : (point3.X + point4.X) / 2,
                        (System.Math.Abs(point3.Y - point4.Y)) / 2 >= radius ? 0 : (point3.Y + point4.Y) / 2);
                    point.X = centerPoint.X + (point5.X == 0 ? 0 : ((centerPoint.X - point5.X) < radius ? (centerPoint.X - point5.X) : 0));
                    point.Y = centerPoint.Y + (point5.Y == 0 ? 0 : ((centerPoint.Y - point5.Y) < radius ? (centerPoint.Y - point5.Y) : 0));

                    break;
            }
            return point;
        }

        /// <summary>
        /// Maps a value to its share of [minimum, maximum] in percent, clamped to 0..100. An empty
        /// or inverted range, or any value at or below minimum, gives 0; with range 0..50, 25 gives
        /// 50 and 75 gives 100.
        /// </summary>
        internal static double CalculatePercentage(double progressValue, double minimum, double maximum)
        {
            if(maximum <= minimum) return 0.0d;

            var remainingValue = maximum - minimum;
            progressValue = progressValue - minimum;


            if (remainingValue <= 0 || progressValue <= 0)
                return 0.0d;

            var value = (progressValue / remainingValue) * 100;
            return value >= 100 ? 100 : value;
        }
        #endregion
    }
}
