/*
 * Exposes operations on an OPC UA variable node as methods of two nested classes, one for
 * historical access and one for the current value. Both are bound to one node through the factory,
 * reference description and data type fields set by the base constructor. Every method opens an
 * OPC service from the factory with the given session configuration and disposes it when the call
 * ends. It maps the returned DataValues into output objects and turns any exception into a failed
 * result instead of throwing. Attributes supply display names, icons, access levels and parameter
 * defaults.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using ElbeRix.Flow.Connector.OPCUA.Contracts;
using Opc.Ua;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ElbeRix.Flow.Connector.OPCUA.VariableOperations
{
    internal class VariableOperations
    {
        /// <summary>
        /// Source of a new OPC service for each method call.
        /// </summary>
        protected readonly IOPCServiceFactory ServiceFactory;
        protected readonly ReferenceDescription ReferenceDescription;
        /// <summary>
        /// Built-in type code of the variable. Write casts it to BuiltInType so the string value
        /// can be written with that type.
        /// </summary>
        protected readonly int DataType;

        /// <summary>
        /// The subclasses pass these arguments through unchanged, and the read-only fields are set
        /// only here.
        /// </summary>
        public VariableOperations(IOPCServiceFactory serviceFactory, ReferenceDescription referenceDescription, int dataType)
        {
            ServiceFactory = serviceFactory;
            ReferenceDescription = referenceDescription;
            DataType = dataType;
        }


        /// <summary>
        /// Reads stored history of the node. All four methods are marked HistoryRead and return one
        /// output entry per DataValue the server sends back.
        /// </summary>
        [TreeIcon("history")]
        [DisplayName("Historical access")]
        internal class HistoricalAccess : VariableOperations
        {
            /// <summary>
            /// Display name of the aggregate parameter of Processed.
            /// </summary>
            internal const string AggregateDisplayName = "Aggregate";

            public HistoricalAccess(IOPCServiceFactory serviceFactory, ReferenceDescription referenceDescription, int dataType) : base(serviceFactory, referenceDescription, dataType) { }

            /// <summary>
            /// The start time, end time and value limit are nullable and passed to ReadRaw as
            /// given, together with returnBounds. The false sixth argument is the flag that
            /// Modified sets to true.
            /// </summary>
            [DisplayName("Read raw data")]
            [AccessLevel(AccessLevels.HistoryRead)]
            public OperationResult<List<ReadValueOutputHistory>> Raw(
                [ParameterDisplayName("Start time")] DateTime? startTime,
                [ParameterDisplayName("End time")] DateTime? endTime,
                [ParameterDisplayName("Max values returned")][DefaultValue(10)] int? numValuesPerNode,
                [ParameterDisplayName("Return bounds")][DefaultValue(false)] bool returnBounds,
                [ParameterDisplayName("Session configuration")][DefaultRuntimeMode(RuntimeMode.PreProduction)] SessionConfiguration sessionConfig)
            {
                try
                {
                    // The service is disposed when the using block ends, including when ReadRaw
                    // throws.
                    using (var opcClient = ServiceFactory.GetOPCService(sessionConfig))
                    {
                        var result = opcClient.History.ReadRaw(ReferenceDescription.NodeId, startTime, endTime, numValuesPerNode, returnBounds, false, sessionConfig);
                        // Each DataValue becomes one entry. A null value becomes an empty string,
                        // and HistoryInfo holds the status code's aggregate bits as text.
                        return new OperationResult<List<ReadValueOutputHistory>>(result.DataValues.Select(dv => new ReadValueOutputHistory()
                        {
                            ResultDetails = OperationResultStatus.FromStatusCode(dv.StatusCode),
                            ServerTimestamp = dv.ServerTimestamp,
                            SourceTimestamp = dv.SourceTimestamp,
                            Value = dv.Value?.ToString() ?? string.Empty,
                            Status = dv.StatusCode.ToString(),
                            HistoryInfo = dv.StatusCode.AggregateBits.ToString(),
                        }).ToList());
                    }
                }
                catch (Exception ex)
                {
                    return OperationResult<List<ReadValueOutputHistory>>.FailedWithException(ex, null);
                }
            }

            /// <summary>
            /// Performs the same read as Raw, but with bounds off and the sixth argument true. Each
            /// entry also carries modification details when the server returns them.
            /// </summary>
            [DisplayName("Read modified data")]
            [AccessLevel(AccessLevels.HistoryRead)]
            public OperationResult<List<ReadValueOutputHistoryModified>> Modified(
                [ParameterDisplayName("Start time")] DateTime? startTime,
                [ParameterDisplayName("End time")] DateTime? endTime,
                [ParameterDisplayName("Max values returned")][DefaultValue(10)] int? numValuesPerNode,
                [ParameterDisplayName("Session configuration")][DefaultRuntimeMode(RuntimeMode.PreProduction)] SessionConfiguration sessionConfig)
            {
                try
                {
                    using (var opcClient = ServiceFactory.GetOPCService(sessionConfig))
                    {
                        // The result is typed as HistoryData so that the check below can test for
                        // the HistoryModifiedData subtype.
                        HistoryData result = opcClient.History.ReadRaw(ReferenceDescription.NodeId, startTime, endTime, numValuesPerNode, false, true, sessionConfig);

                        // handle the modified data cast separately
                        var outputList = new List<ReadValueOutputHistoryModified>();
                        // An index loop lets the same position be read from both DataValues and
                        // ModificationInfos.
                        for (int i = 0; i < result.DataValues.Count; i++)
                        {
                            var output = new ReadValueOutputHistoryModified()
                            {
                                ResultDetails = OperationResultStatus.FromStatusCode(result.DataValues[i].StatusCode),
                                ServerTimestamp = result.DataValues[i].ServerTimestamp,
                                SourceTimestamp = result.DataValues[i].SourceTimestamp,
                                Value = result.DataValues[i].Value?.ToString() ?? string.Empty,
                                Status = result.DataValues[i].StatusCode.ToString(),
                                HistoryInfo = result.DataValues[i].StatusCode.AggregateBits.ToString(),
                            };

                            // Only a HistoryModifiedData result with ModificationInfos supplies
                            // the update time, update type and user. For any other HistoryData
                            // these three fields keep their defaults.
                            if (result is HistoryModifiedData modifiedData && modifiedData.ModificationInfos != null)
                            {
                                // Entries are paired by position, so ModificationInfos needs at
                                // least as many items as DataValues. An index past its end throws
                                // and ends in the catch below.
                                output.UpdateTime = modifiedData.ModificationInfos[i].ModificationTime;
                                output.UpdateType = modifiedData.ModificationInfos[i].UpdateType.ToString();
                                output.UserName = modifiedData.ModificationInfos[i].UserName;
                            }

                            outputList.Add(output);
                        }

                        return new OperationResult<List<ReadValueOutputHistoryModified>>(outputList);
                    }
                }
                catch (Exception ex)
                {
                    return OperationResult<List<ReadValueOutputHistoryModified>>.FailedWithException(ex, null);
                }
            }

            /// <summary>
            /// The times are required here, not nullable. The aggregate text and the processing
            /// interval in milliseconds (default 5000) go to ReadProcesses, and the session
            /// configuration is used only to open the service.
            /// </summary>
            [DisplayName("Read processed data")]
            [AccessLevel(AccessLevels.HistoryRead)]
            public OperationResult<List<ReadValueOutputHistory>> Processed(
                [ParameterDisplayName("Start time")] DateTime startTime,
                [ParameterDisplayName("End time")] DateTime endTime,
                [ParameterDisplayName(AggregateDisplayName)] string aggregate,
                [ParameterDisplayName("Processing interval (ms)")][DefaultValue(5000)] int processingInterval,
                [ParameterDisplayName("Session configuration")][DefaultRuntimeMode(RuntimeMode.PreProduction)] SessionConfiguration sessionConfig)
            {
                try
                {
                    using (var opcClient = ServiceFactory.GetOPCService(sessionConfig))
                    {
                        // The DataValues are mapped the same way as in Raw.
                        return new OperationResult<List<ReadValueOutputHistory>>(
                            opcClient.History.ReadProcesses(ReferenceDescription.NodeId, startTime, endTime, processingInterval, aggregate).DataValues.Select(dv => new ReadValueOutputHistory()
                            {
                                ResultDetails = OperationResultStatus.FromStatusCode(dv.StatusCode),
                                ServerTimestamp = dv.ServerTimestamp,
                                SourceTimestamp = dv.SourceTimestamp,
                                Value = dv.Value?.ToString() ?? string.Empty,
                                Status = dv.StatusCode.ToString(),
                                HistoryInfo = dv.StatusCode.AggregateBits.ToString(),
                            }).ToList());
                    }
                }
                catch (Exception ex)
                {
                    return OperationResult<List<ReadValueOutputHistory>>.FailedWithException(ex, null);
                }
            }

            /// <summary>
            /// Passes the start time, value limit, simple-bounds flag and time step in milliseconds
            /// (default 10000) to ReadAtTime. Unlike Raw, there is no end time.
            /// </summary>
            [DisplayName("Read data at the specified times")]
            [AccessLevel(AccessLevels.HistoryRead)]
            public OperationResult<List<ReadValueOutputHistory>> AtTime(
                [ParameterDisplayName("Start time")] DateTime startTime,
                [ParameterDisplayName("Max values returned")][DefaultValue(10)] int numValuesPerNode,
                [ParameterDisplayName("Use simple bounds")][DefaultValue(false)] bool useSimpleBounds,
                [ParameterDisplayName("Time step (ms)")][DefaultValue(10000)] int timeStep,
                [ParameterDisplayName("Session configuration")][DefaultRuntimeMode(RuntimeMode.PreProduction)] SessionConfiguration sessionConfig)
            {
                try
                {
                    using (var opcClient = ServiceFactory.GetOPCService(sessionConfig))
                    {
                        return new OperationResult<List<ReadValueOutputHistory>>(opcClient.History.ReadAtTime(ReferenceDescription.NodeId, startTime, numValuesPerNode, useSimpleBounds, timeStep).DataValues.Select(dv => new ReadValueOutputHistory()
                        {
                            ResultDetails = OperationResultStatus.FromStatusCode(dv.StatusCode),
                            ServerTimestamp = dv.ServerTimestamp,
                            SourceTimestamp = dv.SourceTimestamp,
                            Value = dv.Value?.ToString() ?? string.Empty,
                            Status = dv.StatusCode.ToString(),
                            HistoryInfo = dv.StatusCode.AggregateBits.ToString(),
                        }).ToList());
                    }
                }
                catch (Exception ex)
                {
                    return OperationResult<List<ReadValueOutputHistory>>.FailedWithException(ex, null);
                }
            }
        }

        /// <summary>
        /// Reads and writes the node's current value, under CurrentRead and CurrentWrite access
        /// respectively.
        /// </summary>
        [TreeIcon("value")]
        [DisplayName("Value")]
        internal class VariableValue : VariableOperations
        {
            public VariableValue(IOPCServiceFactory serviceFactory, ReferenceDescription referenceDescription, int dataType) : base(serviceFactory, referenceDescription, dataType) { }

            /// <summary>
            /// Marked as having no side effects. The single DataValue is mapped like the history
            /// reads, but without HistoryInfo.
            /// </summary>
            [DisplayName("Read raw")]
            [AccessLevel(AccessLevels.CurrentRead)]
            [HasSideEffects(false)]
            public OperationResult<ReadValueOutput> Read([ParameterDisplayName("Session configuration")][DefaultRuntimeMode(RuntimeMode.PreProduction)] SessionConfiguration sessionConfig)
            {
                try
                {
                    using (var opcClient = ServiceFactory.GetOPCService(sessionConfig))
                    {
                        var result = opcClient.ReadValue(ReferenceDescription.NodeId);
                        return new OperationResult<ReadValueOutput>(new ReadValueOutput()
                        {
                            ResultDetails = OperationResultStatus.FromStatusCode(result.StatusCode),
                            ServerTimestamp = result.ServerTimestamp,
                            SourceTimestamp = result.SourceTimestamp,
                            Value = result.Value?.ToString() ?? string.Empty,
                            Status = result.StatusCode.ToString(),
                        });
                    }
                }
                catch (Exception ex)
                {
                    return OperationResult<ReadValueOutput>.FailedWithException(ex, null);
                }
            }

            /// <summary>
            /// The value arrives as a string and is handed to WriteData together with DataType cast
            /// to BuiltInType, which is how the target type reaches the write.
            /// </summary>
            [DisplayName("Write raw")]
            [AccessLevel(AccessLevels.CurrentWrite)]
            public OperationResult<WriteValueOutput> Write([ParameterDisplayName("Value")] string value, [ParameterDisplayName("Session configuration")][DefaultRuntimeMode(RuntimeMode.PreProduction)] SessionConfiguration sessionConfig)
            {
                try
                {
                    using (var opcClient = ServiceFactory.GetOPCService(sessionConfig))
                    {
                        var result = opcClient.WriteData(ReferenceDescription.NodeId, value, (BuiltInType)DataType);
                        // The output reports the service result of the write both as text and as
                        // status details, together with the write's timestamp.
                        return new OperationResult<WriteValueOutput>(new WriteValueOutput()
                        {
                            StatusDetails = OperationResultStatus.FromStatusCode(result.ServiceResult),
                            Timestamp = result.Timestamp,
                            Status = result.ServiceResult.ToString(),
                        });
                    }
                }
                catch (Exception ex)
                {
                    return OperationResult<WriteValueOutput>.FailedWithException(ex, null);
                }
            }
        }
    }
}
