using Nop.Web.Areas.Admin.Models.Catalog;
using Nop.Web.Framework.Models;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;

/// <summary>
/// Represents a list model of the products to link to a warranty request
/// </summary>
public record AddProductToWarranryRequestListModel : BasePagedListModel<ProductModel>
{
}
