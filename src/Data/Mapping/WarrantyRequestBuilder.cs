/*
 * Gives the database types, lengths and nullability of the warranty request table columns when the
 * table is created from the WarrantyRequest entity.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using FluentMigrator.Builders.Create.Table;
using Nop.Data.Mapping.Builders;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Data.Mapping
{
    /// <summary>
    /// Represents a warranty request entity builder
    /// </summary>
    public class WarrantyRequestBuilder : NopEntityBuilder<WarrantyRequest>
    {

        #region Methods

        /// <summary>
        /// Apply entity configuration
        /// </summary>
        /// <param name="table">Create table expression builder</param>
        public override void MapEntity(CreateTableExpressionBuilder table)
        {
            // Only these eight columns get explicit settings here. The seven text columns accept
            // nulls, and Year is capped at four characters, e.g. "2021". PricePaid is the one
            // listed column that does not accept nulls; as decimal(18,2) it holds two decimal
            // places and up to sixteen digits before the point.
            _ = table
                .WithColumn(nameof(WarrantyRequest.VIN)).AsString(100).Nullable()
                .WithColumn(nameof(WarrantyRequest.Year)).AsString(4).Nullable()
                .WithColumn(nameof(WarrantyRequest.Make)).AsString(100).Nullable()
                .WithColumn(nameof(WarrantyRequest.PlaceOfPurchased)).AsString(100).Nullable()
                .WithColumn(nameof(WarrantyRequest.ModelVehicle)).AsString(100).Nullable()
                .WithColumn(nameof(WarrantyRequest.SubModel)).AsString(100).Nullable()
                .WithColumn(nameof(WarrantyRequest.Engine)).AsString(100).Nullable()
                .WithColumn(nameof(WarrantyRequest.PricePaid)).AsDecimal(18, 2);
        }

        #endregion
    }
}
