/*
 * Runs the connector's operations by type and always returns a Trinket, turning failures into
 * error results instead of throwing. Read, write and method-call operations each build a session
 * configuration from the operation's "sessionConfig" input, get an OPC service from the factory
 * and dispose it after one call. Variable and general assembly operations are handed to
 * AssemblyApiSource instances that load types from the assembly holding StaticContent. Results are
 * wrapped by reflection in the output type's static Success/Failed factory methods, or, for method
 * calls, in a record with three fixed status fields followed by one field per returned value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using ElbeRix.Flow.Connector.OPCUA.Contracts;
using ElbeRix.Flow.Connector.OPCUA.VariableOperations;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA
{
    internal class OPCUAApiSource : IApiSourceExtended
    {
        #region Constructor
        public OPCUAApiSource(OPCUAConnectorConfiguration configuration, IOPCServiceFactory serviceFactory)
        {
            this.configuration = configuration;
            this.serviceFactory = serviceFactory;
            // The shared assembly source always constructs its targets with the service factory as
            // sole constructor argument.
            this.assemblyApiSource.CtorArguments = new object[] { serviceFactory };
        }
        #endregion
        
        #region IApiSource
        public Trinket Execute(
            OperationDescription operation, 
            string username, 
            string password, 
            IEnumerable<TaskAuthorization.ITaskAuthorization> taskAuthorization,
            ITrinketSpace trinkets, 
            ITreasurer treasurer, 
            IPackingKit packingKit,
            ITableTrinketFactory tableTrinketFactory)
        {
            // Cases are tested top to bottom, so a type matching an earlier case never reaches a
            // later, broader one.
            switch (operation)
            {
                case ReadValueOperation readValueOperation:
                    return ExecuteReadValueOperation(readValueOperation, trinkets, treasurer, tableTrinketFactory);
                case WriteValueOperation writeValueOperation:
                    return ExecuteWriteValueOperation(writeValueOperation, trinkets, treasurer, tableTrinketFactory);
                case VariableOperation variableOperation: {
                    // A fresh source per call, because its constructor arguments depend on this
                    // variable's reference description and data type.
                    var variableApiSource = new AssemblyApiSource(Assembly.GetAssembly(typeof(StaticContent)));
                    variableApiSource.CtorArguments = new object[] { this.serviceFactory, variableOperation.ReferenceDescription, variableOperation.DataType };
                    variableApiSource.ReferencedObject = this.configuration;
                    return variableApiSource.Execute(operation, username, password, taskAuthorization, trinkets, treasurer, packingKit, tableTrinketFactory);
                }
                case AssemblyMethodDescription generalOperation: {
                    // Set on every call because the shared source is reused across operations.
                    this.assemblyApiSource.ReferencedObject = this.configuration;
                    return this.assemblyApiSource.Execute(operation, username, password, taskAuthorization, trinkets, treasurer, packingKit, tableTrinketFactory);
                }
                case CallMethodOperation callMethodOperation:
                    return CallMethod(callMethodOperation, trinkets, treasurer, tableTrinketFactory);
                default:
                    // Unlike the typed handlers, an unknown operation type escapes as an exception
                    // rather than an error result.
                    throw new NotSupportedException();
            }
        }
        #endregion
        
        #region ReadValueOperation
        private Trinket ExecuteReadValueOperation(ReadValueOperation readValueOperation, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            try
            {
                var sessionConfig = this.GetSessionConfiguration(this.configuration, readValueOperation.Inputs.GetByIdentifier("sessionConfig"), trinkets);

                using (var service = this.serviceFactory.GetOPCService(sessionConfig))
                {
                    var value = service.ReadValue(readValueOperation.ReferenceDescription.NodeId);

                    var outputParameterDescription = readValueOperation.Outputs[0];
                    var genericArgs = outputParameterDescription.DotNetType.GenericTypeArguments;
                    object resultObj = null;
                    // The output type's generic argument picks the factory: none means no payload,
                    // so Success() is called without the read value.
                    if (genericArgs == null || genericArgs.Length == 0)
                    {
                        resultObj = outputParameterDescription.DotNetType.GetMethod("Success", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
                    }
                    else if (genericArgs[0] == typeof(string))
                    {
                        resultObj = outputParameterDescription.DotNetType.GetMethod("SuccessfulWithResults", BindingFlags.Public | BindingFlags.Static).Invoke(null, new[] { value.Value });
                    }
                    else if (!genericArgs[0].IsClass)
                    {
                        resultObj = outputParameterDescription.DotNetType.GetMethod("SuccessfulWithResults", BindingFlags.Public | BindingFlags.Static).Invoke(null, new[] { value.Value });
                    }
                    else
                    {
                        // Reference-type outputs other than string get the decoded body of an
                        // ExtensionObject; any other value is passed through unchanged.
                        resultObj = outputParameterDescription.DotNetType.GetMethod("SuccessfulWithResults", BindingFlags.Public | BindingFlags.Static).Invoke(null, new[] { (value.Value as ExtensionObject)?.Body ?? value.Value });
                    }
                    return DLLConverter.ConvertToTrinket(outputParameterDescription.DotNetType, resultObj, treasurer, tableTrinketFactory);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including session setup or reconnection, becomes a failed result of
                // the declared output type.
                return this.CreateErrorResult(readValueOperation.Outputs[0], ex, treasurer, tableTrinketFactory);
            }
        }
        #endregion
        
        #region WriteValueOperation
        private Trinket ExecuteWriteValueOperation(WriteValueOperation writeValueOperation, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            try
            {
                var sessionConfig = this.GetSessionConfiguration(this.configuration, writeValueOperation.Inputs.GetByIdentifier("sessionConfig"), trinkets);

                using (var service = this.serviceFactory.GetOPCService(sessionConfig))
                {
                    // Assumes the value to write is the first input, ahead of any sessionConfig
                    // input.
                    var value = writeValueOperation.Inputs[0].RuntimeValue.GetRuntimeValue(trinkets);
                    // DataTypeId is cast straight to the OPC UA built-in type, so it must hold a
                    // BuiltInType number.
                    var response = service.WriteData(writeValueOperation.ReferenceDescription.NodeId, value, (BuiltInType)writeValueOperation.DataTypeId);

                    // Success here means only that the call returned; the server's verdict travels
                    // in the status fields.
                    return DLLConverter.ConvertToTrinket(
                        new OperationResult<WriteValueOutput>(
                            new WriteValueOutput
                            {
                                StatusDetails = OperationResultStatus.FromStatusCode(response.ServiceResult),
                                Timestamp = response.Timestamp,
                                Status = response.ServiceResult.ToString()
                            }),
                        treasurer,
                        tableTrinketFactory);
                }
            }
            catch (Exception ex)
            {
                return this.CreateErrorResult(writeValueOperation.Outputs[0], ex, treasurer, tableTrinketFactory);
            }
        }
        #endregion

        #region CallMethodOperation
        private Trinket CallMethod(CallMethodOperation method, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            try
            {
                var sessionConfig = this.GetSessionConfiguration(this.configuration, method.Inputs.GetByIdentifier("sessionConfig"), trinkets);

                using (var service = this.serviceFactory.GetOPCService(sessionConfig))
                {
                    var args = new List<object>();
                    // Blocks on the asynchronous dictionary creation by running it on the thread
                    // pool and waiting for the result.
                    var trinketDictionary = Task.Run(() => TrinketDictionary.Create(trinkets).AsTask()).GetAwaiter().GetResult();

                    // Arguments keep the declared input order, which must match the server
                    // method's argument order.
                    foreach (var input in method.Inputs.Where(id => id.Identifier != "sessionConfig"))
                    {                        
                        args.Add(AssemblyCaller.GetRuntimeObject(input, input.DotNetType, trinketDictionary, null));
                    }

                    // ObjectId is the object owning the method; the method itself is addressed by
                    // the string form of its node id.
                    var results = service.Call(method.ObjectId, method.ReferenceDescription.NodeId.ToString(), args.ToArray());

                    if (method.Outputs[0] is MultiOPCMethodOutputDescription multiOutputDescription)
                    {
                        var build = new RecordTrinketBuilder();
                        build.With("HasFailed", false);
                        build.With("ErrorMessage", "");
                        build.With("ErrorCode", 0M);
                        // Entries 0 to 2 of the output description are the three fixed fields, so
                        // result i goes to entry i+3; two results fill entries 3 and 4.
                        for (var i = 0; i < results.Count; i++)
                        {
                            build.With(multiOutputDescription[i + 3].Identifier, DLLConverter.ConvertToTrinket(multiOutputDescription[i + 3].DotNetType, results[i], multiOutputDescription[i + 3], treasurer, tableTrinketFactory));
                        }

                        return build.ToTrinket();
                    }
                    // Thrown inside the try, so it is returned as an error result built from this
                    // non-multi output description.
                    throw new ProgrammerSanityException("Faulty method call config");
                }
            }
            catch (Exception ex)
            {
                return this.CreateErrorResult(method.Outputs[0], ex, treasurer, tableTrinketFactory);
            }
        }
        #endregion
        
        private SessionConfiguration GetSessionConfiguration(OPCUAConnectorConfiguration configuration, InputParameterDescription sessionConfig, ITrinketSpace trinkets)
        {
            var trinketDictionary = Task.Run(() => TrinketDictionary.Create(trinkets).AsTask()).GetAwaiter().GetResult();

            // Fixed defaults apply whenever an input cannot be parsed: a CheckDomain of "maybe" or
            // an OperationTimeout of "abc" leaves true and 5000.
            var sessionConfiguration = new SessionConfiguration
            {
                //Getting the Connector configuration is the default for the ApiProcessor and overwritten by the input, if existing
                SessionName = AssemblyCaller.GetRuntimeObject(sessionConfig["SessionName"], sessionConfig["SessionName"].DotNetType, trinketDictionary, configuration)?.ToString(),
                CheckDomain = true,
                OperationTimeout = 5000,
                UpdateBeforeConnect = false,
                PreferredLocales = null,
                SessionTimeout = 60000,
            };

            // Each value is converted to text and parsed, so a string "true" or an integer 5000 is
            // accepted as well as typed values.
            if (bool.TryParse(AssemblyCaller.GetRuntimeObject(sessionConfig["CheckDomain"], sessionConfig["CheckDomain"].DotNetType, trinketDictionary, configuration).ToString(), out var checkDomain))
            {
                sessionConfiguration.CheckDomain = checkDomain;
            }

            if (int.TryParse(AssemblyCaller.GetRuntimeObject(sessionConfig["OperationTimeout"], sessionConfig["OperationTimeout"].DotNetType, trinketDictionary, configuration).ToString(), out var operationTimeout))
            {
                sessionConfiguration.OperationTimeout = operationTimeout;
            }

            if (bool.TryParse(AssemblyCaller.GetRuntimeObject(sessionConfig["UpdateBeforeConnect"], sessionConfig["UpdateBeforeConnect"].DotNetType, trinketDictionary, configuration).ToString(), out var updateBeforeConnect))
            {
                sessionConfiguration.UpdateBeforeConnect = updateBeforeConnect;
            }
            
            // No lower bound here; the factory raises values below 60000 to 60000.
            if (int.TryParse(AssemblyCaller.GetRuntimeObject(sessionConfig["SessionTimeout"], sessionConfig["SessionTimeout"].DotNetType, trinketDictionary, configuration).ToString(), out var sessionTimeout))
            {
                sessionConfiguration.SessionTimeout = sessionTimeout;
            }

            return sessionConfiguration;
        }

        /// <summary>
        /// Builds a failure result in the same shape the success path would have produced for this
        /// output.
        /// </summary>
        private Trinket CreateErrorResult(OutputParamterDescription outputParameterDescription, Exception ex, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
        {
            //Special treatment for call method operation, because of variadic types
            if (outputParameterDescription is MultiOPCMethodOutputDescription multiOPCMethodOutputDescription)
            {
                var build = new RecordTrinketBuilder();
                build.With("HasFailed", true);
                build.With("ErrorMessage", ex.Message);
                // Error code 1000 marks every failure of a method call, whatever the exception.
                build.With("ErrorCode", 1000M);
                // Starts after the three fixed fields and blanks each value field, so failed and
                // successful records share one set of fields.
                for (var i = 3; i < multiOPCMethodOutputDescription.OutputParamterDescriptions.Count; i++)
                {
                    build.With(multiOPCMethodOutputDescription[i].Identifier, "");
                }

                return build.ToTrinket();
            }

            //Rest of the output methods

            var genericArgs = outputParameterDescription.DotNetType.GenericTypeArguments;
            object resultObj = null;
            if (genericArgs == null || genericArgs.Length == 0)
            {
                resultObj = outputParameterDescription.DotNetType.GetMethod("FailedWithException", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { ex });
            }
            else if (genericArgs[0] == typeof(string))
            {
                // String outputs use a dedicated factory method with its own name.
                resultObj = outputParameterDescription.DotNetType.GetMethod("FailedStringWithException", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { ex });
            }
            else if (genericArgs[0].IsPrimitive)
            {
                // Checks IsPrimitive, not the success path's IsClass, so a struct such as DateTime
                // or decimal falls through to the two-argument overload below.
                resultObj = outputParameterDescription.DotNetType.GetMethod("FailedWithException", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { ex });
            }
            else
            {
                // Other outputs call the two-parameter FailedWithException overload, passing null
                // as its second argument.
                resultObj = outputParameterDescription.DotNetType.GetMethod("FailedWithException", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { ex, null });
            }
            return DLLConverter.ConvertToTrinket(outputParameterDescription.DotNetType, resultObj, treasurer, tableTrinketFactory);
        }

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public IApiConnectorMetadataService MetadataService => this.metadataService ?? (this.metadataService = new OPCUAMetadataService());
        #region Fields
        private readonly OPCUAConnectorConfiguration configuration;
        private readonly IOPCServiceFactory serviceFactory;
        private IApiConnectorMetadataService metadataService;
        private readonly AssemblyApiSource assemblyApiSource = new AssemblyApiSource(Assembly.GetAssembly(typeof(StaticContent)));
        #endregion
    }
}
