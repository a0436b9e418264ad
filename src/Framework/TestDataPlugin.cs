using LicenseServer;
using Nop.Core;
using Nop.Core.Infrastructure;
using Nop.Services.Localization;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Framework
{
    /// <summary>
    /// The licence check: the licence server is asked about the serial number of the settings
    /// </summary>
    public class TestDataPlugin
    {
        public async Task<LicenseStatus> GetLicenseStatusAsync()
        {
            var settings = EngineContext.Current.Resolve<WarrantyRegistrationSettings>();
            if (string.IsNullOrWhiteSpace(settings.SerialNumber))
                return LicenseStatus.NoSerialNumber;

            var store = await EngineContext.Current.Resolve<IStoreContext>().GetCurrentStoreAsync();
            var valid = await new LicenseServerClient().ValidateAsync(PluginLog.SystemName, settings.SerialNumber, store.Url);

            return valid ? LicenseStatus.Valid : LicenseStatus.Invalid;
        }

        /// <summary>
        /// Gets the localized message about the licence; empty when licensed
        /// </summary>
        public async Task<string> GetMessageAboutLicenceAsync()
        {
            var status = await GetLicenseStatusAsync();
            if (status == LicenseStatus.Valid)
                return string.Empty;

            return await EngineContext.Current.Resolve<ILocalizationService>().GetResourceAsync($"Admin.MelveVo.Plugin.Misc.WarrantyRegistration.Licence.{status}");
        }
    }
}
