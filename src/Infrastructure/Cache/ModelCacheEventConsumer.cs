/*
 * Supplies the cache key for resolved theme file paths.
 */
using Nop.Core.Caching;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Infrastructure.Cache
{
    public class ModelCacheEventConsumer
    {
        #region Methods

        /// <summary>
        /// {0} takes the theme name and {1} takes the file.
        /// </summary>
        public static CacheKey THEMES_PATH_CacheKey => new("WarrantyRegistration.{0}.{1}");

        #endregion Methods
    }
}
