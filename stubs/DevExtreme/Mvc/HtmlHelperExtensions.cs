// Stand-in for DevExtreme.AspNet.Mvc (not available here): Html.DevExtreme(), RazorBlock and the
// enums that the views pass to the widget builders.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading;
using DevExtreme.AspNet.Mvc.Factories;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;

namespace DevExtreme.AspNet.Mvc
{
    public static class HtmlHelperExtensions
    {
        public static WidgetFactory DevExtreme(this IHtmlHelper html)
        {
            return new WidgetFactory(html);
        }
    }

    // Razor markup given to a builder: a template's markup, or the text of a JS function.
    public class RazorBlock
    {
        // Above zero while a template's markup is written, so the widgets in it become template code.
        internal static readonly AsyncLocal<int> TemplateDepth = new AsyncLocal<int>();

        private readonly Func<object, IHtmlContent> content;

        public RazorBlock(Func<object, IHtmlContent> content)
        {
            this.content = content;
        }

        internal string Render(int depth)
        {
            var writer = new StringWriter();
            TemplateDepth.Value += depth;
            try
            {
                content(null).WriteTo(writer, HtmlEncoder.Default);
            }
            finally
            {
                TemplateDepth.Value -= depth;
            }
            return writer.ToString();
        }
    }

    // A JS expression that goes into the options as it is, such as the name of a page function.
    internal class JS
    {
        internal readonly string Code;

        internal JS(string code)
        {
            Code = code;
        }
    }

    public enum GridColumnDataType { Number }

    public enum SummaryType { Count }

    public enum ShowScrollbarMode { Always }

    public enum SortOrder { Asc }

    public enum FileManagerSelectionMode { Single, Multiple }
}
