using System;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.WarrantyRegistration.Factories.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;
using Microsoft.AspNetCore.Mvc;
using Nop.Services.Catalog;
using Nop.Services.Messages;
using Nop.Services.Localization;
using Nop.Services.Security;
using Nop.Web.Framework.Mvc;
using Nop.Web.Framework.Mvc.Filters;
using Nop.Services.Logging;
using Nop.Core;
using Nop.Core.Domain.Logging;
using Nop.Web.Areas.Admin.Controllers;
using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
using Nop.Web.Framework.Controllers;


namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Controllers
{
    public class WarrantyRegistrationAdminController : BaseAdminController
    {
        #region Fields

        #region Services

        private readonly IOrderModelFactory _warrantyRequestAdminModelFactory; 
        private readonly IWarrantyRequestService _warrantyRequestService; 
        private readonly IProductService _productService; 
        private readonly ILocalizationService _localizationService;
        private readonly INotificationService _notificationService;
        private readonly WarrantyRegistrationSettings _warrantyRegistrationSettings;
        private readonly TestDataPlugin _testDataPlugin;
        private bool _showDebugInfo;

        #endregion

        #region Logger
        private readonly ZENDATRALogger _warrantyLogger;
        #endregion

        #endregion

        #region Ctor

        public WarrantyRegistrationAdminController
        (IOrderModelFactory warrantyRequestAdminModelFactory, 
            IWarrantyRequestService warrantyRequestService, 
            IProductService productService, 
            ILocalizationService localizationService, 
            INotificationService notificationService,
            WarrantyRegistrationSettings warrantyRegistrationSettings

            )
        {
            _warrantyRequestAdminModelFactory = warrantyRequestAdminModelFactory;
            _warrantyRequestService = warrantyRequestService;
            _productService = productService;
            _localizationService = localizationService;
            _notificationService = notificationService;
            _warrantyRegistrationSettings = warrantyRegistrationSettings;
            _testDataPlugin = new();


            _showDebugInfo = _warrantyRegistrationSettings.showDebugInfo;

            _warrantyLogger= new(_showDebugInfo) ;
        }

        #endregion

         private async Task DebugAsync(string message)
        {
            if (_showDebugInfo)
            {
                await _warrantyLogger.LogMessageAsync(message);
            }
        }

        private void Error(string message, bool persistForTheNextRequest = true) => _notificationService.ErrorNotification(message, persistForTheNextRequest);

        private string GetViewPath(string viewName)
        {
            return "~/Plugins/Misc.WarrantyRegistration/Views/" + viewName + ".cshtml";
        }

        #region Methods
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
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> List()
        {

            WarrantyRequestSearchModel searchModel = await _warrantyRequestAdminModelFactory.PrepareWarrantyRequestSearchModelAsync(new WarrantyRequestSearchModel());
            await LizenzenPruefenAsync();
            
            return View(GetViewPath("List"),  searchModel);
        }

        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> List(WarrantyRequestSearchModel searchModel)
        {
            WarrantyRequestListModel warrantyRequestListModel = await _warrantyRequestAdminModelFactory.PrepareWarrantyRequestListModelAsync(searchModel);
                
            return Json(warrantyRequestListModel);
        }
        
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> Edit(int id)
        {
            var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(id);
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
            var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(model.Id);

            if (warrantyRequest == null)
            {
                return RedirectToAction("List");
            }

            warrantyRequest.AdminComment = model.AdminComment;
            await _warrantyRequestService.UpdateWarrantyRequestAsync(warrantyRequest);

            return continueEditing ? RedirectToAction("Edit", new { id = warrantyRequest.Id }) :  RedirectToAction("List");
        }

        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<IActionResult> Delete(int id)
        {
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
               
            var model = await _warrantyRequestAdminModelFactory.PrepareAddProductToWarranryRequestSearchModelAsync(new AddProductToWarranryRequestSearchModel(), warranty);
            return View("~/Plugins/Misc.WarrantyRegistration/Views/AddWarrantyProduct.cshtml", model);
        }

        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public virtual async Task<IActionResult> AddProductToWarrantyRequest(AddProductToWarranryRequestSearchModel searchModel)
        {
            var warranty = await _warrantyRequestService.GetWarrantyRequestByIdAsync(searchModel.WarrantyRequestId) ??
                throw new ArgumentException("No warranty request found with the specified id");
            
            var model = await _warrantyRequestAdminModelFactory.PrepareAddProductToWarranryRequestListModelAsync(searchModel, warranty);
            return Json(model);
        }
       
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public virtual async Task<IActionResult> AddProductToWarrantyRequestDetails(int warrantyRequestId, int productId)
        {
            var warrantyRequest = await _warrantyRequestService.GetWarrantyRequestByIdAsync(warrantyRequestId) ??
                throw new ArgumentException("No warranty request found with the specified id");

            var product = await _productService.GetProductByIdAsync(productId) ??
                throw new ArgumentException("No product found with the specified id");

            warrantyRequest.ProductId = product.Id;
            warrantyRequest.ProductSku = product.Sku;
            await _warrantyRequestService.UpdateWarrantyRequestAsync(warrantyRequest);

            return RedirectToAction("Edit", new{id=warrantyRequest.Id});
        }
        
        [HttpPost]
        [CheckPermission(StandardPermission.Orders.ORDERS_CREATE_EDIT_DELETE)]
        public async Task<ActionResult> AdminTabStripContentList(TabContentSearchModel searchModel)
        {
            if (string.IsNullOrWhiteSpace(searchModel.EntityGroup) || searchModel.EntityId == 0)
            {
                return new NullJsonResult();
            }

            var warrantyRequestList = await _warrantyRequestAdminModelFactory.PrepareWarrantyRequestListModelAsync(searchModel);

            return Json(warrantyRequestList);
        }
        #endregion
    }
}
