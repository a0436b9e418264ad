/*
 * Registers three storefront routes for the warranty registration controller: a registration form,
 * a list of the customer's warranties and a details page keyed by a warranty request id.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Components;
using MelveVo.Plugin.Misc.WarrantyRegistration.Framework;
using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Routing;
using Nop.Core;
using Nop.Services.Cms;
using Nop.Web.Framework.Mvc.Routing;
using Nop.Web.Areas.Admin.Models.Common;
using Nop.Services.Events;
using Nop.Services.Configuration;
using Nop.Core.Domain.Cms;
using Nop.Services.Plugins;
using MelveVo.Plugin.Misc.WarrantyRegistration.Components.Admin;
using Nop.Services.Common;
using Nop.Web.Framework.Infrastructure;

namespace MelveVo.Plugin.Misc.WarrantyRegistration
{
    public class RouteProvider : BaseRouteProvider, IRouteProvider
    {
        public void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder)
        {
            // The base class supplies the language route pattern, and appending a slash makes it a
            // leading segment before warrantyregistration in all three patterns.
            var lang = GetLanguageRoutePattern();
            lang = lang + "/";

            endpointRouteBuilder.MapControllerRoute("WarrantyRegistration.Register", $"{lang}warrantyregistration/register",
               
                new { controller = "WarrantyRegistration", action = "Register" });

            endpointRouteBuilder.MapControllerRoute("WarrantyRegistration.CustomerWarranties", $"{lang}warrantyregistration/list",
              
                new { controller = "WarrantyRegistration", action = "CustomerWarranties" });
            // The doubled braces inside the interpolated string produce a literal
            // {warrantyRequestId} route parameter, which is passed to the WarrantyDetails action.
            endpointRouteBuilder.MapControllerRoute("WarrantyRegistration.WarrantyDetails", $"{lang}warrantyregistration/details/{{warrantyRequestId}}",
                new { controller = "WarrantyRegistration", action = "WarrantyDetails" });
        }
        /// <summary>
        /// Priority orders this provider against the other route providers when routes are
        /// registered.
        /// </summary>
        public int Priority => 1;
    }
}
