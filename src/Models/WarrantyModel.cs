/*
 * View model for a warranty registration form, holding product purchase details, vehicle details,
 * a nested address and a newsletter choice. It also carries flags the view can use to show or hide
 * the newsletter, honeypot and captcha parts. Field labels come from localized resource keys
 * through NopResourceDisplayName. It derives from BaseNopModel, so it plugs into the nopCommerce
 * model-binding pipeline.
 */
using Nop.Web.Framework.Models;
using Nop.Web.Models.Common;
using Nop.Web.Framework.Mvc.ModelBinding;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Models
{
    public record WarrantyModel : BaseNopModel
    {
        /// <summary>
        /// Address is created up front so the view and the model binder find a non-null nested
        /// address even on a blank form.
        /// </summary>
        public WarrantyModel()
        {
            Address = new AddressModel();
        }

        /// <summary>
        /// Description has no display-name attribute, unlike the product and vehicle fields below
        /// it.
        /// </summary>
        public string Description { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.ProductSku")]
        public string ProductSku { get; set; }

        /// <summary>
        /// PurchasedOn is nullable, so an empty date input binds to null. The UIHint selects the
        /// "DateNullable" editor template.
        /// </summary>
        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.PurchasedOn")]
        [UIHint("DateNullable")]
        public DateTime? PurchasedOn { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.PlaceOfPurchased")]
        public string PlaceOfPurchased { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Year")]
        public string Year { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Make")]
        public string Make { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.ModelVehicle")]
        public string ModelVehicle { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.SubModel")]
        public string SubModel { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.Engine")]
        public string Engine { get; set; }

        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.VIN")]
        public string VIN { get; set; }

        /// <summary>
        /// PricePaid is a non-nullable decimal, so a missing or empty input leaves it at 0.
        /// </summary>
        [NopResourceDisplayName("MelveVo.Plugin.Misc.WarrantyRegistration.WarrantyRequest.PricePaid")]
        public decimal PricePaid { get; set; }
        
        public AddressModel Address { get; set; }

        /// <summary>
        /// NewsletterEnabled has no display name, while Newsletter reuses the shared account
        /// newsletter label.
        /// </summary>
        public bool NewsletterEnabled { get; set; }

        [NopResourceDisplayName("Account.Fields.Newsletter")]
        public bool Newsletter { get; set; }

        /// <summary>
        /// HoneypotEnabled and DisplayCaptcha carry no attributes, so their values depend only on
        /// the code that fills the model.
        /// </summary>
        public bool HoneypotEnabled { get; set; }

        public bool DisplayCaptcha { get; set; }
    }    
}
