// The start: an ASP.NET Core program that does the nopCommerce host's part for the plugin, over the stand-in in stubs/.
// It seeds the host's data in memory and installs the plugins that Plugins/*/plugin.json name.
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Common;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Directory;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Orders;
using Nop.Core.Domain.Stores;
using Nop.Data;
using Nop.Services.Localization;
using Nop.Services.Plugins;
using Nop.Web;

var builder = WebApplication.CreateBuilder(args);
builder.AddNop();
var app = builder.Build();
app.UseNop();

// MemoryDataStore numbers each entity type separately. A new row gets the highest Id of its type
// plus one, or 1 if it is the first. The order of the inserts below therefore fixes the Ids that
// later lines hard-code.
var data = app.Services.GetRequiredService<MemoryDataStore>();
// The two stores get Ids 1 and 2; the seeded order below names store 1, the first of them.
data.Insert(new Store { Name = "Main store", Url = "http://127.0.0.1:5080/", Hosts = "127.0.0.1" });
data.Insert(new Store { Name = "Second store", Url = "http://localhost:5080/", Hosts = "localhost" });
data.Insert(new Language { Name = "English" });
data.Insert(new Language { Name = "Deutsch" });
foreach (var country in new[] { "United States", "Germany", "Canada" })
    data.Insert(new Country { Name = country });
data.Insert(new Category { Name = "Brakes" });
data.Insert(new Category { Name = "Lighting" });
data.Insert(new Manufacturer { Name = "Brakeworks" });
data.Insert(new Manufacturer { Name = "Brightline" });
// CategoryId and ManufacturerId refer by position to the rows inserted just above. Here 1 and 1
// mean the first category and the first manufacturer. The next product pairs category 1 with
// manufacturer 2.
data.Insert(new Product { Name = "Brake pad set", Sku = "BP-100", CategoryId = 1, ManufacturerId = 1, Price = 49.90m, ProductType = ProductType.SimpleProduct });
data.Insert(new Product { Name = "Brake disc", Sku = "BD-200", CategoryId = 1, ManufacturerId = 2, Price = 89m, ProductType = ProductType.SimpleProduct });
data.Insert(new Product { Name = "LED headlight kit", Sku = "LED-300", CategoryId = 2, ManufacturerId = 2, Price = 129m, ProductType = ProductType.GroupedProduct });
data.Insert(new AddressAttribute { Name = "Preferred contact time", IsRequired = true });
// Insert returns the same entity with its Id already set, so the customer line below can refer to
// this address by Id.
var address = data.Insert(new Address { FirstName = "John", LastName = "Smith", Email = "john@example.com", CountryId = 1,
    City = "Springfield", Address1 = "1 Main Street", ZipPostalCode = "12345", PhoneNumber = "555-0100", CreatedOnUtc = DateTime.UtcNow });
data.Insert(new Customer { Email = "admin@example.com", IsRegistered = true, IsAdministrator = true });
// This is the second customer inserted, so its Id is 2. The order below reads that Id from the
// variable instead of repeating the number.
var john = data.Insert(new Customer { Email = "john@example.com", IsRegistered = true, ShippingAddressId = address.Id, AddressIds = { address.Id } });
data.Insert(new Customer { Email = "jane@example.com", IsRegistered = true });
// A customer with no property set is still stored and numbered, and takes Id 4.
data.Insert(new Customer());
// ProductIds holds 1, which is the first product inserted above.
data.Insert(new Order { StoreId = 1, CustomerId = john.Id, ProductIds = { 1 }, CreatedOnUtc = new DateTime(2026, 11, 20, 10, 0, 0, DateTimeKind.Utc) });

await app.Services.InScopeAsync(async services =>
{
    // These host resources include the keys that the plugin's admin search model names in its
    // display attributes, such as the product-list search labels.
    await services.GetRequiredService<ILocalizationService>().AddOrUpdateLocaleResourceAsync(new Dictionary<string, string>
    {
        ["Account.CustomerInfo"] = "Customer info",
        ["Account.Fields.Newsletter"] = "Newsletter",
        ["Address.Fields.Address1"] = "Address",
        ["Address.Fields.City"] = "City",
        ["Address.Fields.Country"] = "Country",
        ["Address.Fields.Email"] = "Email",
        ["Address.Fields.FirstName"] = "First name",
        ["Address.Fields.LastName"] = "Last name",
        ["Address.Fields.PhoneNumber"] = "Phone number",
        ["Address.Fields.ZipPostalCode"] = "Zip / postal code",
        ["Address.SelectCountry"] = "Select country",
        ["Admin.Catalog.Products.Fields.Name"] = "Name",
        ["Admin.Catalog.Products.Fields.Sku"] = "SKU",
        ["Admin.Catalog.Products.List.SearchCategory"] = "Category",
        ["Admin.Catalog.Products.List.SearchManufacturer"] = "Manufacturer",
        ["Admin.Catalog.Products.List.SearchProductName"] = "Product name",
        ["Admin.Catalog.Products.List.SearchProductType"] = "Product type",
        ["Admin.Common.All"] = "All",
        ["Admin.Common.Configuration"] = "Configuration",
        ["Admin.Common.Delete"] = "Delete",
        ["Admin.Common.Edit"] = "Edit",
        ["Admin.Common.Save"] = "Save",
        ["Admin.Common.SaveContinue"] = "Save and Continue Edit",
        ["Admin.Common.Search"] = "Search",
        ["Admin.Common.Select"] = "Select",
        ["Admin.Customers.Guest"] = "Guest",
        ["Admin.Orders.Fields.Customer"] = "Customer",
        ["Admin.Orders.Fields.Store"] = "Store",
        ["Admin.Orders.List.EndDate"] = "End date",
        ["Admin.Orders.List.StartDate"] = "Start date",
        ["Admin.Orders.List.Store"] = "Store",
        ["Admin.Plugins.Saved"] = "The plugin settings have been saved.",
        ["Common.WrongCaptchaMessage"] = "The captcha was not confirmed.",
        ["Gdpr.Consent.Newsletter"] = "Newsletter"
    });
    // The plugins are installed one after another, each install awaited before the next begins.
    // They use the same services object as the resource seeding above.
    foreach (var plugin in services.GetRequiredService<IList<PluginDescriptor>>())
        await plugin.InstallAsync(services);
});

// Run starts serving only after all the seeding and installs above have been awaited. No request
// can therefore meet a half-seeded store or a plugin that is not yet installed.
app.Run();
