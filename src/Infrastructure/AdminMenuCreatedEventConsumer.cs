/*
 * Adds the plugin's entries to the admin menu each time the menu is built. It finds or creates a
 * shared company node under the root, adds a plugin node beneath it, and gives that node links to
 * the configuration page and the request list. Nothing is added when the menu has no root item or
 * the current user may not open the admin panel.
 */
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Services.Security;
using Nop.Web.Framework.Events;
using Nop.Web.Framework.Menu;
using System.Linq;
using System.Threading.Tasks;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Infrastructure
{
    public class AdminMenuCreatedEventConsumer : IConsumer<AdminMenuCreatedEvent>
    {
        private readonly ILocalizationService _localizationService;
        private readonly IPermissionService _permissionService;

        public AdminMenuCreatedEventConsumer(ILocalizationService localizationService,
            IPermissionService permissionService)
        {
            _localizationService = localizationService;
            _permissionService = permissionService;
        }

        public async Task HandleEventAsync(AdminMenuCreatedEvent eventMessage)
        {
            // With no root there is nowhere to attach the nodes, so the menu is left unchanged.
            if (eventMessage.RootMenuItem == null)
                return;

            // Users without admin panel access never see these entries.
            if (!await _permissionService.AuthorizeAsync(StandardPermission.Security.ACCESS_ADMIN_PANEL))
                return;

            var rootNode = eventMessage.RootMenuItem;

            // An existing node with this system name is reused, so a second company node is not
            // added.
            var companyNode = rootNode.ChildNodes.FirstOrDefault(x => x.SystemName == "MelveVo");

            if (companyNode is null)
            {
                companyNode = new AdminMenuItem
                {
                    Visible = true,
                    SystemName = "MelveVo",
                    Title = "MelveVo",
                    IconClass = "fa-solid fa-building"
                };

                rootNode.ChildNodes.Add(companyNode);
            }

            // The title comes from the localization resource named by PluginLog.Title.
            var pluginMenuItem = new AdminMenuItem
            {
                Title = await _localizationService.GetResourceAsync(PluginLog.Title),
                Visible = true,
                SystemName = "WarrantyRegistration.Configuration",
                IconClass = "fa-solid fa-certificate"
            };

            companyNode.ChildNodes.Add(pluginMenuItem);

            // The company node's children are re-sorted by title and replaced with a new list. The
            // plugin node's position therefore depends on its localized title.
            companyNode.ChildNodes = companyNode.ChildNodes.OrderBy(p => p.Title).ToList();

            var configNode = new AdminMenuItem
            {
                Title = await _localizationService.GetResourceAsync("Admin.Common.Configuration"),
                Url = "Admin/WarrantyRegistrationAdmin/Configure",
                Visible = true,
                SystemName = "Configuration",
                IconClass = "fa-solid fa-cog"
            };

            pluginMenuItem.ChildNodes.Add(configNode);

            var warrantyRequestsNode = new AdminMenuItem
            {
                Title = await _localizationService.GetResourceAsync("Admin.Warranty.Requests"),
                Url = "Admin/WarrantyRegistrationAdmin/List",
                Visible = true,
                SystemName = "WarrantyRequests",
                IconClass = "fa-solid fa-cog"
            };

            // The children of the plugin node are not sorted, so this link appears after the
            // configuration link.
            pluginMenuItem.ChildNodes.Add(warrantyRequestsNode);
        }
    }
}
