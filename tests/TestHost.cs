/*
 * Supplies the helpers every test uses: one shared in-process web host, HTTP clients that log in
 * by email and do not follow redirects, form and JSON posting, and scoped access to the host's
 * services for settings and warranty rows. Parallel test runs are disabled in this assembly
 * because all tests share this host, its database and its settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Configuration;
using Nop.Services.Configuration;
using Nop.Web;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Tests;

/// <summary>The example host, in process, shared by all tests (main store on 127.0.0.1, second store on localhost)</summary>
public static class TestHost
{
    /// <summary>
    /// The factory is created once and shared, so rows and settings written by one test remain
    /// visible to the next.
    /// </summary>
    public static readonly WebApplicationFactory<Program> Factory = new();

    public static async Task<HttpClient> ClientAsync(string email = null, string host = "127.0.0.1")
    {
        // AllowAutoRedirect is off so tests can read the Location header; the factory's client
        // keeps cookies, so the login post below authenticates later calls on the same client.
        var client = Factory.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri($"http://{host}"), AllowAutoRedirect = false });
        if (email != null)
            await client.PostFormAsync("/login", ("email", email));
        return client;
    }

    public static Task<HttpResponseMessage> PostFormAsync(this HttpClient client, string url, params (string Key, string Value)[] fields) =>
        client.PostAsync(url, new FormUrlEncodedContent(fields.Select(f => KeyValuePair.Create(f.Key, f.Value))));

    public static async Task<string> PostPageAsync(this HttpClient client, string url, params (string Key, string Value)[] fields) =>
        await (await client.PostFormAsync(url, fields)).Content.ReadAsStringAsync();

    public static async Task<JsonElement> PostJsonAsync(this HttpClient client, string url, params (string Key, string Value)[] fields) =>
        JsonDocument.Parse(await client.PostPageAsync(url, fields)).RootElement;

    /// <summary>
    /// OriginalString keeps a relative Location as it was sent, so it can be compared to a plain
    /// path; the result is null when there is no header.
    /// </summary>
    public static string Location(this HttpResponseMessage response) => response.Headers.Location?.OriginalString;

    public static async Task<T> InScopeAsync<T>(Func<IServiceProvider, Task<T>> work)
    {
        T result = default;
        // The scope's callback returns nothing, so the result is captured in a local and returned
        // after the scope ends.
        await Factory.Services.InScopeAsync(async services => result = await work(services));
        return result;
    }

    /// <summary>
    /// Loads the settings for the given store (0 by default), applies the change and saves them for
    /// that same store.
    /// </summary>
    public static Task ChangeSettingsAsync<T>(Action<T> change, int storeId = 0) where T : ISettings, new() =>
        InScopeAsync(async services =>
        {
            var settingService = services.GetRequiredService<ISettingService>();
            var settings = await settingService.LoadSettingAsync<T>(storeId);
            change(settings);
            await settingService.SaveSettingAsync(settings, storeId);
            return settings;
        });

    public static Task<WarrantyRequest> InsertAsync(WarrantyRequest request) =>
        InScopeAsync(async services =>
        {
            await services.GetRequiredService<IWarrantyRequestService>().InsertWarrantyRequestAsync(request);
            // The same instance is returned, so callers can read the Id it received on insert.
            return request;
        });

    public static Task<WarrantyRequest> GetAsync(int id) =>
        InScopeAsync(services => services.GetRequiredService<IWarrantyRequestService>().GetWarrantyRequestByIdAsync(id));

    /// <summary>A valid registration of the seeded order's product; the fields given replace or add to it</summary>
    public static (string, string)[] RegistrationForm(params (string Key, string Value)[] fields)
    {
        var form = new Dictionary<string, string>
        {
            ["ProductSku"] = "BP-100", ["PlaceOfPurchased"] = "Parts shop", ["PricePaid"] = "49.90", ["PurchasedOn"] = "2026-11-20",
            ["Year"] = "2019", ["Make"] = "Volkswagen", ["ModelVehicle"] = "Golf", ["Address.FirstName"] = "John",
            ["Address.Email"] = "john@example.com", ["Address.CountryId"] = "1", ["address_attribute_1"] = "Mornings"
        };
        // Given fields replace a default with the same key or add a new one; an empty value stays
        // in the form as an empty field.
        foreach (var (key, value) in fields)
            form[key] = value;
        return form.Select(p => (p.Key, p.Value)).ToArray();
    }
}
