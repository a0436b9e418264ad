// Stand-in for the nopCommerce host: loads the plugins that Plugins/*/plugin.json name, composes the services,
// renders widget zones, and serves the few host pages (storefront, sign-in, account, admin home, customer and order).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Text.Json;
using System.Threading.Tasks;
using FluentValidation.AspNetCore;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ApplicationParts;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Nop.Core;
using Nop.Core.Caching;
using Nop.Core.Configuration;
using Nop.Core.Domain.Catalog;
using Nop.Core.Domain.Cms;
using Nop.Core.Domain.Customers;
using Nop.Core.Infrastructure;
using Nop.Core.Infrastructure.Mapper;
using Nop.Data;
using Nop.Services;
using Nop.Services.Cms;
using Nop.Services.Configuration;
using Nop.Services.Customers;
using Nop.Services.Events;
using Nop.Services.Localization;
using Nop.Services.Messages;
using Nop.Services.Plugins;
using Nop.Services.Seo;
using Nop.Web.Areas.Admin.Models.Common;
using Nop.Web.Controllers;
using Nop.Web.Factories;
using Nop.Web.Framework.Infrastructure;
using Nop.Web.Framework.Models;
using Nop.Web.Framework.Mvc.Routing;
using Nop.Web.Framework.Themes;

namespace Nop.Web
{
    public static class NopHost
    {
        private static SqliteConnection _keepDatabase;
        private static List<Type> _types;

        /// <summary>Loads the plugins and registers the host's and the plugins' services</summary>
        public static void AddNop(this WebApplicationBuilder builder)
        {
            var plugins = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Plugins"), "plugin.json", SearchOption.AllDirectories)
                .Select(file => JsonSerializer.Deserialize<PluginDescriptor>(File.ReadAllText(file))).ToList();
            foreach (var plugin in plugins)
                plugin.PluginType = Assembly.Load(Path.GetFileNameWithoutExtension(plugin.FileName)).GetTypes()
                    .First(t => typeof(IPlugin).IsAssignableFrom(t) && !t.IsAbstract);
            var assemblies = plugins.Select(p => p.PluginType.Assembly).Prepend(typeof(NopHost).Assembly).Distinct().ToList();
            _types = assemblies.SelectMany(a => a.GetTypes()).Where(t => t.IsClass && !t.IsAbstract).ToList();

            // Each run gets a fresh, uniquely named in-memory SQLite database, so nothing survives
            // a restart, unlike nopCommerce's configured database. The connection opened next
            // keeps it alive, because SQLite drops a shared in-memory database when its last
            // connection closes.
            DataSettings.ConnectionString = $"Data Source=nop{Guid.NewGuid():N};Mode=Memory;Cache=Shared";
            _keepDatabase = new SqliteConnection(DataSettings.ConnectionString);
            _keepDatabase.Open();
            AutoMapperConfiguration.Init(_types);

            var services = builder.Services;
            services.AddSingleton<IList<PluginDescriptor>>(plugins);
            services.AddHttpContextAccessor();
            services.AddControllersWithViews()
                .AddRazorRuntimeCompilation(options => options.FileProviders.Add(new PhysicalFileProvider(AppContext.BaseDirectory)))
                .AddJsonOptions(options => options.JsonSerializerOptions.PropertyNamingPolicy = null)
                .ConfigureApplicationPartManager(manager =>
                {
                    foreach (var assembly in assemblies.Where(a => manager.ApplicationParts.All(p => p.Name != a.GetName().Name)))
                        manager.ApplicationParts.Add(new AssemblyPart(assembly));
                });
            services.AddFluentValidationAutoValidation();
            services.AddAuthentication(CookieAuthenticationDefaults.AuthenticationScheme).AddCookie(options => options.LoginPath = "/login");

            services.AddSingleton<MemoryDataStore>();
            services.AddSingleton<ISettingService, SettingService>();
            services.AddSingleton<IStaticCacheManager, MemoryCacheManager>();
            services.AddSingleton<INopFileProvider, NopFileProvider>();
            services.AddSingleton<IThemeContext, ThemeContext>();
            services.AddScoped<ILocalizationService, LocalizationService>();
            services.AddScoped<INotificationService, NotificationService>();
            services.AddScoped<IEventPublisher, EventPublisher>();
            services.AddScoped(typeof(IRepository<>), typeof(EntityRepository<>));
            foreach (var implementation in new[] { typeof(NopServices), typeof(NopModelFactories) })
            {
                services.AddScoped(implementation);
                foreach (var service in implementation.GetInterfaces())
                    services.AddScoped(service, sp => sp.GetRequiredService(implementation));
            }

            foreach (var type in _types)
            {
                if (typeof(ISettings).IsAssignableFrom(type))
                    services.AddScoped(type, sp => sp.GetRequiredService<ISettingService>()
                        .LoadSetting(type, sp.GetRequiredService<IStoreContext>().GetCurrentStoreAsync().Result.Id));
                foreach (var consumer in type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IConsumer<>)))
                    services.AddScoped(consumer, type);
            }

            foreach (var startup in Startups())
                startup.ConfigureServices(services, builder.Configuration);
        }

        /// <summary>Runs the plugins' startups and maps their routes, then the host's</summary>
        public static void UseNop(this WebApplication app)
        {
            EngineContext.Current.ServiceProvider = app.Services;
            app.UseAuthentication();
            app.UseAuthorization();
            foreach (var startup in Startups())
                startup.Configure(app);

            foreach (var routeProvider in _types.Where(typeof(IRouteProvider).IsAssignableFrom).Select(t => (IRouteProvider)Activator.CreateInstance(t))
                .OrderByDescending(r => r.Priority))
                routeProvider.RegisterRoutes(app);
            app.MapControllerRoute("Homepage", "", new { controller = "Home", action = "Index" });
            app.MapControllerRoute("Product", "product/{seName}", new { controller = "Home", action = "Product" });
            app.MapControllerRoute("Login", "login", new { controller = "Customer", action = "Login" });
            app.MapControllerRoute("CustomerInfo", "customer/info", new { controller = "Customer", action = "Info" });
            app.MapControllerRoute("areaRoute", "{area:exists}/{controller=Home}/{action=Index}/{id?}");
            app.MapControllerRoute("default", "{controller=Home}/{action=Index}/{id?}");
        }

        private static IEnumerable<INopStartup> Startups() =>
            _types.Where(typeof(INopStartup).IsAssignableFrom).Select(t => (INopStartup)Activator.CreateInstance(t)).OrderBy(s => s.Order);

        /// <summary>Runs host work outside a request as if in one, so that scoped services and EngineContext resolve</summary>
        public static async Task InScopeAsync(this IServiceProvider services, Func<IServiceProvider, Task> work)
        {
            using var scope = services.CreateScope();
            var accessor = scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>();
            accessor.HttpContext = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
            try
            {
                await work(scope.ServiceProvider);
            }
            finally
            {
                accessor.HttpContext = null;
            }
        }
    }

    /// <summary>Renders a zone: the view components of the installed, active widget plugins that serve it</summary>
    public class WidgetViewComponent(IList<PluginDescriptor> plugins, WidgetSettings widgetSettings) : ViewComponent
    {
        public async Task<IViewComponentResult> InvokeAsync(string widgetZone, object additionalData = null)
        {
            var components = new List<Type>();
            foreach (var plugin in plugins.Where(p => p.Installed && widgetSettings.ActiveWidgetSystemNames.Contains(p.SystemName)))
                if (plugin.Instance(HttpContext.RequestServices) is IWidgetPlugin widget && (await widget.GetWidgetZonesAsync()).Contains(widgetZone))
                    components.Add(widget.GetWidgetViewComponent(widgetZone));
            ViewData["additionalData"] = additionalData;
            ViewData["widgetZone"] = widgetZone;
            return View(components);
        }
    }
}

namespace Nop.Web.Controllers
{
    public class HomeController(MemoryDataStore data, IUrlRecordService urlRecordService) : BasePublicController
    {
        public IActionResult Index() => View();

        public async Task<IActionResult> Product(string seName)
        {
            // Finds the product by recomputing every product's slug from its name on each request,
            // where nopCommerce looks the slug up in its URL record table.
            foreach (var product in data.Table<Product>())
                if (await urlRecordService.GetSeNameAsync(product) == seName)
                    return View(product);
            return NotFound();
        }
    }

    /// <summary>Sign-in stand-in: a registered customer signs in by e-mail alone</summary>
    public class CustomerController(MemoryDataStore data, IWorkContext workContext, ICustomerService customerService,
        ICustomerModelFactory customerModelFactory) : BasePublicController
    {
        public IActionResult Login() => View();

        [HttpPost]
        public async Task<IActionResult> Login(string email, string returnUrl)
        {
            var customer = data.Table<Customer>().FirstOrDefault(c => c.IsRegistered && string.Equals(c.Email, email, StringComparison.InvariantCultureIgnoreCase));
            if (customer == null)
            {
                ModelState.AddModelError("", "No registered customer has this e-mail.");
                return View();
            }

            await HttpContext.SignInAsync(new ClaimsPrincipal(new ClaimsIdentity(
                [new Claim(ClaimTypes.NameIdentifier, customer.Id.ToString())], CookieAuthenticationDefaults.AuthenticationScheme)));
            return LocalRedirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        public async Task<IActionResult> Logout()
        {
            await HttpContext.SignOutAsync();
            return RedirectToRoute("Homepage");
        }

        public async Task<IActionResult> Info()
        {
            if (!await customerService.IsRegisteredAsync(await workContext.GetCurrentCustomerAsync()))
                return Challenge();
            return View(await customerModelFactory.PrepareCustomerNavigationModelAsync());
        }

        public IActionResult ChangeLanguage(int id, string returnUrl)
        {
            // Keeps the language choice in a cookie, where nopCommerce stores it on the customer
            // record.
            Response.Cookies.Append(NopServices.LanguageCookie, id.ToString());
            return LocalRedirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }
    }
}

namespace Nop.Web.Areas.Admin.Controllers
{
    public class HomeController(IList<PluginDescriptor> plugins, IEventPublisher eventPublisher) : BaseAdminController
    {
        public async Task<IActionResult> Index()
        {
            var warnings = new SystemWarningCreatedEvent();
            await eventPublisher.PublishAsync(warnings);
            return View(warnings.SystemWarnings);
        }

        [HttpPost]
        public async Task<IActionResult> Install(string systemName)
        {
            // Installs at once, and the state lives only in memory, where nopCommerce marks the
            // plugin for installation and applies it when the application restarts.
            await plugins.First(p => p.SystemName == systemName).InstallAsync(HttpContext.RequestServices);
            return LocalRedirect("/Admin");
        }

        [HttpPost]
        public async Task<IActionResult> Uninstall(string systemName)
        {
            await plugins.First(p => p.SystemName == systemName).UninstallAsync(HttpContext.RequestServices);
            return LocalRedirect("/Admin");
        }

        public IActionResult Customer(int id) => Details(AdminWidgetZones.CustomerDetailsBlock, $"Customer #{id}", id);

        public IActionResult Order(int id) => Details(AdminWidgetZones.OrderDetailsBlock, $"Order #{id}", id);

        private IActionResult Details(string widgetZone, string title, int id)
        {
            ViewData["widgetZone"] = widgetZone;
            ViewData["Title"] = title;
            return View("Details", new BaseNopEntityModel { Id = id });
        }

        public IActionResult ChangeStoreScopeConfiguration(int storeId, string returnUrl)
        {
            // Keeps the admin's store scope in a cookie, where nopCommerce saves it as an
            // attribute of the customer.
            Response.Cookies.Append(NopServices.StoreScopeCookie, storeId.ToString());
            return LocalRedirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Admin");
        }
    }
}
