/*
 * Holds the plugin's locale strings as one key-to-text map, and writes or removes them through the
 * host's localization service. Most keys come from three prefixes: admin labels, storefront texts
 * and validation messages. Two keys stand outside these: the title constant and the admin menu
 * entry. InstallAsync and UpdateAsync both write the whole map. UnInstallAsync deletes only those
 * map keys that start with a given prefix. The service is resolved through EngineContext on each
 * use, so these static methods work only where EngineContext can resolve services.
 */
using Nop.Core.Infrastructure;
using Nop.Services.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration
{
    /// <summary>
    /// The plugin's locale resources, in every language
    /// </summary>
    public static class InstallLocaleResources
    {
        private const string Admin = "Admin.MelveVo.Plugin.Misc.WarrantyRegistration.";
        private const string Public = "MelveVo.Plugin.Misc.WarrantyRegistration.";
        /// <summary>
        /// Validation messages have a prefix distinct from both Admin and Public. Uninstalling with
        /// Admin or Public as the prefix therefore leaves them in place, and only an empty prefix
        /// removes them.
        /// </summary>
        private const string Required = "WelviNor.WarrantyRegistration.";

        /// <summary>
        /// Each read of this property builds a new dictionary, so no caller can alter the set that
        /// later calls see. Because the initializer uses indexer syntax, a repeated key would
        /// silently keep its last text instead of throwing.
        /// </summary>
        private static Dictionary<string, string> Resources => new()
        {
            [PluginLog.Title] = "Warranty registration",
            ["Admin.Warranty.Requests"] = "Warranty requests",
            [Admin + "Settings.Enabled"] = "Enabled",
            [Admin + "Settings.IncludeInTopMenu"] = "Include in top menu",
            [Admin + "Settings.IncludeInFooterColumn1"] = "Include in footer column 1",
            [Admin + "Settings.IncludeInFooterColumn2"] = "Include in footer column 2",
            [Admin + "Settings.IncludeInFooterColumn3"] = "Include in footer column 3",
            [Admin + "Settings.Description"] = "Description",
            [Admin + "Settings.StoreUrl"] = "Store URL",
            [Admin + "Settings.SerialNumber"] = "Serial number",
            [Admin + "Settings.showDebugInfo"] = "Show debug info",
            [Admin + "Settings.LicenseStatus"] = "Licence status",
            [Admin + "Licence.NoSerialNumber"] = "No serial number is entered: the plugin is not licensed.",
            [Admin + "Licence.Invalid"] = "The licence server refused the serial number: the plugin is not licensed.",
            [Admin + "WarrantyRequest.Edit"] = "Edit warranty request",
            [Admin + "WarrantyRequest.AddProduct"] = "Link a product",
            [Admin + "WarrantyRequest.Fields.Order"] = "Order",
            [Admin + "WarrantyRequest.Fields.CustomerInfo"] = "Customer",
            [Admin + "WarrantyRequest.Fields.CustomerAddress"] = "Address",
            [Admin + "WarrantyRequest.Fields.ProductSku"] = "Product SKU",
            [Admin + "WarrantyRequest.Fields.ProductInfo"] = "Product",
            [Admin + "WarrantyRequest.Fields.PlaceOfPurchased"] = "Place of purchase",
            [Admin + "WarrantyRequest.Fields.PurchasedOn"] = "Purchase date",
            [Admin + "WarrantyRequest.Fields.Year"] = "Year",
            [Admin + "WarrantyRequest.Fields.Make"] = "Make",
            [Admin + "WarrantyRequest.Fields.ModelVehicle"] = "Model",
            [Admin + "WarrantyRequest.Fields.SubModel"] = "Sub model",
            [Admin + "WarrantyRequest.Fields.Engine"] = "Engine",
            [Admin + "WarrantyRequest.Fields.VIN"] = "VIN",
            [Admin + "WarrantyRequest.Fields.PricePaid"] = "Price paid",
            [Admin + "WarrantyRequest.Fields.AdminComment"] = "Admin comment",
            [Public + "Register"] = "Register a warranty",
            [Public + "RegisterSucessful"] = "Thank you, your warranty has been registered.",
            [Public + "MyWarranties"] = "My warranties",
            [Public + "NoWarranties"] = "You have no registered warranties.",
            [Public + "WarrantyDetails"] = "Warranty details",
            [Public + "WarrantyRequest.ProductSku"] = "Product SKU",
            [Public + "WarrantyRequest.PurchasedOn"] = "Purchase date",
            [Public + "WarrantyRequest.PlaceOfPurchased"] = "Place of purchase",
            [Public + "WarrantyRequest.PricePaid"] = "Price paid",
            [Public + "WarrantyRequest.Year"] = "Year",
            [Public + "WarrantyRequest.Make"] = "Make",
            [Public + "WarrantyRequest.Model"] = "Model",
            [Public + "WarrantyRequest.ModelVehicle"] = "Model",
            [Public + "WarrantyRequest.SubModel"] = "Sub model",
            [Public + "WarrantyRequest.Engine"] = "Engine",
            [Public + "WarrantyRequest.VIN"] = "VIN",
            [Public + "WarrantyRequest.Product"] = "Product",
            [Public + "WarrantyRequest.Vehicle"] = "Vehicle",
            [Public + "WarrantyRequest.Address"] = "Your address",
            [Required + "ProductSku.Required"] = "Please enter the product SKU.",
            [Required + "PlaceOfPurchased.Required"] = "Please enter the place of purchase.",
            [Required + "PurchasedOn.Required"] = "Please enter the purchase date.",
            [Required + "Year.Required"] = "Please enter the year of the vehicle.",
            [Required + "Make.Required"] = "Please enter the make of the vehicle.",
            [Required + "ModelVehicle.Required"] = "Please enter the model of the vehicle."
        };

        /// <summary>
        /// Resolved again on every access rather than stored, so each call uses whatever
        /// EngineContext resolves at that moment.
        /// </summary>
        private static ILocalizationService LocalizationService => EngineContext.Current.Resolve<ILocalizationService>();

        public static async Task InstallAsync()
        {
            // Sends every key at once, so new keys are added and changed texts overwrite the
            // stored ones in a single call.
            await LocalizationService.AddOrUpdateLocaleResourceAsync(Resources);
        }

        /// <summary>
        /// Removes the plugin's resources whose key starts with the prefix ("" for all)
        /// </summary>
        public static async Task UnInstallAsync(string prefix)
        {
            // Only keys still present in the map can be deleted. The match ignores case, and every
            // string starts with "", so an empty prefix removes all of them. With Admin as the
            // prefix, the admin keys and the title key go, because the title also starts with
            // Admin. The key "Admin.Warranty.Requests" stays, since it does not start with that
            // prefix. A null prefix makes StartsWith throw ArgumentNullException.
            await LocalizationService.DeleteLocaleResourcesAsync(Resources.Keys.Where(key => key.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase)).ToList());
        }

        /// <summary>
        /// Refreshes the plugin's resources
        /// </summary>
        public static async Task UpdateAsync()
        {
            // Identical to installing: the current map is written again.
            await InstallAsync();
        }
    }
}
