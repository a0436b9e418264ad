// Stand-in for nopCommerce's Nop.Web and its admin area: base controllers, the models and model factories
// the plugin calls, and the mapping between entities and models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Nop.Core;
using Nop.Core.Configuration;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Common;
using Nop.Core.Domain.Directory;
using Nop.Core.Domain.Stores;
using Nop.Core.Infrastructure.Mapper;
using Nop.Data;
using Nop.Services.Localization;
using Nop.Services.Security;
using Nop.Web.Framework.Controllers;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.Filters;
using Nop.Web.Framework.Mvc.ModelBinding;
using Nop.Web.Models.Customer;

namespace Nop.Web.Controllers
{
    public abstract class BasePublicController : BaseController;
}

namespace Nop.Web.Models.Common
{
    public record AddressModel : BaseNopEntityModel
    {
        [NopResourceDisplayName("Address.Fields.FirstName")]
        public string FirstName { get; set; }
        [NopResourceDisplayName("Address.Fields.LastName")]
        public string LastName { get; set; }
        [NopResourceDisplayName("Address.Fields.Email")]
        public string Email { get; set; }
        [NopResourceDisplayName("Address.Fields.Country")]
        public int? CountryId { get; set; }
        public int? StateProvinceId { get; set; }
        [NopResourceDisplayName("Address.Fields.City")]
        public string City { get; set; }
        [NopResourceDisplayName("Address.Fields.Address1")]
        public string Address1 { get; set; }
        [NopResourceDisplayName("Address.Fields.ZipPostalCode")]
        public string ZipPostalCode { get; set; }
        [NopResourceDisplayName("Address.Fields.PhoneNumber")]
        public string PhoneNumber { get; set; }
        public IList<SelectListItem> AvailableCountries { get; set; } = new List<SelectListItem>();
        public IList<AddressAttribute> CustomAddressAttributes { get; set; } = new List<AddressAttribute>();
    }
}

namespace Nop.Web.Models.Customer
{
    public enum CustomerNavigationEnum
    {
        Info = 0,
        Orders = 20
    }

    public record CustomerNavigationItemModel : BaseNopModel
    {
        public string RouteName { get; set; }
        public string Title { get; set; }
        public int Tab { get; set; }
    }

    public record CustomerNavigationModel : BaseNopModel
    {
        public IList<CustomerNavigationItemModel> CustomerNavigationItems { get; set; } = new List<CustomerNavigationItemModel>();
        public int SelectedTab { get; set; }
    }
}

namespace Nop.Web.Factories
{
    public interface ICustomerModelFactory
    {
        Task<CustomerNavigationModel> PrepareCustomerNavigationModelAsync(int selectedTabId = 0);
    }

    public interface IAddressModelFactory
    {
        Task PrepareAddressModelAsync(Models.Common.AddressModel model, Address address, bool excludeProperties, AddressSettings addressSettings,
            Func<Task<IList<Country>>> loadCountries = null, bool loadStates = true);
    }

    /// <summary>The host's model factories, public and admin</summary>
    public class NopModelFactories(MemoryDataStore data, ILocalizationService localizationService) : ICustomerModelFactory, IAddressModelFactory,
        Areas.Admin.Factories.IAddressModelFactory, Areas.Admin.Factories.IBaseAdminModelFactory
    {
        /// <summary>
        /// Gives only the customer-info tab, whereas nopCommerce's factory also adds further
        /// account tabs, such as addresses and orders, according to the customer settings.
        /// </summary>
        public async Task<CustomerNavigationModel> PrepareCustomerNavigationModelAsync(int selectedTabId = 0) => new()
        {
            SelectedTab = selectedTabId,
            CustomerNavigationItems = { new() { RouteName = "CustomerInfo", Title = await localizationService.GetResourceAsync("Account.CustomerInfo"), Tab = (int)CustomerNavigationEnum.Info } }
        };

        /// <summary>
        /// The addressSettings and loadStates arguments are ignored in this stub, so no state list
        /// is loaded and no field flags are set, unlike nopCommerce's factory, which uses both.
        /// </summary>
        public async Task PrepareAddressModelAsync(Models.Common.AddressModel model, Address address, bool excludeProperties, AddressSettings addressSettings,
            Func<Task<IList<Country>>> loadCountries = null, bool loadStates = true)
        {
            if (address != null && !excludeProperties)
                AutoMapperConfiguration.Mapper.Map(address, model);

            if (loadCountries != null)
            {
                model.AvailableCountries.Add(new SelectListItem(await localizationService.GetResourceAsync("Address.SelectCountry"), "0"));
                foreach (var country in await loadCountries())
                    model.AvailableCountries.Add(new SelectListItem(country.Name, country.Id.ToString(), country.Id == model.CountryId));
            }

            model.CustomAddressAttributes = data.Table<AddressAttribute>().ToList();
        }

        public Task PrepareAddressModelAsync(Areas.Admin.Models.Common.AddressModel model, Address address = null)
        {
            model.CountryName = data.Table<Country>().FirstOrDefault(c => c.Id == address?.CountryId)?.Name;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The withSpecialDefaultItem flag is ignored by all four of these methods, which always
        /// start the list with "All" (value 0); nopCommerce adds that item only when the flag is
        /// true.
        /// </summary>
        public Task PrepareStoresAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true) =>
            PrepareAsync(items, data.Table<Store>().Select(s => (s.Id, s.Name)));

        public Task PrepareCategoriesAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true) =>
            PrepareAsync(items, data.Table<Category>().Select(c => (c.Id, c.Name)));

        public Task PrepareManufacturersAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true) =>
            PrepareAsync(items, data.Table<Manufacturer>().Select(m => (m.Id, m.Name)));

        public Task PrepareProductTypesAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true) =>
            PrepareAsync(items, Enum.GetValues<ProductType>().Select(t => ((int)t, t.ToString())));

        /// <summary>"All" (value 0), then the options</summary>
        private async Task PrepareAsync(IList<SelectListItem> items, IEnumerable<(int Id, string Name)> options)
        {
            items.Add(new SelectListItem(await localizationService.GetResourceAsync("Admin.Common.All"), "0"));
            foreach (var (id, name) in options)
                items.Add(new SelectListItem(name, id.ToString()));
        }
    }
}

namespace Nop.Web.Areas.Admin.Models.Common
{
    public record AddressModel : BaseNopEntityModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string CountryName { get; set; }
        public string City { get; set; }
        public string Address1 { get; set; }
        public string ZipPostalCode { get; set; }
        public string PhoneNumber { get; set; }
    }

    public enum SystemWarningLevel
    {
        CopyrightRemovalKey
    }

    public record SystemWarningModel : BaseNopModel
    {
        public SystemWarningLevel Level { get; set; }
        public string Text { get; set; }
        public bool DontEncode { get; set; }
    }

    public class SystemWarningCreatedEvent
    {
        public IList<SystemWarningModel> SystemWarnings { get; } = new List<SystemWarningModel>();
    }
}

namespace Nop.Web.Areas.Admin.Models.Catalog
{
    public record ProductModel : BaseNopEntityModel
    {
        public string Name { get; set; }
        public string Sku { get; set; }
        public decimal Price { get; set; }
        public string SeName { get; set; }
    }
}

namespace Nop.Web.Areas.Admin.Factories
{
    public interface IAddressModelFactory
    {
        Task PrepareAddressModelAsync(Models.Common.AddressModel model, Address address = null);
    }

    public interface IBaseAdminModelFactory
    {
        Task PrepareStoresAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true);
        Task PrepareCategoriesAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true);
        Task PrepareManufacturersAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true);
        Task PrepareProductTypesAsync(IList<SelectListItem> items, bool withSpecialDefaultItem = true);
    }
}

namespace Nop.Web.Areas.Admin.Infrastructure.Mapper
{
    /// <summary>The host's own maps between entities and models</summary>
    public class HostMapperConfiguration : Profile, IOrderedMapperProfile
    {
        public HostMapperConfiguration()
        {
            CreateMap<Address, Web.Models.Common.AddressModel>().ReverseMap();
            CreateMap<Address, Models.Common.AddressModel>();
            CreateMap<Product, Models.Catalog.ProductModel>();
        }

        public int Order => 0;
    }
}

namespace Nop.Web.Areas.Admin.Infrastructure.Mapper.Extensions
{
    public static class MappingExtensions
    {
        public static TModel ToModel<TModel>(this BaseEntity entity) => AutoMapperConfiguration.Mapper.Map<TModel>(entity);

        public static TModel ToModel<TModel>(this BaseEntity entity, TModel model) =>
            (TModel)AutoMapperConfiguration.Mapper.Map(entity, model, entity.GetType(), typeof(TModel));

        public static TModel ToSettingsModel<TModel>(this ISettings settings) => AutoMapperConfiguration.Mapper.Map<TModel>(settings);

        public static TSettings ToSettings<TSettings>(this ISettingsModel model, TSettings settings) =>
            (TSettings)AutoMapperConfiguration.Mapper.Map(model, settings, model.GetType(), typeof(TSettings));
    }
}

namespace Nop.Web.Areas.Admin.Controllers
{
    /// <summary>The admin area: for administrators only</summary>
    [Area("Admin")]
    [CheckPermission(StandardPermission.Security.ACCESS_ADMIN_PANEL)]
    public abstract class BaseAdminController : BaseController;
}
