/*
 * Reads and writes cookies through the ambient HttpContext.Current, so calls only work while a
 * request is being handled. setCookie starts from the request's cookie of the same name, if any,
 * and adds it to the response so the browser stores the new value.
 */
using System;
using System.Web;

namespace FT
{
    public static class HttpRequestManager
    {
        /// <summary>
        /// To get a cookie by name
        /// </summary>
        public static HttpCookie getCookie(string cookiename)
        {
            // Gives null when the request has no cookie with this name.
            return HttpContext.Current.Request.Cookies.Get(cookiename);
        }

        /// <summary>
        /// To set a cookie by name and value 
        /// </summary>
        public static void setCookie(string cookieName, string cookieValue, int expiryDays)
        {
            HttpCookie cookie = getCookie(cookieName);
            if (cookie == null)
            {
                cookie = new HttpCookie(cookieName);
            }
            
            cookie.Value = cookieValue;
            // A negative expiryDays gives a past date, which makes the browser delete the cookie.
            cookie.Expires = DateTime.Now.AddDays(expiryDays);
            cookie.HttpOnly = true;

            if (HttpContext.Current.Request.IsSecureConnection)
            {
                cookie.Secure = true;
            }

            HttpContext.Current.Response.Cookies.Add(cookie);
        }

        public static HttpRequest HttpReqObj()
        {
            return HttpContext.Current.Request;
        }

        public static HttpResponse HttpResponseObj()
        {
            return HttpContext.Current.Response;
        }
    }
}
