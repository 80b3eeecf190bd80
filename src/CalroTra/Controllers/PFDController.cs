/*
 * Gates entry to the PFD page and serves its HTML fragments. Index seeds the simulator counter,
 * then redirects to Home on a positive logger status, or to DemoExpired for a non-Pro build in an
 * expired demo state. Otherwise it stores the mode in TempData and loads the matching profile into
 * the shared static SkScConfig. Every other action renders a partial view to a string and returns
 * it as content, some passing an id or path through a copy of ViewData. The reference-speed
 * actions read speeds from the shared sky interface and write edited values back to it.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using CalroTra;
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using SkyConnect;

namespace CalroTra.Controllers
{
    public class PFDController : BaseController
    {
        public IActionResult Index(string id = null)
        {
            // A negative simCount counts as unset and is seeded from the tick count; masking with
            // Int64.MaxValue clears the sign bit, so the seed is never negative.
            if (staticSkyInterface.skyInterface.simCount < 0)
                staticSkyInterface.skyInterface.simCount = Environment.TickCount64 & Int64.MaxValue;

            // Any positive status ends the request here, before the demo and profile checks run.
            var status = SkScLogger.updateStatus();
            if (status > 0) return RedirectToAction("Index", "Home");


            // Only non-Pro builds are gated: either a sleeping demo or the same demo plane sends
            // the user to DemoExpired.
            if (!SkScConfig.versionPro)
            {
                if (SkScConfig.isDemoSleeping || SkScConfig.isSameDemoPlane)
                {
                    SkScLogger.Log("DEMO still expired: " + SkScConfig.GetLastDemoTimeLapse(), "INFO");
                    SkScLogger.Log("DEMO plane changed: " + !SkScConfig.isSameDemoPlane, "INFO");

                    return RedirectToAction("DemoExpired", "Home");
                }
            }


            // A missing id falls back to "PFD"; that mode string is both stored for the view and
            // used to pick the profile.
            if (id == null) id = "PFD";
            TempData["mode"] = id;

            // The first entry whose mode equals id wins, so later entries with the same mode are
            // ignored, and no match yields null.
            var activeProfile = (from dynamic i in (IEnumerable)SkScConfig.activeProfiles where (string)i.mode == id select i).FirstOrDefault();
            // The shared profile is cleared first, so a mode with no profile, or with an empty
            // filename, does not keep a profile loaded for an earlier mode.
            SkScConfig.activeProfile = null;
            SkScConfig.activeProfileName = string.Empty;

            if (activeProfile != null && !string.IsNullOrEmpty((string)activeProfile.filename))
            {
                SkScConfig.activeProfileName = (string)activeProfile.filename;
                // The name is stored before GetProfile is called, because the call is given no
                // arguments.
                SkScConfig.GetProfile();
            }

            return View();
        }

        public IActionResult SelectMode()
        {
            return View();
        }

        public async Task<IActionResult> GetFuelPartial()
        {
            // The partial is rendered to a string with an empty object as its model and returned
            // as content rather than as a view result.
            var output = await this.RenderViewToStringAsync("/Views/Partials/_fuelPartial.cshtml", new object());
            return this.Content(output);
        }

        public async Task<IActionResult> GetMusicPartial()
        {
            var output = await this.RenderViewToStringAsync("/Views/Partials/_musicPlayerPartial.cshtml", new object());
            return this.Content(output);
        }

        public async Task<IActionResult> GetAirportPartial()
        {
            var output = await this.RenderViewToStringAsync("/Views/Partials/_airportTabPanelPartial.cshtml", new object());
            return this.Content(output);
        }

        public async Task<IActionResult> GetElevationPartial()
        {
            var output = await this.RenderViewToStringAsync("/Views/Partials/_elevationPartial.cshtml", new object());
            return this.Content(output);
        }

        public async Task<IActionResult> GetFplPartial()
        {
            var output = await this.RenderViewToStringAsync("/Views/Partials/_fplDataGridPartial.cshtml", new object());
            return this.Content(output);
        }

        public async Task<IActionResult> GetRoutePartial(int id = 0)
        {
            // The numeric id is passed as the string modeId in a copy of this controller's
            // ViewData; a missing id gives 0, so modeId is "0", and id 3 gives "3".
            var data = new ViewDataDictionary(ViewData) { { "modeId", id.ToString() } };
            var output = await this.RenderViewToStringAsync("/Views/Partials/_routePartial.cshtml", data);
            return this.Content(output);
        }

        public async Task<IActionResult> GetRoutePopupPartial(int id = 0)
        {
            var data = new ViewDataDictionary(ViewData) { { "modeId", id.ToString() } };
            var output = await this.RenderViewToStringAsync("/Views/Partials/_routePopupPartial.cshtml", data);
            return this.Content(output);
        }

        public async Task<IActionResult> GetRouteWpInfoPartial(int id = 0)
        {
            var data = new ViewDataDictionary(ViewData) { { "modeId", id.ToString() } };
            var output = await this.RenderViewToStringAsync("/Views/Partials/_routeRouteWpInfoPartial.cshtml", data);
            return this.Content(output);
        }

        public async Task<IActionResult> Setup_GetVesionInfoPartial(int id = 0)
        {
            var data = new ViewDataDictionary(ViewData) { { "modeId", id.ToString() } };
            var output = await this.RenderViewToStringAsync("/Views/Partials/_setup_versionInfoPartial.cshtml", data);
            return this.Content(output);
        }

        public async Task<IActionResult> Setup_GetElevationInstallPartial(int id = 0)
        {
            var data = new ViewDataDictionary(ViewData) { { "modeId", id.ToString() } };
            var output = await this.RenderViewToStringAsync("/Views/Partials/_setup_elevationInstallPartial.cshtml", data);
            return this.Content(output);
        }

        public async Task<IActionResult> GetDocumentPartial(string id = "", string path = "")
        {
            // The path argument reaches the document viewer as pathId.
            ViewDataDictionary data = new ViewDataDictionary(ViewData) { { "pathId", path } };
            var output = await this.RenderViewToStringAsync("/Views/Partials/_documentViewerPartial.cshtml", data);
            return this.Content(output);
        }

        public async Task<IActionResult> Setup_GetReferenceSpeedsPartial(int id = 0)
        {

            // The five current reference speeds are read from the sky interface by path and
            // converted with Convert.ToInt32 to fill the model for the setup form.
            ReferenceSpeeds m = new ReferenceSpeeds();

            m.vne = Convert.ToInt32(staticSkyInterface.skyInterface.GetFunctionValue("vspeeds/vne"));
            m.vno = Convert.ToInt32(staticSkyInterface.skyInterface.GetFunctionValue("vspeeds/vno"));
            m.vfe = Convert.ToInt32(staticSkyInterface.skyInterface.GetFunctionValue("vspeeds/vfe"));
            m.vs = Convert.ToInt32(staticSkyInterface.skyInterface.GetFunctionValue("vspeeds/vs"));
            m.vso = Convert.ToInt32(staticSkyInterface.skyInterface.GetFunctionValue("vspeeds/vso"));

            // The generic argument types the model as object, so the partial receives the speeds
            // instance itself rather than a ViewData copy.
            var output = await this.RenderViewToStringAsync<object>("/Views/Partials/_setup_referenceSpeedsPartial.cshtml", m);
            return this.Content(output);
        }

        [HttpPost]
        public JsonResult SetReferenceSpeeds(string id, ReferenceSpeeds refs)
        {
            // The new speeds are written to a custom flight model configuration first and then
            // applied to the interface; true is returned once both calls finish without throwing.
            staticSkyInterface.skyInterface.createCustomFlightModelCFG(refs.vne, refs.vno, refs.vfe, refs.vs, refs.vso);
            staticSkyInterface.skyInterface.updateReferenceSpeeds(refs.vne, refs.vno, refs.vfe, refs.vs, refs.vso);
            return Json(true);
        }

        public async Task<IActionResult> Setup_GetSE1000ConfigPartial(string id = "", string path = "")
        {
            // Here id is a string defaulting to empty, and it goes to the view unchanged as
            // modeId.
            ViewDataDictionary data = new ViewDataDictionary(ViewData) { { "modeId", id.ToString() } };
            var output = await this.RenderViewToStringAsync("/Views/Partials/_setup_se1000ConfigPartial.cshtml", data);
            return this.Content(output);
        }
    }
}
