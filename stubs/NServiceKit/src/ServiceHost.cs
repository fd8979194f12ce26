// Stand-in for NServiceKit.ServiceHost (NServiceKit is not served): the route attribute of request DTOs,
// the request context a service runner sees, and the plain request/response the app host dispatches.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;

namespace NServiceKit.ServiceHost
{
    /// <summary>Binds a request DTO to a path template ("/post/{Id}") and, optionally, comma-separated verbs.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path, string verbs = null)
        {
            Path = path;
            Verbs = verbs;
        }

        public string Path { get; }

        public string Verbs { get; }
    }

    public interface IRequestContext
    {
        string GetHeader(string name);
    }

    /// <summary>Runs one service action for a request DTO of type <typeparamref name="TRequest"/>.</summary>
    public interface IServiceRunner<TRequest>
    {
        object Execute(IRequestContext requestContext, object instance, TRequest request);
    }

    /// <summary>One dispatch target: the service method that handles a request type for a verb.</summary>
    public class ActionContext
    {
        public ActionContext(Type serviceType, Type requestType, MethodInfo method)
        {
            ServiceType = serviceType;
            RequestType = requestType;
            Method = method;
        }

        public Type ServiceType { get; }

        public Type RequestType { get; }

        public MethodInfo Method { get; }
    }

    /// <summary>A request as the app host sees it; the path is matched against the routes (leading unmatched segments such as "api" are skipped).</summary>
    public class HttpRequestContext : IRequestContext
    {
        public HttpRequestContext(string httpMethod, string pathInfo, NameValueCollection queryString, NameValueCollection headers, Stream inputStream)
        {
            HttpMethod = httpMethod;
            PathInfo = pathInfo;
            QueryString = queryString ?? new NameValueCollection();
            Headers = headers ?? new NameValueCollection();
            InputStream = inputStream;
        }

        public string HttpMethod { get; }

        public string PathInfo { get; }

        public NameValueCollection QueryString { get; }

        public NameValueCollection Headers { get; }

        public Stream InputStream { get; }

        public string GetHeader(string name)
        {
            return Headers[name];
        }
    }

    /// <summary>What the app host answers: status, content type and the body written to <see cref="OutputStream"/>.</summary>
    public class HttpResponseContext
    {
        public HttpResponseContext(Stream outputStream)
        {
            OutputStream = outputStream;
        }

        public int StatusCode { get; set; } = 200;

        public string ContentType { get; set; }

        public Stream OutputStream { get; }
    }
}
