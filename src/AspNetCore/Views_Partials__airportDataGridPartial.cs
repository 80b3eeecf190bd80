/*
 * Renders a DevExtreme data grid of airports whose rows come from the GetAirportList action of the
 * Data controller, keyed by Id. ExecuteAsync builds the whole grid in one fluent chain and writes
 * the resulting markup, followed by a line break. The focus, click and double-click events are
 * tied to client-side functions by name, so any page that includes this partial must define
 * onFocusedAirportChanged, onAirportClick and onAirportDblClick. The injected helper properties,
 * Html above all, must be set before ExecuteAsync runs.
 */
namespace AspNetCore
{
    #line hidden
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 1 "/Views/Partials/_airportDataGridPartial.cshtml"
using System.Dynamic;

#line default
#line hidden
#line 2 "/Views/Partials/_airportDataGridPartial.cshtml"
using System.Linq.Expressions;

#line default
#line hidden
#line 3 "/Views/Partials/_airportDataGridPartial.cshtml"
using DevExtreme.AspNet.Mvc;

#line default
#line hidden
#line 4 "/Views/Partials/_airportDataGridPartial.cshtml"

#line default
#line hidden
#line 1 "/Views/_ViewImports.cshtml"
using DevExtreme.AspNet.Mvc;

#line default
#line hidden
#line 2 "/Views/_ViewImports.cshtml"
using CalroTra;

#line default
#line hidden
#line 3 "/Views/_ViewImports.cshtml"

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"23beb2667c6474cd77ebbcee871177f0e633ea5f", @"/Views/Partials/_airportDataGridPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__airportDataGridPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The grid asks for data with remote operations on, so paging, filtering and the
            // summaries are sent to the load action rather than computed in the browser, and Id
            // must be unique for row focus to track the right airport.
            Write(
#line 8 "/Views/Partials/_airportDataGridPartial.cshtml"
    Html.DevExtreme().DataGrid<CalroTra.Models.Airports>()
        .ID("airportsGrid")
        .ShowBorders(true)
        .DataSource(d => d.Mvc().Controller("Data").LoadAction("GetAirportList").Key("Id"))
        .Columns(columns => {
            columns.AddFor(m => m.Icao);
            columns.AddFor(m => m.Name);

            columns.AddFor(m => m.Country);
            // Short captions keep the columns narrow, since word wrap is off and each column
            // auto-sizes to its content.
            columns.AddFor(m => m.Elevation).Caption("Elev");
            columns.AddFor(m => m.DistanceToPlane).Caption("Dist");

            columns.AddFor(m => m.MainRwyLengthFeet).Caption("Rwy(ft)");
            columns.AddFor(m => m.MainRwyLength).Caption("Rwy(m)");
            columns.AddFor(m => m.MainRwySurfaceStr).Caption("Surface");
            // The ILS and lighting flags are given a numeric data type instead of the type the
            // grid would infer from the model.
            columns.AddFor(m => m.HasIls).DataType(GridColumnDataType.Number).Caption("ILS");
            columns.AddFor(m => m.HasLighting).DataType(GridColumnDataType.Number).Caption("Light");

            // Latitude and longitude stay defined as grid columns but are hidden, so users never
            // see them.
            columns.AddFor(m => m.Latitude).Visible(false);
            columns.AddFor(m => m.Longitude).Visible(false);
        }).Paging(p => {
            // With remote paging, each request asks the server for ten rows.
            p.PageSize(10);
        }).FilterRow(f => {
            // The filter row appears without an operator chooser, so users cannot pick a
            // comparison operator and each column keeps its default one.
            f.Visible(true).ShowOperationChooser(false);
        }).HeaderFilter(f => {
            f.Visible(false);
        }).GroupPanel(p => {
            p.Visible(false);
        }).Grouping(g => {
            g.AutoExpandAll(false);
        })
        .RemoteOperations(true)
        .Summary(s => {
            // Counting Id gives the number of rows matching the current filter, not only the rows
            // on the visible page.
            s.TotalItems(totalItems => {
                totalItems.AddFor(m => m.Id)
                .SummaryType(SummaryType.Count);
            }).GroupItems(groupItems => {
                // With the group panel hidden, this per-group count appears only if grouping is
                // applied some other way.
                groupItems.Add()
                    .SummaryType(DevExtreme.AspNet.Mvc.SummaryType.Count);
            });
        })
        .FocusedRowEnabled(true)
        .OnFocusedRowChanged("onFocusedAirportChanged")
        .OnRowClick("onAirportClick")
        .OnRowDblClick("onAirportDblClick")
        .ColumnAutoWidth(true)
        .WordWrapEnabled(false)
        .Scrolling(s => { s.ShowScrollbar(ShowScrollbarMode.Always); })
        .LoadPanel(p =>
        {
            p.Enabled(true).Text("Loading Airports...");
        })
        );

#line default
#line hidden
            // A line break follows the grid markup.
            WriteLiteral("\r\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// ExecuteAsync builds the grid through this helper, so it must be set before rendering
        /// starts.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
