/*
 * Plain data classes for a CPU, GPU and memory usage triple, an overclocking profile and a
 * lighting profile. The two profiles are cloneable, but they copy differently.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.ServiceModel;

namespace ZentaTia.Models
{
    public class SystemUsageModel
    {
        public float cpu { set; get; }
        public float gpu { set; get; }
        public float memory { set; get; }
    }


    public class UserProfileModel : ICloneable
    {
        public ProfileMode PFMode { set; get; }
        public string ProfileName { set; get; }
        public int CoreBoostClock { set; get; }
        public int MEMBoostClock { set; get; }
        public double GPUVoltageLimit { set; get; }
        public int PowerLimit { set; get; }
        public int TemperatureLimit { set; get; }
        public Temperature_Scale TemperatureScale { set; get; }
#pragma warning disable CS0436 // 類型與繼承的類型衝突
        public FanSpeedOption FanSpeedOption { get; set; }

        public int AeroBlade { set; get; }
        public int FrostBlade { set; get; }
        public bool LinkSpeed { get; set; }
        #region ICloneable Members

        /// <summary>
        /// A memberwise copy, so any reference-typed property is shared with the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
#pragma warning restore CS0436 // 類型與繼承的類型衝突
        #endregion
    }

    public class UserLightingProfileModel : ICloneable
    {
        public UserLightingProfileModel()
        {
            // Each array has four entries, one per zone index, and Clone expects exactly this
            // length.
            Effect = new string[4];
            Brightness = new int[4];
            Speed = new int[4];
            Duration = new int[4];
            Direction = new int[4];
            EffectColor = new Color[4];
        }

        public LightingProfileMode PFMode { set; get; }
        public string ProfileName { set; get; }
        public bool ZoneSync { get; set; }
        public ZoneType ZoneSelect { get; set; }
        public string[] Effect { get; set; }
        public int[] Brightness { get; set; }
        public int[] Speed { get; set; }
        public int[] Duration { get; set; }
        public int[] Direction { get; set; }
        public Color[] EffectColor { get; set; }
#pragma warning restore CS0436 // 類型與繼承的類型衝突
        #region ICloneable Members

        public object Clone()
        {
            // Fresh arrays replace the ones MemberwiseClone shared, so editing the clone leaves
            // the original alone. The loop reads four entries, so a source array shorter than four
            // throws.
            UserLightingProfileModel instance = (UserLightingProfileModel)this.MemberwiseClone();
            instance.Effect = new string[4];
            instance.Brightness = new int[4];
            instance.Speed = new int[4];
            instance.Duration = new int[4];
            instance.Direction = new int[4];
            instance.EffectColor = new Color[4];
            for (int i = 0; i < 4; i++)
            {
                instance.Effect[i] = this.Effect[i];
                instance.Brightness[i] = this.Brightness[i];
                instance.Speed[i] = this.Speed[i];
                instance.Duration[i] = this.Duration[i];
                instance.Direction[i] = this.Direction[i];
                instance.EffectColor[i] = this.EffectColor[i];
            }
            return instance;
        }

        #endregion
    }
}
