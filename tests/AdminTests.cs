/*
 * Drives the plugin's admin area through HTTP clients on the shared in-process host, logged in as
 * the admin account, and checks redirects, HTML and JSON grid responses. Each test inserts its own
 * warranty rows through TestHost and asserts on the ids it got back, because rows from other tests
 * stay in the same database. Tests that change settings restore them in finally blocks, since the
 * next test runs against the same stored settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using MelveVo.Plugin.Misc.WarrantyRegistration.Factories.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
using Microsoft.Extensions.DependencyInjection;
using static MelveVo.Plugin.Misc.WarrantyRegistration.Tests.TestHost;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Tests;

public class AdminTests
{
    /// <summary>
    /// Redirect targets are compared against this same prefix, which works because Location returns
    /// the header exactly as sent.
    /// </summary>
    private const string Admin = "/Admin/WarrantyRegistrationAdmin/";

    [Fact]
    public async Task Request_list_grid_filters_by_store_and_purchase_dates_and_pages()
    {
        // Four rows in store 2 bracket the filter window of days 5 to 20: day 1 falls before it,
        // day 21 after it, and day 20 at 18:00 shows that the end date covers the whole end day;
        // the store 1 row on day 10 must be dropped by the store filter.
        await InsertAsync(new WarrantyRequest { StoreId = 2, PurchasedOnUtc = new DateTime(2020, 3, 1) });
        var middle = await InsertAsync(new WarrantyRequest { StoreId = 2, PurchasedOnUtc = new DateTime(2020, 3, 10) });
        var last = await InsertAsync(new WarrantyRequest { StoreId = 2, PurchasedOnUtc = new DateTime(2020, 3, 20, 18, 0, 0) });
        await InsertAsync(new WarrantyRequest { StoreId = 2, PurchasedOnUtc = new DateTime(2020, 3, 21) });
        await InsertAsync(new WarrantyRequest { StoreId = 1, PurchasedOnUtc = new DateTime(2020, 3, 10) });
        var admin = await ClientAsync("admin@example.com");

        // Posts the grid query with a page length of one and returns "total: ids", so each call
        // shows both the filtered count and the single row on the requested page.
        async Task<string> Grid(string start)
        {
            var json = await admin.PostJsonAsync(Admin + "List", ("SearchStoreId", "2"), ("SearchStartDate", "2020-03-05"), ("SearchEndDate", "2020-03-20"), ("Start", start), ("Length", "1"));
            return $"{json.GetProperty("RecordsTotal")}: {string.Join(",", json.GetProperty("Data").EnumerateArray().Select(r => r.GetProperty("Id")))}";
        }

        // Two rows match, newest purchase first: Start 0 gives the day 20 row and Start 1 the day
        // 10 row, while RecordsTotal stays 2 on both pages.
        Assert.Equal($"2: {last.Id}", await Grid("0"));
        Assert.Equal($"2: {middle.Id}", await Grid("1"));
        // A plain GET of the list page must render the second store's name among the store
        // choices.
        Assert.Contains("Second store", await admin.GetStringAsync(Admin + "List"));
    }

    [Fact]
    public async Task Edit_saves_the_admin_comment_and_then_returns_to_the_list_or_stays()
    {
        var request = await InsertAsync(new WarrantyRequest { StoreId = 1, CustomerId = 4, AddressId = 1, PurchasedOnUtc = DateTime.UtcNow });
        var admin = await ClientAsync("admin@example.com");
        // The edit page must show the customer line for customer 4 in exactly the form asserted
        // here.
        Assert.Contains("Guest (john@example.com)", await admin.GetStringAsync(Admin + $"Edit/{request.Id}"));

        // The submit button's name picks the redirect: save returns to the list, while
        // save-continue below returns to this request's Edit page; both must store the comment
        // first.
        var saved = await admin.PostFormAsync(Admin + "Edit", ("Id", $"{request.Id}"), ("AdminComment", "first"), ("save", "save"));
        Assert.Equal((Admin + "List", "first"), (saved.Location(), (await GetAsync(request.Id)).AdminComment));

        var continued = await admin.PostFormAsync(Admin + "Edit", ("Id", $"{request.Id}"), ("AdminComment", "second"), ("save-continue", "save-continue"));
        Assert.Equal((Admin + $"Edit/{request.Id}", "second"), (continued.Location(), (await GetAsync(request.Id)).AdminComment));

        // An id the database does not hold redirects to the list instead of rendering a form.
        Assert.Equal(Admin + "List", (await admin.GetAsync(Admin + "Edit/99999")).Location());
        // Called directly with null arguments, the factory returns a blank model whose Id is 0.
        Assert.Equal(0, (await InScopeAsync(services => services.GetRequiredService<IWarrantyRequestAdminModelFactory>().PrepareWarrantyRequestModelAsync(null, null, false))).Id);
    }

    [Fact]
    public async Task Delete_removes_the_request()
    {
        var request = await InsertAsync(new WarrantyRequest { StoreId = 1, PurchasedOnUtc = DateTime.UtcNow });
        var admin = await ClientAsync("admin@example.com");

        // Delete is a POST with no form fields; it must redirect to the list and leave no row
        // behind.
        Assert.Equal(Admin + "List", (await admin.PostFormAsync(Admin + $"Delete/{request.Id}")).Location());
        Assert.Null(await GetAsync(request.Id));
    }

    [Fact]
    public async Task Link_a_product_searches_products_and_sets_the_chosen_one()
    {
        var request = await InsertAsync(new WarrantyRequest { StoreId = 1, ProductSku = "UNKNOWN", PurchasedOnUtc = DateTime.UtcNow });
        var admin = await ClientAsync("admin@example.com");
        Assert.Contains("Lighting", await admin.GetStringAsync(Admin + $"AddProductToWarrantyRequest?warrantyRequestId={request.Id}"));

        // Posts the picker's filters plus the request id and returns the product names from the
        // JSON Data array, so each filter combination can be compared to an exact list.
        async Task<string[]> Search(params (string, string)[] filter) =>
            (await admin.PostJsonAsync(Admin + "AddProductToWarrantyRequest", filter.Append(("WarrantyRequestId", $"{request.Id}")).ToArray()))
                .GetProperty("Data").EnumerateArray().Select(p => p.GetProperty("Name").GetString()).ToArray();

        // Name text plus manufacturer narrows to one product, and category plus product type to
        // another; Equal fails if anything else also matches.
        Assert.Equal(new[] { "Brake disc" }, await Search(("SearchProductName", "brake"), ("SearchManufacturerId", "2")));
        Assert.Equal(new[] { "LED headlight kit" }, await Search(("SearchCategoryId", "2"), ("SearchProductTypeId", "10")));

        // Choosing product 3 is a GET that redirects to the request's Edit page and replaces both
        // the product id and the UNKNOWN SKU with the product's own values.
        var chosen = await admin.GetAsync(Admin + $"AddProductToWarrantyRequestDetails?warrantyRequestId={request.Id}&productId=3");
        var stored = await GetAsync(request.Id);
        Assert.Equal((Admin + $"Edit/{request.Id}", 3, "LED-300"), (chosen.Location(), stored.ProductId, stored.ProductSku));
    }

    [Fact]
    public async Task Customer_and_order_pages_show_their_requests()
    {
        var request = await InsertAsync(new WarrantyRequest { StoreId = 1, CustomerId = 3, OrderId = 55, PurchasedOnUtc = DateTime.UtcNow });
        var admin = await ClientAsync("admin@example.com");
        // The customer and order pages must each embed a grid named after its entity group.
        Assert.Contains("nopGrid('warranty-requests-CUSTOMER'", await admin.GetStringAsync("/Admin/Home/Customer/3"));
        Assert.Contains("nopGrid('warranty-requests-ORDER'", await admin.GetStringAsync("/Admin/Home/Order/55"));

        async Task<int[]> Tab(string group, string id) =>
            (await admin.PostJsonAsync(Admin + "AdminTabStripContentList", ("EntityGroup", group), ("EntityId", id)))
                .GetProperty("Data").EnumerateArray().Select(r => r.GetProperty("Id").GetInt32()).ToArray();

        // Customer 3 uses Contains because other tests also insert rows for customer 3 into the
        // shared database; order 55 is used only here, so its list must equal this one row.
        Assert.Contains(request.Id, await Tab("CUSTOMER", "3"));
        Assert.DoesNotContain(request.Id, await Tab("CUSTOMER", "2"));
        Assert.Equal(new[] { request.Id }, await Tab("ORDER", "55"));
        // An empty entity group yields the body null, so the raw text is compared instead of
        // parsing a grid.
        Assert.Equal("null", await admin.PostPageAsync(Admin + "AdminTabStripContentList", ("EntityGroup", ""), ("EntityId", "3")));
    }

    [Fact]
    public async Task Admin_menu_links_open_configuration_and_requests_for_administrators_only()
    {
        var admin = await ClientAsync("admin@example.com");
        var home = await admin.GetStringAsync("/Admin");
        Assert.Contains("<span>Warranty registration</span>", home);
        // For both links, the admin home must contain the link, the admin must get 200, and a
        // customer account must be redirected to the main store's login URL.
        foreach (var url in new[] { Admin + "Configure", Admin + "List" })
        {
            Assert.Contains($"href=\"{url}\"", home);
            Assert.Equal(HttpStatusCode.OK, (await admin.GetAsync(url)).StatusCode);
            Assert.StartsWith("http://127.0.0.1/login", (await (await ClientAsync("john@example.com")).GetAsync(url)).Location());
        }
    }

    [Fact]
    public async Task Configure_saves_settings_per_store_scope_and_localized_descriptions()
    {
        var admin = await ClientAsync("admin@example.com");
        // The admin home must link to Configure with an absolute URL on the main store's host.
        Assert.Contains("href=\"http://127.0.0.1/Admin/WarrantyRegistrationAdmin/Configure\"", await admin.GetStringAsync("/Admin"));
        (string, string)[] Form(bool enabled, bool overrideForStore, bool topMenu, string english, string german) => new[]
        {
            ("Enabled", $"{enabled}"), ("Enabled_OverrideForStore", $"{overrideForStore}"), ("IncludeInTopMenu", $"{topMenu}"),
            ("Description", "Default"), ("Locales[0].LanguageId", "1"), ("Locales[0].Description", english),
            ("Locales[1].LanguageId", "2"), ("Locales[1].Description", german), ("SerialNumber", ""), ("showDebugInfo", "false")
        };
        // Form builds the whole Configure post: Enabled and its per-store override flag, the
        // top-menu flag, a default description, English and German descriptions under language ids
        // 1 and 2, an empty serial number and debug info off.
        try
        {
            // Saved at the all-stores scope, the post redirects back to Configure, and a guest on
            // the main store then sees the English text and the top-menu link; switching the guest
            // to language 2 shows the German text.
            Assert.Equal(Admin + "Configure", (await admin.PostFormAsync(Admin + "Configure", Form(true, false, true, "English text", "Deutscher Text"))).Location());
            var guest = await ClientAsync();
            var page = await guest.GetStringAsync("/warrantyregistration/register");
            Assert.Contains("English text", page);
            Assert.Contains("class=\"top-menu\">", page);
            await guest.GetAsync("/customer/changelanguage/2");
            Assert.Contains("Deutscher Text", await guest.GetStringAsync("/warrantyregistration/register"));

            // In store 2 scope only Enabled is marked for override, so store 2 alone is disabled:
            // its register page on localhost redirects home, while the main store still shows the
            // English text.
            await admin.GetAsync("/Admin/Home/ChangeStoreScopeConfiguration?storeId=2");
            await admin.PostFormAsync(Admin + "Configure", Form(false, true, true, "", ""));
            Assert.Contains("name=\"Enabled_OverrideForStore\" type=\"checkbox\" value=\"true\"", await admin.GetStringAsync(Admin + "Configure"));
            Assert.Equal("/", (await (await ClientAsync(host: "localhost")).GetAsync("/warrantyregistration/register")).Location());
            Assert.Contains("English text", await (await ClientAsync()).GetStringAsync("/warrantyregistration/register"));
        }
        finally
        {
            // The reset posts in store 2 scope without the override flag, then at scope 0 with the
            // top menu off; the assertion after the block checks that store 2 serves the page
            // again.
            await admin.PostFormAsync(Admin + "Configure", Form(true, false, false, "", ""));
            await admin.GetAsync("/Admin/Home/ChangeStoreScopeConfiguration?storeId=0");
            await admin.PostFormAsync(Admin + "Configure", Form(true, false, false, "", ""));
        }
        Assert.Equal(HttpStatusCode.OK, (await (await ClientAsync(host: "localhost")).GetAsync("/warrantyregistration/register")).StatusCode);
    }

    [Fact]
    public async Task Licence_check_refuses_without_and_with_a_serial_number()
    {
        var admin = await ClientAsync("admin@example.com");
        // These assertions need the serial number to be empty at the start; the list page and the
        // admin home then both report the missing serial.
        Assert.Contains("alert-error\">No serial number is entered", await admin.GetStringAsync(Admin + "List"));
        Assert.Contains("Misc.WarrantyRegistration No serial number is entered", await admin.GetStringAsync("/Admin"));

        // With a non-empty serial, the list, the home notification and the Configure status must
        // all report a refusal; the finally block clears the serial so other tests start from the
        // empty state.
        await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.SerialNumber = "ANY-SERIAL-123");
        try
        {
            Assert.Contains("alert-error\">The licence server refused the serial number", await admin.GetStringAsync(Admin + "List"));
            Assert.Contains("Misc.WarrantyRegistration The licence server refused", await admin.GetStringAsync("/Admin"));
            Assert.Contains("license-status\">Invalid", await admin.GetStringAsync(Admin + "Configure"));
        }
        finally
        {
            await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.SerialNumber = "");
        }
    }

    [Fact]
    public async Task Debug_log_is_written_only_with_showDebugInfo_on()
    {
        // The path comes from a logger built with true; deleting the file first makes its
        // existence depend only on the posts in this test.
        var logFile = await InScopeAsync(_ => Task.FromResult(new ZENDATRALogger(true).GetLogFilePath()));
        File.Delete(logFile);
        var jane = await ClientAsync("jane@example.com");

        // A registration with showDebugInfo off must not create the file.
        await jane.PostFormAsync("/warrantyregistration/register", RegistrationForm());
        Assert.False(File.Exists(logFile));

        await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.showDebugInfo = true);
        try
        {
            // With showDebugInfo on, the same registration must write a line containing
            // LogMessageFormat; the finally block turns the flag off and removes the file.
            await jane.PostFormAsync("/warrantyregistration/register", RegistrationForm());
            Assert.Contains("LogMessageFormat", File.ReadAllText(logFile));
        }
        finally
        {
            await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.showDebugInfo = false);
            File.Delete(logFile);
        }
    }
}
