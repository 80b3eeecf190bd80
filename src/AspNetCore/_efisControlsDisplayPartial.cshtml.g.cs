#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 1 "/Users/devuser/Documents/AirCommander_bundle/CalroTra/Views/Partials/_efisControlsDisplayPartial.cshtml"
using DevExtreme.AspNet.Mvc;

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"19640b47290fd0b454e72c473eca0938ab945ea2", @"/Views/Partials/_efisControlsDisplayPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__efisControlsDisplayPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<
    dynamic
>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("<div id=\"controls-container\" class=\"noselect\">\r\n    <table id=\"controls_table\">\r\n        <tr>\r\n            <td>\r\n                <table id=\"control_throttle\" class=\"controls_table\" style=\"width:75%\">\r\n                    <caption>THROTTLE</caption>\r\n                    <tr>\r\n                        <td id=\"throttle_status\">0%</td>\r\n                    </tr>\r\n                </table>\r\n            </td>\r\n            <td>\r\n                <table id=\"control_prop\" class=\"controls_table\" style=\"width:75%\">\r\n                    <caption>PROP</caption>\r\n                    <tr>\r\n                        <td id=\"prop_status\">0%</td>\r\n                    </tr>\r\n                </table>\r\n            </td>\r\n            <td>\r\n                <table id=\"control_mixture\" class=\"controls_table\" style=\"width:75%\">\r\n                    <caption>MIXTURE</caption>\r\n                    <tr>\r\n                        <td id=\"mixture_status\">0%</td>\r\n                    </tr>\r\n                </table>\r\n            </td>\r\n           ");
            WriteLiteral(@" <td>
                <table id=""control_pbrake"" class=""controls_table"" style=""width:75%"">
                    <caption>P.BRAKE</caption>
                    <tr>
                        <td id=""pbrake_status"">0%</td>
                    </tr>
                </table>
            </td>
            <td>
                <table id=""control_spoiler"" class=""controls_table"" style=""width:75%"">
                    <caption>SPOILER</caption>
                    <tr>
                        <td id=""spoiler_status"">0%</td>
                    </tr>
                </table>
            </td>
        </tr>
        <tr>
            <td>
                <table id=""control_gear"" class=""controls_table"" style=""width:100%"">
                    <caption>LND GEAR</caption>
                    <tr>
                        <td id=""landing_gear_1"">--</td>
                        <td id=""landing_gear_0"">--</td>
                        <td id=""landing_gear_2"">--</td>
                    </tr>
                ");
            WriteLiteral(@"</table>
            </td>
            <td>
                <table id=""control_flaps"" class=""controls_table"" style=""width:75%"">
                    <caption>FLAPS</caption>
                    <tr>
                        <td id=""flaps_status"">--</td>
                    </tr>
                </table>
            </td>
            <td>
                <table id=""control_elevator"" class=""controls_table"" style=""width:75%"">
                    <caption>ELEVAT</caption>
                    <tr>
                        <td id=""elevator_status"">--</td>
                    </tr>
                </table>
            </td>
            <td>
                <table id=""control_rudder"" class=""controls_table"" style=""width:75%"">
                    <caption>RUDDER</caption>
                    <tr>
                        <td id=""rudder_status"">--</td>
                    </tr>
                </table>
            </td>
            <td>
                <table id=""control_aileron"" class=""controls_t");
            WriteLiteral(@"able"" style=""width:75%"">
                    <caption>AILER</caption>
                    <tr>
                        <td id=""aileron_status"">--</td>
                    </tr>
                </table>
            </td>
        </tr>
       
    </table>
</div>

<script>

    $(document).ready(function () {
       

    });

</script>");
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
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
