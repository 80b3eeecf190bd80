/*
 * Renders a music player partial view. Its single method writes, in order, a script of browser
 * handlers, a DevExtreme tab panel with a station select box and an MP3 file manager, a volume
 * slider, a "now playing" heading, and a startup script that restores saved volume and station.
 * The widgets name their script handlers by string, so a handler renamed in the script and not in
 * its widget setting stops being called. The handlers share page-level JavaScript state:
 * music_loading, musicFileManager, musicSelectedItem and musicSelectedItems. Warning 1591 (missing
 * XML doc comments) is silenced for the whole file.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using DevExtreme.AspNet.Mvc;

    /// <summary>
    /// Records a SHA1 checksum for each source file the page is built from: the partial itself and
    /// the shared view imports.
    /// </summary>
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"e09334493d28ac7136f83ad6f3b6ce5b1c232632", @"/Views/Partials/_musicPlayerPartial.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"SHA1", @"447a15129b38c6ae4b04a37a3b68c3a313d2c444", @"/Views/_ViewImports.cshtml")]
    public class Views_Partials__musicPlayerPartial : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        /// <summary>
        /// Output order follows the call order below. The script is written before the widgets,
        /// which works because its handlers look up elements only on document ready or on events.
        /// Warning 1998 is silenced because this method has no await of its own.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // music_loading starts true so selectBox_valueChanged stores a station without playing
            // it until the startup script clears the flag. The volume handler is delegated through
            // document, so it also covers the slider rendered further down. It passes the slider's
            // raw 0–100 value to both sendMusic and setPFDSetting.
            WriteLiteral(@"<script>
    var music_loading = true; //Disable things during loading

    var lastTransmission = new Date().getTime();
    
    var musicFileManager; //= $(""#FileManager"").dxFileManager(""instance"");
    var musicSelectedItem;
    var musicSelectedItems;

    $(document).ready(function () {
        $(""#musicURL"").change(function () {
            setMusicURL($(""#musicURL"").val());

            $(""#nowplaying"").text(""Now playing "" + $(""#musicURL"").val());
        });

        $(document).on('input', '.interiorVolume', function () {
            //console.log($(this).val());

            //var _value = $(this).val() / 100;

            sendMusic(""volume"", $(this).val());
            setPFDSetting(""music"", ""volume"", $(this).val());
            console.log(""volume"", $(this).val());
        });
    });

    function selectBox_valueChanged(data) {
        console.log(""selectBox_valueChanged"", data);

        setPFDSetting(""music"", ""selected"", data.value.Name);

        if (!music_load");
            // Literal chunks join into one output stream, so a split in mid-word such as
            // "music_load"/"ing" is harmless. setMusicPlay resends the stored volume, defaulting
            // to 100, then finds the saved station by exact Name among the select box's loaded
            // items and plays its url. setMusicStop nulls musicSelectedItems, so musicSelectNext
            // does nothing until files are selected again.
            WriteLiteral(@"ing) {
            $(""#nowplaying"").text(""Now playing "" + data.value.Name);

            setMusicURL(data.value.url);
        }
    }

    function setMusicURL(url) {
        sendMusic(""play_url"", url);
    }

    function setMusicPlay() {
        var selected = getPFDSetting(""music"", ""selected"", """");

        $(""#nowplaying"").text(""Now playing "" + selected);

        //sendMusic(""play"");
        
        var vol  = getPFDSetting(""music"", ""volume"", 100);
        sendMusic(""volume"", vol);

        var items = $(""#musicStation"").dxSelectBox(""instance"")._items();
        var selitem = items.find(x => x.Name === selected); //'Awesome 80s'
        console.log(""selitem"", selitem);
        
        sendMusic(""play_url"", selitem.url); 
    }

    function setMusicStop() {
        musicSelectedItems = null;
        sendMusic(""stop"");
        $(""#nowplaying"").text("""");
    }

    function OnSelectedFileOpened(e, s) {
        //musicSelectedItem = e.fileItem;
        musicFileManager ");
            // The file manager instance and its selection are fetched again on each open, so
            // musicSelectedItems reflects the selection at that moment. The opened file is played
            // by its relativeName.
            WriteLiteral(@"= $(""#FileManager"").dxFileManager(""instance"");
        musicSelectedItem = e.file; //latest changes
        musicSelectedItems = musicFileManager.getSelectedItems();

        //console.log(musicSelectedItem.relativeName);

        console.log(musicSelectedItems);

        $(""#nowplaying"").text(""Now playing "" + musicSelectedItem.relativeName);

        sendMusic(""play_file"", musicSelectedItem.relativeName);

        //musicSelectMusic(musicSelectedItem.relativeName);
    }

    /*function musicSelectMusic(musicFile) {
        var url = ""\\Music\\SelectMusic\\"" + musicFile.replace(""/"", ""|"");

        $.get(url, function (data) {
            console.log(""OnSelectedFileOpened "" + data);

            if (data) {
                setMusicURL(window.location.origin + ""/music/"" + data);
            }
        });
    }*/

    //Disabled in Elite since is playing in background, used paystatus
    //function onAudioEnded() {
    //    console.log(""onAudioEnded "" + document.getElementById('mus");
            // musicSelectNext runs only with two or more selected items. It starts after the
            // current item, or at index 0 when none is current or it is not in the list (findIndex
            // gives -1). It then steps forward with wraparound, skipping empty names, ".." and any
            // non-mp3 extension (case-insensitive), for at most length tries. For example, with
            // [a.mp3, b.wav, c.mp3] and a.mp3 current, it skips b.wav and picks c.mp3; with c.mp3
            // current it wraps to a.mp3. If no item is an mp3, it returns with nothing changed.
            WriteLiteral(@"ic').src);

    //    $(""#nowplaying"").text("""");

    //    musicSelectNext();
    //}

    function musicSelectNext() {
        var idx = -1;
        var newItem;

        if (musicSelectedItems && musicSelectedItems.length > 1) {

            if (musicSelectedItem) {
                idx = musicSelectedItems.findIndex(x => x.relativeName === musicSelectedItem.relativeName);
            }
            else {
                idx = -1;
            }

            console.log(""musicSelectNext "" + idx);

            var tries = 0;
            do {
                idx++;
                if (idx >= musicSelectedItems.length) idx = 0;
                newItem = musicSelectedItems[idx]
                tries++;
            }
            while ((newItem.relativeName == """" || newItem.relativeName == "".."" || newItem.relativeName.split('.').pop().toLowerCase() != ""mp3"") && tries < musicSelectedItems.length);

            if (newItem.relativeName.split('.').pop().toLowerCase() != ""mp3"") return;

            musicSelectedItem = newItem;

            console.log(""musicSelectNext "", idx, musicSelectedItem.relativeName);

            $(""#nowplaying"").text(""Now playing "" +");
            // onOptionClick reads the selection again and alerts when it is empty. A single
            // selected file passes this check, but musicSelectNext needs at least two items to
            // act.
            WriteLiteral(@" musicSelectedItem.relativeName);

            //musicSelectMusic(musicSelectedItem.relativeName);
            sendMusic(""play_file"", musicSelectedItem.relativeName);
        }
    }

    function onOptionClick(args) {
        console.log(""onOptionClick "", args);
        musicFileManager = $(""#FileManager"").dxFileManager(""instance"");
        musicSelectedItems = musicFileManager.getSelectedItems();

        console.log(musicSelectedItems);

        if (musicSelectedItems && musicSelectedItems.length > 0) {

            musicSelectNext();
        }
        else {
            swal.fire(""Select music files first!"")
        }
    }

    //function customizeDetailColumns(columnItems) {
    //    console.log(columnItems);

    //    columnItems.forEach(function (item, index) {
    //        console.log(item, item.hidingPriority); //item, index, 

    //        //Columns with low hidingPriority are hidden first.
    //        /*switch (item.caption) {
    //            case """":
    //");
            WriteLiteral(@"                item.hidingPriority = 3;
    //                item.visible = true;
    //                break;

    //            case ""Name"":
    //                item.visible = true;
    //                break;

    //            default:
    //                item.visible = false;
    //                break;
    //        }*/
    //    });

    //    return columnItems;
    //}
</script>

");
            // Two tabs, each built from a template block that writes its markup into its own
            // writer.
            Write(Html.DevExtreme().TabPanel()
                .ID("musicPlayerTabs")
                .Items(items => {
                    items.Add()
                        .Title("Music stations")
                        .Icon("fa fa-wifi")
                        .Template(new RazorBlock(item => new global::Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                            // Write and WriteLiteral go to the template writer until the matching
                            // PopWriter. Without that pairing, later page output would land inside
                            // the tab.
                            PushWriter(__razor_template_writer);
                            WriteLiteral("\r\n        <div style=\"height:60vh; padding: 20px 20px 0 20px;\">\r\n            <div class=\"row\">\r\n                <div class=\"col\">\r\n                    <label for=\"musicStation\">Select music station:</label>\r\n                    ");
                            // Items load from the Data controller's Music action, keyed by "index"
                            // and grouped by Category for the grouped list. The value handed to
                            // selectBox_valueChanged is the whole item, which is why the script
                            // reads value.Name and value.url. DeferRendering(false) builds the
                            // items up front, which the startup lookup through _items() relies on.
                            Write(Html.DevExtreme().SelectBox()
                                .ID("musicStation")
                                .DataSource(d => d.Mvc().Controller("Data").LoadAction("Music").Key("index"))
                                .DataSourceOptions(o => {
                                    o.Group("Category", false);
                                })
                                .Grouped(true)
                                .DisplayExpr("Name")
                                .SearchExpr("Name")
                                .SearchEnabled(true)
                                .DeferRendering(false)
                                .OnValueChanged("selectBox_valueChanged")
                            );
                            // The change handler bound in the first script plays whatever text is
                            // entered in #musicURL as a station URL.
                            WriteLiteral("\r\n                </div>\r\n                <div class=\"col\">\r\n                    <div class=\"form-group\">\r\n                        <label for=\"musicURL\">or enter station URL:</label>\r\n                        <input type=\"text\" class=\"form-control\" id=\"musicURL\">\r\n                    </div>\r\n                </div>\r\n            </div>\r\n        </div>\r\n    ");
                            // Ends the first tab's redirection, restoring the page writer.
                            PopWriter();
                        })));
                    // The second tab's template follows the same push/write/pop pattern as the
                    // first.
                    items.Add()
                        .Title("MP3 Files")
                        .Icon("fa fa-music")
                        .Template(new RazorBlock(item => new global::Microsoft.AspNetCore.Mvc.Razor.HelperResult(async (__razor_template_writer) => {
                            PushWriter(__razor_template_writer);
                            WriteLiteral("\r\n        <div style=\"height:60vh; padding: 20px 20px 0 20px;\">\r\n            <p>Select music files:</p>\r\n\r\n            ");
                            // Multiple selection is what getSelectedItems returns to onOptionClick
                            // and OnSelectedFileOpened. Listing and file operations go to the
                            // remote \Music\MusicContent endpoint. .wav files are listed and can
                            // be opened, but musicSelectNext skips them.
                            Write(Html.DevExtreme().FileManager()
                                .ID("FileManager")
                                .Height("50vh")
                                .FileSystemProvider(provider => provider.Remote()
                                    .Url(@"\Music\MusicContent")
                                )
                                .SelectionMode(FileManagerSelectionMode.Multiple)
                                .Permissions(permissions => {
                                    // All six file operations are enabled, so users can change the
                                    // remote music folder from this tab.
                                    permissions.Upload(true);
                                    permissions.Move(true);
                                    permissions.Delete(true);
                                    permissions.Create(true);
                                    permissions.Rename(true);
                                    permissions.Copy(true);
                                })
                                .AllowedFileExtensions(new string[] { ".mp3", ".wav" })
                                .OnSelectedFileOpened("OnSelectedFileOpened")
                            );
                            WriteLiteral("\r\n        </div>\r\n    ");
                            // Ends the second tab's redirection, returning output to the page.
                            PopWriter();
                        })));
                })
            );
            // The slider's class interiorVolume matches the delegated input handler, and its id
            // interiorVolume1 is what the startup script sets. Its markup default of 100 matches
            // the fallback used by getPFDSetting. #nowplaying is the heading the handlers rewrite
            // and clear.
            WriteLiteral(@"

<div class=""text-white text-center"" style=""padding: 10px 20px 0 20px;"">
    <div class=""form-group"">
        <label for=""musicURL"">Music volume:</label>
        <input type=""range"" class=""nice-range interiorVolume"" min=""0"" max=""100"" value=""100"" step=""1"" style=""width:100%;"" id=""interiorVolume1"">
    </div>    
    <h4 id=""nowplaying"" for=""music"" style=""color: #97bfea;""></h4>
    
");
            WriteLiteral("</div>\r\n\r\n");
            // The slider shows the stored volume before any station is restored. The station
            // lookup searches the select box's current items, so it finds the saved name only if
            // they have loaded within the 500 ms delay. The whole item is set as the value, which
            // fires selectBox_valueChanged while music_loading is still true. That stores the name
            // without starting playback. music_loading is cleared then, saved station or not.
            WriteLiteral(@"
<script>
    $(document).ready(function () {
        console.log(""volume ready"", getPFDSetting(""music"", ""volume"", 100));
        $(""#interiorVolume1"").val(getPFDSetting(""music"", ""volume"", 100));

        setTimeout(function () {
            var selected = getPFDSetting(""music"", ""selected"", """")

            if (selected && selected.length > 0) {
                var items = $(""#musicStation"").dxSelectBox(""instance"")._items();
                var selitem = items.find(x => x.Name === selected); //'Awesome 80s'

                console.log(""selitem"", selitem);

                $(""#musicStation"").dxSelectBox(""instance"").option(""value"", selitem);
            }

            music_loading = false;

        }, 500);

       

        //This sets station, value is full object not string, but autoperforms the play.. has to be controlled.
        //
    });


</script>
");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Filled in when the page is activated, before ExecuteAsync runs. Of these injected
        /// members, ExecuteAsync uses only Html.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        /// <summary>
        /// Entry point for the DevExtreme builders used above, through Html.DevExtreme().
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
