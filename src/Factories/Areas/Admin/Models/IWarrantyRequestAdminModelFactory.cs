/*
 * Declares how the admin models for warranty requests are built: the search page and its paged
 * list, one request's edit model, the list for an order or customer tab, and the product picker's
 * search and list models, both bound to a given request.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Factories.Areas.Admin.Models
{
    /// <summary>
    /// Represents the warranty request model factory of the admin area
    /// </summary>
    public interface IWarrantyRequestAdminModelFactory
    {
        Task<WarrantyRequestSearchModel> PrepareWarrantyRequestSearchModelAsync(WarrantyRequestSearchModel searchModel);

        Task<WarrantyRequestListModel> PrepareWarrantyRequestListModelAsync(WarrantyRequestSearchModel searchModel);

        Task<WarrantyRequestModel> PrepareWarrantyRequestModelAsync(WarrantyRequestModel model, WarrantyRequest warrantyRequest, bool excludeProperties);

        /// <summary>
        /// This overload takes the tab search model that the admin view component fills with an
        /// entity group and an id.
        /// </summary>
        Task<WarrantyRequestListModel> PrepareWarrantyRequestListModelAsync(TabContentSearchModel searchModel);

        Task<AddProductToWarranryRequestSearchModel> PrepareAddProductToWarranryRequestSearchModelAsync(AddProductToWarranryRequestSearchModel searchModel,
            WarrantyRequest warrantyRequest);

        Task<AddProductToWarranryRequestListModel> PrepareAddProductToWarranryRequestListModelAsync(AddProductToWarranryRequestSearchModel searchModel,
            WarrantyRequest warrantyRequest);
    }
}
