/*
 * Builds AutoMapper mappings in both directions between warranty request entities and their admin
 * models, and between the plugin settings and the configuration model. Each destination member
 * marked Ignore gets no value from the source and keeps its default, so code using these maps must
 * fill it separately; marking it also keeps AutoMapper's configuration validation from reporting
 * it as unmapped.
 */
using AutoMapper;
using MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using Nop.Core.Infrastructure.Mapper;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Mapper
{
    /// <summary>
    /// Represents AutoMapper configuration for all administration models
    /// </summary>
    public class AdminMapperConfiguration : Profile, IOrderedMapperProfile
    {
        public AdminMapperConfiguration()
        {
            // The ignored members are display-only values such as store, customer and product
            // details, which a plain name match cannot supply.
            CreateMap<WarrantyRequest, WarrantyRequestModel>()
                .ForMember(model => model.HideStoresList, options => options.Ignore())
                .ForMember(model => model.StoreName, options => options.Ignore())
                .ForMember(model => model.CustomerInfo, options => options.Ignore())
                .ForMember(model => model.CustomerAddress, options => options.Ignore())
                .ForMember(model => model.ProductInfo, options => options.Ignore())
                .ForMember(model => model.PurchasedOn, options => options.Ignore());

            // This reverse map has no exclusions, so every member matched by name is copied onto
            // the entity.
            CreateMap<WarrantyRequestModel, WarrantyRequest>();

            CreateMap<WarrantyRegistrationSettings, ConfigureModel>()
                .ForMember(model => model.Enabled_OverrideForStore, options => options.Ignore())
                .ForMember(model => model.IncludeInTopMenu_OverrideForStore, options => options.Ignore())
                .ForMember(model => model.IncludeInFooterColumn1_OverrideForStore, options => options.Ignore())
                .ForMember(model => model.IncludeInFooterColumn2_OverrideForStore, options => options.Ignore())
                .ForMember(model => model.IncludeInFooterColumn3_OverrideForStore, options => options.Ignore())
                .ForMember(model => model.Description_OverrideForStore, options => options.Ignore())
                .ForMember(model => model.StoreUrl, options => options.Ignore())
                .ForMember(model => model.LicenseStatus, options => options.Ignore())
                .ForMember(model => model.TrialPeriodEnd, options => options.Ignore());

            // Version is ignored so that saving the configuration form never changes the stored
            // settings version.
            CreateMap<ConfigureModel, WarrantyRegistrationSettings>()
                .ForMember(model => model.Version, options => options.Ignore());
        }

        /// <summary>
        /// The ordered mapper profile interface exposes this value for sequencing profile
        /// registration.
        /// </summary>
        public int Order => 0;
    }
}
