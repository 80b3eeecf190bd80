/*
 * Manages stored flight plans for the route manager page. It lists, updates and deletes plans
 * through aviatorContext. It also scans SkScConfig.documentFolder for .pln files and records any
 * plan that is not yet in the table. Scan4Fpl depends on DataController.DocumentContent having set
 * that folder.
 */
using System;
using System.Linq;
using DevExtreme.AspNet.Data;
using DevExtreme.AspNet.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using CalroTra.Models;
using Newtonsoft.Json;
using CoordinateSharp;
using SkyConnect;
using System.Net.WebSockets;

namespace CalroTra.Controllers {
    public class FplController : BaseController {
        private object _lock = new object();

        public IActionResult Index() {
            ViewData["BackOnly"] = "YES";
            TempData["Title"] = "ROUTE MANAGER";
            return View();
        }

        [HttpGet]
        public object GetFPLList(DataSourceLoadOptions loadOptions) {
            try {
                using(aviatorContext ctx = new aviatorContext()) {
                    var fpl = ctx.Fpl.ToList();

                    return DataSourceLoader.Load(fpl, loadOptions);
                }
            } catch(Exception e) {
                SkScLogger.LogException(e, "FplController GetFPLList", "ERROR");
            }

            // On failure, a 500 status is returned instead of data.
            return StatusCode(500);
        }

        [HttpPut]
        public IActionResult UpdateFpl(int key, string values) {
            try {
                using(aviatorContext ctx = new aviatorContext()) {
                    // First throws if no plan has this key. The catch then logs the error and the
                    // action returns null.
                    var fpl = ctx.Fpl.First(a => a.Id == key);
                    // Only the properties present in the JSON overwrite the tracked entity, and
                    // SaveChanges writes them.
                    JsonConvert.PopulateObject(values, fpl);
                    ctx.SaveChanges();
                }
                return Ok();
            } catch(Exception e) {
                SkScLogger.LogException(e, "FplController UpdateFpl", "ERROR");
            }

            return null;
        }

        [HttpDelete]
        public void DeleteFpl(int key) {
            using(aviatorContext ctx = new aviatorContext()) {
                // There is no catch here, so a missing key throws to the caller.
                ctx.Fpl.Remove(ctx.Fpl.First(a => a.Id == key));
                ctx.SaveChanges();
            }
        }

        [HttpGet]
        public JsonResult Scan4Fpl() {
            try {
                using(aviatorContext ctx = new aviatorContext()) {
                    foreach(var file in System.IO.Directory.GetFiles(SkScConfig.documentFolder, "*.pln", new System.IO.EnumerationOptions { RecurseSubdirectories = true, MatchCasing = System.IO.MatchCasing.CaseInsensitive })) {
                        // The path relative to documentFolder serves as the identity, so a file
                        // found again on a later scan is not added twice.
                        var filename = System.IO.Path.GetRelativePath(SkScConfig.documentFolder, file);
                        if(!ctx.Fpl.Any(a => a.Filename == filename)) {
                            var doc = new System.Xml.XmlDocument();
                            doc.Load(file);
                            var fp = doc["SimBase.Document"]["FlightPlan.FlightPlan"];
                            // The description uses Descr, or Title when Descr is absent.
                            ctx.Fpl.Add(new Fpl { Filename = filename, Departure = fp["DepartureID"]?.InnerText, Destination = fp["DestinationID"]?.InnerText, Description = fp["Descr"]?.InnerText ?? fp["Title"]?.InnerText });
                        }
                    }
                    // Changes are saved once at the end. An unreadable file therefore throws
                    // before saving, nothing from this scan is stored, and the action returns
                    // false.
                    ctx.SaveChanges();
                }
                return Json(true);
            } catch(Exception e) {
                SkScLogger.LogException(e, "FplController Scan4Fpl", "ERROR");
            }

            return Json(false);
        }
    }
}
