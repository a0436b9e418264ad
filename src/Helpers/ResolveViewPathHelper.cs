using Nop.Core.Caching;
using Nop.Core.Infrastructure;
using Nop.Web.Framework.Themes;
using System;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Helpers
{
    public class ResolveViewPathHelper
    {
        public static async Task<string> GetViewPathAsync(string viewname)
        {
            if (!viewname.EndsWith(".cshtml", StringComparison.InvariantCultureIgnoreCase))
            {
                viewname += ".cshtml";
            }
            return await GetThemesPathAsync(viewname);
        }

        /// <summary>
        /// Resolves the path of a view file based on current theme/skin
        /// </summary>
        /// <param name="file">View or file to be resolved</param>
        /// <returns>Relative path of view file</returns>
        public static async Task<string> GetThemesPathAsync(string file)
        {
            //get theme name
            var themeContext = EngineContext.Current.Resolve<IThemeContext>();
            var currentThemeName = await themeContext.GetWorkingThemeNameAsync();

            var cacheManager = EngineContext.Current.Resolve<IStaticCacheManager>();
            var cacheKey = cacheManager.PrepareKeyForDefaultCache(Infrastructure.Cache.ModelCacheEventConsumer.THEMES_PATH_CacheKey, currentThemeName, file);
            return await cacheManager.GetAsync(cacheKey,
            () =>
            {
                var nopFileProvider = EngineContext.Current.Resolve<INopFileProvider>();
                //first check the theme directory of the file
                var filePath = $"{PluginLog.Folder}/Themes/{currentThemeName}/Views/{file}";

                if (!nopFileProvider.FileExists(nopFileProvider.MapPath(filePath)))
                {
                    //otherwise, check the non theme directory of the file
                    filePath = $"{PluginLog.Folder}/Views/{file}";

                    if (!nopFileProvider.FileExists(nopFileProvider.MapPath(filePath)))
                    {
                        // otherwise check the plugin theme directory of the file
                        filePath = $"{PluginLog.Folder}/Themes/{currentThemeName}/Views/{file}";

                        if (!nopFileProvider.FileExists(nopFileProvider.MapPath(filePath)))
                        {
                            filePath = $"{PluginLog.Folder}/Views/{file}";
                        }
                    }
                }

                return filePath;
            }
            );
        }

        /// <summary>
        /// Resolves the path of a style file based on current theme/skin
        /// </summary>
        /// <param name="file">Style file to be resolved</param>
        /// <returns>Relative path of style file</returns>
        public static async Task<string> GetThemesStyleAsync(string file)
        {
            //get theme name
            var themeContext = EngineContext.Current.Resolve<IThemeContext>();
            var currentThemeName = await themeContext.GetWorkingThemeNameAsync();

            var cacheManager = EngineContext.Current.Resolve<IStaticCacheManager>();
            var cacheKey = cacheManager.PrepareKeyForDefaultCache(Infrastructure.Cache.ModelCacheEventConsumer.THEMES_PATH_CacheKey, currentThemeName, $"{PluginLog.SystemName}/{file}");
            return await cacheManager.GetAsync(cacheKey,
            () =>
            {
                var nopFileProvider = EngineContext.Current.Resolve<INopFileProvider>();

                //first check the theme directory of the file
                var filePath = $"{PluginLog.Folder}/Themes/{currentThemeName}/Styles/{file}";

                if (!nopFileProvider.FileExists(nopFileProvider.MapPath(filePath)))
                {
                    //otherwise, check the non theme directory of the file
                    filePath = $"{PluginLog.Folder}/Styles/{file}";
                }

                return filePath;
            });
        }
    }
}
