// Stand-in for nopCommerce's Nop.Web.Framework: models, grid helpers, filters, routing, widget zones,
// admin menu and validators, as the plugin calls them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ActionConstraints;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core;
using Nop.Core.Domain.Security;
using Nop.Core.Infrastructure;
using Nop.Core.Infrastructure.Mapper;
using Nop.Services.Localization;
using Nop.Services.Security;

namespace Nop.Web.Framework.Models
{
    public record BaseNopModel;

    public record BaseNopEntityModel : BaseNopModel
    {
        public virtual int Id { get; set; }
    }

    /// <summary>The paging fields a grid posts</summary>
    public record BaseSearchModel : BaseNopModel
    {
        public int Draw { get; set; }
        public int Start { get; set; }
        public int Length { get; set; } = 15;
        public int Page => Start / Math.Max(Length, 1) + 1;
        public int PageSize => Length;

        public void SetGridPageSize(int pageSize = 15) => Length = pageSize;
    }

    public record BasePagedListModel<T> : BaseNopModel where T : BaseNopModel
    {
        public IEnumerable<T> Data { get; set; }
        public int Draw { get; set; }
        public int RecordsFiltered { get; set; }
        public int RecordsTotal { get; set; }
    }

    public interface ISettingsModel
    {
        int ActiveStoreScopeConfiguration { get; set; }
    }

    public interface ILocalizedModel<TLocalizedModel>
    {
        IList<TLocalizedModel> Locales { get; set; }
    }

    public interface ILocalizedLocaleModel
    {
        int LanguageId { get; set; }
    }
}

namespace Nop.Web.Framework.Models.Extensions
{
    public static class ModelExtensions
    {
        public static async Task<TListModel> PrepareToGridAsync<TListModel, TModel, TObject>(this TListModel listModel, BaseSearchModel searchModel,
            IPagedList<TObject> objectList, Func<IAsyncEnumerable<TModel>> dataFillFunction)
            where TListModel : BasePagedListModel<TModel> where TModel : BaseNopModel
        {
            listModel.Data = await dataFillFunction().ToListAsync();
            listModel.Draw = searchModel.Draw;
            listModel.RecordsTotal = listModel.RecordsFiltered = objectList.TotalCount;
            return listModel;
        }

        public static async IAsyncEnumerable<TResult> SelectAwait<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, ValueTask<TResult>> selector)
        {
            foreach (var item in source)
                yield return await selector(item);
        }
    }
}

namespace Nop.Web.Framework.Extensions
{
    public static class SelectListExtensions
    {
        /// <summary>Whether the list offers fewer than two real choices</summary>
        public static bool SelectionIsNotPossible(this IList<SelectListItem> items, bool ignoreZeroValue = true) =>
            items.Count(i => !ignoreZeroValue || i.Value != "0") < 2;
    }
}

namespace Nop.Web.Framework.Mvc.ModelBinding
{
    /// <summary>A display name read from the locale resources in the working language</summary>
    public sealed class NopResourceDisplayNameAttribute(string resourceKey) : DisplayNameAttribute(resourceKey)
    {
        public string ResourceKey { get; } = resourceKey;

        public override string DisplayName => EngineContext.Current.Resolve<ILocalizationService>().GetResourceAsync(ResourceKey).Result;
    }
}

namespace Nop.Web.Framework.Mvc
{
    public class NullJsonResult() : JsonResult(null);

    public static class MappingExtensions
    {
        public static TEntity ToEntity<TEntity>(this Nop.Web.Models.Common.AddressModel model) => AutoMapperConfiguration.Mapper.Map<TEntity>(model);
    }
}

namespace Nop.Web.Framework.Mvc.Filters
{
    /// <summary>Captcha stand-in: the form's "captcha" box must be ticked</summary>
    public class ValidateCaptchaAttribute(string actionParameterName = "captchaValid") : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context) =>
            context.ActionArguments[actionParameterName] = context.HttpContext.Request.HasFormContentType && context.HttpContext.Request.Form["captcha"] == "true";
    }

    /// <summary>Sends a form that filled the hidden honeypot field to the home page</summary>
    public class ValidateHoneypotAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context)
        {
            var settings = context.HttpContext.RequestServices.GetRequiredService<SecuritySettings>();
            if (settings.HoneypotEnabled && context.HttpContext.Request.HasFormContentType
                && !string.IsNullOrEmpty(context.HttpContext.Request.Form[settings.HoneypotInputName]))
                context.Result = new RedirectToRouteResult("Homepage", null);
        }
    }

    /// <summary>Nothing to do on this host</summary>
    public class HttpsRequirementAttribute : Attribute;

    public class CheckPermissionAttribute(params string[] permissions) : Attribute, IAsyncAuthorizationFilter
    {
        public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
        {
            var permissionService = context.HttpContext.RequestServices.GetRequiredService<IPermissionService>();
            foreach (var permission in permissions)
                if (!await permissionService.AuthorizeAsync(permission))
                {
                    context.Result = new ChallengeResult();
                    return;
                }
        }
    }

    /// <summary>Tells the action whether the form holds the named button</summary>
    public class ParameterBasedOnFormNameAttribute(string formKeyName, string actionParameterName) : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext context) =>
            context.ActionArguments[actionParameterName] = context.HttpContext.Request.Form.ContainsKey(formKeyName);
    }

    /// <summary>Selects the action only for a form posted with one of the named buttons</summary>
    public class FormValueRequiredAttribute(params string[] submitButtonNames) : ActionMethodSelectorAttribute
    {
        public override bool IsValidForRequest(RouteContext routeContext, ActionDescriptor action) =>
            routeContext.HttpContext.Request.HasFormContentType && submitButtonNames.Any(routeContext.HttpContext.Request.Form.ContainsKey);
    }
}

namespace Nop.Web.Framework.Mvc.Routing
{
    public interface IRouteProvider
    {
        void RegisterRoutes(IEndpointRouteBuilder endpointRouteBuilder);
        int Priority { get; }
    }

    public abstract class BaseRouteProvider
    {
        /// <summary>Empty: this host has no language segment in its URLs</summary>
        protected string GetLanguageRoutePattern() => string.Empty;
    }
}

namespace Nop.Web.Framework.Mvc.Razor
{
    public abstract class NopRazorPage<TModel> : Microsoft.AspNetCore.Mvc.Razor.RazorPage<TModel>
    {
        public string T(string resourceKey) => Context.RequestServices.GetRequiredService<ILocalizationService>().GetResourceAsync(resourceKey).Result;
    }

    public static class HtmlExtensions
    {
        public static IHtmlContent GenerateHoneypotInput(this IHtmlHelper helper) => new HtmlString(
            $"<input type=\"text\" name=\"{helper.ViewContext.HttpContext.RequestServices.GetRequiredService<SecuritySettings>().HoneypotInputName}\" style=\"display:none\" />");

        /// <summary>Captcha stand-in: a box to tick</summary>
        public static IHtmlContent GenerateCaptcha(this IHtmlHelper helper) =>
            new HtmlString("<label><input type=\"checkbox\" name=\"captcha\" value=\"true\" /> I am not a robot</label>");
    }
}

namespace Nop.Web.Framework.Infrastructure
{
    public static class PublicWidgetZones
    {
        public static string HeaderMenuAfter => "header_menu_after";
        public static string MobHeaderMenuAfter => "mob_header_menu_after";
        public static string ContentAfter => "content_after";
        public static string AccountNavigationAfter => "account_navigation_after";
    }

    public static class AdminWidgetZones
    {
        public static string CustomerDetailsBlock => "admin_customer_details_block";
        public static string OrderDetailsBlock => "admin_order_details_block";
    }
}

namespace Nop.Web.Framework.Validators
{
    public abstract class BaseNopValidator<TModel> : AbstractValidator<TModel> where TModel : class;

    public static class ValidatorExtensions
    {
        public static IRuleBuilderOptions<T, TProperty> WithMessageAwait<T, TProperty>(this IRuleBuilderOptions<T, TProperty> rule, Task<string> message) =>
            rule.WithMessage(message.GetAwaiter().GetResult());
    }
}

namespace Nop.Web.Framework.Themes
{
    public interface IThemeContext
    {
        Task<string> GetWorkingThemeNameAsync();
    }

    public class ThemeContext : IThemeContext
    {
        /// <summary>
        /// The theme name is fixed here. nopCommerce takes it from the store's settings and, where
        /// customers may pick a theme, from the customer's choice.
        /// </summary>
        public Task<string> GetWorkingThemeNameAsync() => Task.FromResult("DefaultClean");
    }
}

namespace Nop.Web.Framework.Menu
{
    public class AdminMenuItem
    {
        public string SystemName { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string IconClass { get; set; }
        public bool Visible { get; set; }
        public IList<AdminMenuItem> ChildNodes { get; set; } = new List<AdminMenuItem>();
    }
}

namespace Nop.Web.Framework.Events
{
    public class AdminMenuCreatedEvent(Menu.AdminMenuItem rootMenuItem)
    {
        public Menu.AdminMenuItem RootMenuItem { get; } = rootMenuItem;
    }
}

namespace Nop.Web.Framework.Controllers
{
    public abstract class BaseController : Controller;
}
