/*
 * Exercises the customer-facing pages: the registration form with its validation and captcha, the
 * customer's own list and detail pages, and the menu, footer and account links. Clients log in by
 * email, and stored requests are counted or found through the service, so results are checked
 * without scraping pages. Tests that switch settings restore them in finally blocks, because every
 * test shares one host and its stored settings.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Gdpr;
using Nop.Core.Domain.Security;
using Nop.Data;
using Nop.Services.Messages;
using static MelveVo.Plugin.Misc.WarrantyRegistration.Tests.TestHost;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Tests;

public class StorefrontTests
{
    private const string Register = "/warrantyregistration/register";

    /// <summary>
    /// Counts customer 2's requests across all stores; it is used to show that a refused post
    /// stored nothing.
    /// </summary>
    private static Task<int> CountOfJohnsRequestsAsync() => InScopeAsync(async services =>
        (await services.GetRequiredService<IWarrantyRequestService>().SearchWarrantyRequestsAsync(customerId: 2)).TotalCount);

    [Fact]
    public async Task Register_form_prefills_the_address_offers_the_newsletter_and_goes_home_when_disabled()
    {
        // For a logged-in customer, the form must be prefilled from the address, with the country
        // selected and the required address attribute marked with a star; a guest client must be
        // offered the newsletter field.
        var john = await ClientAsync("john@example.com");
        var page = await john.GetStringAsync(Register);
        Assert.Contains("value=\"Springfield\"", page);
        Assert.Contains("<option selected=\"selected\" value=\"1\">United States</option>", page);
        Assert.Contains("Preferred contact time *", page);
        Assert.Contains("name=\"Newsletter\"", await (await ClientAsync()).GetStringAsync(Register));

        // With the plugin disabled, the register page redirects to the home page.
        await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.Enabled = false);
        try
        {
            Assert.Equal("/", (await john.GetAsync(Register)).Location());
        }
        finally
        {
            await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.Enabled = true);
        }
    }

    [Fact]
    public async Task Valid_registration_is_stored_with_product_and_order_and_subscribes_the_newsletter()
    {
        var john = await ClientAsync("john@example.com");
        // The unique place of purchase lets this row be found among customer 2's requests, which
        // other tests also add.
        var page = await john.PostPageAsync(Register, RegistrationForm(("PlaceOfPurchased", "Newsletter shop"), ("Newsletter", "true")));
        Assert.Contains("Thank you, your warranty has been registered.", page);

        var (request, subscription, consents) = await InScopeAsync(async services => (
            (await services.GetRequiredService<IWarrantyRequestService>().SearchWarrantyRequestsAsync(customerId: 2)).First(r => r.PlaceOfPurchased == "Newsletter shop"),
            await services.GetRequiredService<INewsLetterSubscriptionService>().GetNewsLetterSubscriptionByEmailAndStoreIdAsync("john@example.com", 1),
            services.GetRequiredService<MemoryDataStore>().Table<GdprLog>().Count(l => l.CustomerId == 2)));
        // The submitted SKU must resolve to product 1 and order 1 in store 1, the subscription
        // must be active and consent entries must be logged; once subscribed, the customer is no
        // longer offered the newsletter field.
        Assert.Equal((1, 1, 1, "BP-100"), (request.StoreId, request.ProductId, request.OrderId, request.ProductSku));
        Assert.True(subscription.Active);
        Assert.True(consents > 0);
        Assert.DoesNotContain("name=\"Newsletter\"", await john.GetStringAsync(Register));
    }

    [Fact]
    public async Task Registration_is_refused_with_messages_for_required_fields_attributes_and_captcha()
    {
        var john = await ClientAsync("john@example.com");
        var before = await CountOfJohnsRequestsAsync();

        // Blanking Make and the required address attribute must produce both field messages.
        var page = await john.PostPageAsync(Register, RegistrationForm(("Make", ""), ("address_attribute_1", "")));
        Assert.Contains("Please enter the make of the vehicle.", page);
        Assert.Contains("Please enter Preferred contact time", page);

        // With captcha on, a post without the captcha field is refused and stores nothing, while a
        // post with captcha set to true is accepted; the finally block turns captcha off again.
        await ChangeSettingsAsync<CaptchaSettings>(s => s.Enabled = true);
        try
        {
            Assert.Contains("The captcha was not confirmed.", await john.PostPageAsync(Register, RegistrationForm()));
            Assert.Equal(before, await CountOfJohnsRequestsAsync());
            Assert.Contains("your warranty has been registered", await john.PostPageAsync(Register, RegistrationForm(("captcha", "true"))));
        }
        finally
        {
            await ChangeSettingsAsync<CaptchaSettings>(s => s.Enabled = false);
        }
    }

    [Fact]
    public async Task My_warranties_challenges_guests_and_lists_only_the_customers_own_in_this_store()
    {
        // A guest asking for the list is redirected to the login page.
        Assert.StartsWith("http://127.0.0.1/login", (await (await ClientAsync()).GetAsync("/warrantyregistration/list")).Location());

        // Only the first row belongs to customer 2 in store 1; the others differ by customer or by
        // store and must not be listed.
        await InsertAsync(new WarrantyRequest { StoreId = 1, CustomerId = 2, PlaceOfPurchased = "John shop", Year = "2018", Make = "Audi", ModelVehicle = "A4", VIN = "VIN123", PurchasedOnUtc = DateTime.UtcNow });
        await InsertAsync(new WarrantyRequest { StoreId = 1, CustomerId = 3, PlaceOfPurchased = "Jane shop", PurchasedOnUtc = DateTime.UtcNow });
        await InsertAsync(new WarrantyRequest { StoreId = 2, CustomerId = 2, PlaceOfPurchased = "Second store shop", PurchasedOnUtc = DateTime.UtcNow });

        var page = await (await ClientAsync("john@example.com")).GetStringAsync("/warrantyregistration/list");
        Assert.Contains("John shop", page);
        // The vehicle line joins Year, Make, ModelVehicle and VIN with single spaces.
        Assert.Contains("2018 Audi A4 VIN123", page);
        Assert.DoesNotContain("Jane shop", page);
        Assert.DoesNotContain("Second store shop", page);
    }

    [Fact]
    public async Task Warranty_details_are_shown_to_the_owner_only()
    {
        var request = await InsertAsync(new WarrantyRequest { StoreId = 1, CustomerId = 2, ProductId = 2, ProductSku = "BD-200", PlaceOfPurchased = "Details shop", PurchasedOnUtc = DateTime.UtcNow });
        var url = $"/warrantyregistration/details/{request.Id}";

        var page = await (await ClientAsync("john@example.com")).GetStringAsync(url);
        // The owner sees the product's name linked to its page, while another customer is
        // redirected to login.
        Assert.Contains("<a href=\"/product/brake-disc\">Brake disc</a>", page);
        Assert.Contains("Details shop", page);
        Assert.StartsWith("http://127.0.0.1/login", (await (await ClientAsync("jane@example.com")).GetAsync(url)).Location());
    }

    [Fact]
    public async Task Storefront_links_follow_the_settings()
    {
        var john = await ClientAsync("john@example.com");
        const string link = "<li><a href=\"/warrantyregistration/register\">Register a warranty</a></li>";
        await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => (s.IncludeInTopMenu, s.IncludeInFooterColumn2) = (true, true));
        try
        {
            // Spaces and newlines are stripped from both the page and the expected link, so the
            // matches do not depend on markup formatting.
            var home = (await john.GetStringAsync("/")).Replace(" ", "").Replace("\n", "");
            Assert.Contains("class=\"top-menu\">" + link.Replace(" ", ""), home);
            Assert.Contains("class=\"mobile-menu\">" + link.Replace(" ", ""), home);
            // IncludeInFooterColumn2 must place the link in column 2 only.
            Assert.Contains("footer-column-2", home);
            Assert.DoesNotContain("footer-column-1", home);
            Assert.Contains("href=\"/warrantyregistration/list\"", await john.GetStringAsync("/customer/info"));

            // Disabling the plugin removes the register link and the account list link even though
            // the menu flags stay on.
            await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.Enabled = false);
            Assert.DoesNotContain(Register, await john.GetStringAsync("/"));
            Assert.DoesNotContain("/warrantyregistration/list", await john.GetStringAsync("/customer/info"));
        }
        finally
        {
            // Restores Enabled and turns both link flags off for later tests.
            await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => (s.Enabled, s.IncludeInTopMenu, s.IncludeInFooterColumn2) = (true, false, false));
        }
    }
}
