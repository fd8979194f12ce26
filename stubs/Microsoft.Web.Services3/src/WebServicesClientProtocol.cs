// Stand-in for WSE 3.0 (Microsoft.Web.Services3): client protocol that runs the policy's output filters over each SOAP request.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Web.Services3.Design;
using Microsoft.Web.Services3.Security.Tokens;

namespace Microsoft.Web.Services3
{
    /// <summary>
    /// SOAP client protocol with WSE policy support: the request envelope passes through the client output filters
    /// of the policy's assertions (e.g. a WS-Security header with a UsernameToken) before it is sent.
    /// </summary>
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
        private Policy policy;

        /// <summary>Token given by <see cref="SetClientCredential{TSecurityToken}"/>; policy assertions decide whether it is sent.</summary>
        public SecurityToken ClientCredential { get; private set; }

        /// <summary>True asks for MTOM encoding; this stand-in sends plain SOAP XML only.</summary>
        public bool RequireMtom { get; set; }

        public void SetClientCredential<TSecurityToken>(TSecurityToken clientToken) where TSecurityToken : SecurityToken
        {
            ClientCredential = clientToken;
        }

        public void SetPolicy(Policy policy)
        {
            this.policy = policy;
        }

        protected override WebRequest GetWebRequest(Uri uri)
        {
            return new SoapWebRequest(base.GetWebRequest(uri), ProcessOutput);
        }

        /// <summary>
        /// Only client output filters run, and only on the request. The response from GetResponse
        /// comes back unprocessed, while WSE passes responses through the filters from each
        /// assertion's CreateClientInputFilter.
        /// </summary>
        private void ProcessOutput(SoapEnvelope envelope)
        {
            if (policy == null)
            {
                return;
            }
            var context = new FilterCreationContext(this);
            foreach (var assertion in policy.Assertions)
            {
                var filter = assertion.CreateClientOutputFilter(context);
                if (filter != null && filter.ProcessMessage(envelope) == SoapFilterResult.Terminate)
                {
                    return;
                }
            }
        }

        /// <summary>Buffers the serialized request, lets the filters change the envelope, then sends it with the real request.</summary>
        private sealed class SoapWebRequest : WebRequest
        {
            private readonly WebRequest inner;
            private readonly Action<SoapEnvelope> process;
            private readonly MemoryStream buffer = new MemoryStream();

            public SoapWebRequest(WebRequest inner, Action<SoapEnvelope> process)
            {
                this.inner = inner;
                this.process = process;
            }

            public override string Method { get => inner.Method; set => inner.Method = value; }
            public override string ContentType { get => inner.ContentType; set => inner.ContentType = value; }
            public override long ContentLength { get => buffer.Length; set { } }
            public override WebHeaderCollection Headers { get => inner.Headers; set => inner.Headers = value; }
            public override Uri RequestUri => inner.RequestUri;
            public override int Timeout { get => inner.Timeout; set => inner.Timeout = value; }
            public override ICredentials Credentials { get => inner.Credentials; set => inner.Credentials = value; }
            public override bool UseDefaultCredentials { get => inner.UseDefaultCredentials; set => inner.UseDefaultCredentials = value; }
            public override bool PreAuthenticate { get => inner.PreAuthenticate; set => inner.PreAuthenticate = value; }
            public override string ConnectionGroupName { get => inner.ConnectionGroupName; set => inner.ConnectionGroupName = value; }
            public override IWebProxy Proxy { get => inner.Proxy; set => inner.Proxy = value; }

            public override Stream GetRequestStream() => buffer;

            public override WebResponse GetResponse()
            {
                var envelope = new SoapEnvelope { PreserveWhitespace = true };
                envelope.Load(new MemoryStream(buffer.ToArray()));
                process(envelope);
                using (var stream = inner.GetRequestStream())
                using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
                {
                    envelope.Save(writer);
                }
                return inner.GetResponse();
            }

            public override void Abort() => inner.Abort();

            public override IAsyncResult BeginGetRequestStream(AsyncCallback callback, object state) => Begin(() => buffer, callback, state);

            public override Stream EndGetRequestStream(IAsyncResult asyncResult) => (Stream)((Task<object>)asyncResult).Result;

            public override IAsyncResult BeginGetResponse(AsyncCallback callback, object state) => Begin(GetResponse, callback, state);

            public override WebResponse EndGetResponse(IAsyncResult asyncResult)
            {
                try
                {
                    return (WebResponse)((Task<object>)asyncResult).Result;
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerException;
                }
            }

            private static IAsyncResult Begin(Func<object> work, AsyncCallback callback, object state)
            {
                var task = Task.Factory.StartNew(_ => work(), state);
                if (callback != null)
                {
                    task.ContinueWith(t => callback(t));
                }
                return task;
            }
        }
    }

    /// <summary>A SOAP message as an XML document.</summary>
    public class SoapEnvelope : XmlDocument
    {
        public const string Soap11Namespace = "http://schemas.xmlsoap.org/soap/envelope/";

        public XmlElement Envelope => DocumentElement;

        public XmlElement Body => (XmlElement)Envelope?.SelectSingleNode("*[local-name()='Body']");

        /// <summary>The soap:Header element, added before the body when the message has none.</summary>
        public XmlElement Header
        {
            get
            {
                var header = (XmlElement)Envelope.SelectSingleNode("*[local-name()='Header']");
                if (header == null)
                {
                    header = CreateElement("soap", "Header", Envelope.NamespaceURI);
                    Envelope.InsertBefore(header, Body);
                }
                return header;
            }
        }
    }

    public enum SoapFilterResult
    {
        Continue,
        Terminate
    }

    /// <summary>One step of the message pipeline.</summary>
    public abstract class SoapFilter
    {
        public abstract SoapFilterResult ProcessMessage(SoapEnvelope envelope);
    }
}
