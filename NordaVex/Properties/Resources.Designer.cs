namespace DorteRo.DesktopApplication.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly typed access to the strings of Resources.resx.
    /// </summary>
    public class Resources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ??= new ResourceManager("DorteRo.DesktopApplication.Properties.Resources", typeof(Resources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string On => ResourceManager.GetString(nameof(On), Culture);

        public static string Off => ResourceManager.GetString(nameof(Off), Culture);

        public static string Information => ResourceManager.GetString(nameof(Information), Culture);

        public static string ResolutionInformation => ResourceManager.GetString(nameof(ResolutionInformation), Culture);

        public static string FireFly_Pro_Wifi___Version => ResourceManager.GetString(nameof(FireFly_Pro_Wifi___Version), Culture);
    }
}
