/*
 * Runs IFS operations (logical-unit New, Modify and Remove standard methods, function calls and
 * procedure calls) through the Fnd access provider, and tests user credentials. Execute and
 * TestCredentials first load IFSConfiguration. When it is missing or asks for its own AppDomain,
 * they create an IFSOperationTask in a separate domain; the operation and connector configuration
 * cross as NetDataContractSerializer text, the trinkets go as JSON, and the answer comes back as a
 * JSON dictionary whose "result" entry is returned. Otherwise they hook AssemblyResolve so IFS
 * assemblies load from configured paths, run the task directly and unhook in a finally block.
 * Inside the task, per-call credentials temporarily replace those in the shared configuration and
 * are restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

using ElbeRix.Flow.Engine.Model.Variables;
using Ifs.Fnd;
using Ifs.Fnd.AccessProvider;
using Ifs.Fnd.AccessProvider.PLSQL;
using Ifs.Fnd.Data;
using Ifs.Fnd.Data.ADONetProvider;

using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Configuration;
using ElbeRix.Flow.Connector.IFSApplications10.Contracts;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;

using IServiceProvider = System.IServiceProvider;
using Trinket = ElbeRix.Flow.Engine.Runtime.Data.Trinket;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
	internal class IFSApplicationsApiSource : IApiSourceExtended, IApiSource
	{
		/// <summary>
		/// Connector settings (server, user, password, debug settings) given to each
		/// IFSOperationTask; the cross-domain path sends a serialized copy instead of this object.
		/// </summary>
		private readonly IFSConnectorConfiguration config;

		public IFSApplicationsApiSource(IApiConnectorMetadataService metadataService, IFSConnectorConfiguration config)
		{
			MetadataService = metadataService;
			this.config = config;
		}

		public IApiConnectorMetadataService MetadataService { get; }
		
		/// <summary>
		/// Returns the trinket produced by the operation, or null when the task produced none; the
		/// task creates its own in-memory table factory for the conversion.
		/// </summary>
		public Trinket Execute(OperationDescription operation, string username, string password, IEnumerable<ITaskAuthorization> taskAuthorization, ITrinketSpace trinkets, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableTrinketFactory)
		{			
			var ifsConfig = IFSConfiguration.LoadFromFile();

			// A missing configuration also takes the separate-domain path, where the domain is
			// requested with null assembly paths.
			if (ifsConfig == null || ifsConfig.OwnAppDomainRequired)
			{
				var domain = ifsConfig != null
					? AppDomainProvider.GetIFS10Domain(ifsConfig.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFS10))
					: AppDomainProvider.GetIFS10Domain(null);
				var taskType = typeof(IFSOperationTask);
				// Because IFSOperationTask derives from MarshalByRefObject,
				// CreateInstanceAndUnwrap returns a proxy and its methods run inside the other
				// domain; only strings are passed across below.
				var task = (IFSOperationTask)domain.CreateInstanceAndUnwrap(taskType.Assembly.FullName, taskType.FullName ?? throw new InvalidOperationException());

				// NetDataContractSerializer writes CLR type information into the XML, so the task
				// can read the objects back as the same types in the other domain.
				var serializer = new System.Runtime.Serialization.NetDataContractSerializer();

				string serializedOperation;
				using (var ms = new System.IO.MemoryStream())
				{
					serializer.WriteObject(ms, operation);
					// The XML bytes are carried as a UTF-8 string so they fit a plain string
					// argument; the task encodes them back with UTF-8 before reading.
					serializedOperation = System.Text.Encoding.UTF8.GetString(ms.ToArray());
				}

				string serializedConfig;
				using (var ms = new System.IO.MemoryStream())
				{
					serializer.WriteObject(ms, config);
					serializedConfig = System.Text.Encoding.UTF8.GetString(ms.ToArray());
				}
				
				// Trinkets are sent as JSON rather than through the data-contract serializer; the
				// task reads them with the same serializer and converter.
				var jsonSerializer = new JsonTrinketSerializer(new JsonTrinketEngineConverter());

				StringBuilder sb = new StringBuilder();
				using (TextWriter textWriter = new StringWriter(sb))
				{
					jsonSerializer.Serialize(trinkets, textWriter);
				}
				
				string trinketDictionarySerialized = task.ExecuteOperationWhileInOtherDomain(serializedOperation, serializedConfig, sb.ToString(), username, password);
				// A null string means the operation returned no trinket.
				if (trinketDictionarySerialized == null) return null;
				
				var deserializedTrinkets = jsonSerializer.Deserialize<TrinketDictionary>(new StringReader(trinketDictionarySerialized));

				// The task wraps its result under the single key "result".
				return deserializedTrinkets["result"];
			}

			// cleanupAction removes the resolve handler; the handler sets it again to the same
			// removal when it first fires, and the finally block invokes it so the handler does
			// not stay registered after this call.
			Action cleanupAction = null;
			try
			{
				var assemblyPaths = ifsConfig.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFS10);

				ResolveEventHandler resolveHandler = null;
				// Resolves only assembly names listed in the configured paths; for any other name
				// it returns null, leaving the load to other handlers or to fail.
				resolveHandler = (sender, args) =>
				{
					cleanupAction = () =>
					{
						AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
					};
					return GetAssemblyFromPath(assemblyPaths, args);
				};
				// Registered before the task is created and used, because the IFS assemblies its
				// code refers to are loaded when that code first runs.
				AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
				cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
				var task = new IFSOperationTask(config);
				// Runs in the current domain on this instance's own configuration object, so the
				// task's temporary credential swap applies to it until the call returns.
				return task.ExecuteOperation(operation, trinkets, username, password);
			}
			finally
			{
				cleanupAction?.Invoke();
			}
		}

		/// <summary>
		/// Reports whether the server accepts the given user and password, choosing the domain the
		/// same way Execute does.
		/// </summary>
		public bool TestCredentials(string user, string password)
		{
			var ifsConfig = IFSConfiguration.LoadFromFile();

			if (ifsConfig == null || ifsConfig.OwnAppDomainRequired)
			{
				var domain = ifsConfig != null
					? AppDomainProvider.GetIFS10Domain(ifsConfig.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFS10))
					: AppDomainProvider.GetIFS10Domain(null);
				var taskType = typeof(IFSOperationTask);
				var task = (IFSOperationTask)domain.CreateInstanceAndUnwrap(taskType.Assembly.FullName, taskType.FullName ?? throw new InvalidOperationException());

				// Only the server is taken from the configuration; user and password come from the
				// arguments.
				return task.TestCredentials(config.Server, user, password);
			}

			Action cleanupAction = null;
			try
			{
				var assemblyPaths = ifsConfig.GetAssemblyPathsFromConfig(IFSConfiguration.IFSVersion.IFS10);

				ResolveEventHandler resolveHandler = null;
				resolveHandler = (sender, args) =>
				{
					cleanupAction = () =>
					{
						AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
					};
					return GetAssemblyFromPath(assemblyPaths, args);
				};
				AppDomain.CurrentDomain.AssemblyResolve += resolveHandler;
				cleanupAction = () => AppDomain.CurrentDomain.AssemblyResolve -= resolveHandler;
				// The parameterless constructor is enough because the credential test reads
				// nothing from the task's configuration.
				var task = new IFSOperationTask();
				return task.TestCredentials(config.Server, user, password);
			}
			finally
			{
				cleanupAction?.Invoke();
			}
		}

		private static Assembly GetAssemblyFromPath(Dictionary<string, string> assemblyPaths, ResolveEventArgs args)
		{
			if (!assemblyPaths.ContainsKey(args.Name.Split(new []{','})[0]))
			{
				return null;
			}

			return Assembly.LoadFile(assemblyPaths[args.Name.Split(new []{','})[0]] ?? throw new Exception("Failed to locate IFS assembly"));
		}

		/// <summary>
		/// The config field is set by the constructor on the same-domain path, or by
		/// ExecuteOperationWhileInOtherDomain when the instance lives in its own domain.
		/// </summary>
		[Serializable]
		class IFSOperationTask : MarshalByRefObject
		{
			IFSConnectorConfiguration config;

			public IFSOperationTask()
			{
			}

			public IFSOperationTask(IFSConnectorConfiguration config)
			{
				this.config = config;
			}
			
			/// <summary>
			/// The as cast returns null when the stream holds an object of another type.
			/// </summary>
			private IFSConnectorConfiguration DeserializeConfig(System.Runtime.Serialization.NetDataContractSerializer serializer, string serializedConfig)
			{
				using (var ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(serializedConfig)))
				{
					ms.Position = 0;
					return serializer.ReadObject(ms) as IFSConnectorConfiguration;
				}

			}

			private OperationDescription DeserializeOperationDescription(System.Runtime.Serialization.NetDataContractSerializer serializer, string serializedOperation)
			{
				using (var ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(serializedOperation)))
				{
					ms.Position = 0;
					return serializer.ReadObject(ms) as OperationDescription;
				}
			}

			/// <summary>
			/// Entry point called through the cross-domain proxy: rebuilds configuration, operation
			/// and trinket dictionary from strings, runs ExecuteOperation, and returns the result
			/// as JSON or null when there is none. The deserialized configuration replaces the
			/// field, so this must happen before ExecuteOperation reads it.
			/// </summary>
			public string ExecuteOperationWhileInOtherDomain(string serializedOperation, string serializedConfig, string serializedTrinketDictionary, string username, string password)
			{
				System.Runtime.Serialization.NetDataContractSerializer serializer =
					new System.Runtime.Serialization.NetDataContractSerializer();

				config = DeserializeConfig(serializer, serializedConfig);
				OperationDescription operation = DeserializeOperationDescription(serializer, serializedOperation);
				
				var jsonSerializer = new JsonTrinketSerializer(new JsonTrinketEngineConverter());

				TrinketDictionary trinketDictionary = jsonSerializer.Deserialize<TrinketDictionary>(serializedTrinketDictionary);
				
				Trinket result = ExecuteOperation(operation, trinketDictionary, username, password);

				if (result == null) return null; 
				
				// Execute reads the result back under the same "result" key.
				TrinketDictionary returnTrinket = new TrinketDictionary("result", result);

				StringBuilder sb = new StringBuilder();
				using (TextWriter textWriter = new StringWriter(sb))
				{
					jsonSerializer.Serialize(returnTrinket, textWriter);
				}
				return sb.ToString();
			}
			/// <summary>
			/// Applies per-call credentials to the shared config, dispatches on the concrete
			/// operation type, and restores the original credentials in finally, even when the call
			/// throws. Every exception, including the type check below, is rethrown as
			/// IFSExectionFailureException carrying the messages of the whole inner chain.
			/// </summary>
			public Trinket ExecuteOperation(OperationDescription operation, ITrinketSpace trinkets, string username, string password)
			{
				// Saved before the try so the finally block can restore them whatever happens
				// inside.
				var oldHolders = new Tuple<string, string>(config.UserId, config.Password);

				try
				{
					if (!(operation is IFSOperationDescription))
					{
						throw new InvalidOperationException();
					}

					// A null, empty or whitespace username keeps the configured credentials, and
					// the password argument is then not applied.
					if (!String.IsNullOrWhiteSpace(username))
					{
						config.UserId = username;
						config.Password = password;
					}
					
					ITableTrinketFactory tableFactory = TableTrinketFactory.StoreInMemoryFactory();
					// No treasurer is available here, so the converters receive null.
					ITreasurer treasurer = null;

					// Subtypes of IFSOperationDescription that match none of the three cases yield
					// a text trinket rather than an error.
					switch (operation)
					{
						case IFSLogicalUnitStandardMethodDescription standardMethod:
						{
							return ExecuteStandardMethod(standardMethod, trinkets, treasurer, tableFactory);
						}
						case IFSFunctionCallDescription functionCall:
						{
							return ExecuteFunctionCall(functionCall,  trinkets, treasurer, tableFactory);
						}
						case IFSProcedureCallDescription procedureCall:
						{
							return ExecuteProcedure(procedureCall, trinkets, treasurer, tableFactory);
						}
						default:
						{
							return StringTrinket.Create("invalid operation");
						}
					}
				}
				catch (Exception ex)
				{
					throw new IFSExectionFailureException(GetFullMessage(ex));
				}
				finally
				{
					config.UserId = oldHolders.Item1;
					config.Password = oldHolders.Item2;
				}
			}

			private static FndConnection GetFndConnection(IFSConnectorConfiguration config)
			{
				var conn = new FndConnection(config.Server, config.UserId, config.Password)
				{
					InteractiveMode = false,
					DebugSettings =
					{
						WriteTraceLogFile = config.DebugSettings.WriteTraceLogFile,
						TraceLogFilePath = config.DebugSettings.TraceLogFilePath,
						WriteSqlTraceFile = config.DebugSettings.WriteSqlTraceFile,
						ServerTraceEnabled = config.DebugSettings.ServerTraceEnabled,
						DebugMode = config.DebugSettings.DebugMode
					}
				};
				
				if (!conn.GetType().Assembly.FullName.Contains("4.52.10.0"))
				{
					throw new Exception("Wrong version of IFS AP loaded, expected 4.52.10.0 (IFS 10), got " + conn.GetType().Assembly.GetName().Version);
				}

				return conn;
			}

			/// <summary>
			/// Flags are checked in the order New, Remove, Modify and the first one set decides;
			/// with none set a text trinket is returned rather than an error.
			/// </summary>
			private Trinket ExecuteStandardMethod(IFSLogicalUnitStandardMethodDescription standardMethod, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
			{
				var conn = GetFndConnection(config);

				if (standardMethod.IsNew)
				{
					return ExecuteNewMethod(conn, standardMethod, trinkets, treasurer, tableTrinketFactory);
				}

				if (standardMethod.IsRemove)
				{
					return ExecuteRemoveMethod(conn, standardMethod, trinkets);
				}

				if (standardMethod.IsModify)
				{
					return ExecuteModifyMethod(conn, standardMethod, trinkets);
				}

				return StringTrinket.Create("Something is not right");
			}

			/// <summary>
			/// Builds an FndDataRow with OBJID and OBJVERSION, a column per key field from the
			/// New__Key input's nested parameters, a column per other input, and columns for
			/// outputs not already present, then calls the package's New base method and commits.
			/// Every column of the row after the call becomes a field of the returned record
			/// trinket, so values filled by the server come back under their identifiers.
			/// </summary>
			private Trinket ExecuteNewMethod(FndConnection connection, IFSLogicalUnitStandardMethodDescription standardMethod, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableTrinketFactory)
			{
				FndDataRow row = new FndDataRow();
				row.Columns.Add("OBJID", FndAttributeType.FndTextAttribute);
				row.Columns.Add("OBJVERSION", FndAttributeType.FndTextAttribute);

				// The key group is required; without it the call stops before anything reaches the
				// server.
				if (standardMethod.Inputs.FirstOrDefault(inp => inp.Identifier == "New__Key") == null)
				{
					throw new ArgumentNullException(nameof(standardMethod), "Missing key for New__ operation");
				}
				// Key values are assigned regardless of RuntimeMode, unlike the other inputs
				// below.
				foreach (var keyValuePairParamDesc in standardMethod.Inputs.Where(input => input.Identifier == "New__Key").SelectMany(a => a.InputParameterDescriptions))
				{
					row.Columns.Add(keyValuePairParamDesc.Identifier, FndAttributeType.FndTextAttribute);
					row[keyValuePairParamDesc.Identifier].Assign(new FndTextAttribute(keyValuePairParamDesc.RuntimeValue.GetRuntimeValue(trinkets)));
				}

				foreach (var inputParameterDescription in standardMethod.Inputs.Where(input => input.Identifier != "New__Key"))
				{
					row.Columns.Add(inputParameterDescription.Identifier, FndAttributeType.FndTextAttribute);
					// Ignored inputs still get a column but no assigned value.
					if (inputParameterDescription.RuntimeValue.Mode != RuntimeMode.Ignore)
					{
						row[inputParameterDescription.Identifier].Assign(new FndTextAttribute(inputParameterDescription.RuntimeValue.GetRuntimeValue(trinkets)));
					}
				}
				
				foreach (var outputParameterDescription in standardMethod.Outputs)
				{
					// Outputs that already exist as input or key columns are skipped, so no name
					// is added twice.
					if (row.Columns[outputParameterDescription.Identifier] == null)
					{
						row.Columns.Add(outputParameterDescription.Identifier, FndAttributeType.FndTextAttribute);	
					}
				}

				var command = new FndPLSQLBaseMethodCommand(connection, FndBaseMethodType.FndBaseMethodTypeNew, standardMethod.PackageName, standardMethod.Identifier, row);
				command.ExecuteNonQuery();
				new FndPLSQLCommand(connection, "COMMIT").ExecuteNonQuery();
				
				Dictionary<string, Trinket> newTrinkets = new Dictionary<string, Trinket>();
				// Each column is converted from its value type and string form.
				for (int i = 0; i < row.Count; i++)
				{
					newTrinkets.Add(row[i].Name, DLLConverter.ConvertToTrinket(row[i].GetValueType(), row[i].ToString(), treasurer, tableTrinketFactory));
				}

				return new RecordTrinket(newTrinkets);
			}

			/// <summary>
			/// Finds OBJID and OBJVERSION with a SELECT on the package name minus "_API", filtering
			/// on every input as a bound parameter, then calls Remove with only those two columns.
			/// Example: package CUSTOMER_INFO_API with inputs CUSTOMER_ID and COMPANY gives "SELECT
			/// OBJID, OBJVERSION FROM CUSTOMER_INFO WHERE CUSTOMER_ID = :p1 AND COMPANY = :p2".
			/// </summary>
			private Trinket ExecuteRemoveMethod(FndConnection connection, IFSLogicalUnitStandardMethodDescription standardMethod, ITrinketSpace trinkets)
			{
				FndPLSQLSelectCommand objIdSelect = new FndPLSQLSelectCommand(connection);
				string selectBase = "SELECT OBJID, OBJVERSION FROM " + standardMethod.PackageName.Replace("_API", "") + " WHERE ";

				string selectArguments = "";
				int count = 1;
				foreach (var inputParameterDescription in standardMethod.Inputs)
				{
					if (selectArguments.Length > 0)
					{
						selectArguments += " AND ";
					}

					selectArguments +=
						$"{inputParameterDescription.Identifier} = :p{count}";

					// Values are bound as text parameters; only the identifiers are written into
					// the SQL text.
					objIdSelect.BindVariables.Add(new FndBindVariable(FndBindVariableDirection.FndBindVariableDirectionIn, "p" + count, new FndTextAttribute(inputParameterDescription.RuntimeValue.GetRuntimeValue(trinkets))));
					
					count++;
				}

				selectBase += selectArguments;

				objIdSelect.CommandText = selectBase;

				var result = objIdSelect.ExecuteReader();

				// Finding no match throws instead of returning false; when several rows match,
				// only the first is used.
				if (result.Rows.Count == 0)
				{
					throw new Exception("REMOVE__ failed. Object to remove not found.");
				}

				string objId = result.Rows[0]["OBJID"].ToString();
				string objVersion = result.Rows[0]["OBJVERSION"].ToString();

				FndDataRow row = new FndDataRow();
				row.Columns.Add("OBJID", FndAttributeType.FndTextAttribute);
				row.Columns.Add("OBJVERSION", FndAttributeType.FndTextAttribute);

				row["OBJID"].Assign(new FndTextAttribute(objId));
				row["OBJVERSION"].Assign(new FndTextAttribute(objVersion));

				// Errors from the remove call or the commit are caught and returned as
				// BooleanTrinket.False without detail.
				try
				{
					var command = new FndPLSQLBaseMethodCommand(connection, FndBaseMethodType.FndBaseMethodTypeRemove, standardMethod.PackageName, standardMethod.Identifier, row);
					command.ExecuteNonQuery();
					new FndPLSQLCommand(connection, "COMMIT").ExecuteNonQuery();

					return BooleanTrinket.True;
				}
				catch
				{
					return BooleanTrinket.False;
				}
			}

			/// <summary>
			/// Same lookup as removal, except the WHERE clause uses only the nested parameters of
			/// the Modify__Key input; the other inputs and the outputs then become row columns as
			/// in the New path before Modify runs. Returns a boolean trinket, not the row.
			/// </summary>
			private Trinket ExecuteModifyMethod(FndConnection connection, IFSLogicalUnitStandardMethodDescription standardMethod, ITrinketSpace trinkets)
			{
				FndPLSQLSelectCommand objIdSelect = new FndPLSQLSelectCommand(connection);
				
				string selectBase = "SELECT OBJID, OBJVERSION FROM " + standardMethod.PackageName.Replace("_API", "") + " WHERE ";
				
				string selectArguments = "";
				int count = 1;
				// The key group is checked before any query text is built.
				if (standardMethod.Inputs.FirstOrDefault(inp => inp.Identifier == "Modify__Key") == null)
				{
					throw new ArgumentNullException(nameof(standardMethod), "Missing key for Modify__ operation");
				}
				foreach (var inputParameterDescription in standardMethod.Inputs.Where(input => input.Identifier == "Modify__Key").SelectMany(a => a.InputParameterDescriptions))
				{
					if (selectArguments.Length > 0)
					{
						selectArguments += " AND ";
					}

					selectArguments +=
						$"{inputParameterDescription.Identifier} = :p{count}";
					
					objIdSelect.BindVariables.Add(new FndBindVariable(FndBindVariableDirection.FndBindVariableDirectionIn, "p" + count, new FndTextAttribute(inputParameterDescription.RuntimeValue.GetRuntimeValue(trinkets))));
					
					count++;
				}
				
				selectBase += selectArguments;

				objIdSelect.CommandText = selectBase;
				
				var result = objIdSelect.ExecuteReader();

				if (result.Rows.Count == 0)
				{
					throw new Exception("MODIFY__ failed. Object to modify not found.");
				}

				string objId = result.Rows[0]["OBJID"].ToString();
				string objVersion = result.Rows[0]["OBJVERSION"].ToString();

				FndDataRow row = new FndDataRow();
				row.Columns.Add("OBJID", FndAttributeType.FndTextAttribute);
				row.Columns.Add("OBJVERSION", FndAttributeType.FndTextAttribute);

				row["OBJID"].Assign(new FndTextAttribute(objId));
				row["OBJVERSION"].Assign(new FndTextAttribute(objVersion));
				
				foreach (var inputParameterDescription in standardMethod.Inputs.Where(input => input.Identifier != "Modify__Key"))
				{
					row.Columns.Add(inputParameterDescription.Identifier, FndAttributeType.FndTextAttribute);
					if (inputParameterDescription.RuntimeValue.Mode != RuntimeMode.Ignore)
					{
						row[inputParameterDescription.Identifier].Assign(new FndTextAttribute(inputParameterDescription.RuntimeValue.GetRuntimeValue(trinkets)));
					}
				}
				
				foreach (var outputParameterDescription in standardMethod.Outputs)
				{
					if (row.Columns[outputParameterDescription.Identifier] == null)
					{
						row.Columns.Add(outputParameterDescription.Identifier, FndAttributeType.FndTextAttribute);	
					}
				}

				// As with removal, errors from the modify call or the commit become
				// BooleanTrinket.False.
				try
				{
					var command = new FndPLSQLBaseMethodCommand(connection, FndBaseMethodType.FndBaseMethodTypeModify, standardMethod.PackageName, standardMethod.Identifier, row);
					command.ExecuteNonQuery();
					new FndPLSQLCommand(connection, "COMMIT").ExecuteNonQuery();

					return BooleanTrinket.True;
				}
				catch
				{
					return BooleanTrinket.False;
				}
			}

			/// <summary>
			/// Builds PL/SQL that calls the function with positional bind variables named p plus
			/// each parameter's Position, binds inputs, outputs and the return value, runs it
			/// without a commit, and converts the results to trinkets. For a record-returning
			/// function, each field of the returned record is copied into its own bind variable.
			/// </summary>
			private Trinket ExecuteFunctionCall(IFSFunctionCallDescription functionCall, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableFactory)
			{
				var conn = GetFndConnection(config);

				// Union on anonymous types drops entries equal in all five properties. The
				// argument list below follows this list's order, inputs first and then outputs,
				// not the Position values.
				var ordered = functionCall.Inputs.OfType<IFSInputParameterDescription>()
					.Select(a => new
					{
						Identifier = a.Identifier,
						OracleDbType = a.OracleDbType,
						Direction = a.InOut,
						Position = a.Position,
						ArgumentType = a.ArgumentType
					})
					.Union(functionCall.Outputs.OfType<IFSOutputParameterDescription>()
						.Select(b =>
							new
							{
								Identifier = b.Identifier,
								OracleDbType = b.OracleDbType,
								Direction = b.InOut,
								Position = b.Position,
								ArgumentType = b.ArgumentType
							}))
					.ToList();

				string sqlCommandText;
				// For a record function the block declares retval_ with the record type, runs
				// "retval_ := <global identifier>(:p1,:p2);" and then one ":FIELD :=
				// retval_.FIELD;" line per record field.
				if (functionCall.ReturnsRecord)
				{
					sqlCommandText = "DECLARE \r\nretval_ " + functionCall.RecordParameterDescription.ComplexType + "; \r\nBEGIN \r\nretval_ := "
						+ functionCall.GetGlobalIdentifier() + "(" + string.Join(",", ordered.Where(p => p.ArgumentType != IFSParameterArgumentType.ReturnValue).Select(p => ":p" + p.Position)) + ");\r\n"
						+ string.Join("\r\n", functionCall.RecordParameterDescription.ComplexContents.Select(cc => ":" + cc.Identifier + " := retval_." + cc.Identifier + ";"))
						+ "\r\nEND;";
				}
				else
				{
					// Example: inputs at positions 1 and 2 plus a return value named RESULT give
					// ":RESULT :=  <global identifier>(:p1,:p2)"; without a return value the text
					// starts with a space.
					var argumentList = string.Join(",", ordered.Where(p => p.ArgumentType != IFSParameterArgumentType.ReturnValue).Select(p => ":p" + p.Position));
					
					var preValue = "";
					if (ordered.Any(p => p.ArgumentType == IFSParameterArgumentType.ReturnValue))
					{
						preValue = ":" + ordered.First(p => p.ArgumentType == IFSParameterArgumentType.ReturnValue).Identifier + " := ";
					}
					
					sqlCommandText = $"{preValue} {functionCall.GetGlobalIdentifier()}({argumentList})";
				}
				
				FndPLSQLCommand method = new FndPLSQLCommand(conn, sqlCommandText);

				// Return-value entries are skipped here and bound by name after this loop.
				foreach (var p in ordered) 
				{
					if (p.ArgumentType != IFSParameterArgumentType.ReturnValue)
					{
						FndBindVariableDirection direction = StringToDirection(p.Direction);

						FndAttribute attr = TypeConversion.CreateFndAttributeFromOracleDbType(p.OracleDbType);

						method.BindVariables.Add(new FndBindVariable(direction, "p" + p.Position,
							attr));

						// Any non-OUT entry, including one that came from the outputs list, must
						// have an input with the same identifier, whose runtime value is parsed
						// into the bind attribute.
						if (direction != FndBindVariableDirection.FndBindVariableDirectionOut)
						{
							var input = functionCall.Inputs.FirstOrDefault(inp => inp.Identifier == p.Identifier);

							if (input == null)
							{
								throw new Exception("Input does not contain parameter " + p.Identifier);
							}

							attr.Parse(input.RuntimeValue.GetRuntimeValue(trinkets));
						}
					}
				}

				// Record fields are bound as OUT variables named after the field, matching the
				// :FIELD targets in the block text.
				if (functionCall.ReturnsRecord)
				{
					foreach (var param in
						functionCall.RecordParameterDescription.ComplexContents.OfType<IFSOutputParameterDescription>())
					{
						method.BindVariables.Add(new FndBindVariable(FndBindVariableDirection.FndBindVariableDirectionOut, param.Identifier, TypeConversion.CreateFndAttributeFromOracleDbType(param.OracleDbType)));
					}
				}
				else if (ordered.Any(p => p.ArgumentType == IFSParameterArgumentType.ReturnValue))
				{
					var returnValue = ordered.First(p => p.ArgumentType == IFSParameterArgumentType.ReturnValue);
					method.BindVariables.Add(new FndBindVariable(StringToDirection(returnValue.Direction), returnValue.Identifier, 
						TypeConversion.CreateFndAttributeFromOracleDbType(returnValue.OracleDbType))
					);
				}

				method.ExecuteNonQuery();
				if (!functionCall.Outputs.Any())
					return null;


				if (functionCall.ReturnsRecord)
				{
					TrinketDictionary newTrinkets = new TrinketDictionary();
						
					// Every bind that is not pure IN becomes a record field keyed by its bind
					// name, such as "p3" or a record field identifier.
					foreach (FndBindVariable bind in method.BindVariables)
					{
						if (bind.Direction != FndBindVariableDirection.FndBindVariableDirectionIn)
						{
							newTrinkets.Add(bind.Name, DLLConverter.ConvertToTrinket(
								bind.Value.GetValueType(),
								TypeConversion.GetValueFromAttribute(bind.Value), treasurer, tableFactory));
						}
					}

					return new RecordTrinket(newTrinkets);
				}
				else
				{
					// Reads the bind named after the first output's identifier; of the binds added
					// here, only the return value and record fields are named by identifier.
					var variable = method.BindVariables[functionCall.Outputs.First().Identifier];

					return DLLConverter.ConvertToTrinket(variable.Value.GetValueType(),
						TypeConversion.GetValueFromAttribute(variable.Value), treasurer, tableFactory);	
				}
			}

			/// <summary>
			/// Case-insensitive; anything other than IN or OUT, such as "IN OUT", maps to in-out. A
			/// null value throws on ToUpper.
			/// </summary>
			private static FndBindVariableDirection StringToDirection(string inout)
			{
				switch (inout.ToUpper())
				{
					case "IN": return FndBindVariableDirection.FndBindVariableDirectionIn;
					case "OUT": return FndBindVariableDirection.FndBindVariableDirectionOut;
					default: return FndBindVariableDirection.FndBindVariableDirectionInOut;
				}
			}

			/// <summary>
			/// Calls PACKAGE.PROCEDURE with bind variables named after each identifier, ordered by
			/// Position, commits, then converts outputs: none gives null, one gives that value's
			/// trinket, more give a record trinket keyed by identifier.
			/// </summary>
			private Trinket ExecuteProcedure(IFSProcedureCallDescription procedure, ITrinketSpace trinkets, ITreasurer treasurer, ITableTrinketFactory tableFactory)
			{
				var conn = GetFndConnection(config);

				var outputArguments = procedure.Outputs.OfType<IFSOutputParameterDescription>().ToList()
					.Select(p => new { Identifier = p.Identifier, Position = p.Position });
				var inputArguments = procedure.Inputs.OfType<IFSInputParameterDescription>().ToList()
					.Select(p => new { Identifier = p.Identifier, Position = p.Position });

				// Union on Identifier and Position passes a parameter listed as both input and
				// output only once. Example: output RESULT at 3 and inputs A at 1 and B at 2 give
				// "PKG.PROC(:A,:B,:RESULT)".
				var arguments = outputArguments.Union(inputArguments).OrderBy(p => p.Position).Select(p => ":" + p.Identifier);

				var argumentList = string.Join(",", arguments);

				string sqlCommandText = $"{procedure.PackageName}.{procedure.Identifier}({argumentList})";
				
				FndPLSQLCommand method = new FndPLSQLCommand(conn, sqlCommandText);

				foreach (var input in procedure.Inputs.OfType<IFSInputParameterDescription>()) //Taking inputs from flow to oracle
				{
					var attr = TypeConversion.CreateFndAttributeFromOracleDbType(input.OracleDbType);
					string convVal = input.RuntimeValue.GetRuntimeValue(trinkets);
					// When the Oracle type maps to no attribute, no value is parsed and the bind
					// is added with a null attribute.
					if (attr != null)
					{
						attr.Parse(convVal);
					}
					else if (attr?.TryParse(convVal, out object convertedVal) == true)
					{
						attr.Parse(convVal);
					}

					method.BindVariables.Add(new FndBindVariable(StringToDirection(input.InOut), input.Identifier, attr));
				}

				foreach (var output in procedure.Outputs.OfType<IFSOutputParameterDescription>())
				{
					// Only pure OUT outputs are bound here; IN OUT outputs rely on the input loop
					// above having bound the same identifier.
					if (output.InOut.Equals("OUT", StringComparison.OrdinalIgnoreCase))
					{
						method.BindVariables.Add(new FndBindVariable(FndBindVariableDirection.FndBindVariableDirectionOut, output.Identifier, TypeConversion.CreateFndAttributeFromOracleDbType(output.OracleDbType)));	
					}
				}
				
				method.ExecuteNonQuery();
				// Procedure calls are committed, function calls are not.
				new FndPLSQLCommand(conn, "COMMIT").ExecuteNonQuery();
				
				if (!procedure.Outputs.Any())
					return null;
				if (procedure.Outputs.Count == 1)
				{
					var variable = method.BindVariables[procedure.Outputs.First().Identifier];

					return DLLConverter.ConvertToTrinket(variable.Value.GetValueType(),
						TypeConversion.GetValueFromAttribute(variable.Value), treasurer, tableFactory);
				}
				else
				{
					Dictionary<string, Trinket> newTrinkets = new Dictionary<string, Trinket>();
					
					//Moving data from IFS to Flow
					foreach (var outParam in procedure.Outputs)
					{
						var bind = method.BindVariables[outParam.Identifier];

						Trinket trinket = DLLConverter.ConvertToTrinket(
							bind.Value.GetValueType(),
							TypeConversion.GetValueFromAttribute(bind.Value),
							treasurer, tableFactory);

						newTrinkets.Add(outParam.Identifier, trinket);
					}
					return new RecordTrinket(newTrinkets);
				}
			}

			/// <summary>
			/// Runs an empty PL/SQL command on a new non-interactive connection and judges the
			/// credentials by how it fails. Returns false only for an FndSystemException whose
			/// inner exception is exactly FndSecurityException; other FndSystemException cases
			/// return true, and other exception types propagate.
			/// </summary>
			public bool TestCredentials(string server, string user, string password)
			{
				try
				{
					var conn = new FndConnection(server, user, password)
					{
						InteractiveMode = false
					};

					new FndPLSQLCommand(conn, "").ExecuteNonQuery();
				}
				catch (FndSystemException ex)
				{
					// Exact type comparison, so a subclass of FndSecurityException does not count.
					if (ex.InnerException?.GetType() == typeof(FndSecurityException))
					{
						return false;
					}
				}

				return true;
			}

			/// <summary>
			/// Joins the messages of the exception and each nested inner exception with CRLF,
			/// outermost first, e.g. "Outer\r\nInner".
			/// </summary>
			private static string GetFullMessage(Exception ex)
			{
				if (ex.InnerException != null)
				{
					return ex.Message + "\r\n" + GetFullMessage(ex.InnerException);
				}

				return ex.Message;
			}
		}
	}
}
