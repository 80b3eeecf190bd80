#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 2 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using CalroTra;

#line default
#line hidden
#line 3 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using CalroTra.Models;

#line default
#line hidden
#line 4 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using CalroTra.Models.Database;

#line default
#line hidden
#line 5 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using CalroTra.Models.Engine;

#line default
#line hidden
#line 6 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using CalroTra.Models.Other;

#line default
#line hidden
#line 7 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using DevExtreme.AspNet.Mvc;

#line default
#line hidden
#line 8 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using DevExtreme.AspNet.Core;

#line default
#line hidden
#line 9 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using System.Web;

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"37a3d7b9912426823e7d1bfe10ed8080e57a66cd", @"/Views/Partials/_mapPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__mapPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            WriteLiteral(@"<style>
    .leaflet-touch .leaflet-bar button {
        width: 3vw !important;
        height: 3vw !important;
        line-height: 3vw !important;
        background-color: rgba(255,255,255,.8) !important;
    }

    .leaflet-touch .leaflet-bar a {
        width: 3vw !important;
        height: 3vw !important;
        line-height: 3vw !important;
        background-color: rgba(255,255,255,.8) !important;
    }

    .leaflet-touch .leaflet-control-layers-toggle {
        width: 3vw !important;
        height: 3vw !important;
        line-height: 3vw !important;
        background-color: rgba(255,255,255,.8) !important;
    }

    .fix-icon {
        width: 0;
        height: 0;
        font-weight: 700;
        color: blue;
        /*background-color: red;*/
    }
</style>
");
            WriteLiteral("\r\n<div id=\'map-container\'>\r\n    <div class=\'custom-popup\' id=\'map\'>\r\n");
#line 25 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
    

#line default
#line hidden
            WriteLiteral("\r\n        <div id=\"basemaps-wrapper\">\r\n            ");
#line 27 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
       Write(Html.DevExtreme().SelectBox()
           .ID("basemaps")
           .DataSource(new JS("loadedMaps"))
           .Value(new JS("loadedMaps[selectedMap].name"))
           .ValueExpr("name")
           .DisplayExpr("name")
           .SearchExpr("name")
           .OnValueChanged("basemap_valueChanged"));

#line default
#line hidden
            WriteLiteral("\r\n\r\n        </div>\r\n\r\n        <div id=\"map_wind\"></div>\r\n\r\n    </div>\r\n\r\n</div>\r\n\r\n\r\n");
#line 42 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
if (SkyConnect.staticSkyInterface.simulatorCode == 1 || SkyConnect.staticSkyInterface.simulatorCode == 2)
{

#line default
#line hidden
            WriteLiteral("    <script id=\"ilsPopupTemplate\" type=\"text/x-jsrender\">\r\n        <p style=\"text-align: center\">{{>currentIls.Airport}} {{>currentIls.Runway}} {{>currentIls.Name}} ({{>currentIls.Identifier}})</p>\r\n        <p style=\"text-align: center\"><strong>{{>(currentIls.Frequency / 100).toFixed(2)}} MHz </strong>  - Course <strong>{{mathRound: currentIls.Bearing}}</strong></p>\r\n        <p style=\"text-align: center\"><strong>Elevation: {{>airport.Elevation}} Ft</strong>  - Length <strong>{{mathRound: currentRunway.TotalLength}}x{{mathRound: currentRunway.Width}} m</strong></p>\r\n\r\n        <div class=\"text-center\">\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav1_active\", \"set\", parseInt(Number(\"0x{{>currentIls.Frequency}}\")) );\'>NAV1</button>\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav2_active\", \"set\", parseInt(Number(\"0x{{>currentIls.Frequency}}\")));\'>NAV2</button>\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav1_s");
            WriteLiteral("tby\", \"set\", parseInt(Number(\"0x{{>currentIls.Frequency}}\")));\'>STB1</button>\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav2_stby\", \"set\", parseInt(Number(\"0x{{>currentIls.Frequency}}\")));\'>STB2</button>\r\n            <br /><br />\r\n            <button class=\'btn btn-outline-primary\' onclick=\'mapPoint_AddGenericPoint(Number(\"{{>element.ILSPoint.lat}}\"),Number(\"{{>element.ILSPoint.lng}}\"),\"{{>airport.Icao}} - {{>currentIls.Name}}\" )\'>MPT</button>\r\n\r\n");
            WriteLiteral("        </div>\r\n    </script>\r\n");
#line 54 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
}

#line default
#line hidden
            WriteLiteral("\r\n");
#line 56 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
if (SkyConnect.staticSkyInterface.simulatorCode == 3)
{

#line default
#line hidden
            WriteLiteral("    <script id=\"ilsPopupTemplate\" type=\"text/x-jsrender\">\r\n        <p style=\"text-align: center\">{{>currentIls.Airport}} {{>currentIls.Runway}} {{>currentIls.Name}} ({{>currentIls.Identifier}})</p>\r\n        <p style=\"text-align: center\"><strong>{{>(currentIls.Frequency / 100).toFixed(2)}} MHz </strong>  - Course <strong>{{mathRound: currentIls.Bearing}}</strong></p>\r\n        <p style=\"text-align: center\"><strong>Elevation: {{>airport.Elevation}} Ft</strong>  - Length <strong>{{mathRound: currentRunway.TotalLength}}x{{mathRound: currentRunway.Width}} m</strong></p>\r\n\r\n        <div class=\"text-center\">\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav1_active\", \"set\", {{>currentIls.Frequency}});\'>NAV1</button>\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav2_active\", \"set\", {{>currentIls.Frequency}});\'>NAV2</button>\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav1_stby\", \"set\", {{>currentIls.Frequency}});\'>STB");
            WriteLiteral("1</button>\r\n            <button class=\'btn btn-outline-info\' onclick=\'sendFunction(\"radio/nav2_stby\", \"set\", {{>currentIls.Frequency}});\'>STB2</button>\r\n            <br /><br />\r\n            <button class=\'btn btn-outline-primary\' onclick=\'mapPoint_AddGenericPoint(Number(\"{{>element.ILSPoint.lat}}\"),Number(\"{{>element.ILSPoint.lng}}\"),\"{{>airport.Icao}} - {{>currentIls.Name}}\" )\'>MPT</button>\r\n\r\n");
            WriteLiteral("        </div>\r\n    </script>\r\n");
#line 67 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
}

#line default
#line hidden
            WriteLiteral(@"
<script id=""runwayPopupTemplate"" type=""text/x-jsrender"">
    <p style=""text-align: center"">{{>airport.Icao}} - {{>airport.Name}}</p>
    <p style=""text-align: center"">Runway <strong>{{>currentRunway.RunwayA}} - {{>currentRunway.RunwayB}} </strong></p>
    <p style=""text-align: center""><strong>Elevation: {{>airport.Elevation}} Ft</strong>  - Length <strong>{{mathRound: currentRunway.TotalLength}}x{{mathRound: currentRunway.Width}} m</strong></p>
    <br />
    <br />
    <div class=""text-center"">
        <button class='btn btn-outline-info' onclick='sendFunction(""autopilot/altitude_selected"", ""set"", Number(""{{mathRound: airport.Elevation}}""));'>SET ALTITUDE</button>
        <button class='btn btn-outline-primary' onclick='mapPoint_AddGenericPoint(Number(""{{>element.ILSPoint.lat}}""),Number(""{{>element.ILSPoint.lng}}""),""{{>airport.Icao}} - {{>element.rwy_Id}}"")'>MPT</button>
    </div>
</script>

<script id=""runwayPopupTemplateNoMPT"" type=""text/x-jsrender"">
    <p style=""text-align: center"">{{>air");
            WriteLiteral(@"port.Icao}} - {{>airport.Name}}</p>
    <p style=""text-align: center"">Runway <strong>{{>currentRunway.RunwayA}} - {{>currentRunway.RunwayB}} </strong></p>
    <p style=""text-align: center""><strong>Elevation: {{>airport.Elevation}} Ft</strong>  - Length <strong>{{mathRound: currentRunway.TotalLength}}x{{mathRound: currentRunway.Width}} m</strong></p>
    <br />
    <br />
    <div class=""text-center"">
        <button class='btn btn-outline-info' onclick='sendFunction(""autopilot/altitude_selected"", ""set"", Number(""{{mathRound: airport.Elevation}}""));'>SET ALTITUDE</button>
");
            WriteLiteral(@"    </div>
</script>

<script id=""airportPopupTemplate"" type=""text/x-jsrender"">
    <p style=""text-align: center"">{{>airport.Icao}} - {{>airport.Name}}</p>
    <p style=""text-align: center"">Elevation {{>airport.Elevation}} ft</p>
");
            WriteLiteral(@"    <p style=""text-align: center"">Rwy {{>airport.MainRwyLength}}m. - {{>airport.MainRwySurfaceStr}}</p>
    <p style=""text-align: center"">{{>airport.ExtraInfo}}</p>
    <div class=""text-center"">
");
            WriteLiteral("\r\n        <button class=\'btn btn-outline-primary\' onclick=\'showAirportFormEX(\"{{>airport.Icao}}\");\'>INFO</button>\r\n        <button class=\'btn btn-outline-primary\' onclick=\'showAirportDocs(\"{{>airport.Icao}}\");\'>DOCS</button>\r\n        <button class=\'btn btn-outline-primary\' onclick=\'mapPoint_AddAPT(\"{{>airport.Icao}}\");\'>MPT</button>\r\n    </div>\r\n</script>\r\n\r\n");
#line 117 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
if (SkyConnect.staticSkyInterface.simulatorCode == 1 || SkyConnect.staticSkyInterface.simulatorCode == 2)
{

#line default
#line hidden
            WriteLiteral(@"    <script id=""vordmePopupTemplate"" type=""text/x-jsrender"">
        <p style=""text-align: center"">{{>Name}} ({{>Identifier}})</p>
        <p style=""text-align: center""><strong>{{>(Frequency / 100).toFixed(2)}} MHz </strong></p>

        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav1_active"", ""set"", parseInt(Number(""0x{{>Frequency}}"")) );'>NAV1</button>
        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav2_active"", ""set"", parseInt(Number(""0x{{>Frequency}}"")));'>NAV2</button>
        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav1_stby"", ""set"", parseInt(Number(""0x{{>Frequency}}"")));'>STB1</button>
        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav2_stby"", ""set"", parseInt(Number(""0x{{>Frequency}}"")));'>STB2</button>
        <br />
        <br />
        <button class='btn btn-outline-primary' onclick='mapPoint_AddGenericPoint(Number(""{{>Latitude}}""),Number(""{{>Longitude}}""),""{{>Name}} ({{>Identifier}})"" ");
            WriteLiteral(")\'>MPT</button>\r\n    </script>\r\n");
#line 131 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
}

#line default
#line hidden
            WriteLiteral("\r\n");
#line 133 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
if (SkyConnect.staticSkyInterface.simulatorCode == 3)
{

#line default
#line hidden
            WriteLiteral(@"    <script id=""vordmePopupTemplate"" type=""text/x-jsrender"">
        <p style=""text-align: center"">{{>Name}} ({{>Identifier}})</p>
        <p style=""text-align: center""><strong>{{>(Frequency / 100).toFixed(2)}} MHz </strong></p>

        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav1_active"", ""set"", {{>Frequency}});'>NAV1</button>
        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav2_active"", ""set"", {{>Frequency}});'>NAV2</button>
        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav1_stby"", ""set"", {{>Frequency}});'>STB1</button>
        <button class='btn btn-outline-info' onclick='sendFunction(""radio/nav2_stby"", ""set"", {{>Frequency}});'>STB2</button>
        <br />
        <br />
        <button class='btn btn-outline-primary' onclick='mapPoint_AddGenericPoint(Number(""{{>Latitude}}""),Number(""{{>Longitude}}""),""{{>Name}} ({{>Identifier}})"" )'>MPT</button>
    </script>
");
#line 148 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
}

#line default
#line hidden
            WriteLiteral("\r\n");
#line 150 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
if (SkyConnect.staticSkyInterface.simulatorCode == 1 || SkyConnect.staticSkyInterface.simulatorCode == 2)
{

#line default
#line hidden
            WriteLiteral(@"    <script id=""NdbPopupTemplate"" type=""text/x-jsrender"">
        <p style=""text-align: center"">{{>Name}} ({{>Identifier}})</p>
        <p style=""text-align: center""><strong>{{>(Frequency / 10).toFixed(1)}} Hz </strong></p>

        <button class='btn btn-outline-info' onclick='sendFunction(""radio/adf1_stby"", ""set"", parseInt(Number(""0x"" +String(""{{>Frequency}}"").pad(5).padr(8))));'>ADF SET</button>
        <button class='btn btn-outline-primary' onclick='mapPoint_AddGenericPoint(Number(""{{>Latitude}}""),Number(""{{>Longitude}}""),""{{>Name}} ({{>Identifier}})"" )'>MPT</button>
    </script>
");
#line 157 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
}

#line default
#line hidden
            WriteLiteral("\r\n");
#line 159 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
if (SkyConnect.staticSkyInterface.simulatorCode == 3)
{

#line default
#line hidden
            WriteLiteral(@"    <script id=""NdbPopupTemplate"" type=""text/x-jsrender"">
        <p style=""text-align: center"">{{>Name}} ({{>Identifier}})</p>
        <p style=""text-align: center""><strong>{{>(Frequency).toFixed(1)}} Hz </strong></p>

        <button class='btn btn-outline-info' onclick='sendFunction(""radio/adf1_stby"", ""set"", {{>Frequency}});'>ADF SET</button>
        <button class='btn btn-outline-primary' onclick='mapPoint_AddGenericPoint(Number(""{{>Latitude}}""),Number(""{{>Longitude}}""),""{{>Name}} ({{>Identifier}})"" )'>MPT</button>
    </script>
");
#line 165 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\Partials\_mapPartial.cshtml"
}

#line default
#line hidden
            WriteLiteral("\r\n\r\n<script id=\"waypointPopupTemplate\" type=\"text/x-jsrender\">\r\n    <p style=\"text-align: center\">Waypoint # {{>id}}</p>\r\n    <p style=\"text-align: center\">{{>identifier}}</p>\r\n    <p style=\"text-align: center\">Altitude {{mathRound: altitude}} ft - Heading {{mathRound: heading}} </p>\r\n    <div class=\"text-center\">\r\n        <button type=\"button\" class=\"btn btn-sm btn-outline-primary\" onclick=\"routeSetAlt(0, \'{{>identifier}}\');\">SET ALT</button>\r\n        <button type=\"button\" class=\"btn btn-sm btn-outline-primary\" onclick=\"routeSetAlt(3, \'{{>identifier}}\');\">SET ALT+VS</button>\r\n        <br />\r\n        <br />\r\n        <button type=\"button\" class=\"btn btn-sm btn-outline-primary\" onclick=\"routeSetHdg(\'{{>identifier}}\');\">SET HDG</button>\r\n        <button type=\"button\" class=\"btn btn-sm btn-outline-primary\" onclick=\"routeSetCrs(0, \'{{>identifier}}\');\">SET CRS</button>\r\n");
            WriteLiteral(@"    </div>
</script>

<script id=""multiplayerPlaneTemplate"" type=""text/x-jsrender"">
    <p style=""text-align: center""><strong>{{>playerId}}</strong></p>
    <p style=""text-align: center"">Alt: {{mathRound: altitude}} ft / Vs: {{mathRound: vs}}</p>
    <p style=""text-align: center"">Spd: {{mathRound: airspeed}} kt / Dif: {{mathRound: spd_diff}} kt</p>
    <p style=""text-align: center"">Hdg: {{mathRound: heading}}&deg; / Brg: {{mathRound: bearing}}&deg;</p>
    <p style=""text-align: center"">Dist: {{>distance.toFixed(2)}} nm / {{mathRound: alt_diff}} ft</p>


");
            WriteLiteral(@"</script>

<script>
    $.views.converters(""mathRound"", function (val) {
        return Math.round(val);
    });

    function basemap_valueChanged(data, skipSetting) {
        //$("".current-value > span"").text(data.value);

        console.log(data.value);

        /*var dato = $.grep(loadedMaps, function (element, index) {
            return element.name == data.value;
        });*/

        var mapIdx = loadedMaps.findIndex(x => x.name == data.value);

        if (mapIdx >= 0) {
            console.log(loadedMaps[mapIdx]);

            if (loadedMaps[mapIdx]) {

                if (basemap) {
                    map.removeLayer(basemap);
                }

                basemap = L.tileLayer(loadedMaps[mapIdx].mapURL, { attribution: loadedMaps[mapIdx].attribution, noWrap: true }).addTo(map);

                //map could be set for landing so not stored.
                if (!skipSetting) {
                    SetSelectedMap(mapIdx, mapSufix);
                    selectedMap");
            WriteLiteral(" = mapIdx;\r\n                }\r\n\r\n                //checkZooms();\r\n\r\n                refreshMapIn(100);\r\n\r\n                centerPlane();\r\n            }\r\n        }\r\n        else {\r\n            console.log(\"Null map index or map not found\");\r\n        }\r\n\r\n        function SetSelectedMap(mapIdx, mapSufix) {\r\n            setPFDSetting(\"map\", \"selectedmap\", mapIdx);\r\n\r\n");
            WriteLiteral("        }\r\n    }\r\n</script>\r\n\r\n");
        }
        #pragma warning restore 1998
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
