/*
 * Builds the admin view models for warranty requests. These are the search panel, paged grids
 * filtered by store and creation date or by an order or customer tab, the detail model of a single
 * request, and a product picker for adding products to a request. Both grid methods pass each
 * entity to PrepareWarrantyRequestModelAsync with excludeProperties set to true. Grid rows
 * therefore get store, purchase date, customer and product labels, but no address or store-list
 * data. The factory holds no state of its own beyond the injected services, the debug flag and the
 * logger, all fixed at construction.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using MelveVo.Plugin.Misc.WarrantyRegistration.Logger;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Common;
using Nop.Core.Domain.Localization;
using Nop.Core.Domain.Stores;
using Nop.Services.Catalog;
using Nop.Services.Common;
using Nop.Services.Customers;
using Nop.Services.Helpers;
using Nop.Services.Localization;
using Nop.Services.Seo;
using Nop.Services.Stores;
using Nop.Web.Areas.Admin.Factories;
using Nop.Web.Areas.Admin.Infrastructure.Mapper.Extensions;
using Nop.Web.Areas.Admin.Models.Catalog;
using Nop.Web.Areas.Admin.Models.Common;
using Nop.Web.Framework.Extensions;
using Nop.Web.Framework.Mvc.ModelBinding;
using Nop.Web.Framework.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Factories.Areas.Admin.Models
{
    /// <summary>
    /// Represents the warranty request model factory implementation
    /// </summary>
    public class WarrantyRequestAdminModelFactory : IWarrantyRequestAdminModelFactory
    {
        #region Fields

        private readonly IBaseAdminModelFactory _baseAdminModelFactory;
        private readonly IAddressModelFactory _addressModelFactory;
        private readonly IWarrantyRequestService _warrantyRequestService;
        private readonly IUrlRecordService _urlRecordService;
        private readonly IAddressService _addressService;
        private readonly IProductService _productService;
        private readonly IStoreService _storeService;
        private readonly ICustomerService _customerService;
        private readonly ILocalizationService _localizationService;
        private readonly IDateTimeHelper _dateTimeHelper;
        private readonly CatalogSettings _catalogSettings;
        private readonly WarrantyRegistrationSettings _warrantyRegistrationSettings;
        private readonly ZENDATRALogger _logger;
        /// <summary>
        /// Copied once from the settings in the constructor, so a later change to showDebugInfo
        /// does not affect an instance that already exists.
        /// </summary>
        private bool _isDebug;
        #endregion

        #region Ctor

        public WarrantyRequestAdminModelFactory(IBaseAdminModelFactory baseAdminModelFactory,
            IAddressModelFactory addressModelFactory,
            IWarrantyRequestService warrantyRequestService,
            IUrlRecordService urlRecordService,
            IAddressService addressService,
            IProductService productService,
            IStoreService storeService,
            ICustomerService customerService,
            ILocalizationService localizationService,
            IDateTimeHelper dateTimeHelper,
            CatalogSettings catalogSettings,
            WarrantyRegistrationSettings warrantyRegistrationSettings)
        {
            _baseAdminModelFactory = baseAdminModelFactory;
            _addressModelFactory = addressModelFactory;
            _warrantyRequestService = warrantyRequestService;
            _urlRecordService = urlRecordService;
            _addressService = addressService;
            _productService = productService;
            _storeService = storeService;
            _customerService = customerService;
            _localizationService = localizationService;
            _dateTimeHelper = dateTimeHelper;
            _catalogSettings = catalogSettings;
            _warrantyRegistrationSettings = warrantyRegistrationSettings;
            _isDebug = _warrantyRegistrationSettings.showDebugInfo;
            // The logger is created here rather than injected, and it receives the same debug
            // flag.
            _logger = new ZENDATRALogger(_isDebug);
        }
        /// <summary>
        /// Forwards a message to the logger only when debug output was enabled at construction;
        /// otherwise the call completes without writing anything.
        /// </summary>
        private async Task LogMessageAsync(string message)
        {
            if (_isDebug)
                await _logger.LogMessageAsync(message);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Prepare warranty request search model
        /// </summary>
        /// <param name="searchModel">Warranty request search model</param>
        /// <returns>Warranty request search model</returns>
        public virtual async Task<WarrantyRequestSearchModel> PrepareWarrantyRequestSearchModelAsync(WarrantyRequestSearchModel searchModel)
        {
            if (searchModel == null)
                throw new ArgumentNullException(nameof(searchModel));

            //prepare page parameters
            searchModel.SetGridPageSize();

            //prepare available stores
            await _baseAdminModelFactory.PrepareStoresAsync(searchModel.AvailableStores);

            // The store filter is hidden when store limitations are ignored globally, or when the
            // prepared store list leaves nothing to choose between.
            searchModel.HideStoresList = _catalogSettings.IgnoreStoreLimitations || searchModel.AvailableStores.SelectionIsNotPossible();

            return searchModel;
        }

        /// <summary>
        /// Prepare paged warranty request list model
        /// </summary>
        /// <param name="searchModel">Warranty request search model</param>
        /// <returns>Warranty request list model</returns>
        public virtual async Task<WarrantyRequestListModel> PrepareWarrantyRequestListModelAsync(WarrantyRequestSearchModel searchModel)
        {
            if (searchModel == null)
                throw new ArgumentNullException(nameof(searchModel));

            //get parameters to filter warranty requests
            var startDateValue = searchModel.SearchStartDate == null ? null
                : (DateTime?)_dateTimeHelper.ConvertToUtcTime(searchModel.SearchStartDate.Value, await _dateTimeHelper.GetCurrentTimeZoneAsync());
            // The end date is converted from the current user's time zone to UTC and then moved
            // forward one day, so requests created at any time on the chosen local day fall before
            // the bound. For example, 10 March in a UTC+2 zone becomes 9 March 22:00 UTC, and then
            // 10 March 22:00 UTC.
            var endDateValue = searchModel.SearchEndDate == null ? null
                : (DateTime?)_dateTimeHelper.ConvertToUtcTime(searchModel.SearchEndDate.Value, await _dateTimeHelper.GetCurrentTimeZoneAsync())
                .AddDays(1);
            //get warranty request list
            var warrantyRequests = await _warrantyRequestService.SearchWarrantyRequestsAsync(searchModel.SearchStoreId,
                 createdFromUtc: startDateValue, createdToUtc: endDateValue, pageIndex: searchModel.Page - 1, pageSize: searchModel.PageSize);

            //prepare grid model
            var model = await new WarrantyRequestListModel().PrepareToGridAsync(searchModel, warrantyRequests, () =>
            {
                // Each row is built from a fresh call to PrepareWarrantyRequestModelAsync. Every
                // row of a page costs separate store, customer, address and product lookups.
                return warrantyRequests.SelectAwait(async x =>
                {
                    //fill in model values from the entity
                    var warrantyRequestModel = await PrepareWarrantyRequestModelAsync(null, x, true);

                    return warrantyRequestModel;
                });
            });

            return model;
        }

        /// <summary>
        /// Prepare warranty request model
        /// </summary>
        /// <param name="model">Warranty request model</param>
        /// <param name="warrantyRequest">Warranty request</param>
        /// <param name="excludeProperties">Whether to exclude populating of model properties from the entity</param>
        /// <returns>Warranty request model</returns>
        public virtual async Task<WarrantyRequestModel> PrepareWarrantyRequestModelAsync(WarrantyRequestModel model, WarrantyRequest warrantyRequest, bool excludeProperties)
        {
            // When no model is supplied, the method starts from an empty model if there is no
            // entity, or maps one from the entity. A model passed in by the caller is kept as it
            // is, and only the display fields below are recomputed.
            if (model == null)
            {
                if (warrantyRequest == null)
                    model = new WarrantyRequestModel();
                else
                {
                    //fill in model values from the entity
                    model = warrantyRequest.ToModel<WarrantyRequestModel>();
                }
                
            }

            // Without an entity nothing can be looked up, so the bare or supplied model is
            // returned unchanged.
            if (warrantyRequest == null)
                return model;

            //get store
            var store = await _storeService.GetStoreByIdAsync(warrantyRequest.StoreId);
            // A store that cannot be found is shown with the fixed, non-localized label "Unknown".
            model.StoreName = store != null ? store.Name : "Unknown";
            // get purchase date
            model.PurchasedOn = (await _dateTimeHelper.ConvertToUserTimeAsync(warrantyRequest.PurchasedOnUtc, DateTimeKind.Utc)).ToShortDateString();

            //get a warranty request customer info
            var customer = await _customerService.GetCustomerByIdAsync(warrantyRequest.CustomerId);
            var customerAddress = await _addressService.GetAddressByIdAsync(warrantyRequest.AddressId);

            // Only a registered customer is shown by email. A guest, or a customer that cannot be
            // found, is shown as the localized guest label followed by the address email in
            // parentheses. If the address is also missing, the parentheses are empty.
            if (customer is not null && await _customerService.IsRegisteredAsync(customer, true))
                model.CustomerInfo = customer.Email;
            else
            {
                model.CustomerInfo = await _localizationService.GetResourceAsync("Admin.Customers.Guest") +
                  $" ({customerAddress?.Email})";
            }

            //get a warranty request product info
            var product = await _productService.GetProductByIdAsync(warrantyRequest.ProductId);
            // The SKU saved on the request is the fallback label. It is replaced by the product
            // name only when the product still resolves by its id.
            var productInfo = warrantyRequest.ProductSku;
            if (product is not null)
            {
                productInfo = product.Name;
            }
            model.ProductInfo = productInfo;

            // The remaining values are filled only for the detail view. The grid callers pass
            // true, which skips the extra store query and the address preparation for every row.
            if (!excludeProperties)
            {
                //prepare available stores for search
                model.HideStoresList = _catalogSettings.IgnoreStoreLimitations || (await _storeService.GetAllStoresAsync()).Count == 1;

                //Prepare address
                if (customerAddress != null)
                {
                    // The address entity is mapped onto the model's existing CustomerAddress
                    // object, and the address model factory then completes that same object.
                    model.CustomerAddress = customerAddress.ToModel<AddressModel>(model.CustomerAddress);
                    await _addressModelFactory.PrepareAddressModelAsync(model.CustomerAddress, customerAddress);
                }

            }

            return model;
        }

        /// <summary>
        /// Prepare paged warranty request list model using AJAX request on the order or customer details page
        /// </summary>
        /// <param name="searchModel">Tab content search model</param>
        /// <returns>Warranty request list model</returns>
        public virtual async Task<WarrantyRequestListModel> PrepareWarrantyRequestListModelAsync(TabContentSearchModel searchModel)
        {
            if (searchModel == null)
                throw new ArgumentNullException(nameof(searchModel));

            // Both ids start at 0, meaning no filter. The comparisons below are case-insensitive,
            // so "order" and "Order" match as well.
            int orderId = 0;
            int customerId = 0;
            if (searchModel.EntityGroup.Equals("ORDER", StringComparison.InvariantCultureIgnoreCase))
            {
                orderId = searchModel.EntityId;
            }
            if (searchModel.EntityGroup.Equals("CUSTOMER", StringComparison.InvariantCultureIgnoreCase))
            {
                customerId = searchModel.EntityId;
            }
            // Only the ORDER and CUSTOMER groups select a filter. Any other group, or an EntityId
            // of 0, returns an empty list model without querying the service.
            if (orderId == 0 && customerId == 0) {
                return new WarrantyRequestListModel();
            }

            //get warranty requests
            var warrantyRequests = await _warrantyRequestService.SearchWarrantyRequestsAsync(orderId: orderId, customerId: customerId,
                pageIndex: searchModel.Page - 1, pageSize: searchModel.PageSize);

            //prepare list model
            var model = await new WarrantyRequestListModel().PrepareToGridAsync(searchModel, warrantyRequests, () =>
            {
                // Rows are prepared exactly as in the store and date grid, with excludeProperties
                // set to true, so the tab grid shows the same labels.
                return warrantyRequests.SelectAwait(async x =>
                {
                    //fill in model values from the entity
                    var warrantyRequestModel = await PrepareWarrantyRequestModelAsync(null, x, true);

                    return warrantyRequestModel;
                });
            });

            return model;
        }



        

        /// <summary>
        /// Prepare add product to warranty request search model
        /// </summary>
        /// <param name="searchModel">Add product to warranty request search model</param>
        /// <param name="warrantyRequest">Warranty request</param>
        /// <returns>Add product to warranty request search model</returns>
        public virtual async Task<AddProductToWarranryRequestSearchModel> PrepareAddProductToWarranryRequestSearchModelAsync(AddProductToWarranryRequestSearchModel searchModel,
            WarrantyRequest warrantyRequest)
        {
            if (searchModel == null)
                throw new ArgumentNullException(nameof(searchModel));

            // Unlike the list method below, this method requires the warranty request, because its
            // id is copied onto the search model.
            if (warrantyRequest == null)
                throw new ArgumentNullException(nameof(warrantyRequest));

            // The request id travels with the search model, so the product picker's later requests
            // know which warranty request the chosen products belong to.
            searchModel.WarrantyRequestId = warrantyRequest.Id;

            //prepare available categories
            await _baseAdminModelFactory.PrepareCategoriesAsync(searchModel.AvailableCategories);

            //prepare available manufacturers
            await _baseAdminModelFactory.PrepareManufacturersAsync(searchModel.AvailableManufacturers);

            //prepare available product types
            await _baseAdminModelFactory.PrepareProductTypesAsync(searchModel.AvailableProductTypes);

            //prepare page parameters
            searchModel.SetGridPageSize();

            return searchModel;
        }

        /// <summary>
        /// Prepare paged warranty request product list model to add to the warranty request
        /// </summary>
        /// <param name="searchModel">Add product to warranty request search model</param>
        /// <param name="warrantyRequest">Warranty request</param>
        /// <returns>Warranty request product list model</returns>
        public virtual async Task<AddProductToWarranryRequestListModel> PrepareAddProductToWarranryRequestListModelAsync(AddProductToWarranryRequestSearchModel searchModel,
            WarrantyRequest warrantyRequest)
        {
            if (searchModel == null)
                throw new ArgumentNullException(nameof(searchModel));
            
            //get products
            var products = await _productService.SearchProductsAsync(pageIndex: searchModel.Page - 1, pageSize: searchModel.PageSize,
                categoryIds: new List<int> { searchModel.SearchCategoryId },
                manufacturerIds: new List<int> { searchModel.SearchManufacturerId },
                productType: searchModel.SearchProductTypeId > 0 ? (ProductType?)searchModel.SearchProductTypeId : null,
                keywords: searchModel.SearchProductName,
                showHidden: true);

            //prepare grid model
            var model = await new AddProductToWarranryRequestListModel().PrepareToGridAsync(searchModel, products, () =>
            {
                return products.SelectAwait(async product =>
                {
                    //fill in model values from the entity
                    var productModel = product.ToModel<ProductModel>();
                    // The search-engine name is resolved with language id 0 rather than the
                    // admin's current language.
                    productModel.SeName = await _urlRecordService.GetSeNameAsync(product, 0);

                    // Each row is the standard admin product model with its SeName added, ready
                    // for the picker grid.
                    return productModel;
                });
            });

            return model;
        }
        #endregion
    }
}
