using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace CylaTec.Utilities
{
    /// <summary>
    /// Sends S as XML by POST and reads back a T. Calls on the same instance are serialized by a
    /// lock, because request state is held in fields.
    /// </summary>
    public class HTTP_POX<S, T>
        where S : class
        where T : class
    {
        internal string m_uri;
        private WebRequest m_request;
        private S m_source;
        private ManualResetEvent m_allDone = new ManualResetEvent(false);

        public HTTP_POX(string uri)
        {
            m_uri = uri;
        }

        public T ProcessMessage(S source)
        {
            // Without a URI no request is made and null is returned.
            if (m_uri == null) return null;
            // Make sure this is thread-safe
            lock (m_uri)
            {
                m_request = WebRequest.Create(m_uri);
                m_request.Method = "POST";
                m_request.ContentType = "application/xml";
                // Store the source in a global
                m_source = source;

                // Need an object to own the request. This is the easiest/fastest way
                RequestOwner<S, T> owner = new RequestOwner<S, T>(this);

                // Must be reset before the async call, or WaitOne could return before the body is
                // written.
                m_allDone.Reset();

                // Pass the owner down in the asynchronous call
                m_request.BeginGetRequestStream(new AsyncCallback(RequestCallback), owner);

                // Wait until all operations are finished
                m_allDone.WaitOne();

                // Any network or deserialization failure gives null, so callers cannot tell a
                // failure from an empty reply.
                try
                {
                    T result = null;
                    using (HttpWebResponse response = (HttpWebResponse)m_request.GetResponse())
                    using (Stream rdr = response.GetResponseStream())
                    {
                        // Deserialize the response
                        XmlSerializer serializer = new XmlSerializer(typeof(T));
                        XmlReaderSettings settings = new XmlReaderSettings();
                        // DTDs are rejected and external resolution is turned off for the response
                        // XML.
                        settings.DtdProcessing = DtdProcessing.Prohibit;
                        settings.XmlResolver = null;
                        using (XmlReader xrdr = XmlReader.Create(rdr, settings))
                            result = (T)serializer.Deserialize(xrdr);
                        rdr.Close();
                        response.Close();
                    }
                    return result;
                }
                catch
                {
                    return null;
                }
                finally
                {
                    // All done, clean up the globals
                    m_request = null;
                    // Cleared so the callback's data is not kept alive between calls.
                    m_source = null;
                }
            }
        }

        private static void RequestCallback(IAsyncResult asynchronousResult)
        {
            // Get our owner instance back
            RequestOwner<S, T> owner = (RequestOwner<S, T>)asynchronousResult.AsyncState;

            // Grab the globals (set in ProcessMessage)
            WebRequest req = owner.Owner.m_request;
            // Runs on a worker thread. If writing the body throws here, the request is aborted
            // and ProcessMessage still gets the signal.
            try
            {
                Stream stream = req.EndGetRequestStream(asynchronousResult);

                XmlSerializer serializer = new XmlSerializer(typeof(S));
                serializer.Serialize(stream, owner.Owner.m_source);

                stream.Close();
            }
            catch
            {
                req.Abort();
            }
            finally
            {
                // Last thing to do is signal that we are finished
                owner.Owner.m_allDone.Set();
            }
        }
    }

    // Owns the current web request callback
    internal class RequestOwner<S, T>
        where S : class
        where T : class
    {
        internal HTTP_POX<S, T> Owner;
        public RequestOwner(HTTP_POX<S, T> owner){ Owner = owner; }
    }
}
