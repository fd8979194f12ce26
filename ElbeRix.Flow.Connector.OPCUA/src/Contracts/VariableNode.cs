/*
 * Builds the tree node for an OPC variable and derives its child operations from the node's
 * access-level byte. The constructor reflects over VariableOperations to create a
 * VariableOperation for each method whose AccessLevelAttribute bits are all granted, then
 * reparents those operations under this node. It adopts the child nodes of the first generated
 * root and adds read and write operations to the first child when the matching access bits are
 * set. AddProcessedPossibleAggregates can then fill the allowed aggregate names of the historical
 * Processed operation from a service.
 */
using Opc.Ua;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.Assembly;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.OPCUA.VariableOperations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace ElbeRix.Flow.Connector.OPCUA.Contracts
{
    [DataContract(Namespace = "http://elberix.se/connector/apiconnector/1.3", IsReference = true)]
    public sealed class VariableNode : OPCNode
    {
        public VariableNode(ReferenceDescription opcNodeReferenceDescription, string identifier, string displayName, ApiTreeNode parentNode, string nodeAccessLevel, int dataType, Type dnType)
            : base(identifier, displayName)
        {
            ReferenceDescription = opcNodeReferenceDescription;
            // Extends the parent's own chain with the parent itself, so the chain leads down to
            // the direct parent.
            ParentNodes = parentNode.ParentNodes.And(parentNode);

            byte accessLevel;
            // A string that does not parse to a byte, such as "300", gives level 0, which grants
            // neither the read bit nor the write bit.
            if (!Byte.TryParse(nodeAccessLevel, out accessLevel))
            {
                accessLevel = 0;
            }

            Icon = "variable";

            var addedOperations = new List<VariableOperation>();
            // The filter keeps a method only when every bit of its attribute level is present in
            // accessLevel: level 3 against accessLevel 1 gives 3 & 1 = 1, not 3, so that method is
            // excluded.
            var service = new AssemblyMetadataService(
                typeof(VariableOperations.VariableOperations),
                info =>
                    info.DeclaringType == info.ReflectedType &&
                    info.IsPublic &&
                    info.GetCustomAttribute<AccessLevelAttribute>() != null &&
                    (info.GetCustomAttribute<AccessLevelAttribute>().Level & accessLevel) == info.GetCustomAttribute<AccessLevelAttribute>().Level,
                BindingFlags.Public | BindingFlags.NonPublic,
                (s, s1, arg3) =>
                {
                    // Each described method becomes a VariableOperation bound to this node's
                    // reference and data type. It is also recorded, so the loop below can correct
                    // its parent chain.
                    var m = new
                        VariableOperation(s, s1,
                            arg3)
                        {
                            ReferenceDescription =
                                ReferenceDescription,
                            DataType = dataType
                        };

                    addedOperations.Add(m);

                    return m;
                });

            foreach (var addedOperation in addedOperations)
            {
                // Each recorded operation gets this node's chain plus this node, followed by its
                // own chain minus the first entry; Union also drops entries that are already
                // present.
                addedOperation.ParentNodes = ParentNodes.And(this)
                    .Union(addedOperation.ParentNodes.Skip(1)).ToArray();
            }

            var response = service.GetRootNodes(new GetRootNodesRequest());
            if (response.ApiTreeNodes.Any())
            {
                // Only the children of the first root are kept.
                ChildNodes = response.ApiTreeNodes[0].ChildNodes;
            }

            // The CurrentRead bit must be set; the read operation goes on the first child node,
            // with a chain that ends at that child.
            if ((accessLevel & AccessLevels.CurrentRead) == AccessLevels.CurrentRead)
            {
                var operation = new ReadValueOperation(opcNodeReferenceDescription.NodeId.ToString(), opcNodeReferenceDescription, dnType)
                {
                    ParentNodes = ParentNodes.And(this).And(ChildNodes[0]).ToArray()
                };

                ChildNodes[0].Operations.Add(operation);
            }

            // The same placement applies to the write operation, gated by the CurrentWrite bit.
            if ((accessLevel & AccessLevels.CurrentWrite) == AccessLevels.CurrentWrite)
            {
                var wdOperation = new WriteValueOperation(opcNodeReferenceDescription.NodeId.ToString(), opcNodeReferenceDescription, dnType, dataType)
                {
                    ParentNodes = ParentNodes.And(this).And(ChildNodes[0]).ToArray()
                };

                ChildNodes[0].Operations.Add(wdOperation);
            }

            // The node itself exposes no operations; they all sit on its child nodes.
            Operations = new List<OperationDescription>();
        }


        internal void AddProcessedPossibleAggregates(IOPCService service)
        {
            // A node without children has no historical operations to fill.
            if (ChildNodes == null || ChildNodes.Count == 0)
            {
                return;
            }

            // Each ?. yields null for a missing HistoricalAccess child or Processed operation,
            // which leads to the early return below; a missing Aggregate input leaves
            // FirstOrDefault returning null with the same result.
            var aggregateMethod = ChildNodes.FirstOrDefault(n => n.Identifier == "HistoricalAccess")?
                .Operations.FirstOrDefault(o => o.Identifier == "Processed")?.Inputs
                .FirstOrDefault(i => i.DisplayName == "Aggregate");

            if (aggregateMethod == null)
            {
                return;
            }

            // add all serveraggregates to possibilities
            var availableAggregates = service.GetServerCapabilitiesAggregateFunctions();

            // Replaces any earlier allowed values with the display names of the aggregates the
            // server reports.
            aggregateMethod.AllowedValues = availableAggregates
                .Select(a => a.DisplayName).ToArray();
        }
    }
}
