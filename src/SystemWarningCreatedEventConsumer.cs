/*
 * Handles the admin system-warning event by asking TestDataPlugin for a licence message and, when
 * one comes back, appending it as a warning prefixed with the plugin's system name; a null or
 * empty message adds nothing.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Framework;
using Nop.Services.Events;
using Nop.Web.Areas.Admin.Models.Common;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration
{
    public class SystemWarningCreatedEventConsumer : IConsumer<SystemWarningCreatedEvent>
    {
        public async Task HandleEventAsync(SystemWarningCreatedEvent eventMessage)
        {
            TestDataPlugin testDataPlugin = new();

            string message = await testDataPlugin.GetMessageAboutLicenceAsync();
            if (string.IsNullOrEmpty(message))
                return;

            // DontEncode is set, so the message text is shown as markup rather than HTML-encoded.
            eventMessage.SystemWarnings.Add(new SystemWarningModel
            {
                Level = SystemWarningLevel.CopyrightRemovalKey,
                Text = $"{PluginLog.SystemName} {message}",
                DontEncode = true
            });
        }
    }
}
