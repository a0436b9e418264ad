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
            TestDataPlugin encryption = new();

            string param = await encryption.GetMessageAboutLicenceAsync();
            if (string.IsNullOrEmpty(param))
                return;

            eventMessage.SystemWarnings.Add(new SystemWarningModel
            {
                Level = SystemWarningLevel.CopyrightRemovalKey,
                Text = $"{PluginLog.SystemName} {param}",
                DontEncode = true
            });
        }
    }
}
