// Stand-in for nopCommerce's Nop.Services: the service interfaces the plugin calls, and plain in-memory
// implementations of them over MemoryDataStore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Claims;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Configuration;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Common;
using Nop.Core.Domain.Configuration;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Directory;
using Nop.Core.Domain.Gdpr;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Messages;
using Nop.Core.Domain.Orders;
using Nop.Core.Domain.Stores;
using Nop.Data;
using Nop.Data.Migrations;
using Nop.Services.Attributes;
using Nop.Services.Catalog;
using Nop.Services.Common;
using Nop.Services.Customers;
using Nop.Services.Directory;
using Nop.Services.Gdpr;
using Nop.Services.Helpers;
using Nop.Services.Localization;
using Nop.Services.Messages;
using Nop.Services.Orders;
using Nop.Services.Security;
using Nop.Services.Seo;
using Nop.Services.Stores;

namespace Nop.Services.Plugins
{
    public interface IPlugin
    {
        string GetConfigurationPageUrl();
        PluginDescriptor PluginDescriptor { get; set; }
        Task InstallAsync();
        Task UninstallAsync();
        Task UpdateAsync(string currentVersion, string targetVersion);
    }

    public abstract class BasePlugin : IPlugin
    {
        public virtual string GetConfigurationPageUrl() => null;

        public PluginDescriptor PluginDescriptor { get; set; }

        /// <summary>Runs the plugin's migrations up</summary>
        public virtual Task InstallAsync()
        {
            // Here the base class applies the plugin assembly's migrations. In nopCommerce the
            // base install does nothing and the plugin service runs the migrations, so here an
            // override that skips calling base creates no tables.
            MigrationManager.ApplyUpMigrations(GetType().Assembly);
            return Task.CompletedTask;
        }

        /// <summary>Runs the plugin's migrations down</summary>
        public virtual Task UninstallAsync()
        {
            MigrationManager.ApplyDownMigrations(GetType().Assembly);
            return Task.CompletedTask;
        }

        public virtual Task UpdateAsync(string currentVersion, string targetVersion) => Task.CompletedTask;
    }

    /// <summary>A plugin as its plugin.json describes it</summary>
    public class PluginDescriptor
    {
        public string SystemName { get; set; }
        public string FriendlyName { get; set; }
        public string Version { get; set; }
        public string FileName { get; set; }
        public bool Installed { get; set; }
        [System.Text.Json.Serialization.JsonIgnore]
        public Type PluginType { get; set; }

        public IPlugin Instance(IServiceProvider services)
        {
            var plugin = (IPlugin)ActivatorUtilities.CreateInstance(services, PluginType);
            plugin.PluginDescriptor = this;
            return plugin;
        }

        public async Task InstallAsync(IServiceProvider services)
        {
            await Instance(services).InstallAsync();
            // Only this in-memory flag records installation; it is not written back to
            // plugin.json, while nopCommerce persists its installed list to a file.
            Installed = true;
        }

        public async Task UninstallAsync(IServiceProvider services)
        {
            await Instance(services).UninstallAsync();
            Installed = false;
        }
    }
}

namespace Nop.Services.Cms
{
    public interface IWidgetPlugin : Plugins.IPlugin
    {
        Task<IList<string>> GetWidgetZonesAsync();
        Type GetWidgetViewComponent(string widgetZone);
    }
}

namespace Nop.Services.Events
{
    public interface IConsumer<T>
    {
        Task HandleEventAsync(T eventMessage);
    }

    public interface IEventPublisher
    {
        Task PublishAsync<TEvent>(TEvent @event);
    }

    public class EventPublisher(IServiceProvider services) : IEventPublisher
    {
        public async Task PublishAsync<TEvent>(TEvent @event)
        {
            foreach (var consumer in services.GetServices<IConsumer<TEvent>>())
                await consumer.HandleEventAsync(@event);
        }
    }
}

namespace Nop.Services.Configuration
{
    public interface ISettingService
    {
        ISettings LoadSetting(Type type, int storeId = 0);
        Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new();
        Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new();
        Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new();
        Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, bool overrideForStore, int storeId = 0) where T : ISettings, new();
        Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new();
        Task DeleteSettingAsync<T>() where T : ISettings, new();
    }

    /// <summary>Settings as "type.property" values per store; store 0 holds the values for all stores</summary>
    public class SettingService(MemoryDataStore data) : ISettingService
    {
        private List<Setting> Settings => data.Table<Setting>();

        private static string Key(Type type, string name) => $"{type.Name}.{name}".ToLowerInvariant();

        private Setting Find(string key, int storeId) => Settings.FirstOrDefault(s => s.Name == key && s.StoreId == storeId);

        private void Set(string key, object value, Type type, int storeId)
        {
            lock (Settings)
                (Find(key, storeId) ?? data.Insert(new Setting { Name = key, StoreId = storeId })).Value = JsonSerializer.Serialize(value, type);
        }

        public ISettings LoadSetting(Type type, int storeId = 0)
        {
            var settings = (ISettings)Activator.CreateInstance(type);
            foreach (var property in type.GetProperties().Where(p => p.CanWrite))
            {
                var setting = Find(Key(type, property.Name), storeId) ?? Find(Key(type, property.Name), 0);
                if (setting != null)
                    property.SetValue(settings, JsonSerializer.Deserialize(setting.Value, property.PropertyType));
            }
            return settings;
        }

        public Task<T> LoadSettingAsync<T>(int storeId = 0) where T : ISettings, new() => Task.FromResult((T)LoadSetting(typeof(T), storeId));

        public Task SaveSettingAsync<T>(T settings, int storeId = 0) where T : ISettings, new()
        {
            foreach (var property in typeof(T).GetProperties().Where(p => p.CanWrite))
                Set(Key(typeof(T), property.Name), property.GetValue(settings), property.PropertyType, storeId);
            return Task.CompletedTask;
        }

        public Task SaveSettingAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new()
        {
            Set(Key(typeof(T), keySelector.MemberName()), keySelector.Compile()(settings), typeof(TPropType), storeId);
            return Task.CompletedTask;
        }

        public Task SaveSettingOverridablePerStoreAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, bool overrideForStore, int storeId = 0) where T : ISettings, new()
        {
            if (overrideForStore || storeId == 0)
                return SaveSettingAsync(settings, keySelector, storeId);

            var key = Key(typeof(T), keySelector.MemberName());
            lock (Settings)
                Settings.RemoveAll(s => s.Name == key && s.StoreId == storeId);
            return Task.CompletedTask;
        }

        public Task<bool> SettingExistsAsync<T, TPropType>(T settings, Expression<Func<T, TPropType>> keySelector, int storeId = 0) where T : ISettings, new() =>
            Task.FromResult(Find(Key(typeof(T), keySelector.MemberName()), storeId) != null);

        public Task DeleteSettingAsync<T>() where T : ISettings, new()
        {
            lock (Settings)
                Settings.RemoveAll(s => s.Name.StartsWith(typeof(T).Name.ToLowerInvariant() + "."));
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Services.Localization
{
    public interface ILanguageService
    {
        Task<IList<Language>> GetAllLanguagesAsync();
    }

    public interface ILocalizationService
    {
        Task<string> GetResourceAsync(string resourceKey);
        Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null);
        Task DeleteLocaleResourcesAsync(IList<string> resourceNames, int? languageId = null);
        Task<string> GetLocalizedAsync<TEntity>(TEntity entity, Expression<Func<TEntity, string>> keySelector) where TEntity : BaseEntity;
        Task<string> GetLocalizedSettingAsync<TSettings>(TSettings settings, Expression<Func<TSettings, string>> keySelector, int languageId, int storeId, bool returnDefaultValue = true) where TSettings : ISettings;
        Task SaveLocalizedSettingAsync<TSettings>(TSettings settings, Expression<Func<TSettings, string>> keySelector, int languageId, string value, int storeId = 0) where TSettings : ISettings;
    }

    public class LocalizationService(MemoryDataStore data, IWorkContext workContext) : ILocalizationService
    {
        private List<LocaleStringResource> Resources => data.Table<LocaleStringResource>();

        private string Localized(string group, LambdaExpression keySelector, int entityId, int languageId)
        {
            var key = keySelector.MemberName();
            return data.Table<LocalizedProperty>().FirstOrDefault(p => p.LocaleKeyGroup == group && p.LocaleKey == key
                && p.EntityId == entityId && p.LanguageId == languageId)?.LocaleValue;
        }

        public async Task<string> GetResourceAsync(string resourceKey)
        {
            var languageId = (await workContext.GetWorkingLanguageAsync()).Id;
            return Resources.FirstOrDefault(r => r.LanguageId == languageId && string.Equals(r.ResourceName, resourceKey, StringComparison.InvariantCultureIgnoreCase))?.ResourceValue
                ?? resourceKey;
        }

        public Task AddOrUpdateLocaleResourceAsync(IDictionary<string, string> resources, int? languageId = null)
        {
            lock (Resources)
                foreach (var language in data.Table<Language>().Where(l => languageId == null || l.Id == languageId))
                    foreach (var (name, value) in resources)
                        (Resources.FirstOrDefault(r => r.LanguageId == language.Id && r.ResourceName == name)
                            ?? data.Insert(new LocaleStringResource { LanguageId = language.Id, ResourceName = name })).ResourceValue = value;
            return Task.CompletedTask;
        }

        public Task DeleteLocaleResourcesAsync(IList<string> resourceNames, int? languageId = null)
        {
            lock (Resources)
                Resources.RemoveAll(r => resourceNames.Contains(r.ResourceName) && (languageId == null || r.LanguageId == languageId));
            return Task.CompletedTask;
        }

        public async Task<string> GetLocalizedAsync<TEntity>(TEntity entity, Expression<Func<TEntity, string>> keySelector) where TEntity : BaseEntity =>
            Localized(typeof(TEntity).Name, keySelector, entity.Id, (await workContext.GetWorkingLanguageAsync()).Id) ?? keySelector.Compile()(entity);

        /// <summary>The value for the store and language, else the one for all stores, else (if asked) the setting's own value</summary>
        public Task<string> GetLocalizedSettingAsync<TSettings>(TSettings settings, Expression<Func<TSettings, string>> keySelector, int languageId, int storeId, bool returnDefaultValue = true) where TSettings : ISettings =>
            Task.FromResult(Localized(typeof(TSettings).Name, keySelector, storeId, languageId) ?? Localized(typeof(TSettings).Name, keySelector, 0, languageId)
                ?? (returnDefaultValue ? keySelector.Compile()(settings) : null));

        public Task SaveLocalizedSettingAsync<TSettings>(TSettings settings, Expression<Func<TSettings, string>> keySelector, int languageId, string value, int storeId = 0) where TSettings : ISettings
        {
            var properties = data.Table<LocalizedProperty>();
            var key = keySelector.MemberName();
            lock (properties)
            {
                properties.RemoveAll(p => p.LocaleKeyGroup == typeof(TSettings).Name && p.LocaleKey == key && p.EntityId == storeId && p.LanguageId == languageId);
                if (!string.IsNullOrEmpty(value))
                    data.Insert(new LocalizedProperty { LocaleKeyGroup = typeof(TSettings).Name, LocaleKey = key, EntityId = storeId, LanguageId = languageId, LocaleValue = value });
            }
            return Task.CompletedTask;
        }
    }
}

namespace Nop.Services.Security
{
    public static class StandardPermission
    {
        public static class Security
        {
            public const string ACCESS_ADMIN_PANEL = "Security.AccessAdminPanel";
        }

        public static class Orders
        {
            public const string ORDERS_CREATE_EDIT_DELETE = "Orders.CreateEditDelete";
        }
    }

    public interface IPermissionService
    {
        Task<bool> AuthorizeAsync(string permissionSystemName);
    }
}

namespace Nop.Services.Stores
{
    public interface IStoreService
    {
        Task<Store> GetStoreByIdAsync(int storeId);
        Task<IList<Store>> GetAllStoresAsync();
    }
}

namespace Nop.Services.Customers
{
    public interface ICustomerService
    {
        Task<Customer> GetCustomerByIdAsync(int customerId);
        Task<bool> IsRegisteredAsync(Customer customer, bool onlyActiveCustomerRoles = true);
        Task<Address> GetCustomerShippingAddressAsync(Customer customer);
        Task InsertCustomerAddressAsync(Customer customer, Address address);
    }
}

namespace Nop.Services.Common
{
    public interface IMiscPlugin : Plugins.IPlugin { }

    public static class NopCommonDefaults
    {
        public static string AddressAttributeControlName => "address_attribute_{0}";
    }

    public interface IAddressService
    {
        Task InsertAddressAsync(Address address);
        Task<Address> GetAddressByIdAsync(int addressId);
    }
}

namespace Nop.Services.Catalog
{
    public interface IProductService
    {
        Task<Product> GetProductByIdAsync(int productId);
        Task<Product> GetProductBySkuAsync(string sku);
        Task<IPagedList<Product>> SearchProductsAsync(int pageIndex = 0, int pageSize = int.MaxValue, IList<int> categoryIds = null,
            IList<int> manufacturerIds = null, ProductType? productType = null, string keywords = null, bool showHidden = false);
    }
}

namespace Nop.Services.Orders
{
    public interface IOrderService
    {
        Task<IPagedList<Order>> SearchOrdersAsync(int storeId = 0, int productId = 0, int customerId = 0,
            DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int pageIndex = 0, int pageSize = int.MaxValue);
    }
}

namespace Nop.Services.Directory
{
    public interface ICountryService
    {
        Task<IList<Country>> GetAllCountriesAsync(int languageId = 0);
    }
}

namespace Nop.Services.Attributes
{
    public interface IAttributeParser<TAttribute, TAttributeValue> where TAttribute : BaseEntity where TAttributeValue : BaseEntity
    {
        Task<string> ParseCustomAttributesAsync(IFormCollection form, string attributeControlName);
        Task<IList<string>> GetAttributeWarningsAsync(string attributesXml);
    }
}

namespace Nop.Services.Messages
{
    public interface INewsLetterSubscriptionService
    {
        Task<NewsLetterSubscription> GetNewsLetterSubscriptionByEmailAndStoreIdAsync(string email, int storeId);
        Task InsertNewsLetterSubscriptionAsync(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents = true);
        Task UpdateNewsLetterSubscriptionAsync(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents = true);
    }

    public interface INotificationService
    {
        void SuccessNotification(string message, bool persistForTheNextRequest = true);
        void ErrorNotification(string message, bool persistForTheNextRequest = true);
    }

    /// <summary>Keeps notifications in TempData, one "type:message" a line, until the admin layout shows them</summary>
    public class NotificationService(IHttpContextAccessor httpContextAccessor, ITempDataDictionaryFactory tempDataFactory) : INotificationService
    {
        public const string TempDataKey = "nop.notifications";

        /// <summary>
        /// persistForTheNextRequest is ignored and messages always go to TempData. When the flag is
        /// false, nopCommerce puts them in ViewData for the current request instead.
        /// </summary>
        public void SuccessNotification(string message, bool persistForTheNextRequest = true) => Add("success", message);

        public void ErrorNotification(string message, bool persistForTheNextRequest = true) => Add("error", message);

        private void Add(string type, string message)
        {
            var tempData = tempDataFactory.GetTempData(httpContextAccessor.HttpContext);
            tempData[TempDataKey] = $"{tempData.Peek(TempDataKey)}{type}:{message}\n";
        }
    }
}

namespace Nop.Services.Gdpr
{
    public interface IGdprService
    {
        Task InsertLogAsync(Customer customer, int consentId, GdprRequestType requestType, string requestDetails);
    }
}

namespace Nop.Services.Seo
{
    public interface IUrlRecordService
    {
        Task<string> GetSeNameAsync(Product product, int? languageId = null);
    }
}

namespace Nop.Services.Helpers
{
    public interface IDateTimeHelper
    {
        Task<DateTime> ConvertToUserTimeAsync(DateTime dt, DateTimeKind sourceDateTimeKind);
        DateTime ConvertToUtcTime(DateTime dt, TimeZoneInfo sourceTimeZone);
        Task<TimeZoneInfo> GetCurrentTimeZoneAsync();
    }
}

namespace Nop.Services
{
    public static class ExpressionExtensions
    {
        /// <summary>The name of the property a selector such as x => x.Name reads</summary>
        public static string MemberName(this LambdaExpression selector) => ((MemberExpression)selector.Body).Member.Name;
    }

    /// <summary>The host's contexts and data services over the in-memory store; users' time zone is UTC</summary>
    public class NopServices(MemoryDataStore data, IHttpContextAccessor httpContextAccessor) : IStoreContext, IWorkContext, IWebHelper,
        IStoreService, ILanguageService, ICustomerService, IAddressService, IProductService, IOrderService, ICountryService,
        INewsLetterSubscriptionService, IGdprService, IUrlRecordService, IDateTimeHelper, IPermissionService,
        IAttributeParser<AddressAttribute, AddressAttributeValue>
    {
        public const string LanguageCookie = "nop.language";
        public const string StoreScopeCookie = "nop.storescope";

        private HttpContext Http => httpContextAccessor.HttpContext;

        private int Cookie(string name) => int.TryParse(Http?.Request.Cookies[name], out var value) ? value : 0;

        private static Task<IList<T>> All<T>(IEnumerable<T> items) => Task.FromResult<IList<T>>(items.ToList());

        /// <summary>
        /// Matches the request host against Hosts as one exact value, where nopCommerce treats
        /// Hosts as a comma-separated list. With no match the first store is used, as in
        /// nopCommerce.
        /// </summary>
        public Task<Store> GetCurrentStoreAsync() =>
            Task.FromResult(data.Table<Store>().FirstOrDefault(s => s.Hosts == Http?.Request.Host.Host) ?? data.Table<Store>().First());

        /// <summary>
        /// Read from a cookie here, where nopCommerce keeps the scope as an attribute of the
        /// signed-in customer. A cookie that is missing or not a number gives 0, meaning all
        /// stores.
        /// </summary>
        public Task<int> GetActiveStoreScopeConfigurationAsync() => Task.FromResult(data.Table<Store>().Count > 1 ? Cookie(StoreScopeCookie) : 0);

        /// <summary>The signed-in customer, else the guest</summary>
        public Task<Customer> GetCurrentCustomerAsync()
        {
            var id = int.TryParse(Http?.User.FindFirstValue(ClaimTypes.NameIdentifier), out var value) ? value : 0;
            // Every visitor who is not signed in shares the first unregistered customer, where
            // nopCommerce creates a guest record per visitor and tracks it by cookie. This throws
            // when no unregistered customer exists.
            return Task.FromResult(data.Table<Customer>().FirstOrDefault(c => c.Id == id) ?? data.Table<Customer>().First(c => !c.IsRegistered));
        }

        /// <summary>
        /// The language comes from a cookie, else the first language. nopCommerce reads it from the
        /// customer record and can fall back to the store's default or the browser's language.
        /// </summary>
        public Task<Language> GetWorkingLanguageAsync() =>
            Task.FromResult(data.Table<Language>().FirstOrDefault(l => l.Id == Cookie(LanguageCookie)) ?? data.Table<Language>().First());

        public string GetStoreLocation() => $"{Http.Request.Scheme}://{Http.Request.Host}/";

        public Task<Store> GetStoreByIdAsync(int storeId) => Task.FromResult(data.Table<Store>().FirstOrDefault(s => s.Id == storeId));

        public Task<IList<Store>> GetAllStoresAsync() => All(data.Table<Store>());

        public Task<IList<Language>> GetAllLanguagesAsync() => All(data.Table<Language>());

        public Task<Customer> GetCustomerByIdAsync(int customerId) => Task.FromResult(data.Table<Customer>().FirstOrDefault(c => c.Id == customerId));

        /// <summary>
        /// Reads the flag and ignores onlyActiveCustomerRoles, where nopCommerce decides by the
        /// Registered role.
        /// </summary>
        public Task<bool> IsRegisteredAsync(Customer customer, bool onlyActiveCustomerRoles = true) => Task.FromResult(customer.IsRegistered);

        public Task<Address> GetCustomerShippingAddressAsync(Customer customer) =>
            Task.FromResult(data.Table<Address>().FirstOrDefault(a => a.Id == customer.ShippingAddressId));

        public Task InsertCustomerAddressAsync(Customer customer, Address address)
        {
            customer.AddressIds.Add(address.Id);
            return Task.CompletedTask;
        }

        public Task InsertAddressAsync(Address address) => Task.FromResult(data.Insert(address));

        public Task<Address> GetAddressByIdAsync(int addressId) => Task.FromResult(data.Table<Address>().FirstOrDefault(a => a.Id == addressId));

        public Task<Product> GetProductByIdAsync(int productId) => Task.FromResult(data.Table<Product>().FirstOrDefault(p => p.Id == productId));

        /// <summary>
        /// A null SKU throws at Trim here, where nopCommerce returns null for a null or empty SKU.
        /// </summary>
        public Task<Product> GetProductBySkuAsync(string sku) =>
            Task.FromResult(data.Table<Product>().FirstOrDefault(p => string.Equals(p.Sku, sku.Trim(), StringComparison.InvariantCultureIgnoreCase)));

        /// <summary>Products by name keywords, type, and any of the categories and manufacturers (0 meaning any)</summary>
        public Task<IPagedList<Product>> SearchProductsAsync(int pageIndex = 0, int pageSize = int.MaxValue, IList<int> categoryIds = null,
            IList<int> manufacturerIds = null, ProductType? productType = null, string keywords = null, bool showHidden = false)
        {
            // showHidden is ignored and keywords match names only. In nopCommerce, showHidden
            // false leaves out unpublished products.
            var categories = categoryIds?.Where(id => id > 0).ToList() ?? new();
            var manufacturers = manufacturerIds?.Where(id => id > 0).ToList() ?? new();
            var query = data.Table<Product>().Where(p => (categories.Count == 0 || categories.Contains(p.CategoryId))
                && (manufacturers.Count == 0 || manufacturers.Contains(p.ManufacturerId))
                && (productType == null || p.ProductType == productType)
                && (string.IsNullOrWhiteSpace(keywords) || p.Name.Contains(keywords.Trim(), StringComparison.InvariantCultureIgnoreCase)));
            return Task.FromResult<IPagedList<Product>>(new PagedList<Product>(query.AsQueryable(), pageIndex, pageSize));
        }

        public Task<IPagedList<Order>> SearchOrdersAsync(int storeId = 0, int productId = 0, int customerId = 0,
            DateTime? createdFromUtc = null, DateTime? createdToUtc = null, int pageIndex = 0, int pageSize = int.MaxValue)
        {
            var query = data.Table<Order>().Where(o => (storeId == 0 || o.StoreId == storeId) && (customerId == 0 || o.CustomerId == customerId)
                && (productId == 0 || o.ProductIds.Contains(productId))
                && (createdFromUtc == null || createdFromUtc <= o.CreatedOnUtc) && (createdToUtc == null || createdToUtc >= o.CreatedOnUtc));
            return Task.FromResult<IPagedList<Order>>(new PagedList<Order>(query.OrderByDescending(o => o.CreatedOnUtc).AsQueryable(), pageIndex, pageSize));
        }

        /// <summary>
        /// Sorted by name only and not localized, where nopCommerce sorts by display order, then by
        /// name.
        /// </summary>
        public Task<IList<Country>> GetAllCountriesAsync(int languageId = 0) => All(data.Table<Country>().OrderBy(c => c.Name));

        public Task<NewsLetterSubscription> GetNewsLetterSubscriptionByEmailAndStoreIdAsync(string email, int storeId) =>
            Task.FromResult(data.Table<NewsLetterSubscription>().FirstOrDefault(s => s.StoreId == storeId
                && string.Equals(s.Email, email, StringComparison.InvariantCultureIgnoreCase)));

        /// <summary>
        /// Neither insert nor update uses publishSubscriptionEvents, so no subscribe or unsubscribe
        /// event is ever published, which nopCommerce does when the flag is true.
        /// </summary>
        public Task InsertNewsLetterSubscriptionAsync(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents = true) =>
            Task.FromResult(data.Insert(newsLetterSubscription));

        /// <summary>The subscription is the stored object itself: nothing more to write</summary>
        public Task UpdateNewsLetterSubscriptionAsync(NewsLetterSubscription newsLetterSubscription, bool publishSubscriptionEvents = true) => Task.CompletedTask;

        public Task InsertLogAsync(Customer customer, int consentId, GdprRequestType requestType, string requestDetails) =>
            Task.FromResult(data.Insert(new GdprLog { CustomerId = customer.Id, ConsentId = consentId, RequestType = requestType, RequestDetails = requestDetails }));

        /// <summary>
        /// Derives the slug from the name on each call and ignores languageId, where nopCommerce
        /// reads stored URL records. For example, "Blue Shirt (XL)" is lowercased, each run of
        /// other characters becomes "-", and the trailing "-" is trimmed, giving "blue-shirt-xl".
        /// </summary>
        public Task<string> GetSeNameAsync(Product product, int? languageId = null) =>
            Task.FromResult(Regex.Replace(product.Name.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-'));

        /// <summary>
        /// Returns the time unchanged and marks it as UTC, whatever its source kind, where
        /// nopCommerce converts it from that kind to the user's time zone.
        /// </summary>
        public Task<DateTime> ConvertToUserTimeAsync(DateTime dt, DateTimeKind sourceDateTimeKind) => Task.FromResult(DateTime.SpecifyKind(dt, DateTimeKind.Utc));

        public DateTime ConvertToUtcTime(DateTime dt, TimeZoneInfo sourceTimeZone) =>
            TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(dt, DateTimeKind.Unspecified), sourceTimeZone);

        public Task<TimeZoneInfo> GetCurrentTimeZoneAsync() => Task.FromResult(TimeZoneInfo.Utc);

        /// <summary>Every permission belongs to administrators</summary>
        public async Task<bool> AuthorizeAsync(string permissionSystemName) => (await GetCurrentCustomerAsync()).IsAdministrator;

        /// <summary>The entered address attributes, as "id=value" pairs of a query string</summary>
        public Task<string> ParseCustomAttributesAsync(IFormCollection form, string attributeControlName) =>
            Task.FromResult(QueryString.Create(data.Table<AddressAttribute>()
                .Select(a => KeyValuePair.Create(a.Id.ToString(), form[string.Format(attributeControlName, a.Id)].ToString()))
                .Where(p => !string.IsNullOrWhiteSpace(p.Value))).ToString());

        /// <summary>
        /// Parses the query-string form that ParseCustomAttributesAsync above builds, such as
        /// ?3=Blue, where nopCommerce parses XML. The warnings are fixed English text, not locale
        /// resources.
        /// </summary>
        public Task<IList<string>> GetAttributeWarningsAsync(string attributesXml)
        {
            var entered = QueryHelpers.ParseQuery(attributesXml);
            return All(data.Table<AddressAttribute>().Where(a => a.IsRequired && !entered.ContainsKey(a.Id.ToString())).Select(a => $"Please enter {a.Name}"));
        }
    }
}
