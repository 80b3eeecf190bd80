/*
 * Shows the error view. The numeric id picks the template named in TempData (invalid license, pro
 * license, max sessions, or unknown). Only the invalid-license case passes a message,
 * SkScConfig.licenseReason. Test replies with a plain "OK".
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace CalroTra.Controllers {
    public class ErrorController : Controller {
        public IActionResult Index(int id = -1) {

            switch(id) {
                case 1: {
                    TempData["error_template"] = "invalid_licenseTemplate";
                    TempData["error_message"] = SkScConfig.licenseReason;
                    break;
                }
                case 2: {
                    TempData["error_template"] = "pro_licenseTemplate";
                    TempData["error_message"] = "";
                    break;
                }
                case 3: {
                    TempData["error_template"] = "max_sessionTemplate";
                    TempData["error_message"] = "";
                    break;
                }
                default: {
                    // Any id other than 1–3, including the default -1, falls back to the
                    // unknown-error template.
                    TempData["error_template"] = "unknownerrorTemplate";
                    TempData["error_message"] = "";
                    break;
                }
            }
            return View();
        }
        public IActionResult Test() {
            return Content("OK");
        }
    }
}
