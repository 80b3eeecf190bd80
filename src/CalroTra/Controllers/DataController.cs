/*
 * Serves JSON data to the web client: airport lists, music stations read from a text file, active
 * maps, route waypoints and terrain elevation profiles. It also handles setting changes, a
 * DevExtreme file manager over a data folder, document copies for viewing, and saving profile
 * data. The shared static SkScConfig.documentFolder ties the document actions together.
 * DocumentContent sets it from the client's path, and SelectDocument then reads it, so the file
 * manager must be opened before a document is selected. Most lookups catch and log their
 * exceptions instead of throwing them, so failures reach the client as null, an empty result or
 * false.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.DataProtection;
using System.Reflection.Metadata.Ecma335;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using CalroTra.Models;
using DevExtreme.AspNet.Mvc.FileManagement;
using System.IO;
using System.Collections.Concurrent;
using System.IO.MemoryMappedFiles;

namespace CalroTra.Controllers {
    public class DataController : BaseController {
        private object _lock = new object();

        [HttpGet]
        public object GetAirportList(DataSourceLoadOptions loadOptions) {
            try {
                using (aviatorContext ctx = new aviatorContext()) {
                    // The whole table is loaded into memory, and DataSourceLoader then applies the
                    // client's paging, sorting and filtering to that list.
                    var airports = ctx.Airports.ToList();

                    return DataSourceLoader.Load(airports, loadOptions);
                }
            } catch(Exception e) {
                SkScLogger.LogException(e, "DataController GetAirportList", "ERROR");
            }

            return null;
        }

        [HttpGet]
        public object Music(DataSourceLoadOptions loadOptions) {
            SkScLogger.Log("Music stations initialization", "INFO");

            // music.data lives in the same directory as the log file.
            var aDir = Path.GetDirectoryName(SkScLogger.log_path);
            var fPath = Path.Combine(aDir, "music.data");
            if(System.IO.File.Exists(fPath)) {
                try {
                    SkScLogger.Log("Music stations data loaded from: " + fPath, "INFO");
                    var data = System.IO.File.ReadAllLines(fPath);
                    List<Object> rList = new List<object>();
                    var stationIndex = 0;
                    // Stations that come before any genre line fall under "Misc".
                    var genre = "Misc";
                    foreach(var ln in data) {
                        try {
                            // "--Genre=Rock" splits into "--Genre" and "Rock", so the genre
                            // becomes "Rock". A bare "--Genre=" yields only one part, so g[1]
                            // throws; the line's catch logs it and the previous genre stays in
                            // effect.
                            if(!String.IsNullOrEmpty(ln.Trim()) && ln.Trim().StartsWith("--Genre=")) {
                                var g = ln.Split("=", StringSplitOptions.RemoveEmptyEntries);
                                genre = g[1];
                            }

                            // Any other line starting with "--" is skipped as a comment. A station
                            // line has the form "Name|url".
                            if(!String.IsNullOrEmpty(ln.Trim()) && !ln.Trim().StartsWith("--")) {
                                var parts = ln.Split("|", StringSplitOptions.RemoveEmptyEntries);
                                dynamic newObj = new System.Dynamic.ExpandoObject();
                                newObj.Name = parts[0];
                                newObj.url = parts[1];
                                newObj.index = stationIndex;
                                newObj.Category = genre;
                                rList.Add(newObj);
                                // The index only grows after a station is added. A line without
                                // "|" throws at parts[1], is logged and is skipped, so the indices
                                // stay contiguous.
                                stationIndex++;
                            }
                        } catch(Exception ex) {
                            SkScLogger.Log("DataController Music station data error: " + ln, "INFO");
                            SkScLogger.LogException(ex, "DataController Music", "ERROR");
                        }
                    }

                    return DataSourceLoader.Load(rList, loadOptions);
                } catch(Exception ex) {
                    SkScLogger.LogException(ex, "DataController Music", "ERROR");
                }
            } else {
                SkScLogger.Log("Music stations data file NOT FOUND: " + fPath, "INFO");
            }

            return Json(null);
        }

        [HttpGet]
        public object ActiveMaps(DataSourceLoadOptions loadOptions) {
            return (DataSourceLoader.Load(SkScConfig.activeMaps, loadOptions));
        }

        [HttpGet]
        public object GetRouteWaypoints(DataSourceLoadOptions loadOptions) {
            try {
                return SkyConnect.staticSkyInterface.skyInterface.waypoints;
            } catch(Exception e) {
                SkScLogger.LogException(e, "DataController GetRouteWaypoints", "ERROR");
            }

            return null;
        }

        [HttpGet]
        public JsonResult GetElevationData(int id = 0, int t_distance = 50, float t_resolution = 0.2F) {
            float[] elevations = new float[0];
            try {
                if(SkyConnect.staticSkyInterface.skyInterface.IsConnected && SkScConfig.isEGPWSActive) {
                    // For example, t_distance 10 and t_resolution 0.5 give 20 samples.
                    int pointCount = (int)(t_distance / t_resolution);
                    var plat = SkyConnect.staticSkyInterface.skyInterface.skyFunctions.Values.Where(f => f.Function == "position/latitude").FirstOrDefault();
                    var plng = SkyConnect.staticSkyInterface.skyInterface.skyFunctions.Values.Where(f => f.Function == "position/longitude").FirstOrDefault();
                    var pheading = SkyConnect.staticSkyInterface.skyInterface.skyFunctions.Values.Where(f => f.Function == "indicators/heading").FirstOrDefault();

                    // If not connected, EGPWS is off, or any of these three values is missing, an
                    // empty array is returned.
                    if(plat != null && plng != null && pheading != null) {
                        elevations = new float[pointCount];
                        float lat = Convert.ToSingle(Convert.ToDouble(plat.DataDef.DataValue));
                        float lng = Convert.ToSingle(Convert.ToDouble(plng.DataDef.DataValue));
                        float heading = Convert.ToSingle(Convert.ToDouble(pheading.DataDef.DataValue));
                        float distance = 0;
                        // Sample 0 is the aircraft's own position. The factor 3.28084 converts
                        // metres to feet.
                        elevations[0] = (float)(NetGlobe.NetGlobeRepository.get_elevation(lat, lng) * 3.28084);
                        for(int i = 1; i < pointCount; i++) {
                            distance += t_resolution;
                            NetGlobe.NetGlobeRepository.GeoLocation planeLocation = new NetGlobe.NetGlobeRepository.GeoLocation {
                                Latitude = lat,
                                Longitude = lng
                            };
                            // Sample i lies i × t_resolution along the current heading. When
                            // t_resolution is larger than t_distance, pointCount is 0, so
                            // elevations[0] above throws and the catch returns an empty array.
                            var pointLocation = NetGlobe.NetGlobeRepository.FindPointAtDistanceFrom(planeLocation, NetGlobe.NetGlobeRepository.DegreesToRadians(heading), distance);
                            elevations[i] = (float)(NetGlobe.NetGlobeRepository.get_elevation((float)pointLocation.Latitude, (float)pointLocation.Longitude) * 3.28084);
                        }
                    }
                }
            } catch(Exception e) {
                SkScLogger.LogException(e, "DataController GetElevationData", "ERROR");
                elevations = new float[0];
            }

            return Json(elevations);
        }

        [HttpGet, HttpPost]
        public JsonResult SetSettingInt(int id, string group, string setting) {
            // The id argument carries the integer value that is stored under group/setting.
            SkScConfig.setSettingInt(group, setting, id);
            return Json(true);
        }

        [HttpGet, HttpPost]
        public JsonResult SetSetting(string id, string group, string setting) {
            // The id argument carries the string value that is stored under group/setting.
            SkScConfig.setSetting(group, setting, id);
            return Json(true);
        }

        /// <summary>
        /// The result is positive when a is later than b.
        /// </summary>
        double DateDiffSecond(DateTime a, DateTime b) {
            return (a - b).TotalSeconds;
        }

        /// <summary>
        /// Both paths are made absolute, which resolves any ".." segments, and trailing separators
        /// are removed. The candidate passes if it equals the root or starts with the root plus a
        /// separator. The separator stops "C:\app\Data2" from matching the root "C:\app\Data", and
        /// "C:\app\Data\..\x" resolves outside the root and fails. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string candidate) {
            var root = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            var full = Path.GetFullPath(candidate).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return string.Equals(full, root, StringComparison.OrdinalIgnoreCase)
                || full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }

        [HttpGet, HttpPost]
        public object DocumentContent(FileSystemCommand command, string arguments, string path, int docType = 0) {
            var dataFolder = Path.Combine(SkScLogger.root_directory, "Data");
            var requestedFolder = Path.Combine(dataFolder, path);
            if(!IsInsideFolder(dataFolder, requestedFolder)) {
                return BadRequest();
            }
            // This shared folder is later used by SelectDocument and FplController.Scan4Fpl.
            SkScConfig.documentFolder = requestedFolder;
            if(!System.IO.Directory.Exists(SkScConfig.documentFolder)) {
                System.IO.Directory.CreateDirectory(SkScConfig.documentFolder);
                // Airport subfolders are created only when the folder is new and docType marks it
                // as an airport folder.
                if(docType == (int)airportDocFileType.FTYPE_AIRPORT) {
                    SkyConnect.staticSkyInterface.createAirportFolers();
                }
            }
            var configuration = new FileSystemConfiguration {
                Request = Request,
                FileSystemProvider = new PhysicalFileSystemProvider(SkScConfig.documentFolder),
                AllowedFileExtensions = SkyConnect.staticSkyInterface.allowedFileExtensions,
                AllowUpload = true,
                AllowDelete = true,
                AllowMove = true,
                AllowCreate = true,
                AllowRename = true,
                AllowCopy = true,
            };
            var processor = new FileSystemCommandProcessor(configuration);
            // The DevExtreme processor carries out the client's file manager command (list,
            // upload, delete, move and so on) inside documentFolder, limited to the allowed
            // extensions.
            var result = processor.Execute(command, arguments);

            return result.GetClientCommandResult();
        }

        [HttpGet, HttpPost]
        public object SelectDocument(string filename) {
            // The client separates path segments with '|'.
            var item = System.IO.Path.Combine(SkScConfig.documentFolder, filename.Replace('|', Path.DirectorySeparatorChar));
            if(!IsInsideFolder(SkScConfig.documentFolder, item)) {
                return String.Empty;
            }
            // The copy gets a random name with a .pdf extension under wwwroot/docs. The name is
            // returned so the client can load the file from there, and an empty string is returned
            // when the file is outside the folder or missing.
            var fName = Guid.NewGuid().ToString("N") + ".pdf";
            var docFolder = Path.Combine(SkScConfig.WorkingDirectory, "wwwroot", "docs");
            if(!System.IO.Directory.Exists(docFolder)) {
                System.IO.Directory.CreateDirectory(docFolder);
            }

            var docTarget = System.IO.Path.Combine(docFolder, fName);
            if(System.IO.File.Exists(item)) {
                // File.Copy without overwrite throws if the target exists, so any existing file is
                // deleted first.
                if(System.IO.File.Exists(docTarget)) {
                    System.IO.File.Delete(docTarget);
                }

                System.IO.File.Copy(item, docTarget);
                return fName;
            }
            return String.Empty;
        }

        [HttpGet, HttpPost]
        public JsonResult SaveProfileData(string dato) {
            if(!String.IsNullOrEmpty(SkScConfig.activeProfileName)) {
                var aDir = Path.GetDirectoryName(SkScLogger.log_path);
                // The profile file sits in the "profiles" subdirectory next to the log, named
                // after the active profile.
                var fPath = Path.Combine(aDir, "profiles", SkScConfig.activeProfileName);
                var result = SkScUtils.SaveJsonDataToFile(fPath, dato);
                return Json(result);
            } else {
                SkScLogger.Log("SaveProfileData no active profile found", "INFO");
            }
            return Json(false);
        }
    }
}
