/*
 * Serves the airport list page as a back-only view with its title. UpdateXPdata does no work and
 * only redirects to the home page. Both pass BaseController's session and license checks first.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using CalroTra.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CalroTra.Controllers
{
    public class AirportsController : BaseController
    {
        private object _lock = new object();

        // GET: Airports
        public IActionResult Index()
        {
            ViewData["BackOnly"] = "YES";
            TempData["Title"] = "AIRPORT LIST";

            return View();
        }

        [HttpGet]
        public IActionResult UpdateXPdata()
        {
            return RedirectToAction("Index", "Home");
        }
    }
}
