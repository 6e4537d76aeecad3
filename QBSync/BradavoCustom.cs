/*
 * Subclasses the BradavoData service client so that each request it builds closes its connection
 * after use and is sent as HTTP/1.0.
 */
using System;
using System.Web;
using System.Net;
using System.Reflection;

namespace QBSync
{
    public class BradavoCustom : WebService.BradavoData
    {
        public BradavoCustom()
            : base()
        {
        }

        static PropertyInfo requestPropertyInfo = null;

        protected override WebRequest GetWebRequest(Uri uri)
        {
            // The cast throws InvalidCastException if the base returns a request that is not HTTP.
            HttpWebRequest req = (HttpWebRequest)base.GetWebRequest(uri);

            req.KeepAlive = false;
            req.ProtocolVersion = HttpVersion.Version10;

            return req;
        }
    }
}
