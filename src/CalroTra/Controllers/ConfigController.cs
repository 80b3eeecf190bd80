/*
 * Handles the configuration page and its maintenance endpoints: data backup, license backup,
 * elevation data download and a file manager over the data folder. The backup and download actions
 * accept GET and POST and log their progress. They answer with status 500 on any exception and
 * with an empty result on success. The file manager hands DevExtreme commands to a physical
 * provider rooted at SkScLogger.root_directory.
 */
using System;
using System.IO.Compression;
using DevExtreme.AspNet.Mvc.FileManagement;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalroTra.Models;
using System.IO;
using System.Net;
namespace CalroTra.Controllers
{
    public class ConfigController : BaseController
    {
        private object _lock = new object();

        // GET: Configuration
        public IActionResult Index()
        {
            ViewData["BackOnly"] = "YES";
            TempData["Title"] = "CONFIGURATION";

            return View();
        }

        [HttpGet]
        [HttpPost]
        public object PerformBackup(string id = null)
        {
            try
            {
                SkScLogger.Log("ConfigController performing backup...", "INFO");
                SkScLogger.performBackup();
            }
            catch (Exception e)
            {
                SkScLogger.LogException(e, "ConfigController PerformBackup", "ERROR");
                return StatusCode(500);
            }

            return null;
        }

        [HttpGet]
        [HttpPost]
        public object PerformLicenseBackup(string id = null)
        {
            try
            {
                SkScLogger.Log("ConfigController performing license backup...", "INFO");
                SkScConfig.LicenseBackup(true);
            }
            catch (Exception e)
            {
                SkScLogger.LogException(e, "ConfigController PerformLicenseBackup", "ERROR");
                return StatusCode(500);
            }

            return null;
        }

        [HttpGet]
        [HttpPost]
        public object DownloadGLOBEdata(string id = null)
        {
            try
            {
                SkScLogger.Log("ConfigController downloading GLOBE data...", "INFO");

                // The elevation folder sits beside the database file and is created if absent; the
                // download is saved in it as all10.zip before extraction.
                string elevationFolder = Path.Combine(Path.GetDirectoryName(aviatorContext.database_path), "elevation");
                string elevationFile = Path.Combine(elevationFolder, "all10.zip");
                Directory.CreateDirectory(elevationFolder);

                var webClient = new WebClient();
                // The source comes from the server:globe setting, or the built-in address when
                // that is unset; DownloadFile blocks the request until the file is complete.
                webClient.DownloadFile(SkScConfig.getString("server:globe", "https://www.ngdc.noaa.gov/mgg/topo/DATATILES/elev/all10g.zip"), elevationFile);
                SkScLogger.Log("ConfigController GLOBE data downloaded.", "INFO");

                SkScLogger.Log("ConfigController GLOBE data extraction...", "INFO");
                // The true argument overwrites files from an earlier extraction. If extraction
                // throws, the catch returns 500 and all10.zip stays behind, since the delete comes
                // later.
                ZipFile.ExtractToDirectory(elevationFile, elevationFolder, true);
                SkScLogger.Log("ConfigController GLOBE data extracted.", "INFO");

                if (System.IO.File.Exists(elevationFile))
                {
                    System.IO.File.Delete(elevationFile);
                }
                SkScLogger.Log("ConfigController GLOBE data zip removed.", "INFO");

                // Only with EGPWS active is the repository loaded again from
                // SkScConfig.elevationEGPWSPath, after the new files are in place.
                if (SkScConfig.isEGPWSActive)
                {
                    SkScLogger.Log("Initializing elevation database...", "INFO");
                    NetGlobe.NetGlobeRepository.init(SkScConfig.elevationEGPWSPath);
                }

            }
            catch (Exception e)
            {
                SkScLogger.LogException(e, "ConfigController DonloadGLOBEdata", "ERROR");
                return StatusCode(500);
            }

            return null;
        }

        /// <summary>
        /// Each call builds a new provider and processor, so no file system state is kept between
        /// requests; the command and its arguments come straight from the client.
        /// </summary>
        [Route("api/file-manager-file-system", Name = "BackupManagementFileSystemApi")]
        public object FileSystem(FileSystemCommand command, string arguments)
        {
            string dataPath = SkScLogger.root_directory;

            if (!Directory.Exists(dataPath))
            {
                Directory.CreateDirectory(dataPath);
            }

            var physicalProvider = new PhysicalFileSystemProvider(dataPath);

            var configuration = new FileSystemConfiguration
            {
                Request = Request,
                FileSystemProvider = physicalProvider
            };

            var processor = new FileSystemCommandProcessor(configuration);
            var result = processor.Execute(command, arguments);

            return result.GetClientCommandResult();
        }

    }
}
