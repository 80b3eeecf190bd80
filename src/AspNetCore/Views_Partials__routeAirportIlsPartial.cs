/*
 * Renders a DevExtreme data grid with id IlsGrid over EarthNav rows, showing runway, name, rounded
 * bearing, scaled frequency and a set of radio-tuning buttons. ExecuteAsync builds the grid in one
 * fluent chain on Html and writes the resulting markup once. The column callbacks are JavaScript
 * text, captured through PushWriter and PopWriter, that the grid runs for each row in the browser.
 * The buttons call a client-side AutoDial function with the row's raw Frequency, so that function
 * must exist on the page; the radio partial in this document defines one.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    #line 1 "/Views/Partials/_routeAirportIlsPartial.cshtml"
using DevExtreme.AspNet.Mvc;

    #line default
    #line hidden
    /// <summary>
    /// SHA1 hashes of this view's source and of the shared view imports it depends on, recorded so
    /// the view can be matched to those source files.
    /// </summary>
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"bd66b09d763d9c4de7144823976d42f59584f1c3", @"/Views/Partials/_routeAirportIlsPartial.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__routeAirportIlsPartial : Microsoft.AspNetCore.Mvc.Razor.RazorPage<object>
    {
        #pragma warning disable 1998
        /// <summary>
        /// ExecuteAsync has no await, which is why warning 1998 is disabled around it; Html must
        /// already be injected when it runs.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            Write(
#line 3 "/Views/Partials/_routeAirportIlsPartial.cshtml"
     Html.DevExtreme().DataGrid<CalroTra.Models.EarthNav>().ID("IlsGrid")
            .ShowColumnLines(false)
            .ShowRowLines(true)
            .RowAlternationEnabled(true)
            .ShowBorders(true)
            .Columns(columns => {
                // Runway is the only column given an initial sort, so rows come in ascending
                // runway order until the user re-sorts.
                columns.AddFor(m => m.Runway)
                        .SortOrder(SortOrder.Asc)
                        .Width(80)
                        .Caption("Rwy");

                columns.AddFor(m => m.Name);

                // The bearing cell shows the value the client function below returns, rounded to a
                // whole number, so 273.6 shows as 274.
                columns.AddFor(m => m.Bearing)
                        .Caption("Hdg")
                        .Width(80)
                        .CalculateCellValue(new DevExtreme.AspNet.Mvc.RazorBlock(item => new Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                            // PushWriter redirects output to the template writer, so the literal
                            // that follows becomes the column's JavaScript callback instead of
                            // page text; PopWriter must come after it to restore the page writer.
                            PushWriter(__razor_template_writer);
                            WriteLiteral(@"
                    function(data) {
                        return Math.round(data.Bearing);
                    }
                ");
                            PopWriter();
                        })));
                    
                // An unbound column whose value comes only from the callback, which divides
                // Frequency by 100 and keeps two decimals, so a Frequency of 11030 shows as
                // 110.30.
                columns.Add()
                        .Caption("Freq.")
                        .Width(120)
                        .CalculateCellValue(new DevExtreme.AspNet.Mvc.RazorBlock(item => new Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                            PushWriter(__razor_template_writer);
                            WriteLiteral(@"
                        function(data) {
                            //return ((Math.round((data.Frequency * 10) / 25) *25) / 1000).toFixed(3);
                            return ((data.Frequency) / 100).toFixed(2);
                        }
                ");
                            PopWriter();
                        })));

                // Each row gets four buttons whose <%= data.Frequency %> placeholders are filled
                // in the browser with that row's raw Frequency (11030, not 110.30), passed to
                // AutoDial along with a target radio path.
                columns.Add().Width(300)
                       .Caption("Action")
                       .AllowFiltering(false)
                       .AllowSorting(false)
                       .AllowEditing(false)
                       .CellTemplate(new DevExtreme.AspNet.Mvc.RazorBlock(item => new Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                           PushWriter(__razor_template_writer);
                           WriteLiteral(@"
                    <div class='text-center'>
                        <button class='btn btn-outline-primary' onclick='AutoDial(""radio/nav1_active"", <%= data.Frequency %>);'>NAV1</button>
                        <button class='btn btn-outline-primary' onclick='AutoDial(""radio/nav2_active"", <%= data.Frequency %>);'>NAV2</button>
                        <button class='btn btn-outline-primary' onclick='AutoDial(""radio/nav1_stby"", <%= data.Frequency %>);'>STB1</button>
                        <button class='btn btn-outline-primary' onclick='AutoDial(""radio/nav2_stby"", <%= data.Frequency %>);'>STB2</button>

");
                           // The closing div still goes to the template writer, because PopWriter
                           // has not yet run.
                           WriteLiteral(@"                    </div>
                 ");
                           PopWriter();
                       })));
            }).Paging(p => p.PageSize(4))
              .RemoteOperations(true)

#line default
#line hidden
            );
        }
        #pragma warning restore 1998
        /// <summary>
        /// Set by the Razor runtime through RazorInject before the page executes; Html is the only
        /// one ExecuteAsync reads.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<object> Html { get; private set; }
    }
}
#pragma warning restore 1591
