#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 1 "/Users/devuser/Documents/AirCommander_bundle/CalroTra/Views/Partials/_efisDeflectionPartial.cshtml"
using DevExtreme.AspNet.Mvc;

#line default
#line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"75f21b89160f8a738058dabfd645574bdbbc797d", @"/Views/Partials/_efisDeflectionPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__efisDeflectionPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<
    dynamic
>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("<div id=\"deflection_container\" style=\"width: 100%; height: 100%\">\r\n    <div id=\"vdef_container\" style=\"height:60%;\">\r\n        ");
            Write(Html.DevExtreme().LinearGauge().ID("vdef_dot_gauge").Geometry(g => g.Orientation(Orientation.Vertical)).ValueIndicator(i => i.Type(GaugeIndicatorType.Rhombus).Color("Magenta")).RangeContainer(r => r.BackgroundColor("none")).Scale(s =>
            {
                s.StartValue(119).EndValue(-119)
                .TickInterval(50)
                    .Tick(t => t.Visible(false)).Label(l => l.Visible(false))
                .Tick(t => t.Color("black").Visible(true));
            }).Value(0));
            WriteLiteral("\r\n    </div>\r\n    <div id=\"hdef_container\">\r\n        ");
            Write(Html.DevExtreme().LinearGauge().ID("hdef_dot_gauge").ValueIndicator(i => i.Type(GaugeIndicatorType.Rhombus).Color("deeppink")).RangeContainer(r => r.BackgroundColor("none")).Scale(s =>
            {
                s.StartValue(-127).EndValue(127)
                .TickInterval(50)
                    .Tick(t => t.Visible(false)).Label(l => l.Visible(false))
                .Tick(t => t.Color("black").Visible(true));
            }).Value(0));
            WriteLiteral(@"
    </div>
</div>

<script>
    $(window).resize(function () {
        deflection_resize();
    });

    $(document).ready(function () {
        hdef_dot_gauge = $(""#hdef_dot_gauge"").dxLinearGauge(""instance"");
        vdef_dot_gauge = $(""#vdef_dot_gauge"").dxLinearGauge(""instance"");

        //XPLANE
        if (simulatorCode == 3) {
            vdef_dot_gauge.option(""scale.startValue"", 2.5);
            vdef_dot_gauge.option(""scale.endValue"", -2.5);
            vdef_dot_gauge.option(""scale.tickInterval"", 1);

            hdef_dot_gauge.option(""scale.startValue"", -2.5);
            hdef_dot_gauge.option(""scale.endValue"", 2.5);
            hdef_dot_gauge.option(""scale.tickInterval"", 1);
        }

        $(""#vdef_dot_gauge"").find('svg').eq(0).first().css(""margin"", ""0 50%"");

        $(""#deflection_container"").detach().appendTo(""#deflection_box"");         
        deflection_resize();

        $(""#hdef_dot_gauge"").hide();
        $(""#vdef_dot_gauge"").hide();
    });

    functi");
            WriteLiteral(@"on deflection_resize() {
        try {
            $(""#deflection_container"").width($(""#deflection_box"").width())
            $(""#deflection_container"").height($(""#deflection_box"").height())

            if (vdef_dot_gauge != ""undefined"") {
                vdef_dot_gauge.option(""size.height"", $(""#deflection_container"").height() * .9);
                hdef_dot_gauge.option(""size.width"", $(""#deflection_container"").width());
            }

            //this.engineGauge.option(""size.height"", this.vh(13));
        } catch (error) { }
    }

    function checkDefletcionVisible() {
        var nav1_cdi_valid = parseInt(parseInt(stored_data[""indicators/nav1_cdi_valid""]))
        var nav2_cdi_valid = parseInt(parseInt(stored_data[""indicators/nav2_cdi_valid""]))
        var hsi_horizontal_pilot = parseInt(parseInt(stored_data[""indicators/hsi_horizontal_pilot""]))
        var hsi_vertical_pilot = parseInt(parseInt(stored_data[""indicators/hsi_vertical_pilot""]))

        switch (parseInt(stored_data[""au");
            WriteLiteral(@"topilot/HSI_source""])) {
            case 0:
                $(""#vdef_dot_gauge"").toggle(hsi_vertical_pilot == 1 && nav1_cdi_valid == 1);
                $(""#hdef_dot_gauge"").toggle(hsi_horizontal_pilot == 1);
                break;
            case 1:
                $(""#vdef_dot_gauge"").toggle(hsi_vertical_pilot == 1 && nav2_cdi_valid == 1);
                $(""#hdef_dot_gauge"").toggle(hsi_horizontal_pilot == 1);
                break;
            case 2:
                //This condition has to be fixed or disabled.
                //$(""#vdef_dot_gauge"").toggle(parseInt(dato.Value) == 1);

                $(""#vdef_dot_gauge"").hide();
                $(""#hdef_dot_gauge"").hide();
                break;
        }
    }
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
