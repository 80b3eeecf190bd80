/*
 * Runs product activation. StorePurchase shows the activation form unless the pro flag is set.
 * Activate checks the posted form and calls ActivateInstallation, which sends the details to the
 * activation API and maps the reply to an integer code. Confirmation ends the process after a
 * success. Messages and entered values reach the views through TempData, and Activate reuses the
 * StorePurchase view. Because the class derives directly from Controller, BaseController's session
 * and license redirects never run here, so activation works while the license is invalid.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalroTra;
using CalroTra.Models;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;
using System.Net;
using System.Text;

namespace CalroTra.Controllers
{
    public class ActivateController : Controller
    {
        private object _lock = new object();

        public IActionResult StorePurchase(int id = 0)
        {
            if (!SkScConfig.versionPro)
            {
                ViewData["BackOnly"] = "YES";
                TempData["Title"] = "Activate JalraLor";

                return View();
            }

            return RedirectToAction("Index", "Home");
        }


        public IActionResult Activate(int id = 0)
        {
            ViewData["BackOnly"] = "YES";
            TempData["Title"] = "Activate JalraLor";

            string serial = Request.Form["acode"].ToString().Trim();

            string fullname = Request.Form["fname"].ToString().Trim();
            string email = Request.Form["email"].ToString().Trim();
            string email2 = Request.Form["email2"].ToString().Trim();

            TempData["acode"] = serial.Trim();
            TempData["fname"] = fullname.Trim();
            TempData["email"] = email.Trim();
            TempData["email2"] = email2.Trim();

            string instId = SkScConfig.getSetting("SKSC", "INSTALLATIONID", "");
            TempData["INSTALLATIONID"] = instId;

            // email2 is not required on its own, but the exact, case-sensitive comparison below
            // rejects any difference, so a blank confirmation fails as a mismatch.
            if (String.IsNullOrEmpty(serial) || String.IsNullOrEmpty(fullname) || String.IsNullOrEmpty(email))
            {
                TempData["Result"] = "Please enter all required fields";
            }
            else if (email != email2)
            {
                TempData["Result"] = "Email fields do not match";
            }
            else
            {
                // invio richiesta di attivazione
                string skscVersion = SkScLogger.SkScVersion;
                string dbVersion = SkScConfig.getSetting("DATABASE", "VERSION", "NOT FOUND");

                string licenseData = string.Empty;
                // SkScConfig.storeId goes in as the activation type and the literal "1.0" as xp;
                // licenseData is filled only when the result is -100.
                int actresult = ActivateInstallation(instId, serial, fullname, email, SkScConfig.storeId, skscVersion, RuntimeInformation.OSDescription, "1.0", dbVersion, out licenseData);
                
                SkScLogger.Log("ActivateInstallation result code: " + actresult.ToString(), "INFO");

                // Only code 1 leaves by redirect; every other code sets a message and falls
                // through to redisplay the form. For -100 the message is the server's own text.
                switch (actresult)
                {
                    case -5:
                        TempData["Result"] = "Error occured while performing the activation, please contact support.";
                        break;
                    case -4:
                        TempData["Result"] = "Server returned an undefined error, please contact support.";
                        break;
                    case -3:
                        TempData["Result"] = "This serial number is already activated, please contact support.";
                        break;
                    case -2:
                        TempData["Result"] = "Invalid serial number, please contact support.";
                        break;
                    case -1:
                        TempData["Result"] = "Unauthorized access to the server.";
                        break;
                    case 0:
                        TempData["Result"] = "Authorization not executed, please contact support.";
                        break;
                    case 1:
                        TempData["Result"] = "This copy has been corretly activated. Wait for emailed license file.";
                        return Redirect("Confirmation");
                    case -100:
                        TempData["Result"] = licenseData;
                        break;
                    default:
                        TempData["Result"] = "Unknown result code, please contact support.";
                        break;
                }
            }

            // return to view
            return View("StorePurchase");
        }


        public IActionResult Confirmation(int id = 0)
        {
            ViewData["BackOnly"] = "YES";
            TempData["Title"] = "JalraLor is activated";

            // The exit runs on a background task so the view is returned first. After 10000 ms the
            // whole process ends with code -104, and this happens on every request to this action.
            Task.Factory.StartNew(() =>
            {
                SkScLogger.Log("Confirmation: shutting down JalraLor in 10 seconds to force the user to restart for license activation...", "INFO");
                Thread.Sleep(10000);
                Environment.Exit(-104);
            });

            return View(); 
        }


        /// <summary>
        /// Returns 1 when license.txt was written, -100 with msg set for a server message, -3 to -1
        /// for fixed server replies, -4 for a reply starting with ***, -999 for any other reply, -5
        /// for any exception, and 0 for a non-OK status that does not throw. msg is assigned before
        /// the try so the out parameter is set on every path.
        /// </summary>
        public int ActivateInstallation(string key, string acode, string fname, string email, int activationType, string version, string os, string xp, string dbv, out string msg)
        {
            string host = SkScConfig.apiHost;
            // Only acode, fname and email are escaped; the key, version, OS description and the
            // remaining values enter the URL as they are.
            string url = string.Format("http://{0}/JalraLorAPI/api/gate/Activation/{1}?acode={2}&fname={3}&email={4}&activationType={5}&version={6}&os={7}&xp={8}&dbv={9}&apiKey=YOUR_API_KEY", host, key, Uri.EscapeDataString(acode ?? ""), Uri.EscapeDataString(fname ?? ""), Uri.EscapeDataString(email ?? ""), activationType, version, os, xp, dbv);

            string jsonResult = string.Empty;
            msg = "";

            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = null;
                var response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    //read data from server
                    using (var responseReader = new StreamReader(response.GetResponseStream(), Encoding.ASCII))
                    {
                        // Every double quote becomes a space and the result is trimmed, so a reply
                        // sent as a JSON string loses its outer quotes and each escaped quote
                        // turns into a backslash and a space; the license branch reverses that.
                        jsonResult = responseReader.ReadToEnd().Replace('"', ' ').Trim();
                    }

                    SkScLogger.Log("ActivateInstallation result: " + jsonResult, "INFO");

                    switch (jsonResult)
                    {
                        case "@@@ALREADYUSED":
                            return -3;
                        case "@@@INVALIDKEY":
                            return -2;
                        case "@@@UNAUTHORIZED":
                            return -1;
                        default:
                            // A reply shorter than nine characters makes Substring throw, which
                            // the catch turns into -5. The message skips the tag plus one
                            // character, so "@@@ACTMSG:Try later" gives "Try later".
                            if (jsonResult.Substring(0, 9) == "@@@ACTMSG")
                            {
                                msg = jsonResult.Substring(10, jsonResult.Length - 10);
                                return -100;
                            }
                            else if (jsonResult.Substring(0, 3) == "***")
                            {
                                return -4;
                            }
                            else if (jsonResult.IndexOf(key) > 0)
                            {
                                // Trace: a reply "{\"licenseData\":\"X\"}" became {\ licenseData\
                                // :\ X\ } above and is rebuilt here as {"licenseData":"X"}; any
                                // other backslash also turns into a quote.
                                var txtresult = jsonResult.Replace(@"\ ", "\"").Replace(@"\", "\"");

                                dynamic data = JsonConvert.DeserializeObject(txtresult);

                                string activationFile = Path.GetDirectoryName(aviatorContext.database_path);

                                string licfile = Path.Combine(activationFile, "license.txt");

                                // The old license is kept as license.bck; File.Move throws if
                                // license.bck already exists, which yields -5 and writes no new
                                // file.
                                if (System.IO.File.Exists(licfile))
                                {
                                    System.IO.File.Move(licfile, Path.ChangeExtension(licfile, "bck"));
                                }

                                System.IO.File.WriteAllText(licfile, (string)data.licenseData);

                                return 1;
                            }
                            else
                            {
                                return -999;
                            }
                    }
                }
                // Reached only for a non-OK status, since every branch in the OK block returns;
                // the method then returns 0.
                response.Close();
                response.Dispose();
            }
            catch (Exception e)
            {
                SkScLogger.LogException(e, "ActivateInstallation", "ERROR");
                return -5;
            }

            return 0;
        }

    }
}
