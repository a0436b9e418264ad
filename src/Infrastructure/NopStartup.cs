using FluentValidation;
using MelveVo.Plugin.Misc.WarrantyRegistration.Factories;
using MelveVo.Plugin.Misc.WarrantyRegistration.Factories.Areas.Admin.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Models;
using MelveVo.Plugin.Misc.WarrantyRegistration.Services;
using MelveVo.Plugin.Misc.WarrantyRegistration.Validators;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Nop.Core.Infrastructure;

namespace MelveVo.Plugin.Misc.WarrantyRegistration.Infrastructure
{
    /// <summary>
    /// Represents object for the configuring services on application startup
    /// </summary>
    public class NopStartup : INopStartup
    {
        /// <summary>
        /// Add and configure any of the middleware
        /// </summary>
        /// <param name="services">Collection of service descriptors</param>
        /// <param name="configuration">Configuration root of the application</param>
        public void ConfigureServices(IServiceCollection services, IConfiguration configuration)
        {
            services.AddTransient<IValidator<WarrantyModel>, WarrantyRegistrationValidator>();
            services.AddScoped<IWarrantyRequestService, WarrantyRequestService>();
            services.AddScoped<IWarrantyRequestAdminModelFactory, WarrantyRequestAdminModelFactory>();
            services.AddScoped<IWarrantyRegistrationModelFactory, WarrantyRegistrationModelFactory>();
        }

        /// <summary>
        /// Configure the using of added middleware
        /// </summary>
        /// <param name="application">Builder for configuring an application's request pipeline</param>
        public void Configure(IApplicationBuilder application)
        {
        }

        /// <summary>
        /// Gets order of this startup configuration implementation
        /// </summary>
        public int Order => 11;
    }
}
