/*
 * Holds the designer settings of a machine step: an online command XML element naming a connector,
 * an offline script, a client message and a target variable name. The command is kept both as a
 * parsed element and as its string form; only the string survives serialization, so every setter
 * that edits the element writes the string back. GetOutput, FindProblemsAsync and SearchForText
 * each pick the online or offline path from the step's swimlane mode and resolve the connector
 * through the provider. They parse the command into a connector task that stays cached until the
 * provider's TempRevisionId changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.Designer;
using ElbeRix.Flow.Designer.Analysis;
using ElbeRix.Flow.Designer.CanvasItems;
using ElbeRix.Flow.Designer.Canvas.Swimlanes;
using ElbeRix.Flow.Designer.Compilation;
using ElbeRix.Flow.Designer.Search;
using ElbeRix.Flow.Designer.Util;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Scripting;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
	/// <summary>
	/// A step configuration for a machine step.
	/// </summary>
	[Serializable]
	public class MachineStepConfiguration : IStepConfiguration
	{
		/// <summary>
		/// Gets or sets the name of the variable that contains the table to
		/// iterate.
		/// </summary>
		public string IterationTableVariableName { get; set; }


		/// <summary>
		/// Gets a value determining whether the task is iterating.
		/// </summary>
		public bool IsIterating
		{
			get
			{
				return false;               // machine tasks doesn't support it currently.
			}
		}

		/// <summary>Client message (arbitrary text in the CS)</summary>
		public DesignerLocalizedString ClientMessage { get; set; }

		/// <summary>Output variable</summary>
		public string TargetVariableName { get; set; }

		/// <summary>Script to run when offline.</summary>
		public string OfflineScript { get; set; }

		private string connectorTypeName;

		/// <summary>Gets or sets the friendly name of the connector instance.</summary>
		public string ConnectorTypeName
		{
			get { return connectorTypeName; }
			set { connectorTypeName = value; }
		}


		/// <summary>
		/// Steps without a command string count as reversible; otherwise the value comes from the
		/// isReversible attribute, which must parse as a bool, and is null when the attribute is
		/// absent.
		/// </summary>
		public bool? IsReversible
		{
			get
			{
				if (!ConfiguredForOnline)
				{
					return true;
				}

				XAttribute attr = CommandElement?.Attribute("isReversible");
				return attr != null ? bool.Parse(attr.Value) : null;
			}
		}


		/// <summary>
		/// Unlike IsReversible there is no default when offline: a missing element or attribute
		/// gives null.
		/// </summary>
		public bool? IsTrigger
		{
			get
			{
				XAttribute attr = CommandElement?.Attribute("isTrigger");
				return attr != null ? bool.Parse(attr.Value) : null;
			}
		}

		/// <summary>Gets or sets the XML element that configures the step.</summary>
		public XElement CommandElement 
		{
			get
			{
				// The element field is NonSerialized, so after deserialization it is null and is
				// rebuilt from the stored string on first access, then kept.
				if ( commandElement != null ) return commandElement;
				if ( commandElementString != null ) return commandElement = XElement.Parse ( commandElementString );
				return null;
			}
			set
			{
				// Clearing the parsed task forces GetOrThrow to parse the new command on its next
				// call.
				_cachedParsed = null;
				commandElement = value;
				// Only a non-null element replaces the stored string, which ConfiguredForOnline
				// and serialization read.
				if ( value != null ) commandElementString = value.ToString ();
			}
		}

		/// <summary>Gets or sets the name of the connector instance to execute</summary>
		[XmlIgnore]
		public virtual string ConnectorInstanceName
		{
			get { return CommandElement?.Attribute ( "connector" )?.Value; }
			// Only an existing connector attribute is changed; with no such attribute the value is
			// dropped.
			set
			{
				if ( CommandElement?.Attribute ( "connector" ) != null )
				{
					CommandElement.Attribute ( "connector" ).Value = value;
					commandElementString = CommandElement.ToString ();
				}
			}
		}


		/// <summary>Gets or sets the id of the connector instance to execute.</summary>
		[XmlIgnore]
		public Guid? ConnectorId
		{
			// Null when there is no element, no attribute or a blank value; any other value must
			// be a valid Guid.
			get
			{
				if ( CommandElement?.Attribute ( "connectorId" ) == null )
				{
					return null;
				}

				if ( !string.IsNullOrWhiteSpace ( CommandElement?.Attribute ( "connectorId" ).Value ) )
				{
					return Guid.Parse ( CommandElement?.Attribute ( "connectorId" ).Value );
				}

				return null;
			}
			// Does nothing without a command element. A null value turns into an empty attribute,
			// which the getter reads back as null.
			set
			{
				if ( this.CommandElement == null )
				{
					return;
				}

				if ( this.CommandElement.Attribute ( "connectorId" ) != null )
				{
					this.CommandElement.Attribute ( "connectorId" ).Value = value.ToString () ?? "";

				}
				else
				{
					// The field can be used here because the CommandElement getter above has
					// already parsed and cached it.
					this.commandElement.Add ( new XAttribute ( "connectorId", value.ToString () ) );
				}

				this.commandElementString = this.CommandElement.ToString ();
			}
		}


		/// <summary>Gets or sets the version of the service connector in the CS.</summary>
		[XmlIgnore]
		public string ConnectorServiceVersion
		{
			// A missing element or attribute gives an empty string rather than null.
			get
			{
				if ( CommandElement?.Attribute ( "connectorVersion" ) == null )
				{
					return string.Empty;
				}

				return CommandElement?.Attribute ( "connectorVersion" )?.Value;
			}
			set
			{
				if ( CommandElement != null )
				{
					if ( CommandElement.Attribute ( "connectorVersion" ) != null )
					{
						CommandElement.Attribute ( "connectorVersion" ).Value = value ?? string.Empty;
					}
					else
					{
						// As with ConnectorId, the field is already filled by the getter call
						// above.
						this.commandElement.Add ( new XAttribute ( "connectorVersion", value ) );
					}

					commandElementString = CommandElement.ToString ();
				}
			}
		}

		/// <summary>
		/// Excluded from serialization; commandElementString is the persisted form.
		/// </summary>
		[NonSerialized]
		private XElement commandElement;
		private string commandElementString;

		// Cached results for analysis
		[NonSerialized]
		private WorkflowVariable cachedOutputVariable;
		/// <summary>
		/// Filled by FindProblemsAsync from the parsed task; CachedOutputVariable is filled by
		/// GetOutput.
		/// </summary>
		[NonSerialized]
		private List<TaskParameterTemplate> cachedParameterTemplates;

		internal WorkflowVariable CachedOutputVariable
		{
			get { return cachedOutputVariable; }
			private set { cachedOutputVariable = value; }
		}

		internal List<TaskParameterTemplate> CachedParameterTemplates
		{
			get { return cachedParameterTemplates; }
			private set { cachedParameterTemplates = value; }
		}

		/// <summary>
		/// Keys off the stored string, not the parsed element.
		/// </summary>
		public virtual bool ConfiguredForOnline
		{
			get { return !string.IsNullOrEmpty ( commandElementString ); }
		}

		/// <summary>
		/// An invalid target name yields no output. When the online path is taken, the offline
		/// script is never consulted, even if the connector gives no output variable.
		/// </summary>
		public async ValueTask<WorkflowVariableCollection> GetOutput(
			ImageItem step,
			IVariableSpace variableSpace,
			IConnectorProvider provider )
		{
			if ( !WorkflowVariable.IsValidName ( this.TargetVariableName ) )
			{
				return WorkflowVariableCollection.Empty ();
			}

			var connector = GetConnector ( provider );
			if ( connector != null && ShouldShowOnline ( step ) )
			{
				var output = Monads.Return ( Monads.Try ( connector, c => GetOrThrow ( provider, c ), null ), t => t.GetOutputVariable ( TargetVariableName ),
								null );
				this.CachedOutputVariable = output;
				return output == null ? WorkflowVariableCollection.Empty () : new WorkflowVariableCollection ( output );
			}

			// The script is evaluated before the swimlane check, so it runs even when the offline
			// path is then rejected.
			var offlineScriptOutput = await GetOfflineScriptOutputOrNull ( variableSpace );
			if ( offlineScriptOutput != null && ShouldShowOffline ( step ) )
			{
				this.CachedOutputVariable = offlineScriptOutput;
				return new WorkflowVariableCollection ( offlineScriptOutput );
			}

			return WorkflowVariableCollection.Empty ();
		}

		/// <summary>
		/// Example: a plain step in a Deferred lane shows both offline and online, since Deferred
		/// is not Offline; the seeded initial step in an Offline lane shows online only.
		/// </summary>
		private static bool ShouldShowOffline ( ImageItem step )
		{
			var swimlaneMode = step.SwimlaneMode;
			var seedingStep = ( swimlaneMode == SwimlaneMode.Deferred || swimlaneMode == SwimlaneMode.Offline ) &&
							  !step.IsDataSourceToOnlineSeededInitialStep ();
			return seedingStep;
		}


		private static bool ShouldShowOnline ( ImageItem step )
		{
			var swimlaneMode = step.SwimlaneMode;
			return swimlaneMode != SwimlaneMode.Offline || step.IsDataSourceToOnlineSeededInitialStep ();
		}

		/// <summary>
		/// Null when there is no script or it has no return variable; the clone takes
		/// TargetVariableName so it lines up with the online output.
		/// </summary>
		private async ValueTask<WorkflowVariable> GetOfflineScriptOutputOrNull(IVariableSpace variableSpace)
		{
			if (string.IsNullOrEmpty(this.OfflineScript))
			{
				return null;
			}

			var expression = new FlowScriptExpression(this.OfflineScript);
			var template = await expression.TryGetReturnVariableOrNull(variableSpace);
			return template?.CloneAndRename(this.TargetVariableName);
		}

		/// <summary>
		/// Parses the first child of the command element; a command without child elements makes
		/// First throw, which callers catch. The field is filled because every caller has called
		/// GetConnector, which reads CommandElement.
		/// </summary>
		private IFlowConnectorTask GetOrThrow(IConnectorProvider provider, IFlowConnector connector)
		{
			if (connector == null)
			{
				return null;
			}

			// The cache is valid only while the provider's revision id is unchanged.
			if (this._cachedParsed != null && this._providerRevisionId == provider.TempRevisionId)
			{
				return this._cachedParsed;
			}

			this._cachedParsed = connector.ParseTask(commandElement.Elements().First());
			this._providerRevisionId = provider.TempRevisionId;
			return this._cachedParsed;
		}

		private IFlowConnector GetConnector(IConnectorProvider provider)
		{
			// With no id, a connector of any kind found by instance name is accepted.
			var connector = ConnectorId != null
				? provider.GetConnectorByIdOrNull(this.ConnectorId.Value)
				: provider.GetConnectorByInstanceNameOrNull(this.ConnectorInstanceName);
			if (connector == null && ConnectorId != null)
			{
				// If the connector can't be found by its id, fall back to
				// searching for a service connector with the same name. For example,
				// the id lookup could fail if the connector has been uninstalled.
				connector = provider.GetConnectorByInstanceNameOrNull(this.ConnectorInstanceName);
				if (!(connector is ConnectorServiceConnector))
				{
					connector = null;
				}
			}

			return connector;
		}
		[NonSerialized]
		private Guid? _providerRevisionId;
		[NonSerialized]
		private IFlowConnectorTask _cachedParsed;

		/// <summary>
		/// Problems come in order: client message, online connector task, offline script, then an
		/// output comparison. A missing connector ends the stream at once, so offline checks are
		/// then skipped.
		/// </summary>
		public async IAsyncEnumerable<WorkflowProblem> FindProblemsAsync(
			ImageItem step,
			IVariableSpace variableSpace,
			IConnectorProvider connectorProvider,
			IDictionary<Guid, VersionDependencyAnalysisContext> versionContexts)
		{
			// The var pattern always matches; it only names the problem stream.
			if ( TemplateStringAnalysis.FindProblemsAsync ( this.ClientMessage, variableSpace, null,
					step ) is var problems )
			{
				await foreach ( var problem in problems )
				{
					yield return problem;
				}
			}

			WorkflowVariable onlineOutput = null;
			if ( this.ConfiguredForOnline && ShouldShowOnline( step ) )
			{
				var connector = GetConnector ( connectorProvider );
				if ( connector == null )
				{
					yield return WorkflowProblem.Blocker ( $"Connector {ConnectorInstanceName} not found.", step );
					yield break;
				}

				IFlowConnectorTask taskInstance = null;
				{
					// The exception is kept and reported after the try block because C# does not
					// allow yield return inside a catch clause.
					Exception exception = null;
					try
					{
						taskInstance = GetOrThrow ( connectorProvider, connector );
					}
					catch ( Exception ex )
					{
						exception = ex;
					}

					if ( exception != null )
					{
						yield return WorkflowProblem.Blocker ( exception.Message, step );
					}
				}

				if ( taskInstance != null )
				{
					CachedParameterTemplates = ( await taskInstance.GetParameterTemplates ( variableSpace ) ).ToList ();
					onlineOutput = taskInstance.GetOutputVariable(this.TargetVariableName);
					foreach ( var error in taskInstance.FindErrors ( variableSpace ) )
					{
						if ( error.IsBlocker )
						{
							yield return WorkflowProblem.Blocker ( error.Text, step );
						}
						else
						{
							yield return WorkflowProblem.Warning ( error.Text, step );
						}
					}
				}
			}

			var offlineOutput = default(WorkflowVariable);
			if ( string.IsNullOrEmpty ( OfflineScript ) == false && ShouldShowOffline ( step ) )
			{
				var offlineErrors = await TemplateStringAnalysis.FindExpressionProblemsAsync(
					new FlowScriptExpression(this.OfflineScript), variableSpace, step).ToListAsync();

				foreach (var error in offlineErrors)
				{
					yield return error;
				}

				// The script is only evaluated when its expression has no problems; evaluation
				// errors become a blocker, stored first for the same yield rule.
				if (!offlineErrors.Any ())
				{
					string errorText = null;
					try
					{
						offlineOutput = await GetOfflineScriptOutputOrNull(variableSpace);
					}
					catch (Exception ex)
					{
						errorText = ex.Message;
					}

					if(errorText != null)
					{
						yield return WorkflowProblem.Blocker(errorText, step);
					}

					errorText = null;
				}
			}

			// Only a simple-versus-complex difference or complex variables with unequal contents
			// count as a mismatch; two simple variables are never compared.
			if ( offlineOutput != null && onlineOutput != null )
			{
				var offlineComplex = offlineOutput as ComplexVariable;
				var onlineComplex = onlineOutput as ComplexVariable;
				if ( ( offlineComplex != null && onlineOutput is SimpleVariable ) ||
					( offlineOutput is SimpleVariable && onlineComplex != null ) ||
					( offlineComplex != null && onlineComplex != null &&
					  !WorkflowVariable.AreComplexContentsEqual ( onlineComplex, offlineComplex ) ) )
				{
					yield return WorkflowProblem.Blocker ( "Mismatch in output between online/offline", step );
					yield break;
				}
			}
		}

		/// <summary>
		/// Checks are tried in order and the first match wins: connector task text, connector type
		/// name, instance name, offline script, client message, then target variable name.
		/// </summary>
		public bool SearchForText(
			MachineTaskItem step,
			SearchCondition searchTerm,
			IConnectorProvider connectorProvider,
			out SearchMatch matchingText )
		{
			if ( this.ConfiguredForOnline && ShouldShowOnline(step) )
			{
				var connector = GetConnector(connectorProvider);
				if (connector != null)
				{
					// Any failure while parsing or searching the task is swallowed so the search
					// falls through to the name checks.
					try
					{
						if (GetOrThrow(connectorProvider, connector).TrySearch(searchTerm, out matchingText))
						{
							return true;
						}
					}
					catch
					{
						// ignore
					}
				}

				if (WorkflowSearch.TryMatchString(this.ConnectorTypeName, searchTerm, out matchingText))
				{
					return true;
				}

				if (WorkflowSearch.TryMatchString(this.ConnectorInstanceName, searchTerm, out matchingText))
				{
					return true;
				}
			}

			if (ShouldShowOffline(step))
			{
				if (WorkflowSearch.TryMatchString(this.OfflineScript ?? string.Empty, searchTerm, out matchingText))
				{
					return true;
				}
			}

			if (DesignerWorkflowSearch.TryMatchString(this.ClientMessage, searchTerm, out matchingText))
			{
				return true;
			}

			if (WorkflowSearch.TryMatchString(this.TargetVariableName, searchTerm, true, out matchingText))
			{
				return true;
			}

			// No match leaves matchingText null.
			matchingText = null;
			return false;
		}
	}
}
