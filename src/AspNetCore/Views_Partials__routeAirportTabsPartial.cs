/*
 * Renders a DevExtreme tab panel with five tabs, each of whose contents comes from a separate
 * partial view, and names a client-side handler for tab changes. Each tab's template is a deferred
 * HelperResult: when it runs, it redirects page output to the template's own writer, renders the
 * partial there, then restores the previous writer. The injected Html helper drives both the tab
 * panel builder and the partial rendering, so it must be set before ExecuteAsync runs.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using DevExtreme.AspNet.Mvc;
    using DevExtreme.AspNet.Mvc.Builders;
    using CalroTra.Models;
    /// <summary>
    /// Pairs each source view path with a SHA1 checksum of its contents, recorded for the Razor
    /// hosting runtime.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"cbbb926dff7586d3ceb3bd0083cf55d5d9c94be4", @"/Views/Partials/_routeAirportTabsPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__routeAirportTabsPartial : RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Has no await of its own; the awaits sit inside the template delegates, which run only
        /// when the tab panel writes their content.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // Write takes the finished builder chain and emits the widget markup into the page's
            // current output.
            Write(Html.DevExtreme().TabPanel()
            .ID("routeAirportTabs")
            .OnSelectionChanged("airportTabsSelection_changed")
            .Items((items) => {
                items.Add()
                .Title("Frequencies")
                .Template(new RazorBlock((object item) => {
                return new global::Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                // Pushing the template writer sends the partial's output into this tab's content
                // instead of the outer page.
                PushWriter(__razor_template_writer);
                WriteLiteral("\r\n");
                await Html.RenderPartialAsync("~/Views/Partials/_routeAirportRadioPartial.cshtml");
                WriteLiteral("        ");
                // Restores the page writer; without it, later page output would keep going into
                // this tab's writer.
                PopWriter();
                });
                }));
                // Tabs show in the order they are added here: Frequencies, Runways, ILS, VOR,
                // WEATHER.
                items.Add()
                .Title("Runways")
                .Template(new RazorBlock((object item) => {
                return new global::Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                PushWriter(__razor_template_writer);
                WriteLiteral("\r\n");
                await Html.RenderPartialAsync("~/Views/Partials/_routeAirportRunwayPartial.cshtml");
                WriteLiteral("        ");
                PopWriter();
                });
                }));
                items.Add()
                .Title("ILS")
                .Template(new RazorBlock((object item) => {
                return new global::Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                PushWriter(__razor_template_writer);
                WriteLiteral("\r\n");
                await Html.RenderPartialAsync("~/Views/Partials/_routeAirportIlsPartial.cshtml");
                WriteLiteral("        ");
                PopWriter();
                });
                }));
                items.Add()
                .Title("VOR")
                .Template(new RazorBlock((object item) => {
                return new global::Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                PushWriter(__razor_template_writer);
                WriteLiteral("\r\n");
                await Html.RenderPartialAsync("~/Views/Partials/_routeAirportVorPartial.cshtml");
                WriteLiteral("        ");
                PopWriter();
                });
                }));
                items.Add()
                .Title("WEATHER")
                .Template(new RazorBlock((object item) => {
                return new global::Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                PushWriter(__razor_template_writer);
                WriteLiteral("\r\n");
                await Html.RenderPartialAsync("~/Views/Partials/_routeAirportWeatherPartial.cshtml");
                WriteLiteral("        ");
                PopWriter();
                });
                }));
            }));

            // Trailing line break written after the tab panel markup.
            WriteLiteral("\r\n");
        }
        #pragma warning restore 1998
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }

        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IUrlHelper Url { get; private set; }

        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IViewComponentHelper Component { get; private set; }

        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IJsonHelper Json { get; private set; }

        /// <summary>
        /// Set by the Razor runtime through RazorInject; ExecuteAsync relies on it for both
        /// DevExtreme() and RenderPartialAsync.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInject]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
