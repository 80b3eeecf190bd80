/*
 * Serves the music page and one file-manager endpoint that runs DevExtreme file-system commands
 * against the configured music folder. Only .mp3 and .wav files are accepted, but upload, delete,
 * move, create, rename and copy are all enabled.
 */
using System;
using System.Timers;
using DevExtreme.AspNet.Mvc.FileManagement;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.WebUtilities;
using CalroTra;

namespace CalroTra.Controllers
{
    public class MusicController : BaseController
    {
        public IActionResult Index()
        {
            return View();
        }

        private object _lock = new object();

        [HttpGet, HttpPost]
        public object MusicContent(FileSystemCommand command, string arguments)
        {
            // The configuration and physical provider are built again on every request, so each
            // command reads the current music folder setting.
            var configuration = new FileSystemConfiguration
            {
                Request = Request,
                FileSystemProvider = new PhysicalFileSystemProvider(SkScConfig.musicFolder),
                AllowedFileExtensions = new[] { ".mp3", ".wav" },
                AllowUpload = true,
                AllowDelete = true,
                AllowMove = true,
                AllowCreate = true,
                AllowRename = true,
                AllowCopy = true
            };
            var processor = new FileSystemCommandProcessor(configuration);
            var result = processor.Execute(command, arguments);
            return result.GetClientCommandResult();
        }

    }
}
