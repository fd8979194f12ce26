// Stand-in for NServiceKit.WebHost.Endpoints (NServiceKit is not served): the app host that finds the
// [Route] request DTOs and Service classes of its assemblies, dispatches a request by path and verb to
// the service's Get/Post/Put/Delete/Any method through a service runner, writes the result as JSON, and
// the ASP.NET handler (factory) that Web.config maps to it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Web;
using NServiceKit.Common.Web;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface;
using NServiceKit.ServiceInterface.ServiceModel;
using NServiceKit.Text;

namespace NServiceKit.WebHost.Endpoints
{
    public interface IAppHost
    {
        /// <summary>Run in order after the request DTO is built, before the service is resolved (request, response, request DTO).</summary>
        List<Action<HttpRequestContext, HttpResponseContext, object>> RequestFilters { get; }

        /// <summary>Run in order after the service ran or failed (result null), before the result is written (request, response, result).</summary>
        List<Action<HttpRequestContext, HttpResponseContext, object>> ResponseFilters { get; }
    }

    public class ServiceRunner<TRequest> : IServiceRunner<TRequest>
    {
        public ServiceRunner(IAppHost appHost, ActionContext actionContext)
        {
            AppHost = appHost;
            ActionContext = actionContext;
        }

        protected IAppHost AppHost { get; }

        protected ActionContext ActionContext { get; }

        public virtual void OnBeforeExecute(IRequestContext requestContext, TRequest request)
        {
        }

        /// <summary>Turns a failure into the result to answer with: the HttpError itself, otherwise a 500 named after the exception type.</summary>
        public virtual object HandleException(IRequestContext requestContext, TRequest request, Exception ex)
        {
            // Every exception other than HttpError becomes a 500 here, while NServiceKit maps some
            // exception types to other codes, such as ArgumentException to 400.
            return ex as HttpError ?? new HttpError(500, ex.GetType().Name, ex.Message);
        }

        public virtual object Execute(IRequestContext requestContext, object instance, TRequest request)
        {
            try
            {
                OnBeforeExecute(requestContext, request);
                // The method's result is returned as is, while NServiceKit's runner also passes it
                // through OnAfterExecute, which this stub does not have.
                return ActionContext.Method.Invoke(instance, new object[] { request });
            }
            catch (Exception ex)
            {
                return HandleException(requestContext, request, ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex);
            }
        }
    }

    public abstract class AppHostBase : IAppHost
    {
        private static readonly string[] Verbs = { "GET", "POST", "PUT", "DELETE", "ANY" };
        private readonly Assembly[] assemblies;
        private readonly List<(string[] Segments, string[] Verbs, Type RequestType)> routes = new List<(string[], string[], Type)>();
        private readonly Dictionary<(Type, string), ActionContext> actions = new Dictionary<(Type, string), ActionContext>();
        private readonly ConcurrentDictionary<ActionContext, object> runners = new ConcurrentDictionary<ActionContext, object>();

        protected AppHostBase(string serviceName, params Assembly[] assembliesWithServices)
        {
            assemblies = assembliesWithServices;
        }

        /// <summary>The host that <see cref="Init"/> started; the ASP.NET handler dispatches to it.</summary>
        public static AppHostBase Instance { get; private set; }

        public Funq.Container Container { get; } = new Funq.Container();

        public List<Action<HttpRequestContext, HttpResponseContext, object>> RequestFilters { get; } = new List<Action<HttpRequestContext, HttpResponseContext, object>>();

        public List<Action<HttpRequestContext, HttpResponseContext, object>> ResponseFilters { get; } = new List<Action<HttpRequestContext, HttpResponseContext, object>>();

        public abstract void Configure(Funq.Container container);

        public virtual IServiceRunner<TRequest> CreateServiceRunner<TRequest>(ActionContext actionContext)
        {
            return new ServiceRunner<TRequest>(this, actionContext);
        }

        /// <summary>Reads routes and service methods from the assemblies, runs <see cref="Configure"/> and becomes <see cref="Instance"/>.</summary>
        public void Init()
        {
            foreach (var type in assemblies.SelectMany(LoadableTypes))
            {
                foreach (RouteAttribute route in type.GetCustomAttributes(typeof(RouteAttribute), true))
                {
                    var verbs = string.IsNullOrEmpty(route.Verbs) ? null : route.Verbs.Split(',').Select(v => v.Trim().ToUpperInvariant()).ToArray();
                    routes.Add((SplitPath(route.Path), verbs, type));
                }

                if (!typeof(Service).IsAssignableFrom(type) || type.IsAbstract)
                {
                    continue;
                }

                foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    var parameters = method.GetParameters();
                    var verb = method.Name.ToUpperInvariant();
                    if (parameters.Length == 1 && Verbs.Contains(verb))
                    {
                        actions[(parameters[0].ParameterType, verb)] = new ActionContext(type, parameters[0].ParameterType, method);
                    }
                }
            }

            Configure(Container);
            Instance = this;
        }

        /// <summary>Dispatches one request by path and verb and writes the answer to <paramref name="response"/>.</summary>
        public void ProcessRequest(HttpRequestContext request, HttpResponseContext response)
        {
            object result;
            try
            {
                result = Dispatch(request, response);
            }
            catch (Exception ex)
            {
                ex = ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex;
                result = ex as HttpError ?? new HttpError(500, ex.GetType().Name, ex.Message);
            }

            WriteResult(response, result);
        }

        private object Dispatch(HttpRequestContext request, HttpResponseContext response)
        {
            var verb = request.HttpMethod.ToUpperInvariant();
            var pathValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var requestType = MatchRoute(verb, SplitPath(request.PathInfo), pathValues);
            ActionContext action = null;
            if (requestType == null || !actions.TryGetValue((requestType, verb), out action) && !actions.TryGetValue((requestType, "ANY"), out action))
            {
                throw new HttpError(404, "NotFound", $"No service for {verb} {request.PathInfo}");
            }

            var dto = CreateRequest(requestType, request, pathValues);
            // A filter cannot end the request here, while in NServiceKit a filter that closes the
            // response keeps the service from running.
            RequestFilters.ForEach(filter => filter(request, response, dto));

            object result = null;
            try
            {
                var service = Container.TryResolve(action.ServiceType) ?? Activator.CreateInstance(action.ServiceType);
                if (service is Service nsService)
                {
                    nsService.RequestContext = request;
                }

                var runner = runners.GetOrAdd(action, a => GetType().GetMethod(nameof(CreateServiceRunner)).MakeGenericMethod(a.RequestType).Invoke(this, new object[] { a }));
                result = typeof(IServiceRunner<>).MakeGenericType(requestType).GetMethod("Execute").Invoke(runner, new[] { request, service, dto });
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
            finally
            {
                ResponseFilters.ForEach(filter => filter(request, response, result));
            }

            return result;
        }

        /// <summary>The request type whose route matches; leading path segments that no route matches (the handler's own path, e.g. "api") are skipped.</summary>
        private Type MatchRoute(string verb, string[] parts, Dictionary<string, string> pathValues)
        {
            // Leading segments are skipped until some route fits, so a route can match deeper in
            // any path, and the first fitting route in assembly order wins; NServiceKit instead
            // strips its configured handler path and picks the best-scoring route.
            for (var skip = 0; skip <= parts.Length; skip++)
            {
                foreach (var route in routes)
                {
                    if (route.Segments.Length != parts.Length - skip || route.Verbs != null && !route.Verbs.Contains(verb))
                    {
                        continue;
                    }

                    pathValues.Clear();
                    var match = true;
                    for (var i = 0; i < route.Segments.Length && match; i++)
                    {
                        var segment = route.Segments[i];
                        var part = Uri.UnescapeDataString(parts[skip + i]);
                        if (segment.StartsWith("{") && segment.EndsWith("}"))
                        {
                            pathValues[segment.Substring(1, segment.Length - 2)] = part;
                        }
                        else
                        {
                            match = string.Equals(segment, part, StringComparison.OrdinalIgnoreCase);
                        }
                    }

                    if (match)
                    {
                        return route.RequestType;
                    }
                }
            }

            return null;
        }

        /// <summary>The DTO from the JSON body, then the query string, then the path values.</summary>
        private static object CreateRequest(Type requestType, HttpRequestContext request, Dictionary<string, string> pathValues)
        {
            string body = null;
            if (request.InputStream != null)
            {
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
            }

            var dto = JsonSerializer.DeserializeFromString(body, requestType) ?? Activator.CreateInstance(requestType);
            var values = request.QueryString.AllKeys.Where(k => k != null).Select(k => (k, request.QueryString[k])).Concat(pathValues.Select(p => (p.Key, p.Value)));
            foreach (var (name, value) in values)
            {
                var property = requestType.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }

                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(dto, type == typeof(string) ? value
                    : type == typeof(Guid) ? Guid.Parse(value)
                    : type.IsEnum ? Enum.Parse(type, value, true)
                    : typeof(IConvertible).IsAssignableFrom(type) ? Convert.ChangeType(value, type, CultureInfo.InvariantCulture)
                    : JsonSerializer.DeserializeFromString(value, property.PropertyType));
            }

            return dto;
        }

        private static void WriteResult(HttpResponseContext response, object result)
        {
            if (result is HttpError error)
            {
                response.StatusCode = error.StatusCode;
                result = new ErrorResponse { ResponseStatus = new ResponseStatus { ErrorCode = error.ErrorCode, Message = error.Message } };
            }
            else if (result is HttpResult httpResult)
            {
                response.StatusCode = (int)httpResult.StatusCode;
                response.ContentType = httpResult.ContentType;
                result = httpResult.Response;
            }

            if (result == null)
            {
                response.StatusCode = response.StatusCode == 200 ? 204 : response.StatusCode;
                return;
            }

            if (result is Stream stream)
            {
                stream.CopyTo(response.OutputStream);
                return;
            }

            var bytes = result as byte[];
            if (bytes == null)
            {
                // The body is always JSON here, while NServiceKit picks the format from the Accept
                // header or a format query value.
                response.ContentType = response.ContentType ?? "application/json";
                bytes = Encoding.UTF8.GetBytes(result as string ?? JsonSerializer.SerializeToString(result));
            }

            response.OutputStream.Write(bytes, 0, bytes.Length);
        }

        private static string[] SplitPath(string path)
        {
            return (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null);
            }
        }
    }

    /// <summary>
    /// The ASP.NET entry Web.config maps to the app host, e.g.
    /// &lt;add path="api*" verb="*" type="NServiceKit.WebHost.Endpoints.NServiceKitHttpHandlerFactory, NServiceKit" /&gt;.
    /// </summary>
    public class NServiceKitHttpHandlerFactory : IHttpHandlerFactory, IHttpHandler
    {
        public bool IsReusable => true;

        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            return this;
        }

        public void ReleaseHandler(IHttpHandler handler)
        {
        }

        public void ProcessRequest(HttpContext context)
        {
            var httpRequest = context.Request;
            var path = httpRequest.AppRelativeCurrentExecutionFilePath.TrimStart('~') + httpRequest.PathInfo;
            var request = new HttpRequestContext(httpRequest.HttpMethod, path, httpRequest.QueryString, httpRequest.Headers, httpRequest.InputStream);
            using (var body = new MemoryStream())
            {
                var response = new HttpResponseContext(body);
                AppHostBase.Instance.ProcessRequest(request, response);
                context.Response.StatusCode = response.StatusCode;
                if (response.ContentType != null)
                {
                    context.Response.ContentType = response.ContentType;
                }

                if (body.Length > 0) body.WriteTo(context.Response.OutputStream);
            }
        }
    }
}
