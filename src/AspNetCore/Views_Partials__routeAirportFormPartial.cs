/*
 * Renders a read-only DevExtreme form that shows one airport's details in two columns, filled from
 * the page's dynamic model. ExecuteAsync first builds the form definition, with eight fields bound
 * by expression to Airports members. It then writes three line breaks, and finally writes the form
 * with its data set to Model. The injected properties, Html above all, must be set before
 * ExecuteAsync runs.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using Microsoft.AspNetCore.Razor;
    using Microsoft.AspNetCore.Html;
    using Microsoft.AspNetCore.Mvc.TagHelpers;
    #line 5 "/Views/Partials/_routeAirportFormPartial.cshtml"
    using CalroTra.Models;
    using System.Linq.Expressions;
    using DevExtreme.AspNet.Mvc;
    using DevExtreme.AspNet.Mvc.Factories;
    using DevExtreme.AspNet.Mvc.Builders;
    
    #line default
    #line hidden
    #line 2 "/Views/_ViewImports.cshtml"
    using DevExtreme.AspNet.Mvc;

    #line default
    #line hidden
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"e72e710e27c6a3037d858d7a651d225cbcd30054", @"/Views/Partials/_routeAirportFormPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__routeAirportFormPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Nothing here is awaited; the disabled warning 1998 covers an async method without await.
        /// </summary>
        public override async Task ExecuteAsync()
        {
#line 7 "/Views/Partials/_routeAirportFormPartial.cshtml"
   
    // ColCount(2) places the eight items row by row, so the four rows pair Icao/Name,
    // Elevation/Country, the two runway lengths, and ILS/Lighting.
    var routeAirportForm = Html.DevExtreme().Form<Airports>()
            .ID("routeFormAirport").RequiredMark("")
            .ColCount(2)
            .Items(items => {
                // Every editor is read-only, so the form only displays values and takes no input.
                items.AddSimpleFor(m => m.Icao)
                    .Editor(editor => editor.TextBox().ReadOnly(true));
                items.AddSimpleFor(m => m.Name)
                    .Editor(editor => editor.TextBox().ReadOnly(true));
                items.AddSimpleFor(m => m.Elevation)
                    .Label(l => l.Text("Elevation (ft)"))
                    .Editor(editor => editor.TextBox().ReadOnly(true));
                items.AddSimpleFor(m => m.Country)
                    .Editor(editor => editor.TextBox().ReadOnly(true));
                // The feet and metre runway lengths are separate model members. One is not
                // converted from the other here.
                items.AddSimpleFor(m => m.MainRwyLengthFeet)
                    .Label(l => l.Text("Main Rwy (ft)"))
                    .Editor(editor => editor.TextBox().ReadOnly(true));
                items.AddSimpleFor(m => m.MainRwyLength)
                    .Label(l => l.Text("Main Rwy (m)"))
                    .Editor(editor => editor.TextBox().ReadOnly(true));
                // Boolean members use check boxes, so true shows as a ticked box rather than as
                // text.
                items.AddSimpleFor(m => m.HasIls)
                    .Label(l => l.Text("ILS"))
                    .Editor(editor => editor.CheckBox().ReadOnly(true));
                items.AddSimpleFor(m => m.HasLighting)
                    .Label(l => l.Text("Lighting"))
                    .Editor(editor => editor.CheckBox().ReadOnly(true));
            });

#line default
#line hidden
            WriteLiteral("\r\n\r\n\r\n");
#line 66 "/Views/Partials/_routeAirportFormPartial.cshtml"
// FormData(Model) supplies the values at render time. Because the page is typed dynamic, nothing
// at compile time checks that Model is an Airports.
Write(routeAirportForm.FormData(Model));

#line default
#line hidden
        }
        #pragma warning restore 1998
        /// <summary>
        /// These properties are set by the Razor runtime through RazorInject. Their private setters
        /// keep the page from replacing them.
        /// </summary>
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
