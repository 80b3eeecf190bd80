/*
 * Renders a page whose body holds four images, two 500 by 500 canvases, an empty div and an inline
 * script that builds a PFD object on those canvases. It also fills a "footer" section with a
 * stylesheet link and fourteen script tags from ~/js/flot421. Each tag-helper element follows the
 * same steps: Begin on the scope manager, attach a new UrlResolutionTagHelper, add attributes,
 * run, write the output, then End. Every Begin must be paired with an End, because
 * __tagHelperExecutionContext is one shared field that Begin replaces and End restores.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Razor.TagHelpers;
using Microsoft.AspNetCore.Razor.Runtime.TagHelpers;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace AspNetCore;

[global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d", @"/Views/PFD/Index.cshtml")]
[global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
public partial class Views_PFD_Index : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<object>
{
    /// <summary>
    /// Static attributes are built once and shared by every render of this page; wrapping each
    /// value in HtmlString writes it unencoded.
    /// </summary>
    private static readonly TagHelperAttribute __tagHelperAttribute_0 = new TagHelperAttribute("rel", new HtmlString("stylesheet"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_1 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.canvaswrapper.js"), HtmlAttributeValueStyle.DoubleQuotes);
    /// <summary>
    /// The width="50%" attribute is added to three of the images, not only the first.
    /// </summary>
    private static readonly TagHelperAttribute __tagHelperAttribute_2 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.colorhelpers.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_3 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_4 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.saturated.js"), HtmlAttributeValueStyle.DoubleQuotes);
    /// <summary>
    /// The height="50%" attribute is added to the second and third images.
    /// </summary>
    private static readonly TagHelperAttribute __tagHelperAttribute_5 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.browser.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_6 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.drawSeries.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_7 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.uiConstants.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_8 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.navigate.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_9 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.touchNavigate.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_10 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.hover.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_11 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.touch.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_12 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.legend.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_13 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/jquery.flot.crosshair.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_14 = new TagHelperAttribute("src", new HtmlString("~/js/flot421/curvedLines.js"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_15 = new TagHelperAttribute("id", new HtmlString("wind_h"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_16 = new TagHelperAttribute("src", new HtmlString("~/img/wind_indicator_h.png"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_17 = new TagHelperAttribute("width", new HtmlString("50%"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_18 = new TagHelperAttribute("id", new HtmlString("wind_v"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_19 = new TagHelperAttribute("src", new HtmlString("~/img/wind_indicator_v.png"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_20 = new TagHelperAttribute("height", new HtmlString("50%"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_21 = new TagHelperAttribute("id", new HtmlString("wind_i"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_22 = new TagHelperAttribute("src", new HtmlString("~/img/wind_indicator.png"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_23 = new TagHelperAttribute("src", new HtmlString("~/img/swap.png"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_24 = new TagHelperAttribute("style", new HtmlString("width:2vw;"), HtmlAttributeValueStyle.DoubleQuotes);
    private static readonly TagHelperAttribute __tagHelperAttribute_25 = new TagHelperAttribute("id", new HtmlString("range_bg"), HtmlAttributeValueStyle.DoubleQuotes);

    /// <summary>
    /// Holds the context for the element being rendered; Begin overwrites it and End puts back the
    /// enclosing one.
    /// </summary>
    private TagHelperExecutionContext __tagHelperExecutionContext;
    private TagHelperRunner __tagHelperRunner = new TagHelperRunner();
    private string __tagHelperStringValueBuffer;
    /// <summary>
    /// Backing field for the scope manager; it stays null until the first element needs one.
    /// </summary>
    private TagHelperScopeManager __backed__tagHelperScopeManager = null;
    /// <summary>
    /// Reassigned for each element, so it only ever holds the helper of the element most recently
    /// started.
    /// </summary>
    private UrlResolutionTagHelper __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper;

    /// <summary>
    /// Created on first use and passed StartTagHelperWritingScope and EndTagHelperWritingScope, so
    /// the manager can redirect output while an element's child content is captured.
    /// </summary>
    private TagHelperScopeManager __tagHelperScopeManager
    {
        // After the first call, the same manager instance is returned for the rest of the render.
        get
        {
            if (__backed__tagHelperScopeManager == null)
            {
                __backed__tagHelperScopeManager = new TagHelperScopeManager(StartTagHelperWritingScope, EndTagHelperWritingScope);
            }
            return __backed__tagHelperScopeManager;
        }
    }

    #pragma warning disable 1998
    /// <summary>
    /// Writes the page body in document order; all output goes to the page writer, except what the
    /// footer delegate writes later.
    /// </summary>
    public override async Task ExecuteAsync()
    {
        // Stored in ViewBag, where the layout or other views rendered for this request can read
        // it.
        ViewBag.Title = "Flight widget";
        // This only registers the footer section. The layout invokes WriteFooterSectionAsync later,
        // and its writes land where the layout renders "footer", not at this point in the body.
        DefineSection("footer", WriteFooterSectionAsync);
        WriteLiteral("\r\n");

        // SelfClosing means the img gets no child content; the empty delegate is the body runner
        // that Begin requires.
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("img", TagMode.SelfClosing, "1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d16", async () => {
        });
        // A fresh helper is created per element; it rewrites a src starting with "~/" against the
        // app base, so with base "/app" the first image's src becomes
        // "/app/img/wind_indicator_h.png".
        __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<UrlResolutionTagHelper>();
        __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_15);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_16);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_17);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        // Writes the finished tag, including the attributes the helper may have rewritten.
        Write(__tagHelperExecutionContext.Output);
        // End returns the enclosing context, which is none here at the top level of the body.
        __tagHelperExecutionContext = __tagHelperScopeManager.End();
        WriteLiteral("\r\n    ");

        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("img", TagMode.SelfClosing, "1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d17", async () => {
        });
        __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<UrlResolutionTagHelper>();
        __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_18);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_19);
        // This element receives two size attributes, width from the shared attribute and height
        // from __tagHelperAttribute_20.
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_17);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_20);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        Write(__tagHelperExecutionContext.Output);
        __tagHelperExecutionContext = __tagHelperScopeManager.End();
        WriteLiteral("\r\n    ");

        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("img", TagMode.SelfClosing, "1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d18", async () => {
        });
        __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<UrlResolutionTagHelper>();
        __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_21);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_22);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_17);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_20);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        Write(__tagHelperExecutionContext.Output);
        __tagHelperExecutionContext = __tagHelperScopeManager.End();

        // The canvas ids must match the selectors passed to PFD below; renaming either one breaks
        // the lookup in the script.
        WriteLiteral(@"
    <canvas id=""canvas_speedAlt"" width=""500"" height=""500""></canvas>
    <canvas id=""canvas_HSI"" width=""500"" height=""500""></canvas>
    ");

        // Renders swap.png with an inline width of 2vw and the id range_bg, through the same
        // URL-resolving steps as the images above.
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("img", TagMode.SelfClosing, "1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d19", async () => {
        });
        __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<UrlResolutionTagHelper>();
        __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_23);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_24);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_25);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        Write(__tagHelperExecutionContext.Output);
        __tagHelperExecutionContext = __tagHelperScopeManager.End();

        // An empty div with id range_ans, written as plain markup with no tag helper.
        WriteLiteral("\r\n    <div id=\"range_ans\"></div>\r\n");
        // $(function ...) defers the call until the DOM is parsed, so both canvases exist when PFD
        // runs; $ must already be defined by the time this script executes.
        WriteLiteral("<script>$(function () {");
        // Assigning pfd without var makes it a global in a non-strict script; the numeric
        // arguments are passed exactly as written.
        WriteLiteral("pfd = new PFD(\"#canvas_speedAlt\", \"#canvas_HSI\", 40, 40, 71, 372, 60, 223, 0); pfd.Init();");
        WriteLiteral("});</script>\r\n");
    }

    /// <summary>
    /// Runs only when the layout renders the "footer" section; it reuses the same context field and
    /// scope manager as the body.
    /// </summary>
    private async Task WriteFooterSectionAsync()
    {
        WriteLiteral("\r\n    ");
        // Also self-closing; rel="stylesheet" comes from a static attribute, while href is built
        // at run time below.
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("link", TagMode.SelfClosing, "1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d0", async () => {
        });
        __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<UrlResolutionTagHelper>();
        __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
        __tagHelperExecutionContext.AddHtmlAttribute(__tagHelperAttribute_0);
        // Opens an href made of one value part; EndAddHtmlAttributeValues must follow before the
        // helper runs.
        BeginAddHtmlAttributeValues(__tagHelperExecutionContext, "href", 1, HtmlAttributeValueStyle.DoubleQuotes);
        // Url.Content resolves "~/" itself, so href is already app-relative before the tag helper
        // sees it; the value is passed as non-literal, that is, as an expression result.
        AddHtmlAttributeValue("", 0, Url.Content("~/css/flightVIewWeb.css"), 0, 0, false);
        EndAddHtmlAttributeValues(__tagHelperExecutionContext);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        Write(__tagHelperExecutionContext.Output);
        __tagHelperExecutionContext = __tagHelperScopeManager.End();

        // Browsers run these classic scripts in document order, so changing the order of these
        // calls changes which files are already loaded when each one runs.
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d1", __tagHelperAttribute_1);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d2", __tagHelperAttribute_2);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d3", __tagHelperAttribute_3);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d4", __tagHelperAttribute_4);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d5", __tagHelperAttribute_5);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d6", __tagHelperAttribute_6);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d7", __tagHelperAttribute_7);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d8", __tagHelperAttribute_8);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d9", __tagHelperAttribute_9);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d10", __tagHelperAttribute_10);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d11", __tagHelperAttribute_11);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d12", __tagHelperAttribute_12);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d13", __tagHelperAttribute_13);
        await WriteScriptAsync("1858a8bd8d31170db8ff5ea2c4e4ca631d211f0d14", __tagHelperAttribute_14);
        // The final line break closes the section output after the last script tag.
        WriteLiteral("\r\n");
    }

    /// <summary>
    /// Emits one &lt;script&gt; element whose only attribute is the given src; uniqueId must differ
    /// per element so each run gets its own context.
    /// </summary>
    private async Task WriteScriptAsync(string uniqueId, TagHelperAttribute source)
    {
        WriteLiteral("\r\n    ");
        // StartTagAndEndTag writes both <script> and </script>, because a self-closing script tag
        // is not valid HTML.
        __tagHelperExecutionContext = __tagHelperScopeManager.Begin("script", TagMode.StartTagAndEndTag, uniqueId, async () => {
        });
        __Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper = CreateTagHelper<UrlResolutionTagHelper>();
        __tagHelperExecutionContext.Add(__Microsoft_AspNetCore_Mvc_Razor_TagHelpers_UrlResolutionTagHelper);
        __tagHelperExecutionContext.AddHtmlAttribute(source);
        await __tagHelperRunner.RunAsync(__tagHelperExecutionContext);
        // If no helper set the content, the child delegate runs to supply it; that delegate is
        // empty, so the element stays empty.
        if (!__tagHelperExecutionContext.Output.IsContentModified)
        {
            await __tagHelperExecutionContext.SetOutputContentAsync();
        }
        // Written after the content check, so the output already holds its final body.
        Write(__tagHelperExecutionContext.Output);
        __tagHelperExecutionContext = __tagHelperScopeManager.End();
    }
    #pragma warning restore 1998

    /// <summary>
    /// These properties are injected by the view activator before ExecuteAsync runs; Url is the one
    /// the footer uses for the stylesheet href.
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
    public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<object> Html { get; private set; }
}
