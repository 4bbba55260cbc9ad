/*
 * This MVC controller's Index action returns the default view for that action.
 */
using Microsoft.AspNetCore.Mvc;

namespace Bridge.AspNetCore.Controllers
{
    public class ExecutePackageController : Controller
    {
        public IActionResult Index(string route)
        {
            return View();
        }
    }
}
