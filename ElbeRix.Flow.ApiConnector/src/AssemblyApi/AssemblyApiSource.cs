using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector.AssemblyApi
{
    /// <summary>
    /// Runs the methods (by default the public ones each declares) of the [DisplayName] classes of an assembly. The class of a
    /// method is created for every call; its constructor gets the CtorArguments and the runtime
    /// services it asks for (ITreasurer, IPackingKit, ITableTrinketFactory, ITrinketSpace, the task
    /// authorizations, ReferencedObject). The inputs are converted from trinkets to the parameter
    /// types and the result back to a trinket.
    /// </summary>
    public class AssemblyApiSource : IApiSourceExtended
    {
        /// <summary>The identifier of the output that holds a method's return value.</summary>
        public const string ResultIdentifier = "Result";

        public static class MethodSelectionPredicates
        {
            /// <summary>Methods with [ApiMethod] or [ApiTrigger] that the class declares itself.</summary>
            public static readonly Func<MethodInfo, bool> ApiMethodSelectionPredicate = method =>
                method.DeclaringType == method.ReflectedType
                && (method.GetCustomAttribute<ApiMethodAttribute>() != null || method.GetCustomAttribute<ApiTriggerAttribute>() != null);

            /// <summary>The public methods (not property or event accessors) that the class declares itself: the default.</summary>
            public static readonly Func<MethodInfo, bool> DeclaredMethodSelectionPredicate = method =>
                method.DeclaringType == method.ReflectedType && method.IsPublic && !method.IsSpecialName;
        }

        private readonly Assembly assembly;

        public AssemblyApiSource(Assembly assembly)
        {
            this.assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));
        }

        /// <summary>Values offered to the constructors of the API classes (matched by type).</summary>
        public object[] CtorArguments { get; set; } = new object[0];

        public Func<MethodInfo, bool> MethodSelectionPredicate { get; set; } = MethodSelectionPredicates.DeclaredMethodSelectionPredicate;

        /// <summary>An object (usually the connector settings) that inputs in ConnectorConfigReference mode read from; also offered to constructors.</summary>
        public object ReferencedObject { get; set; }

        public IApiConnectorMetadataService MetadataService => new AssemblyMetadataService(assembly, MethodSelectionPredicate);

        public Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization,
                               ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
        {
            string typeName, methodName;
            string[] parameterTypeNames;
            switch (operation)
            {
                case AssemblyMethodDescription method:
                    typeName = method.DeclaringTypeName;
                    methodName = method.MethodName ?? method.Identifier;
                    parameterTypeNames = method.ParameterTypeNames;
                    break;
                case AssemblyTriggerDescription trigger:
                    typeName = trigger.DeclaringTypeName;
                    methodName = trigger.MethodName ?? trigger.Identifier;
                    parameterTypeNames = trigger.ParameterTypeNames;
                    break;
                default:
                    throw new NotSupportedException("The operation " + operation?.DisplayName + " is not a method of an assembly.");
            }

            var type = assembly.GetType(typeName) ?? Type.GetType(typeName) ?? throw new InvalidOperationException("The class " + typeName + " is not found.");
            var methodInfo = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                                 .Where(m => m.Name == methodName)
                                 .FirstOrDefault(m => parameterTypeNames == null || m.GetParameters().Select(p => p.ParameterType.FullName).SequenceEqual(parameterTypeNames))
                             ?? throw new InvalidOperationException("The method " + typeName + "." + methodName + " is not found.");

            var trinketDictionary = trinkets as TrinketDictionary
                                    ?? (trinkets == null ? new TrinketDictionary() : Task.Run(async () => await TrinketDictionary.Create(trinkets)).GetAwaiter().GetResult());
            var services = new Dictionary<Type, object>
            {
                { typeof(ITreasurer), treasurer },
                { typeof(IPackingKit), packingKit },
                { typeof(ITableTrinketFactory), tableTrinketFactory },
                { typeof(ITrinketSpace), trinketDictionary },
                { typeof(IEnumerable<ITaskAuthorization>), taskAuthorization }
            };
            var ctorArguments = (CtorArguments ?? new object[0]).Select(a => WithCredentials(a, username, password)).ToArray();
            var instance = methodInfo.IsStatic ? null : CreateInstance(type, ctorArguments, services);

            var arguments = methodInfo.GetParameters().Select(parameter =>
            {
                if (parameter.ParameterType == typeof(CancellationToken))
                {
                    return CancellationToken.None;
                }

                var input = operation.Inputs.GetByIdentifier(parameter.Name);
                if (input == null)
                {
                    return parameter.HasDefaultValue ? parameter.DefaultValue : (parameter.ParameterType.IsValueType ? Activator.CreateInstance(parameter.ParameterType) : null);
                }

                return AssemblyCaller.GetRuntimeObject(input, parameter.ParameterType, trinketDictionary, ReferencedObject ?? ctorArguments.FirstOrDefault());
            }).ToArray();

            object result;
            try
            {
                result = methodInfo.Invoke(instance, arguments);
                if (result is Task task)
                {
                    task.GetAwaiter().GetResult();
                    var returnType = UnwrapTaskType(methodInfo.ReturnType);
                    result = returnType == typeof(void) ? null : task.GetType().GetProperty("Result")?.GetValue(task);
                }
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }

            var resultType = UnwrapTaskType(methodInfo.ReturnType);
            if (resultType == typeof(void))
            {
                return StringTrinket.Empty;
            }

            return DLLConverter.ConvertToTrinket(resultType, result, operation.Outputs?.FirstOrDefault(o => o.Identifier == ResultIdentifier), treasurer, tableTrinketFactory);
        }

        /// <summary>The T of Task&lt;T&gt;, void for Task, or the type itself.</summary>
        public static Type UnwrapTaskType(Type type)
        {
            if (type == typeof(Task))
            {
                return typeof(void);
            }

            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) ? type.GetGenericArguments()[0] : type;
        }

        /// <summary>Creates the class with the constructor (most parameters first) whose parameters can all be given.</summary>
        private object CreateInstance(Type type, object[] ctorArguments, IDictionary<Type, object> services)
        {
            var candidates = ctorArguments.Concat(services.Values).Concat(new[] { ReferencedObject }).Where(v => v != null).ToList();
            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                var values = new object[parameters.Length];
                var complete = true;
                for (var i = 0; i < parameters.Length && complete; i++)
                {
                    var value = candidates.FirstOrDefault(c => parameters[i].ParameterType.IsInstanceOfType(c));
                    if (value != null)
                    {
                        values[i] = value;
                    }
                    else if (services.ContainsKey(parameters[i].ParameterType))
                    {
                        // A runtime service the caller did not give.
                        values[i] = null;
                    }
                    else if (parameters[i].HasDefaultValue)
                    {
                        values[i] = parameters[i].DefaultValue;
                    }
                    else
                    {
                        complete = false;
                    }
                }

                if (complete)
                {
                    return constructor.Invoke(values);
                }
            }

            throw new InvalidOperationException("No constructor of " + type.FullName + " can be called with the connector's arguments.");
        }

        /// <summary>
        /// A copy of the argument whose [ApiUsername]/[ApiPassword] properties hold the user name and
        /// password given for the run (the argument itself when none are given or it has no such properties).
        /// </summary>
        private static object WithCredentials(object argument, string username, string password)
        {
            if (argument == null || string.IsNullOrEmpty(username))
            {
                return argument;
            }

            var properties = argument.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanWrite).ToList();
            var userProperty = properties.FirstOrDefault(p => p.GetCustomAttribute<ApiUsernameAttribute>() != null);
            var passwordProperty = properties.FirstOrDefault(p => p.GetCustomAttribute<ApiPasswordAttribute>() != null);
            if (userProperty == null)
            {
                return argument;
            }

            // Settings are copied through their stored form, so nested sections are not shared with the original.
            var copy = argument is Connector.ConnectorConfiguration configuration
                ? typeof(Connector.ConnectorConfiguration).GetMethod(nameof(Connector.ConnectorConfiguration.FromDictionary)).MakeGenericMethod(argument.GetType())
                                                         .Invoke(null, new object[] { configuration.ToDictionary() })
                : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(argument, null);
            userProperty.SetValue(copy, username);
            passwordProperty?.SetValue(copy, password);
            return copy;
        }
    }
}
