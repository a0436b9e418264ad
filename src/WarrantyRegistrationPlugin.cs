/*
 * Defines the plugin's stored settings and the plugin class that nopCommerce calls to install,
 * uninstall, update and render it as a widget. Install saves default settings and adds the plugin
 * to the active widgets, and uninstall removes both. Update reapplies the locale resources when
 * the stored Version is behind the plugin's release version. At render time the settings decide
 * which public widget zones are requested, and each zone is mapped to either an admin or a
 * storefront view component.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Components;
using MelveVo.Plugin.Misc.WarrantyRegistration.Components.Admin;
using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
using Nop.Core;
using Nop.Core.Configuration;
using Nop.Core.Domain.Cms;
using Nop.Core.Infrastructure;
using Nop.Services.Cms;
using Nop.Services.Common;
using Nop.Services.Configuration;
using Nop.Services.Plugins;
using Nop.Web.Framework.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration
{

    /// <summary>
    /// These values are persisted through ISettingService. Enabled and the IncludeIn flags drive
    /// GetWidgetZonesAsync, and UpdateAsync compares Version against the release version.
    /// </summary>
    public class WarrantyRegistrationSettings : ISettings
    {
        public bool Enabled { get; set; }
        public bool IncludeInTopMenu { get; set; }
        public bool IncludeInFooterColumn1 { get; set; }
        public bool IncludeInFooterColumn2 { get; set; }
        public bool IncludeInFooterColumn3 { get; set; }
        public string? Description { get; set; }

        public bool showDebugInfo { get; set; } = false;
        public string SerialNumber { get; set; }
        public int Version { get; set; }
    }

    public class WarrantyRegistrationPlugin : BasePlugin, IMiscPlugin, IWidgetPlugin
    {
        private readonly IWebHelper _webHelper;
        private readonly WarrantyRegistrationSettings _warrantyRegistrationSettings;
        #region Ctor

        public WarrantyRegistrationPlugin(IWebHelper webHelper,
            WarrantyRegistrationSettings warrantyRegistrationSettings)
        {
            _webHelper = webHelper;
            _warrantyRegistrationSettings = warrantyRegistrationSettings;
        }
        /// <summary>
        /// GetStoreLocation returns the store URL with a trailing slash, so the admin configure
        /// path is appended directly.
        /// </summary>
        public override string GetConfigurationPageUrl()
        {
            return $"{_webHelper.GetStoreLocation()}Admin/WarrantyRegistrationAdmin/Configure";
        }


        #endregion
        #region Methods

        /// <summary>
        /// Gets widget zones where this widget should be rendered
        /// </summary>
        /// <returns>Widget zones</returns>
        public Task<IList<string>> GetWidgetZonesAsync()
        {
            // Both admin zones are requested whatever the settings are, so the admin blocks still
            // appear when the plugin is disabled for the storefront.
            var widgetZones = new List<string>
            {
                AdminWidgetZones.OrderDetailsBlock,
                AdminWidgetZones.CustomerDetailsBlock
             };
            // Public zones are added only when Enabled is true. For example, with IncludeInTopMenu
            // off and only footer column 2 on, the result is OrderDetailsBlock,
            // CustomerDetailsBlock, ContentAfter and AccountNavigationAfter.
            if (_warrantyRegistrationSettings.Enabled)
            {
                if (_warrantyRegistrationSettings.IncludeInTopMenu)
                {
                    widgetZones.Add(PublicWidgetZones.HeaderMenuAfter);
                    widgetZones.Add(PublicWidgetZones.MobHeaderMenuAfter);
                }
                // Any of the three footer flags maps to the single ContentAfter zone, and which
                // column was chosen is not used here.
                if (_warrantyRegistrationSettings.IncludeInFooterColumn1 || _warrantyRegistrationSettings.IncludeInFooterColumn2 || _warrantyRegistrationSettings.IncludeInFooterColumn3)
                {
                    widgetZones.Add(PublicWidgetZones.ContentAfter);
                }
                widgetZones.Add(PublicWidgetZones.AccountNavigationAfter);
            }


            return Task.FromResult<IList<string>>(widgetZones);
        }

        //return the view component that is responsible for the widget
        public Type GetWidgetViewComponent(string widgetZone)
        {
            // A null or blank zone falls back to the storefront component before Equals is called
            // on it.
            if (string.IsNullOrWhiteSpace(widgetZone))
                return typeof(WarrantyRegistrationViewComponent);

            // Zone names are compared case-insensitively. Only the two admin zones get the admin
            // component, and every other zone gets the storefront one.
            if (widgetZone.Equals(AdminWidgetZones.OrderDetailsBlock, StringComparison.InvariantCultureIgnoreCase) || widgetZone.Equals(AdminWidgetZones.CustomerDetailsBlock, StringComparison.InvariantCultureIgnoreCase))
            {
                return typeof(WarrantyRegistrationAdminViewComponent);
            }
            return typeof(WarrantyRegistrationViewComponent);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value that indicating whether to hide this plugin on the widget list page in the admin area
        /// </summary>
        public bool HideInWidgetList => false;

        #endregion

        public override async Task InstallAsync()
        {
            // Locale resources are installed first. The default settings are then saved with
            // Version set to the current release, so a later UpdateAsync finds nothing to reapply.
            await InstallLocaleResources.InstallAsync();

            var settings = new WarrantyRegistrationSettings
            {
                Enabled = true,
                SerialNumber = "",
                showDebugInfo = false,
                Version = PluginLog.ReleaseVersion
            };
            var settingService = EngineContext.Current.Resolve<ISettingService>();
            await settingService.SaveSettingAsync(settings);

            var widgetSettings = EngineContext.Current.Resolve<WidgetSettings>();
            // The Contains check keeps the system name from being added twice on reinstall, and
            // the widget settings are saved only when the list changed.
            if (!widgetSettings.ActiveWidgetSystemNames.Contains(PluginDescriptor.SystemName))
            {
                widgetSettings.ActiveWidgetSystemNames.Add(PluginDescriptor.SystemName);
                await settingService.SaveSettingAsync(widgetSettings);
            }

            // base.InstallAsync runs after the settings and the widget activation are in place.
            await base.InstallAsync();
        }

        public override async Task UninstallAsync()
        {
            await InstallLocaleResources.UnInstallAsync("");

            var settingService = EngineContext.Current.Resolve<ISettingService>();
            // Deleting the settings removes the stored WarrantyRegistrationSettings values, so a
            // later install starts again from the defaults.
            await settingService.DeleteSettingAsync<WarrantyRegistrationSettings>();

            var widgetSettings = EngineContext.Current.Resolve<WidgetSettings>();
            // The name is removed and the widget settings are saved only when the plugin is listed
            // as active.
            if (widgetSettings.ActiveWidgetSystemNames.Contains(PluginDescriptor.SystemName))
            {
                widgetSettings.ActiveWidgetSystemNames.Remove(PluginDescriptor.SystemName);
                await settingService.SaveSettingAsync(widgetSettings);
            }

            await base.UninstallAsync();

        }

        public override async Task UpdateAsync(string currentVersion, string targetVersion)
        {
            var settingService = EngineContext.Current.Resolve<ISettingService>();
            var pluginSettings= EngineContext.Current.Resolve<WarrantyRegistrationSettings>();
            // Work happens only when the stored Version is lower than the release version. For
            // example, stored 3 and release 4 reapplies the resources and saves 4, and a second
            // call then does nothing.
            if (pluginSettings.Version < PluginLog.ReleaseVersion)
            {
                await InstallLocaleResources.UpdateAsync();
                pluginSettings.Version = PluginLog.ReleaseVersion;
                await settingService.SaveSettingAsync(pluginSettings);
            }
        }


    }
}
