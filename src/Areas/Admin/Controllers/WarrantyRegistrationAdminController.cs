/*
 * Serves the admin pages of the warranty registration plugin: plugin settings, the warranty
 * request list, editing and deleting a request, and attaching a catalog product to a request.
 * Configure GET loads the settings for the active store scope into a model, and Configure POST
 * writes them back per store, then redirects to the GET. List and AddProductToWarrantyRequest each
 * pair a GET that renders a view with a POST that returns JSON rows from the model factory, and
 * AdminTabStripContentList returns such JSON rows for a tab. Edit, Delete and
 * AddProductToWarrantyRequestDetails load the request by id, change or remove it through the
 * request service, and redirect.
 */
using System;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.WarrantyRegistration.Factories.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Framework;
using Microsoft.AspNetCore.Mvc;
using Nop.Services.Catalog;
using Nop.Services.Messages;
using Nop.Services.Localization;
using Nop.Services.Security;
using Nop.Web.Framework.Mvc;
using Nop.Web.Framework.Mvc.Filters;
using Nop.Core;
using Nop.Web.Areas.Admin.Controllers;
using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
using Nop.Web.Framework.Controllers;
using Nop.Services.Configuration;
using Nop.Web.Areas.Admin.Infrastructure.Mapper.Extensions;


namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Controllers
{
    /// <summary>
    /// Every action except the two Configure actions carries CheckPermission for the orders
    /// create/edit/delete permission.
    /// </summary>
    public class WarrantyRegistrationAdminController : BaseAdminController
    {
        #region Fields

        #region Services

        private readonly IWarrantyRequestAdminModelFactory _warrantyRequestAdminModelFactory; 
        private readonly IWarrantyRequestService _warrantyRequestService; 
        private readonly IProductService _productService; 
        private readonly ILocalizationService _localizationService;
        private readonly INotificationService _notificationService;
        private readonly WarrantyRegistrationSettings _warrantyRegistrationSettings;
        private readonly ISettingService _settingService;
        private readonly IStoreContext _storeContext;
        private readonly ILanguageService _languageService;
        private readonly IWebHelper _webHelper;
        private readonly TestDataPlugin _testDataPlugin;
        /// <summary>
        /// Copied from the injected settings once in the constructor; it gates DebugAsync and is
        /// handed to the logger.
        /// </summary>
        private bool _showDebugInfo;

        #endregion

        #region Logger
        private readonly ZENDATRALogger _warrantyLogger;
        #endregion

        #endregion

        #region Ctor

        public WarrantyRegistrationAdminController
        (IWarrantyRequestAdminModelFactory warrantyRequestAdminModelFactory, 
            IWarrantyRequestService warrantyRequestService, 
            IProductService productService, 
            ILocalizationService localizationService, 
            INotificationService notificationService,
            WarrantyRegistrationSettings warrantyRegistrationSettings,
            ISettingService settingService,
            IStoreContext storeContext,
            ILanguageService languageService,
            IWebHelper webHelper
            )
        {
            _warrantyRequestAdminModelFactory = warrantyRequestAdminModelFactory;
            _warrantyRequestService = warrantyRequestService;
            _productService = productService;
            _localizationService = localizationService;
            _notificationService = notificationService;
            _warrantyRegistrationSettings = warrantyRegistrationSettings;
            _settingService = settingService;
            _storeContext = storeContext;
            _languageService = languageService;
            _webHelper = webHelper;
            // Created here rather than injected; it supplies the license status shown on Configure
            // and the license message checked on List.
            _testDataPlugin = new();


            _showDebugInfo = _warrantyRegistrationSettings.showDebugInfo;

            // The logger gets the same debug flag at construction, so it cannot change for this
            // controller instance.
            _warrantyLogger= new(_showDebugInfo) ;
        }

        #endregion

         /// <summary>
         /// Writes to the plugin logger only when the debug flag was on at construction; otherwise
         /// the message is dropped.
         /// </summary>
         private async Task DebugAsync(string message)
        {
            if (_showDebugInfo)
            {
                await _warrantyLogger.LogMessageAsync(message);
            }
        }

        /// <summary>
        /// Persisting is the default so the error is still shown after a redirect or on the next
        /// rendered page.
        /// </summary>
        private void Error(string message, bool persistForTheNextRequest = true) => _notificationService.ErrorNotification(message, persistForTheNextRequest);

        /// <summary>
        /// For example "List" becomes "~/Plugins/Misc.WarrantyRegistration/Views/List.cshtml".
        /// </summary>
        private string GetViewPath(string viewName)
        {
            return "~/Plugins/Misc.WarrantyRegistration/Views/" + viewName + ".cshtml";
        }

        #region Methods
        /// <summary>
        /// A null or empty message means nothing is reported; any other text becomes an error
        /// notification.
        /// </summary>
        private async Task LizenzenPruefenAsync()
        {
            var message = await _testDataPlugin.GetMessageAboutLicenceAsync();
            if (!string.IsNullOrEmpty(message))
            {
                Error(message);
            }
        }
        #endregion

        #region Methods       
        public async Task<IActionResult> Configure()
        {
            // In nopCommerce a scope of 0 means all stores; a positive value is one store's id.
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            var settings = await _settingService.LoadSettingAsync<WarrantyRegistrationSettings>(storeScope);

            var model = settings.ToSettingsModel<ConfigureModel>();
            model.ActiveStoreScopeConfiguration = storeScope;
            model.StoreUrl = _webHelper.GetStoreLocation();
            model.LicenseStatus = await _testDataPlugin.GetLicenseStatusAsync();
            // Adds one localized Description entry per language, read for the same store scope as
            // the other settings.
            foreach (var language in await _languageService.GetAllLanguagesAsync())
            {
                model.Locales.Add(new ConfigureModel.ConfigureLocalizedModel
                {
                    LanguageId = language.Id,
                    Description = await _localizationService.GetLocalizedSettingAsync(settings, x => x.Description, language.Id, storeScope, false)
                });
            }

            // Override flags only apply to a single store; with scope 0 they keep their default
            // values.
            if (storeScope > 0)
            {
                model.Enabled_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.Enabled, storeScope);
                model.IncludeInTopMenu_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.IncludeInTopMenu, storeScope);
                model.IncludeInFooterColumn1_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.IncludeInFooterColumn1, storeScope);
                model.IncludeInFooterColumn2_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.IncludeInFooterColumn2, storeScope);
                model.IncludeInFooterColumn3_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.IncludeInFooterColumn3, storeScope);
                model.Description_OverrideForStore = await _settingService.SettingExistsAsync(settings, x => x.Description, storeScope);
            }

            return View(GetViewPath("Configure"), model);
        }

        [HttpPost]
        public async Task<IActionResult> Configure(ConfigureModel model)
        {
            var storeScope = await _storeContext.GetActiveStoreScopeConfigurationAsync();
            // The posted values are mapped onto the settings loaded for this scope.
            var settings = model.ToSettings(await _settingService.LoadSettingAsync<WarrantyRegistrationSettings>(storeScope));

            // For a store scope, an override flag that is not set removes the store-specific
            // value, so the store falls back to the all-stores value. For example, with scope 2
            // and Enabled_OverrideForStore false, store 2's Enabled entry is deleted. With scope
            // 0, the value is saved for all stores.
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.Enabled, model.Enabled_OverrideForStore, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.IncludeInTopMenu, model.IncludeInTopMenu_OverrideForStore, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.IncludeInFooterColumn1, model.IncludeInFooterColumn1_OverrideForStore, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.IncludeInFooterColumn2, model.IncludeInFooterColumn2_OverrideForStore, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.IncludeInFooterColumn3, model.IncludeInFooterColumn3_OverrideForStore, storeScope);
            await _settingService.SaveSettingOverridablePerStoreAsync(settings, x => x.Description, model.Description_OverrideForStore, storeScope);
            // SerialNumber and showDebugInfo are saved without a store id, so they apply to all
            // stores whatever scope is selected.
            await _settingService.SaveSettingAsync(settings, x => x.SerialNumber);
            await _settingService.SaveSettingAsync(settings, x => x.showDebugInfo);
            // Each language's Description is stored under the current store scope.
            foreach (var locale in model.Locales)
                await _localizationService.SaveLocalizedSettingAsync(settings, x => x.Description, locale.LanguageId, locale.Description, storeScope);

            _notificationService.SuccessNotification(await _localizationService.GetResourceAsync("Admin.Plugins.Saved"));

            // Redirecting after the save makes a page reload repeat the GET instead of the POST;
            // the success notification survives the redirect.
            return RedirectToAction("Configure");
        }

        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> List()
        {

            // The license check runs after the search model is built, so its error notification
            // appears on this rendered list.
            WarrantyRequestSearchModel searchModel = await _warrantyRequestAdminModelFactory.PrepareWarrantyRequestSearchModelAsync(new WarrantyRequestSearchModel());
            await LizenzenPruefenAsync();
            
            return View(GetViewPath("List"),  searchModel);
        }

        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> List(WarrantyRequestSearchModel searchModel)
        {
            // Serves the grid's paged data requests as JSON, using the criteria posted by the list
            // view.
            WarrantyRequestListModel warrantyRequestListModel = await _warrantyRequestAdminModelFactory.PrepareWarrantyRequestListModelAsync(searchModel);
                
            return Json(warrantyRequestListModel);
        }
        
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> Edit(int id)
        {
            var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(id);
            // An unknown id sends the user back to the list with no error message.
            if (warrantyRequest == null)
            {
                return RedirectToAction("List");
            }

            var model = await _warrantyRequestAdminModelFactory.PrepareWarrantyRequestModelAsync(null, warrantyRequest, false);

            return View("~/Plugins/Misc.WarrantyRegistration/Views/Edit.cshtml", model);
        }

        [HttpPost]
        [ParameterBasedOnFormName("save-continue", "continueEditing")]
        [FormValueRequired("save-continue", "save")]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> Edit(WarrantyRequestModel model, bool continueEditing)
        {
            // The id comes from the posted model, so it is loaded again instead of being trusted
            // as a whole entity.
            var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(model.Id);

            if (warrantyRequest == null)
            {
                return RedirectToAction("List");
            }

            // Only AdminComment is taken from the form; all other posted fields are ignored.
            warrantyRequest.AdminComment = model.AdminComment;
            await _warrantyRequestService.UpdateWarrantyRequestAsync(warrantyRequest);

            // ParameterBasedOnFormName sets continueEditing when the "save-continue" button was
            // posted, and that case returns to this request's edit page. FormValueRequired only
            // lets this action handle posts that carry "save" or "save-continue".
            return continueEditing ? RedirectToAction("Edit", new { id = warrantyRequest.Id }) :  RedirectToAction("List");
        }

        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> Delete(int id)
        {
            // A missing request counts as already handled, and the user returns to the list either
            // way.
            var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(id);
            if (warrantyRequest == null)
            {
                return RedirectToAction("List");
            }
            await _warrantyRequestService.DeleteWarrantyRequestAsync(warrantyRequest);
            return RedirectToAction("List");
        }
        
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public virtual async Task<IActionResult> AddProductToWarrantyRequest(int warrantyRequestId)
        {
            var warranty = await _warrantyRequestService.GetWarrantyRequestByIdAsync(warrantyRequestId);
            if (warranty == null)
            {
                return RedirectToAction("List");
            }
               
            // The warranty request is handed to the factory along with the search model, which is
            // the one later posted back with its WarrantyRequestId.
            var model = await _warrantyRequestAdminModelFactory.PrepareAddProductToWarranryRequestSearchModelAsync(new AddProductToWarranryRequestSearchModel(), warranty);
            return View("~/Plugins/Misc.WarrantyRegistration/Views/AddWarrantyProduct.cshtml", model);
        }

        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public virtual async Task<IActionResult> AddProductToWarrantyRequest(AddProductToWarranryRequestSearchModel searchModel)
        {
            // Unlike the GET action, a missing request here throws instead of redirecting.
            var warranty = await _warrantyRequestService.GetWarrantyRequestByIdAsync(searchModel.WarrantyRequestId) ??
                throw new ArgumentException("No warranty request found with the specified id");
            
            var model = await _warrantyRequestAdminModelFactory.PrepareAddProductToWarranryRequestListModelAsync(searchModel, warranty);
            return Json(model);
        }
       
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public virtual async Task<IActionResult> AddProductToWarrantyRequestDetails(int warrantyRequestId, int productId)
        {
            // Both lookups throw ArgumentException when the id is unknown, so nothing is updated
            // unless both entities exist.
            var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(warrantyRequestId) ??
                throw new ArgumentException("No warranty request found with the specified id");

            var product = await _productService.GetProductByIdAsync(productId) ??
                throw new ArgumentException("No product found with the specified id");

            // The product's SKU is copied onto the request at this moment, so a later change to
            // the product's SKU does not reach requests that were already linked.
            warrantyRequest.ProductId = product.Id;
            warrantyRequest.ProductSku = product.Sku;
            await _warrantyRequestService.UpdateWarrantyRequestAsync(warrantyRequest);

            return RedirectToAction("Edit", new{id=warrantyRequest.Id});
        }
        
        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<ActionResult> AdminTabStripContentList(TabContentSearchModel searchModel)
        {
            // Without an entity group or with entity id 0 there is nothing to filter on, so an
            // empty JSON result is returned and no query runs.
            if (string.IsNullOrWhiteSpace(searchModel.EntityGroup) || searchModel.EntityId == 0)
            {
                return new NullJsonResult();
            }

            // The tab's search model goes to the same factory list method that List uses, and the
            // rows come back as JSON.
            var warrantyRequestList = await _warrantyRequestAdminModelFactory.PrepareWarrantyRequestListModelAsync(searchModel);

            return Json(warrantyRequestList);
        }
        #endregion
    }
}
