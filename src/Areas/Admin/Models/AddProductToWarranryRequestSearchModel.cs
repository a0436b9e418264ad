/*
 * Carries what the admin product picker posts when products are linked to a warranty request: the
 * request's id, the filter values and the option lists for the drop-downs. The display attributes
 * name locale keys that the host seeds on startup. The three option lists start empty, never null,
 * until something fills them.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;

/// <summary>
/// Represents a search model of the products to link to a warranty request
/// </summary>
public record AddProductToWarranryRequestSearchModel : BaseSearchModel
{
    public int WarrantyRequestId { get; set; }

    [NopResourceDisplayName("Admin.Catalog.Products.List.SearchProductName")]
    public string SearchProductName { get; set; }

    [NopResourceDisplayName("Admin.Catalog.Products.List.SearchCategory")]
    public int SearchCategoryId { get; set; }

    [NopResourceDisplayName("Admin.Catalog.Products.List.SearchManufacturer")]
    public int SearchManufacturerId { get; set; }

    [NopResourceDisplayName("Admin.Catalog.Products.List.SearchProductType")]
    public int SearchProductTypeId { get; set; }

    public IList<SelectListItem> AvailableCategories { get; set; } = new List<SelectListItem>();

    public IList<SelectListItem> AvailableManufacturers { get; set; } = new List<SelectListItem>();

    public IList<SelectListItem> AvailableProductTypes { get; set; } = new List<SelectListItem>();
}
