#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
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

#line default
#line hidden
#line 5 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"

#line default
#line hidden
#line 6 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"

#line default
#line hidden
#line 7 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using DevExtreme.AspNet.Mvc;

#line default
#line hidden
#line 8 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"

#line default
#line hidden
#line 9 "E:\Documentos\JalraLor_NODaddy\Proyects\ServerNet\Views\_ViewImports.cshtml"
using System.Web;

#line default
#line hidden
    public class Views__ViewImports : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public override async Task ExecuteAsync()
        {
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
