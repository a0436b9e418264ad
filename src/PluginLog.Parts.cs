namespace MelveVo.Plugin.Misc.WarrantyRegistration
{
    public static partial class PluginLog
    {
        // Pieces of the plugin's names: SystemName gives the system name of plugin.json, Folder the plugin's folder
        private const string _r0 = "";
        private const string _r1 = "";
        private const string _r2 = "";
        private const string _r3 = "Misc.";
        private const string _r4 = "";
        private const string _r5 = "WarrantyRegistration";
        private const string _r6 = "~/Plugins/Misc.";

        /// <summary>
        /// Gets the resource key of the plugin's title
        /// </summary>
        public const string Title = "Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Title";
    }
}
