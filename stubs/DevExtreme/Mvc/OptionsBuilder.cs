// Stand-in for DevExtreme.AspNet.Mvc (not available here): the options tree behind every builder,
// and the HTML that creates a widget with the DevExtreme client (devextreme-dist: dx.all.js, with
// dx.aspnet.mvc.js for templates and dx.aspnet.data.js for the ASP.NET store).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Encodings.Web;
using System.Text.Json;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace DevExtreme.AspNet.Mvc.Builders
{
    public class OptionsBuilder
    {
        internal Dictionary<string, object> Options { get; set; } = new Dictionary<string, object>();

        internal virtual string ToJS(OptionsWriter writer)
        {
            return writer.Write(Options);
        }
    }

    public abstract class OptionsBuilder<TSelf> : OptionsBuilder where TSelf : OptionsBuilder<TSelf>
    {
        // The option is named after the calling method: ShowBorders(true) sets showBorders.
        protected TSelf Set(object value, [CallerMemberName] string name = null)
        {
            Options[char.ToLowerInvariant(name[0]) + name.Substring(1)] = value;
            return (TSelf)this;
        }

        protected TSelf Nested<TValue>(Action<TValue> configure, [CallerMemberName] string name = null) where TValue : new()
        {
            var value = new TValue();
            configure(value);
            return Set(value, name);
        }

        // A template is a text/html script element; dx.aspnet.mvc.js renders its <%= %> code.
        protected TSelf SetTemplate(RazorBlock template, [CallerMemberName] string name = null)
        {
            return Set(new JS("jQuery(\"<script>\").attr(\"type\", \"text/html\").text(" + JsonSerializer.Serialize(template.Render(1)) + ")"), name);
        }
    }

    public abstract class WidgetBuilder<TSelf> : OptionsBuilder<TSelf>, IHtmlContentContainer where TSelf : WidgetBuilder<TSelf>
    {
        internal IHtmlHelper Html;
        internal string Widget;
        private string id = "dx-" + Guid.NewGuid();

        public TSelf ID(string value)
        {
            id = value;
            return (TSelf)this;
        }

        // The widget's div and the script that creates it. Inside a template the script is template
        // code: dx.aspnet.mvc.js creates the widget once the template's markup is in the page.
        private string Render()
        {
            var url = Html.ViewContext.HttpContext.RequestServices.GetRequiredService<IUrlHelperFactory>().GetUrlHelper(Html.ViewContext);
            var options = new OptionsWriter { Url = url }.Write(Options);
            var div = "<div id=\"" + HtmlEncoder.Default.Encode(id) + "\"></div>";
            if (RazorBlock.TemplateDepth.Value > 0)
            {
                return div + "<% DevExpress.aspnet.createComponent(\"" + Widget + "\", " + options + ", " + JsonSerializer.Serialize(id) + "); %>";
            }
            return div + "<script>jQuery(function ($) { DevExpress.aspnet.setTemplateEngine(); $(" + JsonSerializer.Serialize("#" + id) + ")." + Widget + "(" + options + "); });</script>";
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            writer.Write(Render());
        }

        public void CopyTo(IHtmlContentBuilder destination)
        {
            destination.AppendHtml(Render());
        }

        public void MoveTo(IHtmlContentBuilder destination)
        {
            CopyTo(destination);
        }
    }

    // Writes an options tree as a JS object literal: values as JSON, JS expressions as they are.
    internal class OptionsWriter
    {
        internal IUrlHelper Url;

        internal string Write(object value)
        {
            switch (value)
            {
                case null:
                    return "null";
                case JS js:
                    return js.Code;
                case OptionsBuilder builder:
                    return builder.ToJS(this);
                case Enum option:
                    var name = option.ToString();
                    return JsonSerializer.Serialize(char.ToLowerInvariant(name[0]) + name.Substring(1));
                case IDictionary<string, object> options:
                    return "{ " + string.Join(", ", options.Select(o => JsonSerializer.Serialize(o.Key) + ": " + Write(o.Value))) + " }";
                case IEnumerable items when !(value is string):
                    return "[" + string.Join(", ", items.Cast<object>().Select(Write)) + "]";
                default:
                    return JsonSerializer.Serialize(value, value.GetType());
            }
        }
    }
}
