using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Web.Areas.Admin.Models.Common;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;

/// <summary>
///     Represents a warranty request model
/// </summary>
public record WarrantyRequestModel : BaseNopEntityModel
{
    #region Ctor

    public WarrantyRequestModel()
    {
        CustomerAddress = new AddressModel();
    }

    #endregion

    #region Properties

    /// <summary>
    ///     Gets or sets the store name
    /// </summary>
    [NopResourceDisplayName("Admin.Orders.Fields.Store")]
    public string StoreName { get; set; }

    /// <summary>
    ///     Gets or sets the customer identifier
    /// </summary>
    [NopResourceDisplayName("Admin.Orders.Fields.Customer")]
    public int CustomerId { get; set; }

    /// <summary>
    ///     Gets or sets the order identifier
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.Order")]
    public int OrderId { get; set; }

    /// <summary>
    ///     Gets or sets the customer info
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.CustomerInfo")]
    public string CustomerInfo { get; set; }

    /// <summary>
    ///     Gets or sets the customer address
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.CustomerAddress")]
    public AddressModel CustomerAddress { get; set; }

    /// <summary>
    ///     Gets or sets the product SKU
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.ProductSku")]
    public string ProductSku { get; set; }

    /// <summary>
    ///     Gets or sets the product identifier
    /// </summary>
    public int ProductId { get; set; }

    /// <summary>
    ///     Gets or sets the product info
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.ProductInfo")]
    public string ProductInfo { get; set; }

    /// <summary>
    ///     Gets or sets the place of purchase
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.PlaceOfPurchased")]
    public string PlaceOfPurchased { get; set; }

    /// <summary>
    ///     Gets or sets the purchased on date
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.PurchasedOn")]
    public string PurchasedOn { get; set; }

    /// <summary>
    ///     Gets or sets the year of purchase
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.Year")]
    public string Year { get; set; }

    /// <summary>
    ///     Gets or sets the make of purchase
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.Make")]
    public string Make { get; set; }

    /// <summary>
    ///     Gets or sets the model of purchase
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.ModelVehicle")]
    public string ModelVehicle { get; set; }

    /// <summary>
    ///     Gets or sets the sub model of purchase
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.SubModel")]
    public string SubModel { get; set; }

    /// <summary>
    ///     Gets or sets the engine of purchase
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.Engine")]
    public string Engine { get; set; }

    /// <summary>
    ///     Gets or sets the VIN number of purchase
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.VIN")]
    public string VIN { get; set; }

    /// <summary>
    ///     Gets or sets the price paid
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.PricePaid")]
    public decimal PricePaid { get; set; }

    /// <summary>
    ///     Gets or sets the Admin comment
    /// </summary>
    [NopResourceDisplayName("Admin.MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Fields.AdminComment")]
    public string AdminComment { get; set; }

    /// <summary>
    ///     Gets or sets the hide stores list
    /// </summary>
    public bool HideStoresList { get; set; }

    #endregion
}
