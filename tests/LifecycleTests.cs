/*
 * Checks the plugin's install, uninstall and update steps through the state they leave behind: the
 * localized title, the stored settings version and Enabled flag, whether the plugin's widget is
 * active, and whether the request table can be queried. The uninstall test reinstalls in a finally
 * block so later tests find the plugin installed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MelveVo.Plugin.Misc.WarrantyRegistration.Domain;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Domain.Cms;
using Nop.Data;
using Nop.Services.Configuration;
using Nop.Services.Localization;
using Nop.Services.Plugins;
using static MelveVo.Plugin.Misc.WarrantyRegistration.Tests.TestHost;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Tests;

public class LifecycleTests
{
    /// <summary>
    /// Reads all four values in one scope; after uninstall, the test expects the title lookup to
    /// return the resource key PluginLog.Title itself rather than any stored text.
    /// </summary>
    private static Task<(string Title, int Version, bool Enabled, bool WidgetActive)> StateAsync() => InScopeAsync(async services =>
    {
        var settingService = services.GetRequiredService<ISettingService>();
        var settings = await settingService.LoadSettingAsync<WarrantyRegistrationSettings>();
        return (await services.GetRequiredService<ILocalizationService>().GetResourceAsync(PluginLog.Title), settings.Version, settings.Enabled,
            (await settingService.LoadSettingAsync<WidgetSettings>()).ActiveWidgetSystemNames.Contains(PluginLog.SystemName));
    });

    private static Task<int> CountRequestsAsync() =>
        InScopeAsync(services => Task.FromResult(services.GetRequiredService<IRepository<WarrantyRequest>>().Table.Count()));

    [Fact]
    public async Task Install_adds_resources_settings_active_widget_and_table()
    {
        Assert.Equal(("Warranty registration", 101, true, true), await StateAsync());
        // A count is never negative, so this passes exactly when the query runs, which shows that
        // the table exists.
        Assert.True(await CountRequestsAsync() >= 0);
    }

    [Fact]
    public async Task Uninstall_from_admin_home_removes_all_and_install_restores_it()
    {
        var admin = await ClientAsync("admin@example.com");
        await InsertAsync(new WarrantyRequest { StoreId = 1, PurchasedOnUtc = DateTime.UtcNow });
        try
        {
            await admin.PostFormAsync("/Admin/Home/Uninstall", ("systemName", PluginLog.SystemName));
            Assert.Equal((PluginLog.Title, 0, false, false), await StateAsync());
            // After uninstall the table query must throw, showing that the table is gone.
            await Assert.ThrowsAnyAsync<Exception>(CountRequestsAsync);
            Assert.Contains("Not installed", await admin.GetStringAsync("/Admin"));
        }
        finally
        {
            await admin.PostFormAsync("/Admin/Home/Install", ("systemName", PluginLog.SystemName));
        }

        Assert.Equal(("Warranty registration", 101, true, true), await StateAsync());
        // The row inserted before uninstalling must not survive the reinstall.
        Assert.Equal(0, await CountRequestsAsync());
    }

    [Fact]
    public async Task Update_from_a_version_below_101_refreshes_resources_and_saves_version_101()
    {
        // Version 100 and a deleted title set up an older install; UpdateAsync on the only
        // registered plugin descriptor must restore the title and save version 101.
        await ChangeSettingsAsync<WarrantyRegistrationSettings>(s => s.Version = 100);
        await InScopeAsync(async services =>
        {
            await services.GetRequiredService<ILocalizationService>().DeleteLocaleResourcesAsync(new[] { PluginLog.Title });
            await services.GetRequiredService<IList<PluginDescriptor>>().Single().Instance(services).UpdateAsync("1.00", "1.01");
            return 0;
        });

        var state = await StateAsync();
        Assert.Equal(("Warranty registration", 101), (state.Title, state.Version));
    }
}
