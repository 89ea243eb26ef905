/*
 * Declares a disposable view of an HTTP response that exposes its status, server, protocol,
 * headers, cookies, content metadata and body stream. Init takes a System.Net.HttpWebResponse as
 * its argument.
 */
namespace Obrolia.Tools.Utils.Interfaces.Wrappers
{
    public interface IHttpWebResponseWrapper : System.IDisposable
    {
        void Close();

        /// <summary>
        /// The signature returns void, so no header value comes back through this member.
        /// </summary>
        void GetResponseHeader(string headerName);
        void Init(System.Net.HttpWebResponse webResponse);
        System.Net.HttpStatusCode StatusCode { get; }
        string Server { get; }
        System.Uri ResponseUri { get; }
        System.Version ProtocolVersion { get; }
        string Method { get; }
        System.DateTime LastModified { get; }
        bool IsMutuallyAuthenticated { get; }
        System.Net.WebHeaderCollection Headers { get; }
        /// <summary>
        /// Cookies, ContentType and ContentLength have setters, and every other property is
        /// read-only.
        /// </summary>
        System.Net.CookieCollection Cookies { get; set; }
        string ContentType { get; set; }
        long ContentLength { get; set; }
        string ContentEncoding { get; }
        string CharacterSet { get; }
        string StatusDescription { get; }
        bool SupportsHeaders { get; }
        bool IsFromCache { get; }
        System.IO.Stream GetResponseStream();
    }
}
