/*
 * Renders the airport tab panel fragment of a page in three parts, written in this order by
 * ExecuteAsync: a script block of browser-side handlers, a two-tab DevExtreme panel, and a closing
 * script that sizes the airports grid. Server values such as the GetBoundary URL are spliced into
 * the script text through Write calls placed between literal chunks. The handlers share two
 * page-level globals, last_selected_airport and last_selected_data: the grid click and focus
 * handlers set them, and the confirmation and map functions read them later. Each tab's content
 * comes from another partial view, rendered into that tab's template through a pushed writer.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using CalroTra;

    #line default
    #line hidden
    #line 2 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using System.Web;

    #line default
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using DevExtreme.AspNet.Mvc;

#line default
#line hidden
    
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using DevExtreme.AspNet.Data;

#line default
#line hidden
    
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using CalroTra.Models;

#line default
#line hidden
    
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using System;

#line default
#line hidden
    
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"

#line default
#line hidden
    
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using System.Data.Common;

#line default
#line hidden
    
    #line 1 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"

#line default
#line hidden
    #line 4 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using Microsoft.AspNetCore.Mvc.Rendering;

    #line default
    #line hidden
    #line 5 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using CalroTra.Models;

    #line default
    #line hidden
    #line 8 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using DevExtreme.AspNet.Mvc;

    #line default
    #line hidden
    #line 9 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using Microsoft.AspNetCore.Hosting;

    #line default
    #line hidden
    #line 10 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using Microsoft.AspNetCore.Http;

    #line default
    #line hidden
    #line 11 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using Microsoft.AspNetCore.Identity;

    #line default
    #line hidden
    #line 12 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"

    #line default
    #line hidden
    #line 13 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"
    using CalroTra.Models;

    #line default
    #line hidden
    #line 14 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"

    #line default
    #line hidden
    #line 15 "C:\UTILS\CalroTraMono\CalroTra\Views\_ViewImports.cshtml"

    #line default
    #line hidden
    
    #line 2 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"

#line default
#line hidden
    
    #line 3 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using System.Dynamic;

#line default
#line hidden
    
    #line 4 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using System.Linq;

#line default
#line hidden
    
    #line 5 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using System.Linq.Expressions;

#line default
#line hidden
    
    #line 6 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using System.Threading.Tasks;

#line default
#line hidden
    
    #line 7 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using System.Web;

#line default
#line hidden
    
    #line 10 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"

#line default
#line hidden
    
    #line 11 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
    using Microsoft.AspNetCore.Html;

#line default
#line hidden
    /// <summary>
    /// The class renders as a RazorPage with a dynamic model. The two attributes hold SHA1
    /// checksums of the view and its imports file, keyed by their app-relative paths.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"a32ccf3f4df188b22415d996d70b862980f411a8", @"/Views/Partials/_airportTabPanelPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__airportTabPanelPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Emits the whole fragment in one pass. Literal chunks and Write calls must stay in
        /// sequence, because the script text is built by concatenating them, and a single split
        /// literal can hold part of a JavaScript statement.
        /// </summary>
        public async override global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // The URL is written between single quotes, so url_GetBoundary becomes a JavaScript
            // string literal. Write HTML-encodes the value before it lands there.
            WriteLiteral(@"<script type=""text/javascript"">
    var url_GetBoundary = '");
#nullable restore
#line 4 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
                      // Url.Action builds the route to the GetBoundary action on the Map
                      // controller from the current routing setup.
                      Write(Url.Action("GetBoundary", "Map"));

#line default
#line hidden
#nullable disable
            WriteLiteral(@"';

    //var airport_big_grids = false;

    var last_selected_airport;
    var last_selected_data;
    var airport_data

    //var loadedMaps = ");
#nullable restore
#line 15 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
               Write(Html.Raw(Json.Serialize(SkScConfig.activeMaps)));

#line default
#line hidden
#nullable disable
            WriteLiteral(@";
    //var selectedMap = parseInt(""");
#nullable restore
#line 16 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
                         Write(SkScConfig.GetSelectedMap("_AIRPORT"));

#line default
#line hidden
#nullable disable
            // Focused-row, click and double-click handlers all store the row's Icao and its full
            // data object before calling showAirport. Only the double-click handler also switches
            // #airportTabs to selectedIndex 1, which is the "Airport" tab because it is the second
            // item added to the panel below. The selection-change handler passes the page-level
            // airport_data to try2PopulateGrids each time the user switches tabs.
            WriteLiteral(@""");

    function onFocusedAirportChanged(e) {
        if (e.row.data) {
            last_selected_airport = e.row.data.Icao;
            last_selected_data = e.row.data;
            //console.log(e.row);
            //$(""#airportTabs"").dxTabPanel(""instance"").option(""selectedIndex"", 1);

            showAirport(last_selected_airport);
        }
    }

    function onAirportClick(e) {
        //console.log(e);
        last_selected_airport = e.data.Icao;
        last_selected_data = e.data;
        showAirport(last_selected_airport)

        //$(""#airportTabs"").dxTabPanel(""instance"").option(""selectedIndex"", 1);
    }

    function onAirportDblClick(e) {
        //console.log(e);
        last_selected_airport = e.data.Icao;
        last_selected_data = e.data;
        showAirport(last_selected_airport)

        $(""#airportTabs"").dxTabPanel(""instance"").option(""selectedIndex"", 1);
    }

    //function airportTabsTemplate(itemData, itemIndex, itemElement) {
    //    itemElement.append(""<p>"" + itemData.text + "" "" + itemIndex + ""</p>"");
    //}

    function airportTabsSelection_changed(e) {
        console.log(""airportTabsSelection_changed"", e);
        try2PopulateGrids(airport_data);

        //sET BASED ON HEIGH... PENGING
        /*if (airport_big_grids) {
            switch ($(""#routeAirportTabs"").dxTabPanel(""instance"").option(""selectedItem"").title) {
                case ""Frequencies"":
                    $(""#RadioGrid"").dxDataGrid(""instance"").option(""height"", ""60vh"");
                    $(""#RadioGrid"").dxDataGrid(""instance"").option(""paging.pageSize"", 10);
                    break;
                case ""Runways"":
                    $(""#RunwayGrid"").dxDataGrid(""instance"").option(""height"", ""60vh"");
                    $(""#RunwayGrid"").dxDataGrid(""instance"").option(""paging.pageSize"",");
            // Each Swal confirmation acts only when result.value is truthy, which is the case when
            // the user confirms and not when the dialog is cancelled. UpdateXPdata leaves the page
            // entirely by setting window.location.href. setCurrentAirportAltitude sends the
            // Elevation of the current airport form data as the autopilot altitude value.
            // airportShowOnMap moves the status table and the map container into other parents
            // with detach and appendTo, so their existing DOM nodes are kept rather than rebuilt.
            // It then shows the background map and switches the carousel to slide 2.
            WriteLiteral(@" 10);
                    break;
                case ""ILS"":
                    $(""#IlsGrid"").dxDataGrid(""instance"").option(""height"", ""60vh"");
                    $(""#IlsGrid"").dxDataGrid(""instance"").option(""paging.pageSize"", 10);
                    break;
                case ""VOR"":
                    $(""#VorGrid"").dxDataGrid(""instance"").option(""height"", ""60vh"");
                    $(""#VorGrid"").dxDataGrid(""instance"").option(""paging.pageSize"", 10);
                    break;
            }
        }*/
    }
    
    function showGoToAirport() {
        Swal.fire({
            title: 'Are you sure?',
            text: ""You want to go to Airport: "" + last_selected_airport,
            type: 'question',
            showCancelButton: true,
            //confirmButtonColor: '#3085d6',
            //cancelButtonColor: '#d33',
            //confirmButtonText: 'Yes, delete it!'
        }).then((result) => {
            if (result.value) {
                performPRELAPT(last_selected_airport);
            }
        })
    }

    function UpdateXPdata() {
        Swal.fire({
            title: 'Are you sure?',
            text: ""You want to go to update airport and navigation data from X-Plane "",
            type: 'question',
            showCancelButton: true,
        }).then((result) => {
            if (result.value) {
                window.location.href = '/Airports/UpdateXPdata';
            }
        })
    }    

    function setCurrentAirportAltitude()
    {
        var airportData = $(""#routeFormAirport"").dxForm(""instance"").option(""formData"");

        sendXPSetValue(""sim/cockpit/autopilot/altitude"", airportData.Elevation); 
    }

    function airportShowOnMap() {
        //var airportData = $(""#routeFormAirport"").dxForm(""instance"").option(""formData"");

        $(""#status_box_table"").detach().appendTo(""#map_status_box_container"");
        $(""#map-container"").detach().appendTo(""#right_panel_container"");
        $(""#inset_left"").hide();
        $(""#background_map"").show();
        refreshMapIn(0);

        $('#main_carousel').carousel(2);        

        setTimeout(function () {
            //map.flyTo(new L.LatLng(data.latitude, data.longitude));
            map.setView([");
            // The map centres on last_selected_data, the airport last clicked or focused.
            WriteLiteral("last_selected_data.Latitude, last_selected_data .Longitude");
            // setView runs after a 100 ms timeout, so the map has been moved and shown before it
            // is centred at zoom 12. showGoToCurrentAirport takes its ICAO code from the airport
            // form's data, whereas showGoToAirport takes it from the last grid selection.
            // performPRELAPT toggles the flight configuration command, waits 1000 ms, sends the
            // airport code, and then toggles the command again, so the two toggles bracket the
            // send. AirportDistance multiplies the Leaflet path length in metres by 0.000539957 to
            // get nautical miles and rounds the result. For example, 100000 m gives 53.9957, which
            // rounds to 54. Any exception, such as an undefined planeLat, makes it return null
            // instead of a number.
            WriteLiteral(@"], 12); //was 15
            //boundaryGet(airportData.Icao);
        }, 100);
    }

    function showGoToCurrentAirport() {
        var airportData = $(""#routeFormAirport"").dxForm(""instance"").option(""formData"");

        showGoToAirportForm(airportData.Icao);
    }

    function showGoToAirportForm(icao) {
        //gotoairport_popup.show();
        //$(""#airport_togo"").val(icao);

        Swal.fire({
            title: 'Are you sure?',
            text: ""You want to go to Airport: "" + icao,
            type: 'question',
            showCancelButton: true,
            //confirmButtonColor: '#3085d6',
            //cancelButtonColor: '#d33',
            //confirmButtonText: 'Yes, delete it!'
        }).then((result) => {
            if (result.value) {
                performPRELAPT(icao);
            }
        })
    }

    function performPRELAPT(icao) {
        sendXPCommand(""sim/operation/toggle_flight_config"");

        setTimeout(function () {
            sendXP_PRELAPT(icao);
            sendXPCommand(""sim/operation/toggle_flight_config"");
        }, 1000);
    }

    function showDirectTo() {
        var airportData = $(""#routeFormAirport"").dxForm(""instance"").option(""formData"");

        Swal.fire({
            title: 'Are you sure?',
            text: ""You want to go DIRECT TO: "" + airportData.Icao,
            type: 'question',
            showCancelButton: true,
            //confirmButtonColor: '#3085d6',
            //cancelButtonColor: '#d33',
            //confirmButtonText: 'Yes, delete it!'
        }).then((result) => {
            if (result.value) {
                route_DirectTo(airportData);
            }
        })
    }

    function AirportDistance(data) {        
        try {
            return Math.round(L.GeometryUtil.length([new L.LatLng(planeLat, planeLon), new L.LatLng(data.Latitude, data.Longitude)]) * 0.000539957);
        }
        catch { return null };
    }
</");
            // Completes the closing script tag begun at the end of the previous literal, then adds
            // a blank line before the panel markup.
            WriteLiteral("script>\r\n\r\n");
#nullable restore
#line 222 "C:\UTILS\CalroTraMono\CalroTra\Views\Partials\_airportTabPanelPartial.cshtml"
// The panel ID "airportTabs" is the one the double-click handler looks up. OnSelectionChanged
// names the JavaScript function airportTabsSelection_changed, which the script above defines, so
// that name must stay in step. Item order sets the tab indexes: "Airports list" is 0 and "Airport"
// is 1.
Write(Html.DevExtreme().TabPanel()
    .ID("airportTabs")
    .OnSelectionChanged("airportTabsSelection_changed")
    .Items(items => {
        items.Add()
                .Title("Airports list")
                .Icon("find")
                .Template(new RazorBlock(item => new HelperResult(async (__razor_template_writer) => {
                    // PushWriter sends all output, including the partial's output, into the tab
                    // template writer instead of the page body. Each PushWriter must be matched by
                    // the PopWriter below; otherwise later page output would keep going into the
                    // template.
                    PushWriter(__razor_template_writer);
                    WriteLiteral("\r\n");
                    // The list tab's whole content is the airport data grid partial, wrapped in a
                    // leading newline and trailing indentation.
                    await Html.RenderPartialAsync("~/Views/Partials/_airportDataGridPartial.cshtml");
                    WriteLiteral("    ");
                    PopWriter();
                })));
        items.Add()
                .Title("Airport")
                .Icon("airplane")
                .Template(new RazorBlock(item => new HelperResult(async (__razor_template_writer) => {
                    PushWriter(__razor_template_writer);
                    // Only the form partial sits inside the routeAirportForm div, with a line
                    // break above and below it.
                    WriteLiteral("\r\n          <div id=\"routeAirportForm\">\r\n                <br />\r\n");
                    await Html.RenderPartialAsync("~/Views/Partials/_routeAirportFormPartial.cshtml");
                    WriteLiteral("                <br />\r\n            </div>\r\n");
                    // The tabs partial is rendered after the div closes, so it falls outside
                    // routeAirportForm.
                    await Html.RenderPartialAsync("~/Views/Partials/_routeAirportTabsPartial.cshtml");
                    WriteLiteral("    ");
                    PopWriter();
                })));
    }));

#line default
#line hidden
#nullable disable
            // On document ready, and only if #airportsGrid is visible at that moment, the grid's
            // height is set to 82vh and its page size to 12. A grid in a hidden tab keeps whatever
            // size it already had.
            WriteLiteral(@"
<script>
    $(document).ready(function () {
        if ($(""#airportsGrid"").is("":visible"")) {
            $(""#airportsGrid"").dxDataGrid(""instance"").option(""height"", ""82vh"");
            $(""#airportsGrid"").dxDataGrid(""instance"").option(""paging.pageSize"", 12);
        }
    })
</script>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// These properties are filled by the Razor page activator before ExecuteAsync runs. Url,
        /// Json and Html are the helpers used in the markup above.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
