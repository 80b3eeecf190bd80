/*
 * Serves the test page view with no model or data.
 */
using System;
using Microsoft.AspNetCore.Mvc;

namespace CalroTra.Controllers
{
    public class TestController : BaseController
    {
        public IActionResult Index()
        {
            return View();
        }
    }
}
