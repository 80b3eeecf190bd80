/*
 * Renders a document panel: an inline script block followed by a DevExtreme tab panel with a file
 * manager tab and a viewer tab. When a file is opened in the file manager,
 * OnSelectedDocumentOpened branches on its extension. PDFs go to showDocument, which asks the
 * server for a file name, switches to the viewer tab and points the iframe at it. Flight and
 * flight plan files first need a confirmation dialog before sendFlightLoad is called. The script
 * and the markup share the element ids documentTabs, documentFrame and DocumentManager, so
 * renaming one side breaks the other.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    #line hidden
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Razor;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
#line 4 "/Views/Partials/_documentViewerPartial.cshtml"
    using DevExtreme.AspNet.Mvc;
    
    #line default
    #line hidden
#line 1 "/Views/_ViewImports.cshtml"
    using CalroTra;
    
    #line default
    #line hidden
    
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"d12d277462e0c5248319b9ffc3d7ce189655ecb4", @"/Views/Partials/_documentViewerPartial.cshtml")]
    [Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__documentViewerPartial : Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Writes the script literals first and then the tab panel, all into the page's current
        /// output writer.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // The script is written in several literal chunks that are concatenated in the output,
            // so a split falling inside a word such as result has no effect. The extension is the
            // text after the last dot, lowercased. For example, "Route.FMS" yields "fms", which
            // shares the pln branch, so sendFlightLoad receives "pln". Extensions not listed fall
            // through the switch and do nothing.
            WriteLiteral("<script type=\"text/javascript\">\r\n\r\n    function OnSelectedDocumentOpened(e, s) {\r\n        //musicSelectedItem = e.fileItem;\r\n        var docSelectedItem = e.file; //latest changes\r\n\r\n        //var docFileManager = $(\"#FileManager\").dxFileManager(\"instance\");\r\n        //var docSelectedItems = docFileManager.getSelectedItems();\r\n\r\n        console.log(e, docSelectedItem.relativeName);\r\n\r\n        if (docSelectedItem.relativeName || docSelectedItem.relativeName.length > 0) {\r\n            switch (docSelectedItem.relativeName.split('.').pop().toLowerCase()) {\r\n                case \"pdf\":\r\n                    showDocument(docSelectedItem.relativeName);\r\n                    break;\r\n\r\n                case \"flt\":\r\n                    Swal.fire({\r\n                        title: 'Are you sure?',\r\n                        text: \"You want to start this flight\",\r\n                        type: 'question',\r\n                        showCancelButton: true,\r\n                    }).then((result) => {\r\n                        if (re");
            WriteLiteral("sult.value) {\r\n                            sendFlightLoad(\"flt\", docSelectedItem.relativeName);\r\n                            softkey_menu_PFD();\r\n                        }\r\n                    });\r\n\r\n                    break;\r\n\r\n                case \"fms\":\r\n                case \"pln\":\r\n                    Swal.fire({\r\n                        title: 'Are you sure?',\r\n                        text: \"You want to load this flight plan\",\r\n                        type: 'question',\r\n                        showCancelButton: true,\r\n                    }).then((result) => {\r\n                        if (result.value) {\r\n                            sendFlightLoad(\"pln\", docSelectedItem.relativeName);\r\n                            softkey_menu_FPL();\r\n                        }\r\n                    });\r\n\r\n                    break;\r\n            }\r\n        }\r\n    }\r\n\r\n    function documentTabsSelection_changed(e) {\r\n        console.log(\"documentTabsSelection_changed\", e);\r\n        //try2PopulateGrids(airport_data);\r\n    }\r\n");
            // showDocument URL-encodes the name and issues a GET. Only a non-empty response acts:
            // it selects tab index 1, the second tab, which holds the viewer. It then loads the
            // pdf.js viewer with file=/docs/ followed by the returned name.
            WriteLiteral("\r\n    /*function showDocument() {\r\n        $(\"#documentTabs\").dxTabPanel(\"instance\").option(\"selectedIndex\", 1);\r\n        $(\'#documentFrame\').attr(\'src\', \"/docs/LE_AD_2_GCHI_VAC_2_en.pdf\");\r\n    }*/\r\n\r\n    function showDocument(docfile) {\r\n        var url = \"\\\\Data\\\\SelectDocument\\\\?filename=\" + encodeURIComponent(docfile);  //+ musicFile.replace(\"/\", \"|\");\r\n\r\n        $.get(url, function (data) {\r\n            console.log(\"showDocument gets \" + data);\r\n\r\n            if (data) {\r\n                $(\"#documentTabs\").dxTabPanel(\"instance\").option(\"selectedIndex\", 1);\r\n                //$(\'#documentFrame\').attr(\'src\', \"/docs/\" + data);\r\n\r\n                //uses pdf.js viewer for device enhanced compatibility.\r\n                $(\'#documentFrame\').attr(\'src\', \"/pdf.js/web/viewer.html?file=/docs/\" + data);\r\n\r\n                //https://www.codexworld.com/embed-pdf-document-file-in-html-web-page/\r\n                //$(\'#documentObject\').attr(\'data\', \"/docs/\" + data);\r\n                //$(\'#documentEmbed\').attr(\'src\', \"/docs/\" + data);\r\n    ");
            WriteLiteral("        }\r\n        });\r\n    }\r\n</script>\r\n\r\n");
            // The selection-changed handler named here only logs the event.
            Write(
#line 102 "/Views/Partials/_documentViewerPartial.cshtml"
     Html.DevExtreme().TabPanel().ID("documentTabs").OnSelectionChanged("documentTabsSelection_changed").Items(items => {
        // PushWriter redirects output into the template's own writer so the file manager markup
        // lands inside this tab. It must be matched by PopWriter before the lambda returns.
        items.Add().Title("Document folder").Icon("activefolder").Template(new RazorBlock(item => new HelperResult(async (__razor_template_writer) => {
            PushWriter(__razor_template_writer);
            WriteLiteral("\r\n            ");
            // The remote provider URL fixes docType=1 and appends Model["pathId"] unencoded.
            // Because the page model is dynamic, that indexer lookup is resolved only at run time.
            // The name given to OnSelectedFileOpened must match the script function above.
            Write(Html.DevExtreme().FileManager()
                .ID("DocumentManager")
                .FileSystemProvider(provider => provider.Remote()
                    .Url("\\Data\\DocumentContent\\?docType=1&path=" + Model["pathId"])
                )
                .SelectionMode(FileManagerSelectionMode.Single)
                .Permissions(permissions => {
                    // Upload, move, delete, create, rename and copy are all enabled, and the
                    // server endpoint has to handle every one of them.
                    permissions.Upload(true);
                    permissions.Move(true);
                    permissions.Delete(true);
                    permissions.Create(true);
                    permissions.Rename(true);
                    permissions.Copy(true);
                }       
                    )
                .AllowedFileExtensions(SkyConnect.staticSkyInterface.allowedFileExtensions)
                .OnSelectedFileOpened("OnSelectedDocumentOpened")
            );
            WriteLiteral("\r\n    ");
            PopWriter();
        })));
        // The second tab is the one showDocument selects by index 1, so adding or reordering tabs
        // changes which one it opens.
        items.Add().Title("Document viewer").Icon("doc").Template(new RazorBlock(item => new HelperResult(async (__razor_template_writer) => {
            PushWriter(__razor_template_writer);
            WriteLiteral("\r\n        <div style=\"width: 100%; height: 81.5vh\">\r\n");
            WriteLiteral("\r\n            <iframe\r\n              id=\"documentFrame\"");
            // The src attribute is written with no values, so the frame starts empty until
            // showDocument sets it.
            BeginWriteAttribute("src", "\r\n              src=\'", 5241, "\'", 5262, 0);
            EndWriteAttribute();
            // The paragraph inside the iframe is fallback content for browsers that cannot render
            // frames.
            WriteLiteral("\r\n              width=\"100%\"\r\n              height=\"100%\"\r\n            >\r\n            <p>This browser does not support PDF!</p>\r\n            </iframe>\r\n\r\n");
            WriteLiteral("        </div>\r\n    ");
            PopWriter();
        })));
    })
);
            WriteLiteral("\r\n");

#line default
#line hidden
#pragma warning restore 1998
        }
        /// <summary>
        /// The properties marked with this attribute are set by the view engine before ExecuteAsync
        /// runs.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        /// <summary>
        /// Html is the helper that the DevExtreme builder calls in ExecuteAsync start from.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
