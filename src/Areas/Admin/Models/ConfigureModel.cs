/*
 * Carries the plugin's admin settings between the configuration page and the code that loads and
 * saves them. Six settings (Enabled, the top-menu and three footer-column flags, and Description)
 * each have a paired _OverrideForStore flag for per-store values; the rest have none. Display
 * labels come from locale resource keys through NopResourceDisplayName. Description also has
 * per-language versions held in Locales.
 */
using System.Collections.Generic;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;
using System.ComponentModel.DataAnnotations;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models
{
    /// <summary>
    /// Represents a configuration model
    /// </summary>
    public partial record ConfigureModel : BaseNopModel, ISettingsModel, ILocalizedModel<ConfigureModel.ConfigureLocalizedModel>
    {
        #region Ctor

        public ConfigureModel()
        {
            // Locales starts as an empty list rather than null, so code that fills one entry per
            // language can add to it directly.
            Locales = new List<ConfigureLocalizedModel>();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Store scope the settings were loaded for; it decides whether the override flags apply.
        /// </summary>
        public int ActiveStoreScopeConfiguration { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.Enabled")]
        public bool Enabled { get; set; }
        /// <summary>
        /// Each _OverrideForStore flag belongs to the setting just above it and marks whether that
        /// value is kept for the chosen store.
        /// </summary>
        public bool Enabled_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.IncludeInTopMenu")]
        public bool IncludeInTopMenu { get; set; }
        public bool IncludeInTopMenu_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.IncludeInFooterColumn1")]
        public bool IncludeInFooterColumn1 { get; set; }
        public bool IncludeInFooterColumn1_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.IncludeInFooterColumn2")]
        public bool IncludeInFooterColumn2 { get; set; }
        public bool IncludeInFooterColumn2_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.IncludeInFooterColumn3")]
        public bool IncludeInFooterColumn3 { get; set; }
        public bool IncludeInFooterColumn3_OverrideForStore { get; set; }


        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.Description")]
        public string Description { get; set; }
        public bool Description_OverrideForStore { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.StoreUrl")]
        public string StoreUrl { get; set; }        
        
        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.SerialNumber")]
        public string SerialNumber { get; set; }

        [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.showDebugInfo")]
        public bool showDebugInfo { get; set; }

        /// <summary>
        /// LicenseStatus and TrialPeriodEnd have no display-name attribute, and TrialPeriodEnd is
        /// held as text, not as a date.
        /// </summary>
        public LicenseStatus LicenseStatus { get; set; }
        public string TrialPeriodEnd { get; set; }
        #endregion

        public IList<ConfigureLocalizedModel> Locales { get; set; }

        public partial class ConfigureLocalizedModel : ILocalizedLocaleModel
        {
            /// <summary>
            /// LanguageId ties this entry's Description to one language.
            /// </summary>
            public int LanguageId { get; set; }

            [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Settings.Description")]
            public string Description { get; set; }

        }

    }
}
