/*
 * Tests the warranty request service and the registration validator directly through the host's
 * services, without HTTP. One test runs a full insert, read, update and delete cycle, one traces
 * the search filters and paging over its own three rows, and one checks which fields the validator
 * requires.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using MelveVo.Plugin.Misc.WarrantyRegistration.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using MelveVo.Plugin.Misc.WarrantyRegistration.Validators;
using Microsoft.Extensions.DependencyInjection;
using Nop.Services.Localization;
using static MelveVo.Plugin.Misc.WarrantyRegistration.Tests.TestHost;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Tests;

/// <summary>The service on the host's SQLite database, whose table the plugin's SchemaMigration created at install</summary>
public class WarrantyRequestServiceTests
{
    [Fact]
    public async Task Inserts_gets_updates_and_deletes()
    {
        var request = await InsertAsync(new WarrantyRequest { StoreId = 1, CustomerId = 3, ProductSku = "X-1", PricePaid = 12.34m, PurchasedOnUtc = new DateTime(2025, 1, 2) });
        var stored = await GetAsync(request.Id);
        // The price must come back as the exact decimal and the purchase date unchanged.
        Assert.Equal(("X-1", 12.34m, new DateTime(2025, 1, 2)), (stored.ProductSku, stored.PricePaid, stored.PurchasedOnUtc));

        stored.AdminComment = "checked";
        await InScopeAsync(async services =>
        {
            await services.GetRequiredService<IWarrantyRequestService>().UpdateWarrantyRequestAsync(stored);
            return 0;
        });
        Assert.Equal("checked", (await GetAsync(request.Id)).AdminComment);

        await InScopeAsync(async services =>
        {
            await services.GetRequiredService<IWarrantyRequestService>().DeleteWarrantyRequestAsync(stored);
            return 0;
        });
        // After the delete, the get by id must return null.
        Assert.Null(await GetAsync(request.Id));
    }

    [Fact]
    public async Task Searches_by_store_order_customer_and_purchase_dates_with_paging()
    {
        // Customer 900 is used only here, so every search below sees just these three rows,
        // purchased on days 1, 5 and 10.
        var first = await InsertAsync(new WarrantyRequest { StoreId = 1, CustomerId = 900, PurchasedOnUtc = new DateTime(2024, 5, 1) });
        var second = await InsertAsync(new WarrantyRequest { StoreId = 2, CustomerId = 900, OrderId = 77, PurchasedOnUtc = new DateTime(2024, 5, 5) });
        var third = await InsertAsync(new WarrantyRequest { StoreId = 2, CustomerId = 900, PurchasedOnUtc = new DateTime(2024, 5, 10) });

        // Wraps the search with customer 900 fixed and returns the ids in the order the service
        // gives them.
        Task<int[]> Search(int storeId = 0, int orderId = 0, DateTime? from = null, DateTime? to = null, int pageIndex = 0, int pageSize = int.MaxValue) =>
            InScopeAsync(async services => (await services.GetRequiredService<IWarrantyRequestService>()
                .SearchWarrantyRequestsAsync(storeId, orderId, 900, from, to, pageIndex, pageSize)).Select(r => r.Id).ToArray());

        // Results come newest purchase first.
        Assert.Equal(new[] { third.Id, second.Id, first.Id }, await Search());
        Assert.Equal(new[] { third.Id, second.Id }, await Search(storeId: 2));
        Assert.Equal(new[] { second.Id }, await Search(orderId: 77));
        // From day 5 to day 10 returns only the day 5 row: the start is inclusive, but the row at
        // midnight on day 10 is excluded, so the end bound is exclusive here, unlike the admin
        // list, whose end date covered a row at 18:00 on its end day.
        Assert.Equal(new[] { second.Id }, await Search(from: new DateTime(2024, 5, 5), to: new DateTime(2024, 5, 10)));
        Assert.Equal(new[] { first.Id }, await Search(to: new DateTime(2024, 5, 4)));
        // Page 1 of size 2 skips the two newest rows and returns the oldest.
        Assert.Equal(new[] { first.Id }, await Search(pageIndex: 1, pageSize: 2));
    }

    [Fact]
    public async Task Validator_requires_sku_place_date_year_make_and_model()
    {
        var (empty, filled) = await InScopeAsync(services =>
        {
            var validator = new WarrantyRegistrationValidator(services.GetRequiredService<ILocalizationService>());
            return Task.FromResult((validator.Validate(new WarrantyModel()), validator.Validate(new WarrantyModel
            {
                ProductSku = "BP-100", PlaceOfPurchased = "Shop", PurchasedOn = DateTime.Today, Year = "2019", Make = "Volkswagen", ModelVehicle = "Golf"
            })));
        });

        // An empty model fails on all six fields in this order, while the filled model passes.
        Assert.Equal(new[] { "ProductSku", "PlaceOfPurchased", "PurchasedOn", "Year", "Make", "ModelVehicle" }, empty.Errors.Select(e => e.PropertyName));
        Assert.Contains(empty.Errors, e => e.ErrorMessage == "Please enter the model of the vehicle.");
        Assert.True(filled.IsValid);
    }
}
