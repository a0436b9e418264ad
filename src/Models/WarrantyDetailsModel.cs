using System;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.ModelBinding;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Models
{
    /// <summary>
    /// Represents warranty details model
    /// </summary>
    public record WarrantyDetailsModel : BaseNopEntityModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the product SKU
        /// </summary>
        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.ProductSku")]
        public string ProductSku { get; set; }

        /// <summary>
        /// Gets or sets the date purchased
        /// </summary>
        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.PurchasedOn")]
        public DateTime PurchasedOn { get; set; }

        /// <summary>
        /// Gets or sets the place where purchased
        /// </summary>
        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.PlaceOfPurchased")]
        public string PlaceOfPurchased { get; set; }

        /// <summary>
        /// Gets or sets the price paid
        /// </summary>
        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.PricePaid")]
        public decimal PricePaid { get; set; }

        /// <summary>
        /// Gets or sets the vehicle information
        /// </summary>
        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Year")]
        public string Year { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Make")]
        public string Make { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Model")]
        public string ModelVehicle { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.SubModel")]
        public string SubModel { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Engine")]
        public string Engine { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.VIN")]
        public string VIN { get; set; }

        /// <summary>
        /// Gets or sets the order ID
        /// </summary>
        public int OrderId { get; set; }

        /// <summary>
        /// Gets or sets the product ID
        /// </summary>
        public int ProductId { get; set; }

        /// <summary>
        /// Gets or sets the product name
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// Gets or sets the product SE Name
        /// </summary>
        public string ProductSeName { get; set; }

        #endregion
    }
}
