/*
 * Holds one monitoring log sample: a timestamp plus three readings, each NaN until assigned.
 */
using System;

namespace ZentaTia.Models;
/// <summary>
/// 監控資料日誌專用類別
/// </summary>
public class MonitoringLineChartModel
{
    public DateTime PTime { get; set; }
    public float PercentAge { get; set; } = float.NaN;
    public float Temp { get; set; } = float.NaN;
    public float Value { get; set; } = float.NaN;
}
