/*
 * Exposes OPC UA browsing, attribute access and value read/write as callable methods, grouped
 * under nested classes that share a base holding a service factory. Each operation gets a new
 * service from the factory for the given session configuration, makes one call, and disposes the
 * service when the using block ends. Results and exceptions are wrapped in OperationResult values
 * instead of propagating, including exceptions from opening or disposing the service. Browsing a
 * well-known folder turns the folder into a node id and delegates to the node browse path. The
 * enum-listing methods never touch the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.OPCUA.Configuration;
using Opc.Ua;

namespace ElbeRix.Flow.Connector.OPCUA
{
  using System.ComponentModel;

  [DisplayName("Browse")]
  internal class StaticContent
  {
    /// <summary>
    /// Every nested class inherits this factory. Each call asks it for a new service rather than
    /// keeping one open between calls.
    /// </summary>
    protected readonly IOPCServiceFactory ServiceFactory;

    public StaticContent(IOPCServiceFactory serviceFactory)
    {
      ServiceFactory = serviceFactory;
    }

    [DisplayName("Node attributes")]
    internal class Attributes : StaticContent
    {
      public Attributes(IOPCServiceFactory serviceFactory) : base(serviceFactory)
      {
      }

      [ApiMethod]
      [DisplayName("Get all node attributes")]
      public OperationResult<List<OPCAttribute>> GetNodeAttributes([ParameterDisplayName("Node Id")] string nodeId,
        [ParameterDisplayName("Session configuration")] [DefaultRuntimeMode(RuntimeMode.Initialized)]
        SessionConfiguration sessionConfig)
      {
        try
        {
          // The return value is computed before the service is disposed. The catch below also
          // covers failures thrown by the factory or by Dispose.
          using (var service = ServiceFactory.GetOPCService(sessionConfig))
          {
            return OperationResult<List<OPCAttribute>>.SuccessfulWithResults(service.GetAttributes(nodeId));
          }
        }
        catch (Exception ex)
        {
          return OperationResult<List<OPCAttribute>>.FailedWithException(ex);
        }
      }

      [ApiMethod]
      [DisplayName("Get node attribute")]
      public OperationResult<List<OPCAttribute>> GetNodeAttribute([ParameterDisplayName("Node Id")] string nodeId,
        [ParameterDisplayName("Attribute")] NodeAttribute nodeAttribute,
        [ParameterDisplayName("Session configuration")] [DefaultRuntimeMode(RuntimeMode.Initialized)]
        SessionConfiguration sessionConfig)
      {
        try
        {
          using (var service = ServiceFactory.GetOPCService(sessionConfig))
          {
            // The enum's numeric value is passed as the attribute id, so NodeAttribute member
            // values must match the ids GetAttribute expects.
            return OperationResult<List<OPCAttribute>>.SuccessfulWithResults(
              service.GetAttribute(nodeId, (uint) nodeAttribute));
          }
        }
        catch (Exception ex)
        {
          return OperationResult<List<OPCAttribute>>.FailedWithException(ex);
        }
      }

      [DisplayName("Write node attribute")]
      public OperationResult WriteNodeAttribute([ParameterDisplayName("Node Id")] string nodeId,
        [ParameterDisplayName("Attribute")] NodeAttribute nodeAttribute, [ParameterDisplayName("Value")] string value,
        [ParameterDisplayName("Session configuration")] [DefaultRuntimeMode(RuntimeMode.Initialized)]
        SessionConfiguration sessionConfig)
      {
        try
        {
          using (var service = ServiceFactory.GetOPCService(sessionConfig))
          {
            // Nothing is read back. Success only means that WriteAttribute returned without
            // throwing.
            service.WriteAttribute(nodeId, (uint) nodeAttribute, value);
            return OperationResult.Success;
          }
        }
        catch (Exception ex)
        {
          return OperationResult.FailedWithException(ex);
        }
      }
    }

    [DisplayName("Browse nodes")]
    internal class BrowseNodes : StaticContent
    {
      public BrowseNodes(IOPCServiceFactory serviceFactory) : base(serviceFactory)
      {
      }

      [ApiMethod(1)]
      [DisplayName("Browse folder")]
      public OperationResult<List<OpcBrowseNode>> BrowseWellKnownFolder(
        [ParameterDisplayName("Folder")] WellKnownFolder folder,
        [ParameterDisplayName("Node class")] [System.ComponentModel.DefaultValue(NodeClass.Unspecified)]
        NodeClass nodeClass,
        [ParameterDisplayName("Browse direction")]
        [System.ComponentModel.DefaultValue(BrowseDirection.Both)]
        BrowseDirection browseDirection, [ParameterDisplayName("Reference types")]
        [System.ComponentModel.Description("The type of references to return.")]
        [System.ComponentModel.DefaultValue(ReferenceType.References)] ReferenceType referenceType,
        [ParameterDisplayName("Include subtypes")] [System.ComponentModel.DefaultValue(true)]
        bool includeSubTypes,
        [ParameterDisplayName("Session configuration")] [DefaultRuntimeMode(RuntimeMode.Initialized)]
        SessionConfiguration sessionConfig)
      {
        // The enum's numeric value becomes a numeric NodeId in namespace 0, rendered as text so it
        // follows the same string path as a user-entered id. A member with value 42, for example,
        // would become "i=42". The arguments are passed on exactly as given, so BrowseFromNode's
        // own DefaultValue attributes (Forward, Aggregates) do not apply here; this method's
        // defaults (Both, References) are what a caller sees.
        return BrowseFromNode(new NodeId((uint) folder).ToString(), nodeClass, browseDirection, referenceType, includeSubTypes,
          sessionConfig);
      }

      [ApiMethod(40)]
      [DisplayName("Browse from node")]
      public OperationResult<List<OpcBrowseNode>> BrowseFromNode(
        [ParameterDisplayName("Node Id")] string nodeId,
        [ParameterDisplayName("Node class")] [System.ComponentModel.DefaultValue(NodeClass.Unspecified)]
        NodeClass nodeClass,
        [ParameterDisplayName("Browse direction")]
        [System.ComponentModel.DefaultValue(BrowseDirection.Forward)]
        BrowseDirection browseDirection, [ParameterDisplayName("Reference types")]
        [System.ComponentModel.Description("The type of references to return.")]
        [System.ComponentModel.DefaultValue(ReferenceType.Aggregates)] ReferenceType referenceType,
        [ParameterDisplayName("Include subtypes")] [System.ComponentModel.DefaultValue(true)]
        bool includeSubTypes,
        [ParameterDisplayName("Session configuration")] [DefaultRuntimeMode(RuntimeMode.Initialized)]
        SessionConfiguration sessionConfig)
      {
        try
        {
          using (var service = ServiceFactory.GetOPCService(sessionConfig))
          {
            // Select is lazy, so wrapping it in a new List forces the browse and the projection to
            // run inside the using block, before the service is disposed. Each reference is
            // flattened to strings and a cast NodeClass. Any exception thrown while mapping a
            // reference lands in the catch below as a failed result.
            return new OperationResult<List<OpcBrowseNode>>(new List<OpcBrowseNode>(
              service.BrowseFromNode(nodeId, nodeClass, browseDirection, referenceType, includeSubTypes)
                .Select(r => new OpcBrowseNode
                {
                  NodeId = r.NodeId.ToString(),
                  DisplayName = r.DisplayName.Text,
                  NodeClass = (NodeClass)r.NodeClass,
                  IsForward = r.IsForward,
                  BrowseName = r.BrowseName.Name,
                  ReferenceTypeId = r.ReferenceTypeId.ToString(),
                  TypeDefinition = r.TypeDefinition.ToString()
                })));
          }
        }
        catch (Exception ex)
        {
          return OperationResult<List<OpcBrowseNode>>.FailedWithException(ex);
        }
      }
    }

    [DisplayName("Enum values")]
    internal class EnumInformation : StaticContent
    {
      [ApiMethod]
      [DisplayName("Get available browse directions")]
      public OperationResult<string[]> GetAvailableBrowseDirections()
      {
        // Enum.GetNames returns member names ordered by underlying value. These strings are the
        // choices callers can offer for the matching parameter of the browse and attribute
        // methods.
        return OperationResult<string[]>.SuccessfulWithResults(Enum.GetNames(typeof(BrowseDirection)));
      }

      [ApiMethod]
      [DisplayName("Get available node classes")]
      public OperationResult<string[]> GetAvailableNodeClasses()
      {
        return OperationResult<string[]>.SuccessfulWithResults(Enum.GetNames(typeof(NodeClass)));
      }

      [ApiMethod]
      [DisplayName("Get available reference types")]
      public OperationResult<string[]> GetAvailableReferenceTypes()
      {
        return OperationResult<string[]>.SuccessfulWithResults(Enum.GetNames(typeof(ReferenceType)));
      }

      [ApiMethod]
      [DisplayName("Get available node attributes")]
      public OperationResult<string[]> GetAvailableNodeAttributes()
      {
        return OperationResult<string[]>.SuccessfulWithResults(Enum.GetNames(typeof(NodeAttribute)));
      }

      public EnumInformation(IOPCServiceFactory serviceFactory) : base(serviceFactory)
      {
      }
    }

    [DisplayName("Read/write")]
    internal class ReadNodeValue : StaticContent
    {
      public ReadNodeValue(IOPCServiceFactory serviceFactory) : base(serviceFactory)
      {
      }

      [ApiMethod]
      [DisplayName("Read node value")]
      public OperationResult<string> ReadValue([ParameterDisplayName("Node Id")] string nodeId,
        [ParameterDisplayName("Session configuration")] [DefaultRuntimeMode(RuntimeMode.Initialized)]
        SessionConfiguration sessionConfig)
      {
        try
        {
          using (var service = ServiceFactory.GetOPCService(sessionConfig))
          {
            // Only the text produced by ToString is returned, so the value's type is not carried
            // back to the caller.
            return OperationResult<string>.SuccessfulWithResults(service.ReadValue(nodeId).ToString());
          }
        }
        catch (Exception ex)
        {
          return OperationResult<string>.FailedWithException(ex);
        }
      }

      [ApiMethod]
      [DisplayName("Write node value")]
      public OperationResult WriteValue([ParameterDisplayName("Node Id")] string nodeId, string value, int dateTypeId,
        [ParameterDisplayName("Session configuration")] [DefaultRuntimeMode(RuntimeMode.Initialized)]
        SessionConfiguration sessionConfig)
      {
        try
        {
          using (var service = ServiceFactory.GetOPCService(sessionConfig))
          {
            // The integer is cast straight to BuiltInType with no range check. It is then passed
            // with the raw value string to WriteData, so the caller must supply a valid type
            // number.
            service.WriteData(nodeId, value, (BuiltInType) dateTypeId);
            return OperationResult.Success;
          }
        }
        catch (Exception ex)
        {
          return OperationResult.FailedWithException(ex);
        }
      }
    }
  }
}
