using System;
using System.Web;
using System.Web.UI;

namespace FT
{
    /// <summary>
    /// Example of HttpRequestManager: shows the cookie that came with the request, and sets it to the "value" parameter
    /// </summary>
    public class CookieExample : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            HttpCookie cookie = HttpRequestManager.getCookie("PGExample");
            Response.Write("PGExample: " + (cookie == null ? "(none)" : HttpUtility.HtmlEncode(cookie.Value)));
            // The cookie set here goes out with this response, so the value printed above is
            // always the one that arrived with the request.
            if (Request["value"] != null)
                HttpRequestManager.setCookie("PGExample", Request["value"], 1);
        }
    }
}
