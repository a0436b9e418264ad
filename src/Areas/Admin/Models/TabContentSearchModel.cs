/*
 * Search parameters for a tab's content grid: paging comes from BaseSearchModel, and EntityGroup,
 * EntityId and FormId name the owning entity and form.
 */
using Nop.Web.Framework.Models;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Areas.Admin.Models;

/// <summary>
/// Represents a tab content search model
/// </summary>
public partial record TabContentSearchModel : BaseSearchModel
{
    #region Properties

    public bool HideStoresList { get; set; }

    public string EntityGroup { get; set; }
    public int EntityId { get; set; }
    public string FormId { get; set; }

    #endregion
}
