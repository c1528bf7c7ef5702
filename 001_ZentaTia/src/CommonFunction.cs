using Microsoft.Extensions.Hosting;

namespace ZentaTia
{
    public static class CommonFunction
    {
        /// <summary>
        /// The follow-up dialog a profile manager dialog asks the page to open once it closes.
        /// </summary>
        public enum OnDialogType
        {
            None = 0,
            ProfileManagerDialog,
            CreateProfileDialog,
            CreateLightingProfileDialog,
            EditProfileDialog,
            ConfirmRemovalDialog,
        }
    }

    /// <summary>
    /// The host that runs the background services; the pages get SystemUsageService from it.
    /// </summary>
    public static class ServiceProvider
    {
        public static IHost Host { get; set; }
    }
}
