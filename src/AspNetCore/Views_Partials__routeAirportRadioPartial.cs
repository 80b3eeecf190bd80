/*
 * Renders a DevExtreme grid with id RadioGrid over (int, string) pairs listing radio names and
 * frequencies, then writes the AutoDial script that the row buttons call. Names come from Item2,
 * and the number passed to AutoDial comes from Item1. The frequency column's display value comes
 * from a page-level checkFrequencySize function. AutoDial reads simulatorCode and calls
 * sendFunction, both of which it expects as globals on the page, and converts the value
 * differently depending on the simulator code.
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
    #line 1 "/Views/Partials/_routeAirportRadioPartial.cshtml"
using DevExtreme.AspNet.Mvc;

    #line default
    #line hidden
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"a3bdef2fd09774ec61b44ec3b28a440234d4320c", @"/Views/Partials/_routeAirportRadioPartial.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__routeAirportRadioPartial : Microsoft.AspNetCore.Mvc.Razor.RazorPage<object>
    {
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
            Write(
#line 3 "/Views/Partials/_routeAirportRadioPartial.cshtml"
     Html.DevExtreme().DataGrid<Tuple<int, string>>().ID("RadioGrid")
            .ShowColumnLines(false)
            .ShowRowLines(true)
            .RowAlternationEnabled(true)
            .ShowBorders(true)
            .Columns(columns => {
                // The name column is the only one given an initial sort, so rows start in
                // ascending name order.
                columns.AddFor(m => m.Item2).Caption("Name")
                        .SortOrder(SortOrder.Asc);

                // An unbound column whose value comes from the client function named here as a
                // string; the grid looks the name up in the browser, so the function must be
                // reachable by that name on the page.
                columns.Add()
                        .Caption("Frequency")
                        .Width(120)
                        .CalculateCellValue("checkFrequencySize");

                // The <%= data.Item1 %> placeholders are filled in the browser with each row's
                // Item1 as it stands; type='button' keeps a click from submitting any enclosing
                // form.
                columns.Add().Width(300)
                       .Caption("Action")
                       .AllowFiltering(false)
                       .AllowSorting(false)
                       .AllowEditing(false)
                       .CellTemplate(new DevExtreme.AspNet.Mvc.RazorBlock(item => new Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                           PushWriter(__razor_template_writer);
                           WriteLiteral(@"
            <div class='text-center'>
                <button type='button' class='btn btn-outline-primary' onclick='AutoDial(""radio/com1_active"", <%= data.Item1 %>);'>COM1</button>
                <button type='button' class='btn btn-outline-primary' onclick='AutoDial(""radio/com2_active"", <%= data.Item1 %>);'>COM2</button>
                <button type='button' class='btn btn-outline-primary' onclick='AutoDial(""radio/com1_stby"", <%= data.Item1 %>);'>STB1</button>
                <button type='button' class='btn btn-outline-primary' onclick='AutoDial(""radio/com2_stby"", <%= data.Item1 %>);'>STB2</button>
            </div>
        ");
                           PopWriter();
                       })));
            }).Paging(p => p.PageSize(4))
              .RemoteOperations(true)

#line default
#line hidden
            );
            // For codes 1 and 2, the value is scaled by 1000, cut to its first five characters and
            // read as hexadecimal digits. For example, 118.5 becomes 118500, then 11850, then
            // 0x11850, which is 71760. Code 3 sends the value unchanged, and any other code sends
            // nothing.
            WriteLiteral(@"
<script>
    function AutoDial(dref, val) {       
        switch (simulatorCode) {
            case 1:
            case 2:
                var v = String(parseFloat(val) * 1000).substring(0, 5);

                console.log(dref, v);
                sendFunction(dref, ""set"", parseInt(Number(""0x"" + v)));
                break;
            case 3:                
                console.log(dref, val);
                sendFunction(dref, ""set"", val);
                break;
        }   
    }
</script>

");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Set by the Razor runtime through RazorInject; ExecuteAsync uses Html to start the grid
        /// builder.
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
