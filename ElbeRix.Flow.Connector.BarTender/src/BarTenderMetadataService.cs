/*
 * Builds the design-time metadata for a BarTender print connector: a tree of .btw label documents
 * under a configured folder, the operations offered on that tree, and the parameter list of a
 * chosen operation. GetRootNodes and GetParameters both read the connector configuration from the
 * request dictionary and pick the design-time identity when its user is set, otherwise the
 * run-time identity. Both then do their work inside BarTenderConnector.WhileImpersonated. Folder
 * problems become tree nodes carrying a message instead of exceptions. Document parameters come
 * from opening the file in a BarTender print engine and mapping its substrings and database
 * connections to input descriptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.BarTender.Contracts;
using ElbeRix.Flow.Connector.BarTender.Model;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.BarTender
{
	/// <summary>
	/// GetChildNodes and GetOperations return empty results, so the client receives the whole
	/// folder tree and every root operation from GetRootNodes in one call.
	/// </summary>
	public class BarTenderMetadataService : IApiConnectorMetadataService
	{
		public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
		{
			var config = ConnectorConfiguration.FromDictionary<BarTenderConnectorConfiguration>(request.Configuration);

			// A user that is null, empty or whitespace counts as unset. For example, a
			// DesignTimeIdentity with User "" falls back to RunTimeIdentity.
			Identity effectiveIdentity = string.IsNullOrWhiteSpace(config.DesignTimeIdentity.User)
				? config.RunTimeIdentity
				: config.DesignTimeIdentity;

			return BarTenderConnector.WhileImpersonated(effectiveIdentity, () => 
				new GetRootNodesResponse
				{
					ApiTreeNodes = new List<ApiTreeNode>
					{
						new ApiTreeNode("root", "BarTender")
						{
							// The folder scan runs inside the impersonation lambda, so file-system
							// access uses the chosen identity's rights.
							ChildNodes = GetPrintDocuments(config, config.PathToBtws),
							Operations = new List<OperationDescription>
							{
								new EmbeddedPrintBarTenderDocument(),
								new XmlScriptOperation(true, "Print from BTXML script (from file)")
								{
									Inputs = XmlScriptOperation.GetInputParameterDescriptions(true),
									Outputs = XmlScriptOperation.GetOutputParameterDescriptions()
								},
								new XmlScriptOperation(false, "Print from BTXML script (from string)")
								{
									Inputs = XmlScriptOperation.GetInputParameterDescriptions(false),
									Outputs = XmlScriptOperation.GetOutputParameterDescriptions()
								},
								new ListPrintersOperation
								{
									Inputs = ListPrintersOperation.GetInputParameterDescriptions(),
									Outputs = ListPrintersOperation.GetOutputParameterDescriptions()
								}
							}
						}
					}
				});
		}

		private static List<ApiTreeNode> GetPrintDocuments(BarTenderConnectorConfiguration config, string pathToBtws)
		{
			try
			{
				// A blank path produces a single informational node instead of a folder tree.
				if (string.IsNullOrWhiteSpace(pathToBtws))
				{
					return new List<ApiTreeNode>
					{
						new ApiTreeNode("id", "'Path to look for .btw files in' not specified")
					};
				}
				var directoryInfo = new DirectoryInfo(config.PathToBtws);
				if (!directoryInfo.Exists)
				{
					return new List<ApiTreeNode>
					{
						new ApiTreeNode("id",
							$"Directory '{directoryInfo}' not found")
					};
				}

				// Only the configured folder's own .btw files become operations on the "Print
				// document" node, because GetFiles is not recursive here. Subfolders are added
				// separately by BuildTree.
				return new List<ApiTreeNode>
				{
					new DirectoryNode("Print document")
					{
						FullName = config.PathToBtws,
						Operations = directoryInfo.GetFiles("*.btw")
							.Select(f => new PrintBarTenderDocument(f.Name, f.Name, f.FullName)).ToList<OperationDescription>(),
						ChildNodes = BuildTree(directoryInfo)
					}
				};
			}
			catch (Exception e)
			{
				// Any exception, including one thrown deep inside BuildTree, replaces the whole
				// tree with one node showing the exception message.
				return new List<ApiTreeNode>
				{
					new ApiTreeNode("id", e.Message)
				};
			}
		}

		/// <summary>
		/// Always returns an empty array, because GetRootNodes has already delivered all child
		/// nodes.
		/// </summary>
		public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
		{
			return new GetChildNodesResponse
			{
				ApiTreeNodes = new ApiTreeNode[]
				{

				}
			};
		}

		public GetOperationsResponse GetOperations(GetOperationsRequest request)
		{
			return new GetOperationsResponse
			{
				Operations = new List<OperationDescription>()
			};
		}

		/// <summary>
		/// The operation type is tested in order: embedded document, file document, then XML
		/// script. The first match returns, and any other operation gets an empty parameter list.
		/// </summary>
		public GetParametersResponse GetParameters(GetParametersRequest request)
		{
			var config = ConnectorConfiguration.FromDictionary<BarTenderConnectorConfiguration>(request.Configuration);

			Identity effectiveIdentity = string.IsNullOrWhiteSpace(config.DesignTimeIdentity.User)
				? config.RunTimeIdentity
				: config.DesignTimeIdentity;

			return BarTenderConnector.WhileImpersonated(effectiveIdentity, () => 
			{
				if (request.Operation is EmbeddedPrintBarTenderDocument embeddedPrintBarTenderDocument)
				{
					// The GUID in "N" format (32 hex digits, no hyphens) keeps each temp file name
					// unique, so concurrent requests do not collide.
					var tempFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".btw");
					try
					{
						embeddedPrintBarTenderDocument.FileInputRequirement.SaveFile(tempFileName);
						return LoadParametersFromDocument(tempFileName);
					}
					finally
					{
						// Any failure to delete the temp file is swallowed, so it cannot replace
						// the loaded parameters or an exception already in flight.
						try
						{
							System.IO.File.Delete(tempFileName);
						}
						catch
						{
						}
					}
				}
				if (request.Operation is PrintBarTenderDocument printBarTenderDocument)
				{
					return LoadParametersFromDocument(printBarTenderDocument.FullName);
				}

				// Union merges inputs and outputs into one list and drops entries that compare
				// equal.
				if (request.Operation is XmlScriptOperation xmlScriptOperation)
					return new GetParametersResponse
					{
						Parameters = XmlScriptOperation.GetInputParameterDescriptions(xmlScriptOperation.PrintFromFile)
							.Union<MethodParameterDescription>(XmlScriptOperation.GetOutputParameterDescriptions()).ToList()
					};

				return new GetParametersResponse
				{
					Parameters = new List<MethodParameterDescription>()
				};
			});
		}

		private static GetParametersResponse LoadParametersFromDocument(string pathToDocument)
		{
			// The using block disposes the engine even if opening or reading the document throws.
			using (var engine = new Seagull.BarTender.Print.Engine(true))
			{
				var document = engine.Documents.Open(pathToDocument);
				var documentParameters = new List<MethodParameterDescription>();
				// The default print inputs always come first, ahead of any document-specific
				// parameters.
				documentParameters.AddRange(PrintBarTenderDocument.GetDefaultInputParameterDescriptions());

				// One counter feeds both substring groups, and it advances while ToList runs. With
				// two prompted substrings the ids are id_0 and id_1, and database substrings then
				// start at id_2.
				var index = 0;
				var subStrings = document.SubStrings.Where(s => s.Type == Seagull.BarTender.Print.SubstringType.Prompted)
					.Select(s => new InputParameterDescription("id_" + index++, s.Name, false)
					{
						DotNetType = typeof(string)
					}).ToList();
				// The "Embedded Data" record is added only when the document has at least one
				// prompted substring.
				if (subStrings.Any())
				{
					var @group = new InputParameterDescription("ediiA79AD2415AD246B18F22D57FBBC1B62D", "Embedded Data",
						WorkflowVariable.VariableType.Record, subStrings.ToList<MethodParameterDescription>(), false);
					documentParameters.Add(@group);
				}

				// Database substrings are offered as plain fields only when the document has no
				// database connections at all.
				if (document.DatabaseConnections.Count == 0)
				{
					var substringParams = document.SubStrings.Where(s => s.Type == Seagull.BarTender.Print.SubstringType.Database)
						.Select(s => new InputParameterDescription("id_" + index++, s.Name, false)
						{
							DotNetType = typeof(string)
						}).ToList();
					if (substringParams.Any())
					{
						var @group = new InputParameterDescription("dsiiB61AC24E14A776C11A41321FAB14B941", "Data source",
							WorkflowVariable.VariableType.Record, substringParams.ToList<MethodParameterDescription>(), false);
						documentParameters.Add(@group);
					}
				}

				// Each text-file connection gets its own description. Identifiers carry no suffix
				// for the first, then "1", "2" and so on.
				var textFiles = document.DatabaseConnections.OfType<Seagull.BarTender.Print.Database.TextFile>().ToList();
				var textFileIndex = 0;
				foreach (var dbc in textFiles)
				{
					var tfc = ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.GetInputParameterDescription("tdii268BFD2294C348A5A8C8F90AEA78E26C" + (textFileIndex <= 0 ? "" : textFileIndex.ToString()), "Text file database (" + dbc.Name + ")", false, typeof(ElbeRix.Flow.Connector.BarTender.Model.TextFileDatabaseConnection), null, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
					textFileIndex++;
					// The record uses custom mapping, and its fields are pre-filled as constants
					// with the settings stored in the document.
					tfc.RuntimeValue = RuntimeConfigurationBuilder.CustomRecordMapping;
					tfc.InputParameterDescriptions.GetByIdentifier("FileName").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.FileName);
					tfc.InputParameterDescriptions.GetByIdentifier("Delimitation").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.Delimitation);
					// A delimiter of "\0" is treated as no delimiter and left unassigned with an
					// empty value.
					tfc.InputParameterDescriptions.GetByIdentifier("FieldDelimiter").RuntimeValue = dbc.FieldDelimiter == "\0" ? RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Unassigned, "") : RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.FieldDelimiter);
					tfc.InputParameterDescriptions.GetByIdentifier("NumberOfFields").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.NumberOfFields);
					tfc.InputParameterDescriptions.GetByIdentifier("UseFieldNamesFromFirstRecord").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.UseFieldNamesFromFirstRecord);

					// The table columns come from the field names used across all of the
					// document's connections, so every text-file description gets the same column
					// list.
					var tableCp = document.DatabaseConnections.UsedDatabaseFieldNames.Select(s =>
							new InputParameterDescription(s, s, WorkflowVariable.VariableType.String, new MethodParameterDescription[0], false)
							{
								DotNetTypeName = "System.String"
							
							})
						.ToList();

					tfc.ComplexContents.Add(new InputParameterDescription("ftiA44B7118A17B481492DC9CABF93C3C8B",
						"Flow table", WorkflowVariable.VariableType.Table, tableCp.ToList<MethodParameterDescription>(), false));
					documentParameters.Add(tfc);
				}

				// Every non-text-file connection is described with its mode set to Unassigned. Its
				// Name, SQLStatement, FileName and Server are still pre-filled as constants from
				// the document.
				var otherParameters = document.DatabaseConnections.Where(dbc => dbc.Type != Seagull.BarTender.Print.Database.DatabaseType.TextFile).ToList();
				
				var otherIndex = 0;
				foreach (var dbc in otherParameters)
				{
					// The suffix follows the same rule as text files: none for the first, then
					// "1", "2" and so on.
					var otherC = ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.GetInputParameterDescription("diiA8BA334A71AD4C66ACD94EEFE318AC97" + (otherIndex <= 0 ? "" : otherIndex.ToString()), "Database connection (" + dbc.Type + ", " + dbc.Name + ")", false, typeof(ElbeRix.Flow.Connector.BarTender.Model.DatabaseConnection), null, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
					otherIndex++;
					otherC.RuntimeValue = new RuntimeConfiguration
					{
						Mode = RuntimeMode.Unassigned
					};

					otherC.InputParameterDescriptions.GetByIdentifier("Name").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.Name);
					otherC.InputParameterDescriptions.GetByIdentifier("SQLStatement").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.SQLStatement);
					otherC.InputParameterDescriptions.GetByIdentifier("FileName").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.FileName);
					otherC.InputParameterDescriptions.GetByIdentifier("Server").RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, dbc.Server);

					documentParameters.Add(otherC);
				}

				// The document is closed without saving and the engine is stopped here. The
				// remaining steps build descriptions from model types only and no longer read the
				// document.
				document.Close(Seagull.BarTender.Print.SaveOptions.DoNotSaveChanges);
				engine.Stop();

				var printToImage =
					ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.GetInputParameterDescription("ipii0DA793ABAF8244A8BD71D27A54E8EB29", "Print to image preview", false, typeof(ElbeRix.Flow.Connector.BarTender.Model.SaveToImageSettings), null, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
				// Only fields with a non-blank default get a constant runtime value. Fields
				// without a default keep the value produced by the converter.
				foreach (var i in printToImage.InputParameterDescriptions)
				{
					if (!string.IsNullOrWhiteSpace(i.DefaultValue))
					{
						i.RuntimeValue = RuntimeConfigurationBuilder.WithValue(RuntimeConfigurationBuilder.Constant, i.DefaultValue);
					}
				}

				// The preview group as a whole starts unassigned, so it takes effect only if the
				// user maps it.
				printToImage.RuntimeValue.Mode = RuntimeMode.Unassigned;
				documentParameters.Add(printToImage);
				// The single output is the "Value" description built from OperationResult<string>.
				documentParameters.Add(ElbeRix.Flow.ApiConnector.AssemblyApi.DLLConverter.GetOutputParamterDescription("Value", "Value", typeof(ElbeRix.Flow.ApiConnector.OperationResult<string>), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public));

				return new GetParametersResponse
				{
					Parameters = documentParameters
				};
			}
		}

		/// <summary>
		/// Yields exactly three types, in this order, each time it is enumerated.
		/// </summary>
		public IEnumerable<Type> ContractTypes
		{
			get
			{
				yield return typeof(PrintBarTenderDocument);
				yield return typeof(DirectoryNode);
				yield return typeof(XmlScriptOperation);
			}
		}

		#region Directory/file search / build tree

		/// <summary>
		/// Walks the folder tree depth first. Each subfolder becomes a node holding its own .btw
		/// files, and recursion stops at folders without subfolders. Any exception is left to the
		/// caller's catch block.
		/// </summary>
		private static List<ApiTreeNode> BuildTree(DirectoryInfo di)
		{
			var treeNodes = new List<DirectoryNode>(
				di.GetDirectories()
					.Select(d => new DirectoryNode(d.Name)
					{
						FullName = d.FullName,
						Operations = d.GetFiles("*.btw").Select(f =>
							new PrintBarTenderDocument(f.Name, f.Name, f.FullName)).ToList<OperationDescription>()
					}));

			foreach (var tn in treeNodes)
			{
				// Children are built from the stored full path, so each level rescans the disk for
				// its own subfolders.
				tn.ChildNodes = new List<ApiTreeNode>(BuildTree(new DirectoryInfo(tn.FullName)));
			}


			return new List<ApiTreeNode>(treeNodes);
		}

		#endregion

	}
}
