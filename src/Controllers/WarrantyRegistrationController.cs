/*
 * Runs the public warranty registration form and the customer's own warranty pages. The GET
 * Register shows the form. The POST validates the captcha, the honeypot and the custom address
 * attributes, then stores an address linked to the current customer. It next creates a warranty
 * request, tied to a product by SKU and to a nearby order where one is found, and finally applies
 * the newsletter choice. CustomerWarranties and WarrantyDetails render a list and a single record,
 * limited to registered customers or to the owning customer. Every view path comes from
 * ResolveViewPathHelper, and debug logging depends on a settings flag read when the controller is
 * built.
 */
namespace MelveVo.Plugin.Misc.WarrantyRegistration.Controllers
{
  using System;
  using System.Threading.Tasks;
  using Microsoft.AspNetCore.Mvc;
  using Microsoft.AspNetCore.Http;
  using Nop.Services.Stores;
  using Nop.Services.Catalog;
  using Nop.Services.Orders;
  using Nop.Core;
  using Nop.Web.Controllers;
  using Nop.Services.Security;
  using Nop.Web.Framework.Mvc;
  using Nop.Web.Framework.Mvc.Filters;
  using Nop.Services.Customers;
  using Nop.Core.Domain.Common;
  using Nop.Core.Domain.Customers;
  using Nop.Core.Domain.Stores;
  using Nop.Data;
  using Nop.Services.Common;
  using Nop.Services.Directory;
  using Nop.Services.Localization;
  using Nop.Services.Attributes;
  using MelveVo.Plugin.Misc.WarrantyRegistration.Factories;
  using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
  using MelveVo.Plugin.Misc.WarrantyRegistration.Models;
  using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
  using MelveVo.Plugin.Misc.WarrantyRegistration.Helpers;
  using System.Linq;
  using System.Text;
  using Nop.Services.Messages;
  using Nop.Core.Domain.Messages;
  using Nop.Services.Gdpr;
  using Nop.Core.Domain.Gdpr;
  using Nop.Core.Domain.Security;

  /// <summary>
  /// The primary constructor parameters are copied into the readonly fields below, so the actions
  /// use only those fields.
  /// </summary>
  public class WarrantyRegistrationController(
    IWarrantyRegistrationModelFactory warrantyRegistrationModelFactory,
    IWarrantyRequestService warrantyRequestService,
    IProductService productService,
    IOrderService orderService,
    IStoreContext storeContext,
    IWorkContext workContext,
    ICustomerService customerService,
    ILocalizationService localizationService,
    IAddressService addressService,
    INewsLetterSubscriptionService newsLetterSubscriptionService,
    IGdprService gdprService,
    IAttributeParser<AddressAttribute, AddressAttributeValue> addressAttributeParser,
    CaptchaSettings captchaSettings,
    GdprSettings gdprSettings,
    WarrantyRegistrationSettings warrantyRegistrationSettings) : BasePublicController
  {
    private readonly IWarrantyRegistrationModelFactory _warrantyRegistrationModelFactory = warrantyRegistrationModelFactory;
    private readonly IWarrantyRequestService _warrantyRequestService = warrantyRequestService;
    private readonly IProductService _productService = productService;
    private readonly IOrderService _orderService = orderService;
    private readonly IStoreContext _storeContext = storeContext;
    private readonly IWorkContext _workContext = workContext;
    private readonly ICustomerService _customerService = customerService;
    private readonly ILocalizationService _localizationService = localizationService;
    private readonly IAddressService _addressService = addressService;
    private readonly INewsLetterSubscriptionService _newsLetterSubscriptionService = newsLetterSubscriptionService;
    private readonly IGdprService _gdprService = gdprService;
    private readonly IAttributeParser<AddressAttribute, AddressAttributeValue> _addressAttributeParser = addressAttributeParser;
    private readonly CaptchaSettings _captchaSettings = captchaSettings;
    private readonly GdprSettings _gdprSettings = gdprSettings;
    private readonly WarrantyRegistrationSettings _warrantyRegistrationSettings = warrantyRegistrationSettings;

    /// <summary>
    /// The flag is read once, when the controller is constructed, and then decides whether LogDebug
    /// writes anything.
    /// </summary>
    private bool showDebugInfo = warrantyRegistrationSettings.showDebugInfo;
    /// <summary>
    /// The logger is also given the flag, so it sees the same debug setting as LogDebug.
    /// </summary>
    private readonly ZENDATRALogger _logger = new ZENDATRALogger(warrantyRegistrationSettings.showDebugInfo);

    /// <summary>
    /// The flag is checked before anything is handed to the logger, so nothing is logged when debug
    /// info is off.
    /// </summary>
    private async Task LogDebug(string message)
    {
      if (showDebugInfo)
      {
        await _logger.LogMessageAsync(message);
      }
    }

    public async Task<IActionResult> Register()
    {
      // When the plugin is disabled in settings, the form is never shown and the visitor is sent
      // to the homepage route.
      if (!_warrantyRegistrationSettings.Enabled)
      {
        return RedirectToRoute("Homepage");
      }

      // Passing null here, instead of the posted model as on the failed-POST path, is the only
      // difference between a first display and a redisplay.
      var model = await _warrantyRegistrationModelFactory.PrepareWarrantyModelAsync(null);
      var themesPath = await ResolveViewPathHelper.GetThemesPathAsync("Register.cshtml");
      return View(themesPath, model);
    }

    /// <summary>
    /// ActionName binds this method to the same Register route for POSTs. The captcha filter fills
    /// captchaValid, and the honeypot filter screens out bot submissions.
    /// </summary>
    [HttpPost, ActionName("Register")]
    [ValidateCaptcha("captchaValid")]
    [ValidateHoneypot]
    public async Task<IActionResult> RegisterPOST(WarrantyModel model, bool captchaValid, IFormCollection form)
    {
      if (!_warrantyRegistrationSettings.Enabled)
      {
        return RedirectToRoute("Homepage");
      }

      //parse additional address attributes
      string customAttributes = await _addressAttributeParser.ParseCustomAttributesAsync(form, NopCommonDefaults.AddressAttributeControlName);
      // Each attribute warning becomes a model-level error, so a missing required attribute makes
      // ModelState invalid and the form is redisplayed.
      var customAttributeWarnings = await _addressAttributeParser.GetAttributeWarningsAsync(customAttributes);
      foreach (var error in customAttributeWarnings)
      {
        ModelState.AddModelError("", error);
      }

      // A failed captcha only counts when captcha is enabled and also shown on the registration
      // page.
      if (_captchaSettings.Enabled && _captchaSettings.ShowOnRegistrationPage && !captchaValid)
      {
        ModelState.AddModelError("", await _localizationService.GetResourceAsync("Common.WrongCaptchaMessage"));
      }

      // string.Concat puts a comma before the SKU: "ABC" is logged as ",ABC", and a null SKU as
      // just ",".
      await LogDebug($"modelState: {string.Concat(",", model.ProductSku)}");

      if (ModelState.IsValid)
      {
        // Only the address is built from the posted model here. The custom attributes and the
        // creation time come from this request.
        var address = model.Address.ToEntity<Address>();
        address.CustomAttributes = customAttributes;
        address.CreatedOnUtc = DateTime.UtcNow;

        //some validation
        if (address.CountryId == 0)
          address.CountryId = null;
        if (address.StateProvinceId == 0)
          address.StateProvinceId = null;

        
        // The address is inserted first so that it has an Id before it is linked to the customer
        // and written into the warranty request's AddressId.
        await _addressService.InsertAddressAsync(address);
        var customer = await _workContext.GetCurrentCustomerAsync();
        var store = await _storeContext.GetCurrentStoreAsync();
        await _customerService.InsertCustomerAddressAsync(customer, address);

        // PurchasedOn!.Value assumes the validated model carries a purchase date; if it were null,
        // reading Value would throw.
        var warrantyRequest = new Domain.WarrantyRequest
        {
          CustomerId = customer.Id,
          StoreId = store.Id,
          ProductSku = model.ProductSku,
          PlaceOfPurchased = model.PlaceOfPurchased,
          PricePaid = model.PricePaid,
          PurchasedOnUtc = model.PurchasedOn!.Value,
          Year = model.Year,
          Make = model.Make,
          ModelVehicle = model.ModelVehicle,
          SubModel = model.SubModel,
          Engine = model.Engine,
          VIN = model.VIN,
          AddressId = address.Id
        };

        // A null SKU is treated as empty, and surrounding spaces are trimmed before the lookup.
        // When the SKU is blank or unknown, ProductId and OrderId stay unset.
        var sku = (model.ProductSku ?? "").Trim();
        if (!string.IsNullOrEmpty(sku))
        {
          var product = await _productService.GetProductBySkuAsync(sku);
          if (product != null)
          {
            warrantyRequest.ProductId = product.Id;
            
            // Link to an order of this product by this customer around the purchase date
            var orders = await _orderService.SearchOrdersAsync(
              storeId: store.Id,
              productId: product.Id,
              customerId: customer.Id,
              createdFromUtc: warrantyRequest.PurchasedOnUtc.AddDays(-1),
              createdToUtc: warrantyRequest.PurchasedOnUtc.AddDays(1),
              pageSize: 1);
            // With pageSize 1, only the first matching order is linked, even if several fall
            // inside the window.
            var order = orders.FirstOrDefault();
            if (order != null)
            {
              warrantyRequest.OrderId = order.Id;
            }
          }
        }

        // The request is inserted only after the product and order lookups, so the stored row
        // already carries any ProductId and OrderId found.
        await _warrantyRequestService.InsertWarrantyRequestAsync(warrantyRequest);


        // Newsletter signup
        var existingSubscription = await _newsLetterSubscriptionService.GetNewsLetterSubscriptionByEmailAndStoreIdAsync(address.Email, (await _storeContext.GetCurrentStoreAsync()).Id);
        NewsLetterSubscription subscription = null;
        if (existingSubscription != null)
        {
          if(model.Newsletter)
          {
            existingSubscription.Active = true;
            await _newsLetterSubscriptionService.UpdateNewsLetterSubscriptionAsync(existingSubscription, true);
            
            if (_gdprSettings.GdprEnabled && _gdprSettings.LogNewsletterConsent)
            {
              // Newsletter consent is logged only when GDPR is enabled and newsletter consent
              // logging is switched on.
              await _gdprService.InsertLogAsync(customer, 0, GdprRequestType.ConsentAgree, await _localizationService.GetResourceAsync("Gdpr.Consent.Newsletter"));
            }
          }
        }
        else
        {
          // A new subscription is created only when the customer opted in. Without one, no
          // newsletter record is written.
          if (model.Newsletter)
          {
            subscription = new NewsLetterSubscription
            {
              NewsLetterSubscriptionGuid = Guid.NewGuid(),
              Email = address.Email,
              Active = true,
              StoreId = (await _storeContext.GetCurrentStoreAsync()).Id,
              CreatedOnUtc = DateTime.UtcNow
            };

            await _newsLetterSubscriptionService.InsertNewsLetterSubscriptionAsync(subscription);

            if (_gdprSettings.GdprEnabled && _gdprSettings.LogNewsletterConsent)
            {
              await _gdprService.InsertLogAsync(customer, 0, GdprRequestType.ConsentAgree, await _localizationService.GetResourceAsync("Gdpr.Consent.Newsletter"));
            }
          }
        }

        // The success view gets no model; the warranty request has already been saved at this
        // point.
        var themesPath = await ResolveViewPathHelper.GetThemesPathAsync("RegisterSucessful.cshtml");
        return View(themesPath);
      }
      else
      {
        // When debug is on, every validation error message from every ModelState entry is gathered
        // into one log entry.
        if (showDebugInfo)
        {
          var sb = new StringBuilder();
          sb.AppendLine("Validation Errors:");
          foreach (var modelState in ModelState.Values)
            foreach (var error in modelState.Errors)
              sb.AppendLine($"- {error.ErrorMessage}");

          await LogDebug(sb.ToString());
        }

        //if we got this far, something failed; redisplay form
        model = await _warrantyRegistrationModelFactory.PrepareWarrantyModelAsync(model);
        return View(await ResolveViewPathHelper.GetThemesPathAsync("Register.cshtml"), model);
      }
    }

    // My Account page
    [HttpsRequirement]
    public async Task<IActionResult> CustomerWarranties()
    {
      // Customers who are not registered, such as guests, get a Challenge instead of the list.
      if (!await _customerService.IsRegisteredAsync(await _workContext.GetCurrentCustomerAsync()))
        return Challenge();

      // No customer is passed in; the factory builds the list from its own context.
      var model = await _warrantyRegistrationModelFactory.PrepareWarrantyListModelAsync();
      var themesPath = await ResolveViewPathHelper.GetThemesPathAsync("CustomerWarranties.cshtml");
      return View(themesPath, model);
    }

    // Individual warranty details
    [HttpsRequirement]
    public async Task<IActionResult> WarrantyDetails(int warrantyRequestId)
    {
      var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(warrantyRequestId);
      // A missing request and one owned by another customer both return Challenge, so the response
      // does not show which case occurred.
      if (warrantyRequest == null || (await _workContext.GetCurrentCustomerAsync()).Id != warrantyRequest.CustomerId)
        return Challenge();

      var model = await _warrantyRegistrationModelFactory.PrepareWarrantyDetailsAsync(warrantyRequest);
      var themesPath = await ResolveViewPathHelper.GetThemesPathAsync("WarrantyDetails.cshtml");
      return View(themesPath, model);
    }
  }
}
