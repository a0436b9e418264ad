using MelveVo.Plugin.Misc.WarrantyRegistration.Helpers;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Components
{
    /// <summary>
    /// Storefront links: the registration form in the top menu and the footer, the customer's warranties in the account navigation
    /// </summary>
    public class WarrantyRegistrationViewComponent : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
        {
            return View(await ResolveViewPathHelper.GetViewPathAsync("PublicInfo"), widgetZone);
        }
    }
}
