/*
 * Runs before every action of derived controllers. It first ties the browser session to an
 * SkSc_Session held by SkSc_Sessions, then enforces the license. A new session is kept only if
 * SkSc_Sessions.AddSession accepts it; otherwise the request goes to error page 3. While the
 * license is invalid only Home/Index and the Error controller stay reachable, and any other route
 * goes to error page 1.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Configuration;
using CalroTra;
using CalroTra.Models;
using System;
using System.Net.Sockets;

namespace CalroTra.Controllers
{
    public class BaseController : Controller
    {
        public SkSc_Session aviator_session;

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            string controllerName = (string)this.RouteData.Values["controller"];
            string actionName = (string)this.RouteData.Values["action"];

            // controllo gestione sessione
            string sKey = this.HttpContext.Session.GetString("Aviator_Session");
            // The key is saved under Aviator_Session only after AddSession succeeds, so a refused
            // session is tried again on the next request.
            if (String.IsNullOrEmpty(sKey))
            {
                aviator_session = new SkSc_Session();
                // nuova sessione => verifica se connessioni esaurite
                if (SkSc_Sessions.AddSession(aviator_session))
                {
                    this.HttpContext.Session.SetString("Aviator_Session", aviator_session.key);
                }
                else
                {
                    context.Result = new RedirectResult(Url.Action("Index", "Error", new { id = 3 }));
                    return;
                }
            }
            else
            {
                // sessione esistente => aggiorna la data di ultimo accesso
                aviator_session = SkSc_Sessions.GetSession(sKey);
            }
            TempData["sessionId"] = aviator_session.key;

            // license verification
            if (!SkScConfig.licenseValid && controllerName.ToLower() != "error")
            {
                if (controllerName.ToLower() != "home" || actionName.ToLower() != "index")
                {
                    context.Result = new RedirectResult(Url.Action("Index", "Error", new { id = 1 }));
                    return;
                }
            }
        }
    }
}
