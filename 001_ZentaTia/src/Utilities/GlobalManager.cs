/*
 * Holds shared instances of the two profile managers, each built on first access, and a helper
 * that turns off right-aligned menu drops.
 */
using ZentaTia.Models;
using ZentaTia.Utilities;
using System;
using System.Reflection;
using System.Windows;

namespace ZentaTia.Utilities 
{
    public static class GlobalManager
    {
        private static ProfileManager _pfmanager;
        private static LightingProfileManager _lpfmanager;
        public static ProfileManager ProfileManager => _pfmanager ?? (_pfmanager = new ProfileManager());

        public static LightingProfileManager LightingProfileManager => _lpfmanager ?? (_lpfmanager = new LightingProfileManager());

        public static void SetAlignment()
        {
            if (SystemParameters.MenuDropAlignment)
            {
                // Writes false by reflection into WPF's private static field behind
                // MenuDropAlignment, so menus in this process open as left-aligned.
                FieldInfo field = typeof(SystemParameters).GetField("_menuDropAlignment", BindingFlags.NonPublic | BindingFlags.Static);
                field.SetValue(null, false);
            }
        }
    }
}
