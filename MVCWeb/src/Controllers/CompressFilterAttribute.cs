/*
 * Action filter that compresses the response when the request's Accept-Encoding header names gzip
 * or deflate, choosing gzip whenever both appear, whatever their order.
 */
using System.IO.Compression;
using System.Web;
using System.Web.Mvc;

namespace MVCWeb.Controllers
{
    /// <summary>
    /// Compresses the response with gzip or deflate, whichever the browser accepts first.
    /// </summary>
    public class CompressFilterAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            HttpRequestBase request = filterContext.HttpContext.Request;
            string acceptEncoding = request.Headers["Accept-Encoding"];

            // Without the header, the response is left uncompressed.
            if (string.IsNullOrEmpty(acceptEncoding))
            {
                return;
            }

            // Upper-casing makes the match case-insensitive; Contains also matches these names
            // inside longer tokens.
            acceptEncoding = acceptEncoding.ToUpperInvariant();
            HttpResponseBase response = filterContext.HttpContext.Response;

            if (acceptEncoding.Contains("GZIP"))
            {
                response.AppendHeader("Content-encoding", "gzip");
                // The compressing stream wraps the current filter, and the header is set with it
                // so the client knows how to decode the body.
                response.Filter = new GZipStream(response.Filter, CompressionMode.Compress);
            }
            else if (acceptEncoding.Contains("DEFLATE"))
            {
                response.AppendHeader("Content-encoding", "deflate");
                response.Filter = new DeflateStream(response.Filter, CompressionMode.Compress);
            }
        }
    }
}
