/*
 * Holds one stored warranty registration: ids linking it to a store, customer, order, address and
 * product, plus purchase details, vehicle data and an admin note.
 */
using Nop.Core;
using System;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Domain
{
    public class WarrantyRequest : BaseEntity
    {
        public int StoreId { get; set; }

        public int CustomerId { get; set; }

        public int OrderId { get; set; }

        public int AddressId { get; set; }

        public int ProductId { get; set; }

        public string ProductSku { get; set; }

        public string PlaceOfPurchased { get; set; }

        /// <summary>
        /// Stored as a non-null decimal with two decimal places.
        /// </summary>
        public decimal PricePaid { get; set; }

        public DateTime PurchasedOnUtc { get; set; }

        /// <summary>
        /// Kept as text, and the table column allows at most four characters.
        /// </summary>
        public string Year { get; set; }

        public string Make { get; set; }

        public string ModelVehicle { get; set; }

        public string SubModel { get; set; }

        public string Engine { get; set; }

        public string VIN { get; set; }

        public string AdminComment { get; set; }
    }
}
