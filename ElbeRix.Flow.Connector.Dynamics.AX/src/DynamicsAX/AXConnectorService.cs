/*
 * Runs table writes and static class calls against Dynamics AX through the Business Connector.
 * Open logs on and stores the Axapta session, the execute methods use it, and Close disposes it.
 * The OpenAndClose attribute makes the intercepting proxy do Open before and Close after each
 * execute call.
 */
using System;
using System.Net;
using System.Linq;
using Microsoft.Dynamics.BusinessConnectorNet;

using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;

using AxOperations = ElbeRix.Flow.Connector.Dynamics.AX.Contracts;
using AxOperationTypes = ElbeRix.Flow.Connector.Dynamics.AX.Contracts.AXTableOperationType;

namespace ElbeRix.Flow.Connector.Dynamics.AX.DynamicsAX
{
    public class AXConnectorService : IAXConnectorService
    {
        /// <summary>
        /// Set only by Open and replaced on each call; the execute methods assume Open has already
        /// run on this instance.
        /// </summary>
        private Axapta ax;

        public AXConnectorConfig Configuration { get; set; }

        public AXConnectorService(AXConnectorConfig connectorConfig)
        {
            this.Configuration = connectorConfig;
        }

        /// <summary>
        /// Connects to the Dynamics AX instance.
        /// </summary>
        public void Open()
        {
            this.ax = new Axapta();
            var netCredentials = new NetworkCredential(this.Configuration.DynamicsAXUser, this.Configuration.DynamicsAXPwd, this.Configuration.WindowsUserDomain);
            // Reads Configuration at call time, so credentials changed on that object beforehand
            // are the ones used. The server address joins name and port with a colon; for example,
            // ax01 and 2712 become ax01:2712.
            ax.LogonAs(this.Configuration.DynamicsAXUser, this.Configuration.DynamicsAXUserDomain, netCredentials, "", "", this.Configuration.ServerName + ":" + this.Configuration.ServerPort, "");
        }

        /// <summary>
        /// Executes a table operation.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="trinketSpace">The trinket space.</param>
        [AXConnectorServiceOpenAndClose(1)]
        public void ExecuteTableOperation(AxOperations.AXTableOperation operation, ITrinketSpace trinketSpace)
        {
            using (var axR = ax.CreateAxaptaRecord(operation.TableName))
            {
                // Inputs whose runtime mode is Ignore are skipped; each other input is evaluated
                // against the trinket space and written to the field named by its identifier.
                foreach (var m in operation.Inputs.Where(op => op.RuntimeValue.Mode != RuntimeMode.Ignore))
                    axR.set_Field(m.Identifier, m.RuntimeValue.GetRuntimeValue(trinketSpace));

                switch (operation.OperationType)
                {
                    case AxOperationTypes.Create: axR.Insert(); break;
                    case AxOperationTypes.Update: axR.Update(); break;
                    case AxOperationTypes.Delete: axR.Delete(); break;
                    default:
                        // Only Create, Update and Delete are handled; any other type throws after
                        // the fields were set, and the using block still disposes the record.
                        throw new Exception("Invalid AX Table Operation.");
                }
            }
        }

        /// <summary>
        /// Executes the class method.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="trinketSpace">The trinket space.</param>
        /// <returns>
        /// The result of the operation.
        /// </returns>
        [AXConnectorServiceOpenAndClose(1)]
        public object ExecuteClassMethod(AxOperations.AXClassOperation operation, ITrinketSpace trinketSpace)
        {
            // Arguments are passed by position in Inputs order after Ignore entries are dropped,
            // so each dropped entry shifts all later arguments down by one.
            return this.ax.CallStaticClassMethod(
                operation.ClassName,
                operation.Identifier,
                operation.Inputs
                .Where(op => op.RuntimeValue.Mode != RuntimeMode.Ignore)
                .Select(a => a.RuntimeValue.GetRuntimeValue(trinketSpace)).ToArray());
        }

        /// <summary>
        /// Disconnects from the Dynamics AX instance.
        /// </summary>
        public void Close() => ax.Dispose();
    }
}
