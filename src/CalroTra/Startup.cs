/*
 * Configures the ASP.NET Core host: Razor pages, MVC with Newtonsoft JSON, and cookie sessions,
 * then the request pipeline. Configure sets the default culture, adds error handling, static files
 * and sessions, sends /ws requests to SocketHandler.Map, and routes the rest to MVC controllers.
 * Middleware order matters, since each component sees only requests that reach it and catches
 * exceptions only from components added after it.
 */
using System.Globalization;
using DevExtreme.AspNet.Mvc.Builders;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;

namespace CalroTra
{
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddRazorPages()
               .AddRazorRuntimeCompilation();
            // Adds a default in-memory implementation of IDistributedCache.
            services.AddDistributedMemoryCache();

            // Sessions live in the in-memory cache registered above, so they are lost on process
            // restart despite the one-year idle timeout; HttpOnly keeps the cookie out of page
            // scripts.
            services.AddSession(options =>
            {
                options.IdleTimeout = TimeSpan.FromDays(365);
                options.Cookie.HttpOnly = true;
            });

            // Endpoint routing is off so that the UseMvc route table in Configure can be used;
            // DefaultContractResolver keeps JSON property names as declared instead of
            // camel-casing them.
            services.AddMvc(option => option.EnableEndpointRouting = false)
                .AddNewtonsoftJson(options =>
                {
                    options.SerializerSettings.ContractResolver = new DefaultContractResolver();
                })
                .SetCompatibilityVersion(CompatibilityVersion.Version_3_0);
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Set Culture To EN
            var culture = new CultureInfo("en-US");
            // Setting the defaults for new threads makes numbers format with en-US rules, such as
            // 3.5 rather than 3,5, whatever the machine's locale.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;

            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Home/Error");
            }
            app.UseStaticFiles();
            app.UseSession();

            app.Map("/ws", SocketHandler.Map);

            // This handler comes after the /ws branch, so it wraps only the MVC requests below. It
            // sits inside the earlier handler, catches their errors first and answers with JSON
            // instead of the /Home/Error page. If no exception feature is present, the response
            // stays a 500 with an empty body.
            app.UseExceptionHandler(appError =>
            {
                appError.Run(async context =>
                {
                    context.Response.StatusCode = 500;
                    context.Response.ContentType = "application/json";
                    
                    var contextFeature = context.Features.Get<IExceptionHandlerFeature>();
                    if (contextFeature != null)
                    {
                        // The message and stack traces go to the log only; the client gets the
                        // status and a plain message.
                        SkScLogger.LogException(contextFeature.Error, "GlobalExceptionHandler", "ERROR");

                        await context.Response.WriteAsync(new ErrorDetails()
                        {
                            StatusCode = context.Response.StatusCode,
                            Message = "Internal Server Error"
                        }.ToString());
                    }
                });
            });

            app.UseMvc(routes =>
            {
                // With these defaults, / goes to Home's Index action, and the id segment may be
                // left off.
                routes.MapRoute(
                    name: "default",
                    template: "{controller=Home}/{action=Index}/{id?}");
            });
        }
            
    }

    public class ErrorDetails
    {
        public int StatusCode { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Indented JSON of both properties, such as StatusCode 500 and Message "Internal Server
        /// Error" on separate lines.
        /// </summary>
        public override string ToString()
        {
            return JsonConvert.SerializeObject(this, Formatting.Indented);
        }
    }
}
