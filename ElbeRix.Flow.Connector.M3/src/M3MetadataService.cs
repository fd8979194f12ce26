/*
 * Serves design-time metadata for an M3 connector as a tree of programs, each program's
 * transactions as operations, and each transaction's fields as parameters. Each public request
 * builds a configuration from the request's dictionary and opens a connection against "MRS001MI".
 * It then runs list queries through async iterators and blocks on them to return synchronous
 * responses. Program nodes carry the identifier used by transaction queries, and transactions
 * carry the program used by field queries, so each call depends on objects built by the one before
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.M3.Contracts;
using ElbeRix.Flow.Connector.M3.Interface;

namespace ElbeRix.Flow.Connector.M3;

public class M3MetadataService : IApiConnectorMetadataService
{
    /// <summary>
    /// Passes ResponseLimit to the connection only when CallSetLstMaxRec is set. Each iterator
    /// calls this just before its query, so the limit applies to that list call.
    /// </summary>
    static void SetMetadataRecordLimit(M3Connection connection)
    {
        if (connection.CallSetLstMaxRec)
        {
            connection.SetRecordLimit(connection.ResponseLimit);
        }
    }

    async IAsyncEnumerable<M3ProgramNode> GetPrograms(M3Connection connection)
    {
        SetMetadataRecordLimit(connection);

        // No input fields are given, so this lists programs without a filter and asks only for
        // name, object name and description.
        using var programRs = connection.Query("LstPrograms",
                              Enumerable.Empty<M3Field>(),
                              new[]
                              {
                                  M3FieldUtil.OutputFields.MINM,
                                  M3FieldUtil.OutputFields.OBNM,
                                  M3FieldUtil.OutputFields.MIDS
                              },
                              false);

        while (await programRs.Read())
        {
            // The identifier is MINM and the display name joins MINM and OBNM, so MINM "A" with
            // OBNM "B" shows as "A - B".
            yield return new M3ProgramNode(
                programRs["MINM"].ToString(),
                programRs["MINM"]?.ToString() + " - " + programRs["OBNM"]?.ToString()
            )
            {
                Description = programRs["MIDS"].ToString()
            };
        }
    }

    async IAsyncEnumerable<M3TransactionDescription> GetTransactions(M3Connection connection,
                                                                     M3ProgramNode program)
    {
        SetMetadataRecordLimit(connection);

        // Filters by the program's identifier, which is the MINM read when the program node was
        // built.
        using var trnRs = connection.Query("LstTransactions",
                          new[]
                          {
                              M3FieldUtil.InputFields.MINM(program.Identifier)
                          },
                          new[]
                          {
                              M3FieldUtil.OutputFields.TRNM,
                              M3FieldUtil.OutputFields.TRDS,
                              M3FieldUtil.OutputFields.SIMU
                          },
                          false);

        while (await trnRs.Read())
        {
            var trnm = trnRs["TRNM"].ToString();
            var trds = trnRs["TRDS"].ToString();
            // Adds the separator only when TRDS has visible text. A transaction "GetX" with a
            // blank description shows as "GetX" rather than "GetX - ".
            var includeTriesSpace = string.IsNullOrWhiteSpace(trds) ? "" : " - ";
            // The program is stored on the transaction because GetFields reads
            // transaction.Program.Identifier to build its own query.
            yield return new M3TransactionDescription(trnm, trnm + includeTriesSpace + trds, true)
            {
                Description = trds,
                Type = M3TransactionDescription.ParseType(trnRs["SIMU"].ToString()),
                Program = program
            };
        }
    }

    async IAsyncEnumerable<M3FieldDescription> GetFields(M3Connection connection,
                                                          M3TransactionDescription transaction,
                                                          M3FieldUtil.FieldDirection direction)
    {
        SetMetadataRecordLimit(connection);

        // Filters by program, transaction and the native form of the requested direction, so input
        // and output fields come from separate calls.
        using var flsRs = connection.Query("LstFields",
                                           new[]
                                           {
                                               M3FieldUtil.InputFields.MINM(transaction.Program.Identifier),
                                               M3FieldUtil.InputFields.TRNM(transaction.Identifier),
                                               M3FieldUtil.InputFields.TRTP(M3FieldUtil.GetNativeDirection(direction))
                                           },
                                           new[]
                                           {
                                               M3FieldUtil.OutputFields.TRTP,
                                               M3FieldUtil.OutputFields.FLNM,
                                               M3FieldUtil.OutputFields.FLDS,
                                               M3FieldUtil.OutputFields.TYPE,
                                               M3FieldUtil.OutputFields.MAND
                                           },
                                           false);
        while (await flsRs.Read())
        {
            var flnm = flsRs["FLNM"].ToString();
            var flds = flsRs["FLDS"].ToString();
            // A field is mandatory only when MAND is exactly "1". Direction and data type are
            // derived from TRTP and TYPE together with the field name. Unlike transactions, the
            // display name always includes " - ", even when FLDS is empty.
            yield return new M3FieldDescription(flnm,
                                                flnm + " - " + flds,
                                                flsRs["MAND"].ToString() == "1")
            {
                Direction = M3FieldUtil.GetDirection(flsRs["TRTP"].ToString(), flnm),
                DataType = M3FieldUtil.GetDataType(flsRs["TYPE"].ToString(), flnm),
                Description = flds
            };
        }
    }

    /// <summary>
    /// Design-time credentials win when a design-time username has text. Otherwise both username
    /// and password fall back to the runtime pair, so a design-time password given without a
    /// username is not used.
    /// </summary>
    M3Connection GetConnection(M3ConnectorConfiguration config)
    {
        var username = config.DesignTimeUsername;
        var password = config.DesignTimePassword;
        if (string.IsNullOrWhiteSpace(username))
        {
            username = config.Username;
            password = config.Password;
        }
        return M3Connection.Connect(config.ApplicationServer,
                                    config.Port,
                                    username,
                                    password,
                                    "MRS001MI",
                                    config.ExtendedConfiguration);
    }

    public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
    {
        var config = ConnectorConfiguration.FromDictionary<M3ConnectorConfiguration>(request.Configuration);
        using var connection = GetConnection(config);
        // Task.Run followed by GetResult drains the iterator to a list before returning. This
        // means the connection, disposed at the end of the method, is no longer needed by then.
        var programs = Task.Run(async () => await GetPrograms(connection).ToListAsync()).GetAwaiter().GetResult();
        return new GetRootNodesResponse
        {
            ApiTreeNodes = new List<ApiTreeNode>(programs)
        };
    }

    public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
    {
        // Child nodes are actually never visible as programs are the leaves
        return new GetChildNodesResponse
        {
            ApiTreeNodes = new List<ApiTreeNode>()
        };
    }

    public GetOperationsResponse GetOperations(GetOperationsRequest request)
    {
        // The node is expected to be an M3ProgramNode built by GetRootNodes, since its Identifier
        // feeds the transaction query.
        var program = request.ApiTreeNode as M3ProgramNode;

        var config = ConnectorConfiguration.FromDictionary<M3ConnectorConfiguration>(request.Configuration);
        using var connection = GetConnection(config);
        var transactions = Task.Run(async () => await GetTransactions(connection, program).ToListAsync())
                               .GetAwaiter()
                               .GetResult();
        return new GetOperationsResponse
        {
            Operations = new List<OperationDescription>(transactions)
        };
    }

    /// <inheritdoc />
    public GetParametersResponse GetParameters(GetParametersRequest request)
    {
        // The operation is expected to be an M3TransactionDescription from GetOperations, carrying
        // its Program for the field query.
        var transaction = request.Operation as M3TransactionDescription;
        var config = ConnectorConfiguration.FromDictionary<M3ConnectorConfiguration>(request.Configuration);

        using var connection = GetConnection(config);

        // Both directions share one connection and run one after the other. The input list is
        // fully read before the output query starts, so their result sets never overlap.
        var inputParameters = Task.Run(async () =>
                                   await GetFields(connection, transaction, M3FieldUtil.FieldDirection.Input)
                                       .ToListAsync()).GetAwaiter().GetResult();
        var outputParameters = Task.Run(async () =>
                                    await GetFields(connection, transaction, M3FieldUtil.FieldDirection.Output)
                                        .ToListAsync()).GetAwaiter().GetResult();
        // Union keeps input fields first and drops any output field that equals one already
        // present.
        return new GetParametersResponse
        {
            Parameters = new List<MethodParameterDescription>(inputParameters.Union(outputParameters))
        };
    }

    /// <summary>
    /// Names the three concrete types this service hands out as tree nodes, operations and
    /// parameters.
    /// </summary>
    public IEnumerable<Type> ContractTypes
    {
        get
        {
            yield return typeof(M3ProgramNode);
            yield return typeof(M3TransactionDescription);
            yield return typeof(M3FieldDescription);
        }
    }
}
