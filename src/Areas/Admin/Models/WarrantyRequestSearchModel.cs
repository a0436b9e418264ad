using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;

/// <summary>
///     Represents a warranty request search model
/// </summary>
public record WarrantyRequestSearchModel : BaseSearchModel
{
    #region Ctor

    public WarrantyRequestSearchModel()
    {
        AvailableStores = new List<SelectListItem>();
    }

    #endregion

    #region Properties

    /// <summary>
    ///     Gets or sets the date created start
    /// </summary>
    [NopResourceDisplayName("Admin.Orders.List.StartDate")]
    [UIHint("DateNullable")]
    public DateTime? SearchStartDate { get; set; }

    /// <summary>
    ///     Gets or sets the date created end
    /// </summary>
    [NopResourceDisplayName("Admin.Orders.List.EndDate")]
    [UIHint("DateNullable")]
    public DateTime? SearchEndDate { get; set; }

    /// <summary>
    ///     Gets or sets the store identifier
    /// </summary>
    [NopResourceDisplayName("Admin.Orders.List.Store")]
    public int SearchStoreId { get; set; }

    /// <summary>
    ///     Gets or sets the hide stores list
    /// </summary>
    public bool HideStoresList { get; set; }

    /// <summary>
    ///     Gets or sets the available stores
    /// </summary>
    public IList<SelectListItem> AvailableStores { get; set; }

    #endregion
}
