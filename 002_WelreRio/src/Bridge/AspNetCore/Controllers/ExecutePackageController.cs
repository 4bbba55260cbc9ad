/*
 * Renders the default view for requests under the ExecutePackage route.
 */
using Microsoft.AspNetCore.Mvc;

namespace WelreRio.Bridge.AspNetCore.Controllers {
    [Route("[controller]")]
    public class ExecutePackageController : Controller {
        public IActionResult Index(string route) {
            return View();
        }
    }
}
