using Microsoft.AspNetCore.Mvc;

namespace CalroTra.Controllers
{
    public class HomeController : BaseController
    {
        public IActionResult Index()
        {
            // A pending update (status 1) first backs up the data; the updated flag (status 2) is then reset.
            if (SkScLogger.updateStatus() == 1)
            {
                SkScLogger.checkForBackup();
            }
            if (SkScLogger.updateStatus() == 2)
            {
                SkScLogger.updateReset();
            }
            return View();
        }

        public IActionResult DemoExpired()
        {
            return View();
        }

        public IActionResult Error()
        {
            return View();
        }
    }
}
