#pragma warning disable 1591
namespace AspNetCore {
    #line hidden
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    #line 1 "/Views/_ViewImports.cshtml"
    using CalroTra.Models;
    
    #line default
    #line hidden
    #line 2 "/Views/_ViewImports.cshtml"
    using DevExtreme.AspNet.Mvc;

    #line default
    #line hidden
}
#pragma warning restore 1591
