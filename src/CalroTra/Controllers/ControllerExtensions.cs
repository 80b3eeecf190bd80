/*
 * Renders a view found by path through the request's composite view engine into a StringWriter,
 * using the controller's own context, ViewData and TempData, and returns the text.
 */
using System.IO;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;

namespace CalroTra.Controllers
{
    public static class ControllerExtensions
    {
        // Renders a view, without its layout, into a string; the PFDController.Get*Partial actions return it as a fragment
        // to whatever page asks for it.
        public static async Task<string> RenderViewToStringAsync<TModel>(this Controller controller, string viewPath, TModel model)
        {
            var viewEngine = controller.HttpContext.RequestServices.GetRequiredService<ICompositeViewEngine>();
            // Passing false as isMainPage keeps _ViewStart files from running, which is what
            // leaves the layout out.
            var viewResult = viewEngine.GetView(null, viewPath, false);
            if (!viewResult.Success)
            {
                throw new FileNotFoundException("View not found: " + viewPath);
            }

            // This writes the model into the controller's own ViewData, so it stays set after the
            // call.
            controller.ViewData.Model = model;
            using (var writer = new StringWriter())
            {
                var viewContext = new ViewContext(controller.ControllerContext, viewResult.View, controller.ViewData, controller.TempData, writer, new HtmlHelperOptions());
                await viewResult.View.RenderAsync(viewContext);
                return writer.ToString();
            }
        }
    }
}
