/*
 * Maps the numeric part of an OPC UA data type identifier to the .NET type that holds values of
 * that type, using a single static switch with no state. Built-in scalar identifiers map to the
 * primitive of matching width and signedness. Subtypes of UInt32, String, Double and DateTime are
 * written out directly as that primitive. The byte-string aliases call back into the ByteString
 * case, and SessionAuthenticationToken calls back into the NodeId case. The abstract numeric
 * identifiers give Variant and Structure gives ExtensionObject, while most service, structure and
 * enumeration identifiers give the type of the same name.
 */
using ElbeRix.Flow.Connector.OPCUA.Contracts;
using Opc.Ua;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// Maps a numeric data type identifier, as read from a server node's DataType attribute, to the
    /// .NET type used to hold values of that kind. Every identifier the switch does not list falls
    /// through to string, so callers never get null back.
    /// </summary>
    class TypeConvert
    {
        /// <summary>
        /// The argument is the numeric part of a data type identifier only; any namespace is not
        /// part of it. Each case label is a constant from DataTypes, so two labels with the same
        /// value would not compile. That keeps every identifier mapped to exactly one type.
        /// </summary>
        public static Type GetOPCType(uint dataType)
        {
            // Case order has no effect on the result, because every case returns at once. New
            // identifiers can go anywhere in the switch.
            switch (dataType)
            {
                // From here to ContentFilterElement, the query and event filter identifiers each
                // get the class of their own name. They do not get the ExtensionObject that the
                // generic Structure identifier receives.
                case DataTypes.ContentFilterElementResult:
                    {
                        return typeof(ContentFilterElementResult);
                    }
                case DataTypes.SimpleAttributeOperand:
                    {
                        return typeof(SimpleAttributeOperand);
                    }
                case DataTypes.AttributeOperand:
                    {
                        return typeof(AttributeOperand);
                    }
                case DataTypes.LiteralOperand:
                    {
                        return typeof(LiteralOperand);
                    }
                case DataTypes.ElementOperand:
                    {
                        return typeof(ElementOperand);
                    }
                // FilterOperand is the OPC UA parent of ElementOperand, LiteralOperand,
                // AttributeOperand and SimpleAttributeOperand. Looking up the parent gives the
                // parent class, not any single operand.
                case DataTypes.FilterOperand:
                    {
                        return typeof(FilterOperand);
                    }
                case DataTypes.ContentFilter:
                    {
                        return typeof(ContentFilter);
                    }
                case DataTypes.ContentFilterElement:
                    {
                        return typeof(ContentFilterElement);
                    }
                case DataTypes.NodeReference:
                    {
                        return typeof(NodeReference);
                    }
                case DataTypes.QueryDataSet:
                    {
                        return typeof(QueryDataSet);
                    }
                // FilterOperator is an OPC UA enumeration, and its own enum type is returned. The
                // generic Enumeration identifier, by contrast, gets int.
                case DataTypes.FilterOperator:
                    {
                        return typeof(FilterOperator);
                    }
                case DataTypes.NodeTypeDescription:
                    {
                        return typeof(NodeTypeDescription);
                    }
                case DataTypes.QueryDataDescription:
                    {
                        return typeof(QueryDataDescription);
                    }
                case DataTypes.EndpointConfiguration:
                    {
                        return typeof(EndpointConfiguration);
                    }
                // In OPC UA, NumericRange is a subtype of String. Here it still gets the
                // NumericRange type rather than string, unlike LocaleId and the other String
                // subtypes further down.
                case DataTypes.NumericRange:
                    {
                        return typeof(NumericRange);
                    }
                // Counter is a subtype of UInt32, so it maps to the plain unsigned 32-bit type.
                case DataTypes.Counter:
                    {
                        // This returns typeof(uint) directly rather than
                        // GetOPCType(DataTypes.UInt32), so it stays uint even if the UInt32 case
                        // changes. IntegerId and VersionTime are written the same way.
                        return typeof(uint);
                    }
                // Service request and response messages have identifiers of their own, and each
                // gets its message class. A request and its response are separate cases and are
                // not always next to each other, so searching for one does not find the other.
                case DataTypes.UnregisterNodesResponse:
                    {
                        return typeof(UnregisterNodesResponse);
                    }
                case DataTypes.ContentFilterResult:
                    {
                        return typeof(ContentFilterResult);
                    }
                case DataTypes.ParsingResult:
                    {
                        return typeof(ParsingResult);
                    }
                // The QueryFirst and QueryNext request and response identifiers each get their own
                // message class. These are not delegations, so a change to one does not affect the
                // others.
                case DataTypes.QueryFirstRequest:
                    {
                        return typeof(QueryFirstRequest);
                    }
                case DataTypes.QueryFirstResponse:
                    {
                        return typeof(QueryFirstResponse);
                    }
                case DataTypes.WriteValue:
                    {
                        return typeof(WriteValue);
                    }
                // The HistoryRead request and response are separate cases, each mapped to its own
                // message class.
                case DataTypes.HistoryReadResponse:
                    {
                        return typeof(HistoryReadResponse);
                    }
                case DataTypes.HistoryReadRequest:
                    {
                        return typeof(HistoryReadRequest);
                    }
                case DataTypes.HistoryEvent:
                    {
                        return typeof(HistoryEvent);
                    }
                case DataTypes.HistoryModifiedData:
                    {
                        return typeof(HistoryModifiedData);
                    }
                case DataTypes.ModificationInfo:
                    {
                        return typeof(ModificationInfo);
                    }
                case DataTypes.HistoryData:
                    {
                        return typeof(HistoryData);
                    }
                // ReadAtTimeDetails, ReadProcessedDetails, ReadRawModifiedDetails and
                // ReadEventDetails each get their concrete class. They do not fall back to their
                // common parent.
                case DataTypes.ReadAtTimeDetails:
                    {
                        return typeof(ReadAtTimeDetails);
                    }
                case DataTypes.ReadProcessedDetails:
                    {
                        return typeof(ReadProcessedDetails);
                    }
                case DataTypes.UnregisterNodesRequest:
                    {
                        return typeof(UnregisterNodesRequest);
                    }
                case DataTypes.ReadRawModifiedDetails:
                    {
                        return typeof(ReadRawModifiedDetails);
                    }
                // HistoryReadDetails is the OPC UA parent of the four Read...Details identifiers.
                // It gets its own class, which is the most general type for that family. The
                // abstract numeric identifiers, by contrast, get Variant.
                case DataTypes.HistoryReadDetails:
                    {
                        return typeof(HistoryReadDetails);
                    }
                case DataTypes.HistoryReadResult:
                    {
                        return typeof(HistoryReadResult);
                    }
                case DataTypes.HistoryReadValueId:
                    {
                        return typeof(HistoryReadValueId);
                    }
                case DataTypes.ReadResponse:
                    {
                        return typeof(ReadResponse);
                    }
                case DataTypes.ReadRequest:
                    {
                        return typeof(ReadRequest);
                    }
                case DataTypes.ReadValueId:
                    {
                        return typeof(ReadValueId);
                    }
                // TimestampsToReturn is an enumeration and gets its enum type, not int.
                case DataTypes.TimestampsToReturn:
                    {
                        return typeof(TimestampsToReturn);
                    }
                case DataTypes.QueryNextResponse:
                    {
                        return typeof(QueryNextResponse);
                    }
                case DataTypes.QueryNextRequest:
                    {
                        return typeof(QueryNextRequest);
                    }
                case DataTypes.ReadEventDetails:
                    {
                        return typeof(ReadEventDetails);
                    }
                // RegisterNodes and UnregisterNodes requests and responses are four separate cases
                // spread across the switch, each mapped to its own class.
                case DataTypes.RegisterNodesResponse:
                    {
                        return typeof(RegisterNodesResponse);
                    }
                case DataTypes.RegisterNodesRequest:
                    {
                        return typeof(RegisterNodesRequest);
                    }
                // This response's request, TranslateBrowsePathsToNodeIdsRequest, is listed much
                // further down as a separate case.
                case DataTypes.TranslateBrowsePathsToNodeIdsResponse:
                    {
                        return typeof(TranslateBrowsePathsToNodeIdsResponse);
                    }
                case DataTypes.AddReferencesResponse:
                    {
                        return typeof(AddReferencesResponse);
                    }
                case DataTypes.AddReferencesRequest:
                    {
                        return typeof(AddReferencesRequest);
                    }
                case DataTypes.AddReferencesItem:
                    {
                        return typeof(AddReferencesItem);
                    }
                case DataTypes.AddNodesResponse:
                    {
                        return typeof(AddNodesResponse);
                    }
                case DataTypes.AddNodesRequest:
                    {
                        return typeof(AddNodesRequest);
                    }
                case DataTypes.AddNodesResult:
                    {
                        return typeof(AddNodesResult);
                    }
                case DataTypes.AddNodesItem:
                    {
                        return typeof(AddNodesItem);
                    }
                // GenericAttributes and the other ...Attributes identifiers below are OPC UA
                // subtypes of NodeAttributes. Each gets its own concrete class.
                case DataTypes.GenericAttributes:
                    {
                        return typeof(GenericAttributes);
                    }
                case DataTypes.GenericAttributeValue:
                    {
                        return typeof(GenericAttributeValue);
                    }
                case DataTypes.DeleteNodesItem:
                    {
                        return typeof(DeleteNodesItem);
                    }
                case DataTypes.ViewAttributes:
                    {
                        return typeof(ViewAttributes);
                    }
                case DataTypes.ReferenceTypeAttributes:
                    {
                        return typeof(ReferenceTypeAttributes);
                    }
                case DataTypes.VariableTypeAttributes:
                    {
                        return typeof(VariableTypeAttributes);
                    }
                case DataTypes.ObjectTypeAttributes:
                    {
                        return typeof(ObjectTypeAttributes);
                    }
                case DataTypes.MethodAttributes:
                    {
                        return typeof(MethodAttributes);
                    }
                case DataTypes.VariableAttributes:
                    {
                        return typeof(VariableAttributes);
                    }
                case DataTypes.ObjectAttributes:
                    {
                        return typeof(ObjectAttributes);
                    }
                // NodeAttributes is the parent of the ...Attributes identifiers around it. Looking
                // it up gives the base class, not any one of the concrete attribute sets.
                case DataTypes.NodeAttributes:
                    {
                        return typeof(NodeAttributes);
                    }
                case DataTypes.CancelResponse:
                    {
                        return typeof(CancelResponse);
                    }
                case DataTypes.CancelRequest:
                    {
                        return typeof(CancelRequest);
                    }
                // DataTypeAttributes belongs to the NodeAttributes family even though it is listed
                // apart from its siblings. Its result does not depend on where it sits in the
                // switch.
                case DataTypes.DataTypeAttributes:
                    {
                        return typeof(DataTypeAttributes);
                    }
                case DataTypes.WriteRequest:
                    {
                        return typeof(WriteRequest);
                    }
                case DataTypes.DeleteNodesRequest:
                    {
                        return typeof(DeleteNodesRequest);
                    }
                case DataTypes.DeleteReferencesItem:
                    {
                        return typeof(DeleteReferencesItem);
                    }
                case DataTypes.TranslateBrowsePathsToNodeIdsRequest:
                    {
                        return typeof(TranslateBrowsePathsToNodeIdsRequest);
                    }
                case DataTypes.BrowsePathResult:
                    {
                        return typeof(BrowsePathResult);
                    }
                case DataTypes.BrowsePathTarget:
                    {
                        return typeof(BrowsePathTarget);
                    }
                case DataTypes.BrowsePath:
                    {
                        return typeof(BrowsePath);
                    }
                // RelativePath and RelativePathElement get separate classes. A path value is the
                // container, and its elements are the steps inside it.
                case DataTypes.RelativePath:
                    {
                        return typeof(RelativePath);
                    }
                case DataTypes.RelativePathElement:
                    {
                        return typeof(RelativePathElement);
                    }
                case DataTypes.BrowseNextResponse:
                    {
                        return typeof(BrowseNextResponse);
                    }
                case DataTypes.BrowseNextRequest:
                    {
                        return typeof(BrowseNextRequest);
                    }
                case DataTypes.BrowseResponse:
                    {
                        return typeof(BrowseResponse);
                    }
                case DataTypes.DeleteNodesResponse:
                    {
                        return typeof(DeleteNodesResponse);
                    }
                case DataTypes.BrowseRequest:
                    {
                        return typeof(BrowseRequest);
                    }
                // Continuation points travel as raw bytes. Delegating to the ByteString case keeps
                // this alias in step if that mapping ever changes. The recursion is one level deep
                // and stops, because the ByteString case returns a type directly.
                case DataTypes.ContinuationPoint:
                    {
                        // For example, GetOPCType(ContinuationPoint) calls GetOPCType(ByteString),
                        // which returns typeof(byte[]).
                        return GetOPCType(DataTypes.ByteString);
                    }
                case DataTypes.ReferenceDescription:
                    {
                        return typeof(ReferenceDescription);
                    }
                // BrowseResultMask is an OPC UA mask enumeration and gets its own enum type.
                // BitFieldMaskDataType, by contrast, gets ulong.
                case DataTypes.BrowseResultMask:
                    {
                        return typeof(BrowseResultMask);
                    }
                case DataTypes.BrowseDescription:
                    {
                        return typeof(BrowseDescription);
                    }
                case DataTypes.ViewDescription:
                    {
                        return typeof(ViewDescription);
                    }
                case DataTypes.BrowseDirection:
                    {
                        return typeof(BrowseDirection);
                    }
                // AttributeWriteMask gets its mask type of the same name, not a plain unsigned
                // integer.
                case DataTypes.AttributeWriteMask:
                    {
                        return typeof(AttributeWriteMask);
                    }
                case DataTypes.DeleteReferencesResponse:
                    {
                        return typeof(DeleteReferencesResponse);
                    }
                case DataTypes.DeleteReferencesRequest:
                    {
                        return typeof(DeleteReferencesRequest);
                    }
                case DataTypes.BrowseResult:
                    {
                        return typeof(BrowseResult);
                    }
                case DataTypes.WriteResponse:
                    {
                        return typeof(WriteResponse);
                    }
                // HistoryUpdateDetails is the OPC UA parent of the Update...Details and
                // Delete...Details identifiers in this switch. It gets the base class, while each
                // of those gets its concrete one.
                case DataTypes.HistoryUpdateDetails:
                    {
                        return typeof(HistoryUpdateDetails);
                    }
                // HistoryUpdateType is an enumeration, so the enum type is returned here rather
                // than the int given for Enumeration.
                case DataTypes.HistoryUpdateType:
                    {
                        return typeof(HistoryUpdateType);
                    }
                case DataTypes.RedundantServerDataType:
                    {
                        return typeof(RedundantServerDataType);
                    }
                // ServerState and RedundancySupport are enumerations. Each gets its own enum type.
                case DataTypes.ServerState:
                    {
                        return typeof(ServerState);
                    }
                case DataTypes.RedundancySupport:
                    {
                        return typeof(RedundancySupport);
                    }
                case DataTypes.BuildInfo:
                    {
                        return typeof(BuildInfo);
                    }
                case DataTypes.DeleteSubscriptionsResponse:
                    {
                        return typeof(DeleteSubscriptionsResponse);
                    }
                case DataTypes.DeleteSubscriptionsRequest:
                    {
                        return typeof(DeleteSubscriptionsRequest);
                    }
                case DataTypes.TransferSubscriptionsResponse:
                    {
                        return typeof(TransferSubscriptionsResponse);
                    }
                case DataTypes.TransferSubscriptionsRequest:
                    {
                        return typeof(TransferSubscriptionsRequest);
                    }
                case DataTypes.TransferResult:
                    {
                        return typeof(TransferResult);
                    }
                case DataTypes.EndpointUrlListDataType:
                    {
                        return typeof(EndpointUrlListDataType);
                    }
                case DataTypes.RepublishResponse:
                    {
                        return typeof(RepublishResponse);
                    }
                case DataTypes.PublishResponse:
                    {
                        return typeof(PublishResponse);
                    }
                case DataTypes.PublishRequest:
                    {
                        return typeof(PublishRequest);
                    }
                case DataTypes.SubscriptionAcknowledgement:
                    {
                        return typeof(SubscriptionAcknowledgement);
                    }
                case DataTypes.StatusChangeNotification:
                    {
                        return typeof(StatusChangeNotification);
                    }
                case DataTypes.HistoryEventFieldList:
                    {
                        return typeof(HistoryEventFieldList);
                    }
                case DataTypes.EventFieldList:
                    {
                        return typeof(EventFieldList);
                    }
                case DataTypes.EventNotificationList:
                    {
                        return typeof(EventNotificationList);
                    }
                case DataTypes.MonitoredItemNotification:
                    {
                        return typeof(MonitoredItemNotification);
                    }
                case DataTypes.DataChangeNotification:
                    {
                        return typeof(DataChangeNotification);
                    }
                case DataTypes.RepublishRequest:
                    {
                        return typeof(RepublishRequest);
                    }
                // NotificationData is the OPC UA parent of DataChangeNotification,
                // EventNotificationList and StatusChangeNotification, which are listed just above.
                // It gets the base class.
                case DataTypes.NotificationData:
                    {
                        return typeof(NotificationData);
                    }
                case DataTypes.NetworkGroupDataType:
                    {
                        return typeof(NetworkGroupDataType);
                    }
                case DataTypes.ServerDiagnosticsSummaryDataType:
                    {
                        return typeof(ServerDiagnosticsSummaryDataType);
                    }
                case DataTypes.ExceptionDeviationFormat:
                    {
                        return typeof(ExceptionDeviationFormat);
                    }
                case DataTypes.Annotation:
                    {
                        return typeof(Annotation);
                    }
                case DataTypes.ProgramDiagnostic2DataType:
                    {
                        return typeof(ProgramDiagnostic2DataType);
                    }
                // ProgramDiagnosticDataType and ProgramDiagnostic2DataType are distinct
                // identifiers with distinct classes. Neither one is mapped to the other.
                case DataTypes.ProgramDiagnosticDataType:
                    {
                        return typeof(ProgramDiagnosticDataType);
                    }
                case DataTypes.XVType:
                    {
                        return typeof(XVType);
                    }
                case DataTypes.AxisInformation:
                    {
                        return typeof(AxisInformation);
                    }
                case DataTypes.DoubleComplexNumberType:
                    {
                        return typeof(DoubleComplexNumberType);
                    }
                // ComplexNumberType and DoubleComplexNumberType are separate identifiers and get
                // separate classes.
                case DataTypes.ComplexNumberType:
                    {
                        return typeof(ComplexNumberType);
                    }
                // AxisScaleEnumeration is an enumeration and gets its enum type.
                case DataTypes.AxisScaleEnumeration:
                    {
                        return typeof(AxisScaleEnumeration);
                    }
                case DataTypes.SamplingIntervalDiagnosticsDataType:
                    {
                        return typeof(SamplingIntervalDiagnosticsDataType);
                    }
                case DataTypes.EUInformation:
                    {
                        return typeof(EUInformation);
                    }
                case DataTypes.SemanticChangeStructureDataType:
                    {
                        return typeof(SemanticChangeStructureDataType);
                    }
                case DataTypes.ModelChangeStructureDataType:
                    {
                        return typeof(ModelChangeStructureDataType);
                    }
                // ModelChangeStructureVerbMask gets its own mask type rather than an integer
                // width.
                case DataTypes.ModelChangeStructureVerbMask:
                    {
                        return typeof(ModelChangeStructureVerbMask);
                    }
                case DataTypes.SubscriptionDiagnosticsDataType:
                    {
                        return typeof(SubscriptionDiagnosticsDataType);
                    }
                case DataTypes.StatusResult:
                    {
                        return typeof(StatusResult);
                    }
                case DataTypes.ServiceCounterDataType:
                    {
                        return typeof(ServiceCounterDataType);
                    }
                case DataTypes.SessionSecurityDiagnosticsDataType:
                    {
                        return typeof(SessionSecurityDiagnosticsDataType);
                    }
                case DataTypes.SessionDiagnosticsDataType:
                    {
                        return typeof(SessionDiagnosticsDataType);
                    }
                case DataTypes.ServerStatusDataType:
                    {
                        return typeof(ServerStatusDataType);
                    }
                case DataTypes.Range:
                    {
                        return typeof(Range);
                    }
                case DataTypes.CloseSessionResponse:
                    {
                        return typeof(CloseSessionResponse);
                    }
                case DataTypes.NotificationMessage:
                    {
                        return typeof(NotificationMessage);
                    }
                case DataTypes.SetPublishingModeRequest:
                    {
                        return typeof(SetPublishingModeRequest);
                    }
                case DataTypes.EventFilter:
                    {
                        return typeof(EventFilter);
                    }
                case DataTypes.DataChangeFilter:
                    {
                        return typeof(DataChangeFilter);
                    }
                // MonitoringFilter is the OPC UA parent of DataChangeFilter, EventFilter and
                // AggregateFilter. It gets the base class rather than any one of those filters.
                case DataTypes.MonitoringFilter:
                    {
                        return typeof(MonitoringFilter);
                    }
                // DeadbandType, DataChangeTrigger and MonitoringMode are enumerations. Each gets
                // its enum type.
                case DataTypes.DeadbandType:
                    {
                        return typeof(DeadbandType);
                    }
                case DataTypes.DataChangeTrigger:
                    {
                        return typeof(DataChangeTrigger);
                    }
                case DataTypes.MonitoringMode:
                    {
                        return typeof(MonitoringMode);
                    }
                case DataTypes.CallResponse:
                    {
                        return typeof(CallResponse);
                    }
                case DataTypes.CallRequest:
                    {
                        return typeof(CallRequest);
                    }
                case DataTypes.CallMethodResult:
                    {
                        return typeof(CallMethodResult);
                    }
                case DataTypes.AggregateConfiguration:
                    {
                        return typeof(AggregateConfiguration);
                    }
                case DataTypes.CallMethodRequest:
                    {
                        return typeof(CallMethodRequest);
                    }
                case DataTypes.HistoryUpdateRequest:
                    {
                        return typeof(HistoryUpdateRequest);
                    }
                case DataTypes.HistoryUpdateResult:
                    {
                        return typeof(HistoryUpdateResult);
                    }
                case DataTypes.DeleteEventDetails:
                    {
                        return typeof(DeleteEventDetails);
                    }
                case DataTypes.DeleteAtTimeDetails:
                    {
                        return typeof(DeleteAtTimeDetails);
                    }
                case DataTypes.DeleteRawModifiedDetails:
                    {
                        return typeof(DeleteRawModifiedDetails);
                    }
                case DataTypes.UpdateEventDetails:
                    {
                        return typeof(UpdateEventDetails);
                    }
                case DataTypes.UpdateStructureDataDetails:
                    {
                        return typeof(UpdateStructureDataDetails);
                    }
                case DataTypes.UpdateDataDetails:
                    {
                        return typeof(UpdateDataDetails);
                    }
                // PerformUpdateType is an enumeration and gets its own enum type.
                case DataTypes.PerformUpdateType:
                    {
                        return typeof(PerformUpdateType);
                    }
                case DataTypes.HistoryUpdateResponse:
                    {
                        return typeof(HistoryUpdateResponse);
                    }
                case DataTypes.SetPublishingModeResponse:
                    {
                        return typeof(SetPublishingModeResponse);
                    }
                case DataTypes.AggregateFilter:
                    {
                        return typeof(AggregateFilter);
                    }
                case DataTypes.EventFilterResult:
                    {
                        return typeof(EventFilterResult);
                    }
                case DataTypes.ModifySubscriptionResponse:
                    {
                        return typeof(ModifySubscriptionResponse);
                    }
                case DataTypes.ModifySubscriptionRequest:
                    {
                        return typeof(ModifySubscriptionRequest);
                    }
                case DataTypes.CreateSubscriptionResponse:
                    {
                        return typeof(CreateSubscriptionResponse);
                    }
                case DataTypes.CreateSubscriptionRequest:
                    {
                        return typeof(CreateSubscriptionRequest);
                    }
                case DataTypes.DeleteMonitoredItemsResponse:
                    {
                        return typeof(DeleteMonitoredItemsResponse);
                    }
                case DataTypes.DeleteMonitoredItemsRequest:
                    {
                        return typeof(DeleteMonitoredItemsRequest);
                    }
                case DataTypes.SetTriggeringResponse:
                    {
                        return typeof(SetTriggeringResponse);
                    }
                case DataTypes.SetTriggeringRequest:
                    {
                        return typeof(SetTriggeringRequest);
                    }
                case DataTypes.SetMonitoringModeResponse:
                    {
                        return typeof(SetMonitoringModeResponse);
                    }
                // MonitoringFilterResult is the OPC UA parent of EventFilterResult and
                // AggregateFilterResult. Each of the three identifiers gets its own class.
                case DataTypes.MonitoringFilterResult:
                    {
                        return typeof(MonitoringFilterResult);
                    }
                case DataTypes.SetMonitoringModeRequest:
                    {
                        return typeof(SetMonitoringModeRequest);
                    }
                case DataTypes.ModifyMonitoredItemsRequest:
                    {
                        return typeof(ModifyMonitoredItemsRequest);
                    }
                case DataTypes.MonitoredItemModifyResult:
                    {
                        return typeof(MonitoredItemModifyResult);
                    }
                case DataTypes.MonitoredItemModifyRequest:
                    {
                        return typeof(MonitoredItemModifyRequest);
                    }
                case DataTypes.CreateMonitoredItemsResponse:
                    {
                        return typeof(CreateMonitoredItemsResponse);
                    }
                case DataTypes.CreateMonitoredItemsRequest:
                    {
                        return typeof(CreateMonitoredItemsRequest);
                    }
                case DataTypes.MonitoredItemCreateResult:
                    {
                        return typeof(MonitoredItemCreateResult);
                    }
                case DataTypes.MonitoredItemCreateRequest:
                    {
                        return typeof(MonitoredItemCreateRequest);
                    }
                case DataTypes.MonitoringParameters:
                    {
                        return typeof(MonitoringParameters);
                    }
                case DataTypes.AggregateFilterResult:
                    {
                        return typeof(AggregateFilterResult);
                    }
                case DataTypes.ModifyMonitoredItemsResponse:
                    {
                        return typeof(ModifyMonitoredItemsResponse);
                    }
                case DataTypes.CloseSessionRequest:
                    {
                        return typeof(CloseSessionRequest);
                    }
                case DataTypes.NodeAttributesMask:
                    {
                        return typeof(NodeAttributesMask);
                    }
                case DataTypes.ActivateSessionRequest:
                    {
                        return typeof(ActivateSessionRequest);
                    }
                // WriterGroupTransportDataType is the OPC UA parent of
                // DatagramWriterGroupTransportDataType and BrokerWriterGroupTransportDataType,
                // both listed near the end. This case gives only the base class.
                case DataTypes.WriterGroupTransportDataType:
                    {
                        return typeof(WriterGroupTransportDataType);
                    }
                case DataTypes.WriterGroupDataType:
                    {
                        return typeof(WriterGroupDataType);
                    }
                // PubSubGroupDataType is the OPC UA parent of WriterGroupDataType and
                // ReaderGroupDataType. It gets its own base class.
                case DataTypes.PubSubGroupDataType:
                    {
                        return typeof(PubSubGroupDataType);
                    }
                // DataSetWriterMessageDataType is the OPC UA parent of the Uadp and Json
                // DataSetWriterMessageDataType identifiers. Those children are separate cases
                // listed further down.
                case DataTypes.DataSetWriterMessageDataType:
                    {
                        return typeof(DataSetWriterMessageDataType);
                    }
                // DataSetWriterTransportDataType is the OPC UA parent of
                // BrokerDataSetWriterTransportDataType, which has its own case further down.
                case DataTypes.DataSetWriterTransportDataType:
                    {
                        return typeof(DataSetWriterTransportDataType);
                    }
                case DataTypes.DataSetWriterDataType:
                    {
                        return typeof(DataSetWriterDataType);
                    }
                // DataSetFieldContentMask is a mask type and gets its own type rather than an
                // unsigned integer.
                case DataTypes.DataSetFieldContentMask:
                    {
                        return typeof(DataSetFieldContentMask);
                    }
                case DataTypes.PublishedEventsDataType:
                    {
                        return typeof(PublishedEventsDataType);
                    }
                case DataTypes.PublishedDataItemsDataType:
                    {
                        return typeof(PublishedDataItemsDataType);
                    }
                // WriterGroupMessageDataType is the OPC UA parent of
                // UadpWriterGroupMessageDataType and JsonWriterGroupMessageDataType. Each of these
                // three gets its own class.
                case DataTypes.WriterGroupMessageDataType:
                    {
                        return typeof(WriterGroupMessageDataType);
                    }
                case DataTypes.PublishedVariableDataType:
                    {
                        return typeof(PublishedVariableDataType);
                    }
                case DataTypes.PublishedDataSetDataType:
                    {
                        return typeof(PublishedDataSetDataType);
                    }
                case DataTypes.ConfigurationVersionDataType:
                    {
                        return typeof(ConfigurationVersionDataType);
                    }
                case DataTypes.DataSetFieldFlags:
                    {
                        return typeof(DataSetFieldFlags);
                    }
                case DataTypes.FieldMetaData:
                    {
                        return typeof(FieldMetaData);
                    }
                // DataSetMetaDataType and UABinaryFileDataType are OPC UA subtypes of
                // DataTypeSchemaHeader. All three identifiers get separate classes.
                case DataTypes.DataSetMetaDataType:
                    {
                        return typeof(DataSetMetaDataType);
                    }
                case DataTypes.PubSubState:
                    {
                        return typeof(PubSubState);
                    }
                case DataTypes.UABinaryFileDataType:
                    {
                        return typeof(UABinaryFileDataType);
                    }
                case DataTypes.SimpleTypeDescription:
                    {
                        return typeof(SimpleTypeDescription);
                    }
                case DataTypes.EnumDescription:
                    {
                        return typeof(EnumDescription);
                    }
                // PublishedDataSetSourceDataType is the OPC UA parent of
                // PublishedDataItemsDataType and PublishedEventsDataType. It gets the base class.
                case DataTypes.PublishedDataSetSourceDataType:
                    {
                        return typeof(PublishedDataSetSourceDataType);
                    }
                case DataTypes.StructureDescription:
                    {
                        return typeof(StructureDescription);
                    }
                case DataTypes.PubSubConnectionDataType:
                    {
                        return typeof(PubSubConnectionDataType);
                    }
                // NetworkAddressDataType is the OPC UA parent of NetworkAddressUrlDataType. The
                // two identifiers get different classes.
                case DataTypes.NetworkAddressDataType:
                    {
                        return typeof(NetworkAddressDataType);
                    }
                // The Json and Uadp content-mask identifiers each get their own mask type.
                case DataTypes.JsonNetworkMessageContentMask:
                    {
                        return typeof(JsonNetworkMessageContentMask);
                    }
                case DataTypes.UadpDataSetReaderMessageDataType:
                    {
                        return typeof(UadpDataSetReaderMessageDataType);
                    }
                case DataTypes.ActivateSessionResponse:
                    {
                        return typeof(ActivateSessionResponse);
                    }
                case DataTypes.UadpDataSetMessageContentMask:
                    {
                        return typeof(UadpDataSetMessageContentMask);
                    }
                case DataTypes.UadpWriterGroupMessageDataType:
                    {
                        return typeof(UadpWriterGroupMessageDataType);
                    }
                case DataTypes.UadpNetworkMessageContentMask:
                    {
                        return typeof(UadpNetworkMessageContentMask);
                    }
                case DataTypes.DataSetOrderingType:
                    {
                        return typeof(DataSetOrderingType);
                    }
                case DataTypes.PubSubConfigurationDataType:
                    {
                        return typeof(PubSubConfigurationDataType);
                    }
                case DataTypes.SubscribedDataSetMirrorDataType:
                    {
                        return typeof(SubscribedDataSetMirrorDataType);
                    }
                // ConnectionTransportDataType is the OPC UA parent of
                // DatagramConnectionTransportDataType and BrokerConnectionTransportDataType. It
                // gets only the base class.
                case DataTypes.ConnectionTransportDataType:
                    {
                        return typeof(ConnectionTransportDataType);
                    }
                case DataTypes.OverrideValueHandling:
                    {
                        return typeof(OverrideValueHandling);
                    }
                case DataTypes.TargetVariablesDataType:
                    {
                        return typeof(TargetVariablesDataType);
                    }
                // SubscribedDataSetDataType is the OPC UA parent of TargetVariablesDataType and
                // SubscribedDataSetMirrorDataType. It gets the base class.
                case DataTypes.SubscribedDataSetDataType:
                    {
                        return typeof(SubscribedDataSetDataType);
                    }
                // DataSetReaderMessageDataType is the OPC UA parent of the Uadp and Json
                // DataSetReaderMessageDataType identifiers.
                case DataTypes.DataSetReaderMessageDataType:
                    {
                        return typeof(DataSetReaderMessageDataType);
                    }
                // DataSetReaderTransportDataType is the OPC UA parent of
                // BrokerDataSetReaderTransportDataType, which has its own case further down.
                case DataTypes.DataSetReaderTransportDataType:
                    {
                        return typeof(DataSetReaderTransportDataType);
                    }
                case DataTypes.DataSetReaderDataType:
                    {
                        return typeof(DataSetReaderDataType);
                    }
                case DataTypes.ReaderGroupMessageDataType:
                    {
                        return typeof(ReaderGroupMessageDataType);
                    }
                case DataTypes.ReaderGroupTransportDataType:
                    {
                        return typeof(ReaderGroupTransportDataType);
                    }
                case DataTypes.ReaderGroupDataType:
                    {
                        return typeof(ReaderGroupDataType);
                    }
                case DataTypes.NetworkAddressUrlDataType:
                    {
                        return typeof(NetworkAddressUrlDataType);
                    }
                case DataTypes.FieldTargetDataType:
                    {
                        return typeof(FieldTargetDataType);
                    }
                case DataTypes.JsonWriterGroupMessageDataType:
                    {
                        return typeof(JsonWriterGroupMessageDataType);
                    }
                // DataTypeDescription is the OPC UA parent of StructureDescription,
                // EnumDescription and SimpleTypeDescription. Each of the four identifiers gets its
                // own class.
                case DataTypes.DataTypeDescription:
                    {
                        return typeof(DataTypeDescription);
                    }
                case DataTypes.DecimalDataType:
                    {
                        return typeof(DecimalDataType);
                    }
                // XML elements are handled as their text here rather than as a parsed document.
                case DataTypes.XmlElement:
                    {
                        return typeof(string);
                    }
                // Several aliases delegate to this case, so a change here also changes the result
                // for continuation points, images and certificates.
                case DataTypes.ByteString:
                    {
                        return typeof(byte[]);
                    }
                case DataTypes.Guid:
                    {
                        // No type named Guid is imported besides System.Guid, so this resolves to
                        // the .NET Guid struct.
                        return typeof(Guid);
                    }
                case DataTypes.DateTime:
                    {
                        // The Type returned is System.DateTime. Whether a value is UTC is carried
                        // by the value's Kind, not by this mapping.
                        return typeof(DateTime);
                    }
                case DataTypes.String:
                    {
                        return typeof(string);
                    }
                case DataTypes.Double:
                    {
                        return typeof(double);
                    }
                case DataTypes.Float:
                    {
                        return typeof(float);
                    }
                // Each built-in integer identifier maps to the .NET type of the same width and
                // signedness. For example, UInt64 gives ulong, Int16 gives short, Byte gives the
                // unsigned byte and SByte gives the signed sbyte.
                case DataTypes.UInt64:
                    {
                        return typeof(ulong);
                    }
                case DataTypes.Int64:
                    {
                        return typeof(long);
                    }
                // NodeId is shared by other cases that delegate here, so a change to this mapping
                // also changes what they return.
                case DataTypes.NodeId:
                    {
                        return typeof(NodeId);
                    }
                // UInt32 has no case that delegates to it. Its subtypes return typeof(uint)
                // themselves.
                case DataTypes.UInt32:
                    {
                        return typeof(uint);
                    }
                case DataTypes.UInt16:
                    {
                        return typeof(ushort);
                    }
                case DataTypes.Int16:
                    {
                        return typeof(short);
                    }
                case DataTypes.Byte:
                    {
                        return typeof(byte);
                    }
                case DataTypes.SByte:
                    {
                        return typeof(sbyte);
                    }
                case DataTypes.Boolean:
                    {
                        return typeof(bool);
                    }
                // Enumeration values are carried as 32-bit integers, so they map to int rather
                // than to a specific enum type.
                case DataTypes.Enumeration:
                    {
                        return typeof(int);
                    }
                // UInteger, Integer and Number are abstract types. A value declared with one of
                // them can hold any concrete numeric subtype, so it is kept in a Variant rather
                // than forced to one width.
                case DataTypes.UInteger:
                    {
                        return typeof(Variant);
                    }
                case DataTypes.Integer:
                    {
                        return typeof(Variant);
                    }
                case DataTypes.Number:
                    {
                        return typeof(Variant);
                    }
                // Int32 gives int, the same type returned for Enumeration. A caller cannot tell
                // from the type alone which identifier it came from.
                case DataTypes.Int32:
                    {
                        return typeof(int);
                    }
                case DataTypes.DataTypeSchemaHeader:
                    {
                        return typeof(DataTypeSchemaHeader);
                    }
                // ExpandedNodeId gets its own type and is not delegated to NodeId. A change to the
                // NodeId case leaves it unaffected.
                case DataTypes.ExpandedNodeId:
                    {
                        return typeof(ExpandedNodeId);
                    }
                case DataTypes.QualifiedName:
                    {
                        return typeof(QualifiedName);
                    }
                case DataTypes.TrustListDataType:
                    {
                        return typeof(TrustListDataType);
                    }
                // TrustListMasks gets its own type rather than an unsigned integer.
                case DataTypes.TrustListMasks:
                    {
                        return typeof(TrustListMasks);
                    }
                case DataTypes.IdentityMappingRuleType:
                    {
                        return typeof(IdentityMappingRuleType);
                    }
                case DataTypes.IdentityCriteriaType:
                    {
                        return typeof(IdentityCriteriaType);
                    }
                // OpenFileMode and EndpointType each get the type of the same name.
                case DataTypes.OpenFileMode:
                    {
                        return typeof(OpenFileMode);
                    }
                case DataTypes.EndpointType:
                    {
                        return typeof(EndpointType);
                    }
                case DataTypes.KeyValuePair:
                    {
                        // A simple name without type arguments binds only to a non-generic type.
                        // So this cannot pick the generic KeyValuePair<TKey, TValue> imported from
                        // System.Collections.Generic.
                        return typeof(KeyValuePair);
                    }
                // Bit field masks are 64-bit unsigned values, so they are held as ulong.
                case DataTypes.BitFieldMaskDataType:
                    {
                        return typeof(ulong);
                    }
                case DataTypes.StatusCode:
                    {
                        // StatusCode gets the StatusCode type, not uint, even though a status code
                        // is a 32-bit value.
                        return typeof(StatusCode);
                    }
                // Audio data is a ByteString, so it comes back as byte[] like the images below.
                case DataTypes.AudioDataType:
                    {
                        return GetOPCType(DataTypes.ByteString);
                    }
                // The image identifiers all delegate to the ByteString case, so PNG, GIF, BMP, JPG
                // and the generic Image type all come back as byte[].
                case DataTypes.ImagePNG:
                    {
                        // ImagePNG is an OPC UA subtype of Image, but it calls the ByteString case
                        // directly rather than the Image case. This keeps each chain one call
                        // deep: GetOPCType(ImagePNG) returns GetOPCType(ByteString), which is
                        // typeof(byte[]).
                        return GetOPCType(DataTypes.ByteString);
                    }
                case DataTypes.ImageGIF:
                    {
                        return GetOPCType(DataTypes.ByteString);
                    }
                case DataTypes.ImageBMP:
                    {
                        return GetOPCType(DataTypes.ByteString);
                    }
                // NamingRuleType is an enumeration and gets its enum type.
                case DataTypes.NamingRuleType:
                    {
                        return typeof(NamingRuleType);
                    }
                // Decimal maps to the .NET decimal type, while DecimalDataType above maps to its
                // own structure class. The two identifiers give different results.
                case DataTypes.Decimal:
                    {
                        return typeof(decimal);
                    }
                case DataTypes.Image:
                    {
                        return GetOPCType(DataTypes.ByteString);
                    }
                case DataTypes.DiagnosticInfo:
                    {
                        // DiagnosticInfo and DataValue are built-in OPC UA types. Each gets its
                        // library type rather than a primitive.
                        return typeof(DiagnosticInfo);
                    }
                case DataTypes.DataValue:
                    {
                        return typeof(DataValue);
                    }
                // Structure is the abstract base for encoded structures. Values of it arrive
                // wrapped, so the wrapper type ExtensionObject is returned instead of a concrete
                // class.
                case DataTypes.Structure:
                    {
                        return typeof(ExtensionObject);
                    }
                case DataTypes.LocalizedText:
                    {
                        // LocalizedText gets its own type, not string, so text and locale stay
                        // together.
                        return typeof(LocalizedText);
                    }
                case DataTypes.ImageJPG:
                    {
                        // ImageJPG is listed apart from the other image identifiers but makes the
                        // same one-level call and returns byte[].
                        return GetOPCType(DataTypes.ByteString);
                    }
                case DataTypes.JsonDataSetMessageContentMask:
                    {
                        return typeof(JsonDataSetMessageContentMask);
                    }
                case DataTypes.UadpDataSetWriterMessageDataType:
                    {
                        return typeof(UadpDataSetWriterMessageDataType);
                    }
                case DataTypes.JsonDataSetReaderMessageDataType:
                    {
                        return typeof(JsonDataSetReaderMessageDataType);
                    }
                case DataTypes.GetEndpointsRequest:
                    {
                        return typeof(GetEndpointsRequest);
                    }
                case DataTypes.EndpointDescription:
                    {
                        return typeof(EndpointDescription);
                    }
                case DataTypes.UserTokenPolicy:
                    {
                        return typeof(UserTokenPolicy);
                    }
                // UserTokenType and MessageSecurityMode are enumerations. Each gets its enum type.
                case DataTypes.UserTokenType:
                    {
                        return typeof(UserTokenType);
                    }
                case DataTypes.MessageSecurityMode:
                    {
                        return typeof(MessageSecurityMode);
                    }
                // Certificates are handled as raw bytes by delegating to the ByteString case, in
                // the same way as the image types.
                case DataTypes.ApplicationInstanceCertificate:
                    {
                        return GetOPCType(DataTypes.ByteString);
                    }
                case DataTypes.FindServersOnNetworkResponse:
                    {
                        return typeof(FindServersOnNetworkResponse);
                    }
                case DataTypes.FindServersOnNetworkRequest:
                    {
                        return typeof(FindServersOnNetworkRequest);
                    }
                case DataTypes.ServerOnNetwork:
                    {
                        return typeof(ServerOnNetwork);
                    }
                case DataTypes.GetEndpointsResponse:
                    {
                        return typeof(GetEndpointsResponse);
                    }
                case DataTypes.FindServersResponse:
                    {
                        return typeof(FindServersResponse);
                    }
                case DataTypes.SessionlessInvokeResponseType:
                    {
                        return typeof(SessionlessInvokeResponseType);
                    }
                case DataTypes.SessionlessInvokeRequestType:
                    {
                        return typeof(SessionlessInvokeRequestType);
                    }
                case DataTypes.ServiceFault:
                    {
                        return typeof(ServiceFault);
                    }
                // VersionTime is a UInt32 subtype and is held as uint.
                case DataTypes.VersionTime:
                    {
                        return typeof(uint);
                    }
                case DataTypes.ResponseHeader:
                    {
                        return typeof(ResponseHeader);
                    }
                case DataTypes.JsonDataSetWriterMessageDataType:
                    {
                        return typeof(JsonDataSetWriterMessageDataType);
                    }
                case DataTypes.ApplicationDescription:
                    {
                        return typeof(ApplicationDescription);
                    }
                case DataTypes.ApplicationType:
                    {
                        // ApplicationType is an enumeration and gets its enum type, not the int
                        // given for Enumeration.
                        return typeof(ApplicationType);
                    }
                // IntegerId is a UInt32 subtype and is held as uint.
                case DataTypes.IntegerId:
                    {
                        return typeof(uint);
                    }
                case DataTypes.FindServersRequest:
                    {
                        return typeof(FindServersRequest);
                    }
                case DataTypes.TimeZoneDataType:
                    {
                        return typeof(TimeZoneDataType);
                    }
                case DataTypes.RegisteredServer:
                    {
                        return typeof(RegisteredServer);
                    }
                case DataTypes.RegisterServerResponse:
                    {
                        return typeof(RegisterServerResponse);
                    }
                case DataTypes.IssuedIdentityToken:
                    {
                        return typeof(IssuedIdentityToken);
                    }
                case DataTypes.X509IdentityToken:
                    {
                        return typeof(X509IdentityToken);
                    }
                case DataTypes.UserNameIdentityToken:
                    {
                        return typeof(UserNameIdentityToken);
                    }
                case DataTypes.AnonymousIdentityToken:
                    {
                        return typeof(AnonymousIdentityToken);
                    }
                // UserIdentityToken is the OPC UA parent of the Anonymous, UserName, X509 and
                // Issued identity token identifiers. It gets only the base class.
                case DataTypes.UserIdentityToken:
                    {
                        return typeof(UserIdentityToken);
                    }
                case DataTypes.CreateSessionResponse:
                    {
                        return typeof(CreateSessionResponse);
                    }
                case DataTypes.CreateSessionRequest:
                    {
                        return typeof(CreateSessionRequest);
                    }
                case DataTypes.SignatureData:
                    {
                        return typeof(SignatureData);
                    }
                // Authentication tokens are carried as node identifiers, so this delegates to the
                // NodeId case and returns NodeId.
                case DataTypes.SessionAuthenticationToken:
                    {
                        // This is the only delegation in the switch that does not go to
                        // ByteString. GetOPCType(SessionAuthenticationToken) returns
                        // GetOPCType(NodeId), which is typeof(NodeId).
                        return GetOPCType(DataTypes.NodeId);
                    }
                case DataTypes.RegisterServerRequest:
                    {
                        return typeof(RegisterServerRequest);
                    }
                case DataTypes.SignedSoftwareCertificate:
                    {
                        return typeof(SignedSoftwareCertificate);
                    }
                case DataTypes.CloseSecureChannelRequest:
                    {
                        return typeof(CloseSecureChannelRequest);
                    }
                case DataTypes.OpenSecureChannelResponse:
                    {
                        return typeof(OpenSecureChannelResponse);
                    }
                case DataTypes.OpenSecureChannelRequest:
                    {
                        return typeof(OpenSecureChannelRequest);
                    }
                case DataTypes.ChannelSecurityToken:
                    {
                        return typeof(ChannelSecurityToken);
                    }
                // SecurityTokenRequestType is an enumeration and gets its enum type.
                case DataTypes.SecurityTokenRequestType:
                    {
                        return typeof(SecurityTokenRequestType);
                    }
                case DataTypes.RegisterServer2Response:
                    {
                        return typeof(RegisterServer2Response);
                    }
                case DataTypes.RegisterServer2Request:
                    {
                        return typeof(RegisterServer2Request);
                    }
                case DataTypes.MdnsDiscoveryConfiguration:
                    {
                        return typeof(MdnsDiscoveryConfiguration);
                    }
                // DiscoveryConfiguration is the OPC UA parent of MdnsDiscoveryConfiguration. The
                // two identifiers get different classes.
                case DataTypes.DiscoveryConfiguration:
                    {
                        return typeof(DiscoveryConfiguration);
                    }
                case DataTypes.CloseSecureChannelResponse:
                    {
                        return typeof(CloseSecureChannelResponse);
                    }
                // LocaleId is a String subtype, so it is held as a string.
                case DataTypes.LocaleId:
                    {
                        return typeof(string);
                    }
                case DataTypes.RequestHeader:
                    {
                        return typeof(RequestHeader);
                    }
                // Duration is a Double subtype measured in milliseconds, so it is held as double.
                // For example, 1500 stands for 1.5 seconds.
                case DataTypes.Duration:
                    {
                        return typeof(double);
                    }
                case DataTypes.StructureField:
                    {
                        return typeof(StructureField);
                    }
                case DataTypes.StructureType:
                    {
                        return typeof(StructureType);
                    }
                // DataTypeDefinition is the OPC UA parent of StructureDefinition and
                // EnumDefinition. It gets the base class.
                case DataTypes.DataTypeDefinition:
                    {
                        return typeof(DataTypeDefinition);
                    }
                // UtcTime is a DateTime subtype and uses the same .NET type.
                case DataTypes.UtcTime:
                    {
                        return typeof(DateTime);
                    }
                // AccessRestrictionType, EventNotifierType, AccessLevelExType, AccessLevelType and
                // PermissionType are bit-mask identifiers. Each gets the type of its own name
                // rather than an integer width, unlike BitFieldMaskDataType.
                case DataTypes.AccessRestrictionType:
                    {
                        return typeof(AccessRestrictionType);
                    }
                case DataTypes.EventNotifierType:
                    {
                        return typeof(EventNotifierType);
                    }
                case DataTypes.AccessLevelExType:
                    {
                        return typeof(AccessLevelExType);
                    }
                case DataTypes.AccessLevelType:
                    {
                        return typeof(AccessLevelType);
                    }
                case DataTypes.PermissionType:
                    {
                        return typeof(PermissionType);
                    }
                case DataTypes.StructureDefinition:
                    {
                        return typeof(StructureDefinition);
                    }
                case DataTypes.NodeClass:
                    {
                        return typeof(NodeClass);
                    }
                // PubSubDiagnosticsCounterClassification, DiagnosticsLevel and IdType are
                // enumerations. Each gets its own enum type.
                case DataTypes.PubSubDiagnosticsCounterClassification:
                    {
                        return typeof(PubSubDiagnosticsCounterClassification);
                    }
                case DataTypes.DiagnosticsLevel:
                    {
                        return typeof(DiagnosticsLevel);
                    }
                // The Broker and Datagram transport identifiers each get their concrete class,
                // separate from the transport parents listed earlier.
                case DataTypes.BrokerDataSetReaderTransportDataType:
                    {
                        return typeof(BrokerDataSetReaderTransportDataType);
                    }
                case DataTypes.BrokerDataSetWriterTransportDataType:
                    {
                        return typeof(BrokerDataSetWriterTransportDataType);
                    }
                case DataTypes.BrokerWriterGroupTransportDataType:
                    {
                        return typeof(BrokerWriterGroupTransportDataType);
                    }
                case DataTypes.BrokerTransportQualityOfService:
                    {
                        return typeof(BrokerTransportQualityOfService);
                    }
                case DataTypes.BrokerConnectionTransportDataType:
                    {
                        return typeof(BrokerConnectionTransportDataType);
                    }
                case DataTypes.DatagramWriterGroupTransportDataType:
                    {
                        return typeof(DatagramWriterGroupTransportDataType);
                    }
                case DataTypes.DatagramConnectionTransportDataType:
                    {
                        return typeof(DatagramConnectionTransportDataType);
                    }
                case DataTypes.IdType:
                    {
                        return typeof(IdType);
                    }
                // EnumDefinition, EnumField and EnumValueType describe enumerations. They get
                // their structure classes, not int.
                case DataTypes.EnumDefinition:
                    {
                        return typeof(EnumDefinition);
                    }
                case DataTypes.RolePermissionType:
                    {
                        return typeof(RolePermissionType);
                    }
                // InstanceNode is the OPC UA parent of ObjectNode, VariableNode, MethodNode and
                // ViewNode. It gets only the base class.
                case DataTypes.InstanceNode:
                    {
                        return typeof(InstanceNode);
                    }
                // DateString, TimeString, DurationString and DecimalString are all String
                // subtypes. They are kept as text and are not parsed into dates, times or numbers.
                case DataTypes.DateString:
                    {
                        return typeof(string);
                    }
                case DataTypes.TimeString:
                    {
                        return typeof(string);
                    }
                case DataTypes.DurationString:
                    {
                        return typeof(string);
                    }
                case DataTypes.DecimalString:
                    {
                        return typeof(string);
                    }
                // Node is the OPC UA parent of InstanceNode and TypeNode. Looking it up gives the
                // most general node class.
                case DataTypes.Node:
                    {
                        return typeof(Node);
                    }
                // Union and OptionSet are OPC UA subtypes of Structure. They still get their own
                // classes rather than the ExtensionObject returned for Structure.
                case DataTypes.Union:
                    {
                        return typeof(Union);
                    }
                case DataTypes.OptionSet:
                    {
                        return typeof(OptionSet);
                    }
                case DataTypes.EnumField:
                    {
                        return typeof(EnumField);
                    }
                case DataTypes.EnumValueType:
                    {
                        return typeof(EnumValueType);
                    }
                // Argument gets its structure class, which describes a method argument.
                case DataTypes.Argument:
                    {
                        return typeof(Argument);
                    }
                // NormalizedString is a String subtype and is held as a string.
                case DataTypes.NormalizedString:
                    {
                        return typeof(string);
                    }
                case DataTypes.DataTypeNode:
                    {
                        return typeof(DataTypeNode);
                    }
                case DataTypes.ViewNode:
                    {
                        return typeof(ViewNode);
                    }
                case DataTypes.MethodNode:
                    {
                        return typeof(MethodNode);
                    }
                case DataTypes.ReferenceTypeNode:
                    {
                        return typeof(ReferenceTypeNode);
                    }
                case DataTypes.VariableTypeNode:
                    {
                        return typeof(VariableTypeNode);
                    }
                // Both this namespace's Contracts and Opc.Ua are imported here, and the qualifier
                // picks the Contracts type of this name. Removing it would make the name
                // ambiguous, or would bind it to the other type.
                case DataTypes.VariableNode:
                    {
                        return typeof(Contracts.VariableNode);
                    }
                case DataTypes.ReferenceNode:
                    {
                        return typeof(ReferenceNode);
                    }
                case DataTypes.ObjectTypeNode:
                    {
                        return typeof(ObjectTypeNode);
                    }
                case DataTypes.ObjectNode:
                    {
                        return typeof(ObjectNode);
                    }
                // TypeNode is the OPC UA parent of ObjectTypeNode, VariableTypeNode,
                // ReferenceTypeNode and DataTypeNode. It gets the base class.
                case DataTypes.TypeNode:
                    {
                        return typeof(TypeNode);
                    }
                // Any identifier without a case, including vendor or namespace-specific types, is
                // treated as text. Callers therefore always receive a usable type, but values of
                // unknown types are handled as strings.
                default:
                    {
                        // Only the numeric part is matched. So a vendor type whose number equals
                        // one of the constants above gets that case's type rather than string.
                        return typeof(string);
                    }
            }
        }
    }
}
