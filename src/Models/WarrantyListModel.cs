using System;
using System.Collections.Generic;
using Nop.Web.Framework.Models;
using Nop.Web.Models.Customer;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Models
{
    /// <summary>
    /// Represents warranty list model
    /// </summary>
    public record WarrantyListModel : BaseNopModel
    {
        #region Nested classes

        /// <summary>
        /// Represents customer warranty info model
        /// </summary>
        public record CustomerWarrantyInfoModel : BaseNopEntityModel
        {
            #region Properties

            /// <summary>
            /// Gets or sets the product SKU
            /// </summary>
            public string ProductSku { get; set; }

            /// <summary>
            /// Gets or sets the date purchased
            /// </summary>
            public DateTime PurchasedOn { get; set; }

            /// <summary>
            /// Gets or sets the place where purchased
            /// </summary>
            public string PlaceOfPurchased { get; set; }

            /// <summary>
            /// Gets or sets the price paid
            /// </summary>
            public decimal PricePaid { get; set; }

            /// <summary>
            /// Gets or sets the vehicle information (year, make, model)
            /// </summary>
            public string Vehicle { get; set; }

            #endregion
        }

        #endregion

        #region Ctor

        public WarrantyListModel()
        {
            CustomerWarranties = new List<CustomerWarrantyInfoModel>();
        }

        #endregion

        #region Properties

        public IList<CustomerWarrantyInfoModel> CustomerWarranties { get; set; }

        /// <summary>
        /// Gets or sets customer navigation model
        /// </summary>
        public CustomerNavigationModel NavigationModel { get; set; }

        #endregion
    }
}
