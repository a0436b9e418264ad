/*
 * Declares the storefront model builders: filling the registration form model, building a warranty
 * list without any argument, and describing one warranty request in detail.
 */
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using MelveVo.Plugin.Misc.WarrantyRegistration.Models;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Factories;

/// <summary>
/// Represents the storefront warranty model factory
/// </summary>
public interface IWarrantyRegistrationModelFactory
{
    Task<WarrantyModel> PrepareWarrantyModelAsync(WarrantyModel model);

    Task<WarrantyListModel> PrepareWarrantyListModelAsync();

    Task<WarrantyDetailsModel> PrepareWarrantyDetailsAsync(WarrantyRequest warrantyRequest);
}
