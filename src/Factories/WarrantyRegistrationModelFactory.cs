/*
 * Builds the view models for a warranty registration plugin: the registration form, the current
 * customer's list of warranty requests, and the details of one request. Each public method reads
 * the working language, current store or current customer from the context services. It then pulls
 * records from the catalog, customer, newsletter and warranty services and copies them into a
 * model. The settings objects and services are injected once and only read afterwards, so the
 * methods can be called in any order.
 */
using Microsoft.AspNetCore.Http;
using Nop.Core;
using Nop.Core.Domain.Common;
using Nop.Core.Domain.Customers;
using Nop.Core.Domain.Security;
using Nop.Services.Localization;
using Nop.Services.Seo;
using Nop.Web.Factories;
using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
using MelveVo.Plugin.Misc.WarrantyRegistration.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using Nop.Services.Messages;
using Nop.Services.Customers;
using Nop.Web.Models.Customer;
using Nop.Services.Catalog;
using Nop.Services.Helpers;
using Nop.Services.Directory;
using Nop.Core.Domain.Catalog;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Factories;
/// <summary>
/// Reads from services and settings and never writes back; every method returns a model for a view
/// to render.
/// </summary>
public class WarrantyRegistrationModelFactory : IWarrantyRegistrationModelFactory
{
    private readonly ICustomerModelFactory _customerModelFactory;
    private readonly IAddressModelFactory _addressModelFactory;
    private readonly IWarrantyRequestService _warrantyRequestService;
    private readonly IProductService _productService;
    private readonly IWorkContext _workContext;
    private readonly IStoreContext _storeContext;
    private readonly ILocalizationService _localizationService;
    private readonly ICustomerService _customerService;
    private readonly ICountryService _countryService;
    private readonly IUrlRecordService _urlRecordService;
    private readonly INewsLetterSubscriptionService _newsLetterSubscriptionService;
    private readonly IDateTimeHelper _dateTimeHelper;
    private readonly AddressSettings _addressSettings;
    private readonly CustomerSettings _customerSettings;    
    private readonly SecuritySettings _securitySettings;
    private readonly CaptchaSettings _captchaSettings;
    private readonly WarrantyRegistrationSettings _warrantyRegistrationSettings;

    /// <summary>
    /// Copied once from the plugin settings in the constructor, so a later change to that setting
    /// does not reach an instance that already exists.
    /// </summary>
    private bool debug;
    private readonly ZENDATRALogger _log;

    #region Ctor

    public WarrantyRegistrationModelFactory(
        ICustomerModelFactory customerModelFactory,
        IAddressModelFactory addressModelFactory,
        IWarrantyRequestService warrantyRequestService,
        IProductService productService,
        IWorkContext workContext,
        IStoreContext storeContext,
        ILocalizationService localizationService,
        ICustomerService customerService,
        ICountryService countryService,
        IUrlRecordService urlRecordService,
        INewsLetterSubscriptionService newsLetterSubscriptionService,
        IDateTimeHelper dateTimeHelper,
        AddressSettings addressSettings,
        CustomerSettings customerSettings,        
        SecuritySettings securitySettings,
        CaptchaSettings captchaSettings,
        WarrantyRegistrationSettings warrantyRegistrationSettings)
    {
        _customerModelFactory = customerModelFactory;
        _addressModelFactory = addressModelFactory;
        _warrantyRequestService = warrantyRequestService;
        _productService = productService;
        _workContext = workContext;
        _storeContext = storeContext;
        _localizationService = localizationService;
        _customerService = customerService;
        _countryService = countryService;
        _urlRecordService = urlRecordService;
        _newsLetterSubscriptionService = newsLetterSubscriptionService;
        _dateTimeHelper = dateTimeHelper;
        _addressSettings = addressSettings;
        _customerSettings = customerSettings;        
        _securitySettings = securitySettings;
        _captchaSettings = captchaSettings;
        _warrantyRegistrationSettings = warrantyRegistrationSettings;

        // The flag must be read before the logger is built, because the same value is passed into
        // the logger's constructor.
        debug = _warrantyRegistrationSettings.showDebugInfo;
        _log = new ZENDATRALogger(debug);
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Skips the logger call entirely when debug output is off, instead of relying on the logger to
    /// ignore the message.
    /// </summary>
    private async Task LogMessageAsync(string message)
    {
        if (debug)
            await _log.LogMessageAsync(message);
    }

    #endregion
    #region Methods

    /// <summary>
    /// Prepare the precess warranty model
    /// </summary>
    /// <param name="model">Warranty item model</param>
    /// <returns>Warranty item model</returns>
    public virtual async Task<WarrantyModel> PrepareWarrantyModelAsync(WarrantyModel model)
    {
        //load other parameters for displaying on the page  
        var language = await _workContext.GetWorkingLanguageAsync();
        var store = await _storeContext.GetCurrentStoreAsync();
        var customer = await _workContext.GetCurrentCustomerAsync();

        // May be null or blank for a guest customer; the newsletter check below tests for that
        // before looking up a subscription.
        var customerEmail = customer.Email;
        // Can be null when the customer has no shipping address; the address factory below then
        // receives no address to copy from.
        var shippingAddress = await _customerService.GetCustomerShippingAddressAsync(customer);



        // Prepara il Modello dell'indirizzo senza caricare esplicitamente i paesi
        if (model == null)
            model = new WarrantyModel();

        // Fills model.Address from the customer's shipping address. Countries are passed as a
        // delegate for the working language, so the list is fetched only if the address factory
        // invokes it, and states are not loaded at all.
        await _addressModelFactory.PrepareAddressModelAsync(model.Address,
            address: shippingAddress,
            excludeProperties: false,
            addressSettings: _addressSettings,
            // Passa la funzione locale per caricare i paesi quando necessario
            loadCountries: async () => await _countryService.GetAllCountriesAsync(language.Id), 
            loadStates: false);


        // Uses the description localized for both the working language and the current store, not
        // the raw setting value.
        model.Description = await _localizationService.GetLocalizedSettingAsync(_warrantyRegistrationSettings, x => x.Description, language.Id, store.Id);
        // Copies the global anti-spam switches so the view knows whether to render the honeypot
        // field and the captcha.
        model.HoneypotEnabled = _securitySettings.HoneypotEnabled;
        model.DisplayCaptcha = _captchaSettings.Enabled;

        // The newsletter checkbox is offered, and pre-checked, only when newsletters are enabled.
        // It is then hidden again if the customer's email already has an active subscription in
        // this store. For example, a guest with no email gets both flags true, while a customer
        // whose subscription is active gets both flags false.
        if (_customerSettings.NewsletterEnabled)
        {
            model.NewsletterEnabled = true;
            model.Newsletter = true;
            if (!string.IsNullOrWhiteSpace(customerEmail))
            {
                var newsLetterSubscription = await _newsLetterSubscriptionService.GetNewsLetterSubscriptionByEmailAndStoreIdAsync(customer.Email, store.Id);
                if (newsLetterSubscription != null && newsLetterSubscription.Active)
                {
                    model.NewsletterEnabled = false;
                    model.Newsletter = false;
                }
            }
        }
        
        // Returns the caller's instance when one was passed in, or the newly created one.
        return model;
    }
    /// <summary>
    /// Prepare the customer warranty list model
    /// </summary>
    /// <returns>
    /// A task that represents the asynchronous operation
    /// The task result contains the customer warranty list model
    /// </returns>
    public virtual async Task<WarrantyListModel> PrepareWarrantyListModelAsync()
    {
        // The customer navigation is built with the Orders entry as the selected tab.
        var model = new WarrantyListModel
        {
            NavigationModel = await _customerModelFactory.PrepareCustomerNavigationModelAsync((int)CustomerNavigationEnum.Orders)
        };

        var store = await _storeContext.GetCurrentStoreAsync();
        var customer = await _workContext.GetCurrentCustomerAsync();

        //warranty requests
        var warrantyRequests = await _warrantyRequestService.SearchWarrantyRequestsAsync(store.Id, 0, customer.Id,
            pageIndex: 0, pageSize: int.MaxValue);

        foreach (var warrantyRequest in warrantyRequests)
        {
            // Year, make and model are always joined with spaces, and each optional part is
            // appended only when it is not blank. For example, 2019, "Ford", "F-150", sub-model
            // "XLT", a blank engine and VIN "ABC123" give "2019 Ford F-150 XLT ABC123".
            var vehicle = $"{warrantyRequest.Year} {warrantyRequest.Make} {warrantyRequest.ModelVehicle}";
            if (!string.IsNullOrWhiteSpace(warrantyRequest.SubModel))
            {
                vehicle += " " + warrantyRequest.SubModel;
            }
            if (!string.IsNullOrWhiteSpace(warrantyRequest.Engine))
            {
                vehicle += " " + warrantyRequest.Engine;
            }
            if (!string.IsNullOrWhiteSpace(warrantyRequest.VIN))
            {
                vehicle += " " + warrantyRequest.VIN;
            }

            model.CustomerWarranties.Add(new WarrantyListModel.CustomerWarrantyInfoModel
            {
                Id = warrantyRequest.Id,
                PurchasedOn = await _dateTimeHelper.ConvertToUserTimeAsync(warrantyRequest.PurchasedOnUtc, DateTimeKind.Utc),
                ProductSku = warrantyRequest.ProductSku,
                PlaceOfPurchased = warrantyRequest.PlaceOfPurchased,
                PricePaid = warrantyRequest.PricePaid,
                Vehicle = vehicle
            });
        }

        return model;
    }

    /// <summary>
    /// Prepare warranty details model
    /// </summary>
    /// <param name="warrantyRequest">Warranty request item</param>
    /// <returns>
    /// A task that represents the asynchronous operation
    /// The task result contains the warranty details model
    /// </returns>
    public virtual async Task<WarrantyDetailsModel> PrepareWarrantyDetailsAsync(WarrantyRequest warrantyRequest)
    {
        // A null request yields a null model, so the caller has to handle the missing record.
        if (warrantyRequest == null)
            return null;

        // The vehicle fields are copied separately here instead of being joined into one string as
        // in the list model.
        var model = new WarrantyDetailsModel
        {
            Id = warrantyRequest.Id,
            OrderId = warrantyRequest.OrderId,
            PurchasedOn = await _dateTimeHelper.ConvertToUserTimeAsync(warrantyRequest.PurchasedOnUtc, DateTimeKind.Utc),
            ProductSku = warrantyRequest.ProductSku,
            PlaceOfPurchased = warrantyRequest.PlaceOfPurchased,
            PricePaid = warrantyRequest.PricePaid,
            Year = warrantyRequest.Year,
            Make = warrantyRequest.Make,
            ModelVehicle = warrantyRequest.ModelVehicle,
            SubModel = warrantyRequest.SubModel,
            Engine = warrantyRequest.Engine,
            VIN = warrantyRequest.VIN
        };

        // A ProductId of 0 means no linked product. In that case, or when the product can no
        // longer be found, ProductId, ProductName and ProductSeName keep their default values.
        if (warrantyRequest.ProductId != 0)
        {
            var product = await _productService.GetProductByIdAsync(warrantyRequest.ProductId);
            if (product != null)
            {
                model.ProductId = product.Id;
                // The product name is localized for the current working language.
                model.ProductName = await _localizationService.GetLocalizedAsync(product, p => p.Name);

                // The product's search-engine name, which the view can use to build a link to the
                // product page.
                model.ProductSeName = await _urlRecordService.GetSeNameAsync(product);
            }
        }

        return model;
    }
    #endregion
}
