/*
 * Renders the warranty-request tab on an admin details page for either an order or a customer. The
 * widget zone chooses the group: the order details block gives ORDER, and every other zone gives
 * CUSTOMER. The entity id comes from the page's model. If additionalData is missing or is not a
 * BaseNopEntityModel, the id falls back to 0.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Helpers;
using Microsoft.AspNetCore.Mvc;
using Nop.Web.Framework.Infrastructure;
using Nop.Web.Framework.Models;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Components.Admin
{
    /// <summary>
    /// The warranty requests of the customer or order on its admin details page
    /// </summary>
    public class WarrantyRegistrationAdminViewComponent : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData)
        {
            var searchModel = new TabContentSearchModel
            {
                EntityGroup = widgetZone == AdminWidgetZones.OrderDetailsBlock ? "ORDER" : "CUSTOMER",
                EntityId = (additionalData as BaseNopEntityModel)?.Id ?? 0
            };
            searchModel.SetGridPageSize();

            return View(await ResolveViewPathHelper.GetViewPathAsync("AdminInfo"), searchModel);
        }
    }
}
