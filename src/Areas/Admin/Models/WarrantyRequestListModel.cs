using Nop.Web.Framework.Models;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;

/// <summary>
/// Represents a warranty request list model
/// </summary>
public partial record WarrantyRequestListModel : BasePagedListModel<WarrantyRequestModel>
{
}
