/*
 * Declares the FluentValidation rules for a submitted WarrantyModel: product SKU, place of
 * purchase, purchase date, year, make and vehicle model are each required, and each failure
 * reports a message taken from the localization resources.
 */
using FluentValidation;
using MelveVo.Plugin.Misc.WarrantyRegistration.Models;
using Nop.Services.Localization;
using Nop.Web.Framework.Validators;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Validators
{
    public class WarrantyRegistrationValidator : BaseNopValidator<WarrantyModel>
    {
        public WarrantyRegistrationValidator(ILocalizationService localizationService)
        {
            // NotEmpty rejects null, empty or whitespace strings and a type's default value; each
            // message is read from the named locale resource key.
            RuleFor(x => x.ProductSku).NotEmpty().WithMessageAwait(localizationService.GetResourceAsync("WelviNor.WarrantyRegistration.ProductSku.Required"));
            RuleFor(x => x.PlaceOfPurchased).NotEmpty().WithMessageAwait(localizationService.GetResourceAsync("WelviNor.WarrantyRegistration.PlaceOfPurchased.Required"));
            // PurchasedOn only has to be present, because NotNull accepts any non-null date with
            // no range check.
            RuleFor(x => x.PurchasedOn).NotNull().WithMessageAwait(localizationService.GetResourceAsync("WelviNor.WarrantyRegistration.PurchasedOn.Required"));
            RuleFor(x => x.Year).NotEmpty().WithMessageAwait(localizationService.GetResourceAsync("WelviNor.WarrantyRegistration.Year.Required"));
            RuleFor(x => x.Make).NotEmpty().WithMessageAwait(localizationService.GetResourceAsync("WelviNor.WarrantyRegistration.Make.Required"));
            RuleFor(x => x.ModelVehicle).NotEmpty().WithMessageAwait(localizationService.GetResourceAsync("WelviNor.WarrantyRegistration.ModelVehicle.Required"));
        }
    }
}
