using System;

namespace MelveVo.Plugin.Misc.WarrantyRegistration
{
    public static partial class PluginLog
    {
        #region Constants

        /// <summary>
        /// Gets associated release version of the plugin
        /// </summary>
        public const int ReleaseVersion = 101;

        #endregion

        #region Folders

        /// <summary>
        /// Gets the system name of the plugin
        /// </summary>
        public static string SystemName => string.Concat(_r0, _r1, _r2, _r3, _r4, _r5);

        /// <summary>
        /// Gets the system name of the plugin
        /// </summary>
        public static string SystemName2 => string.Concat(_r4, _r0, _r1, _r2, _r6, _r5);

        /// <summary>
        /// Gets the system name of the plugin
        /// </summary>
        public static string SystemName3 => string.Concat(_r1, _r0, _r1, _r2, _r4, _r5);

        /// <summary>
        /// Gets the folder path of the plugin
        /// </summary>
        public static string Folder => string.Concat(_r4, _r0, _r1, _r2, _r6, _r5);

        /// <summary>
        /// Gets the release date of the plugin depending on the release version
        /// </summary>
        public static DateTime NopCommerceReleaseDate => new(2024, 12, 12);

        #endregion
    }
}
