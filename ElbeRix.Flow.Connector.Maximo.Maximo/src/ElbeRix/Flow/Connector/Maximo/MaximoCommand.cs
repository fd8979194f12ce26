/*
 * Holds one configured call to a Maximo SOAP service: the service wrapper, one operation from it,
 * a list of name and template-value parameters, and query options for ordering and for joining
 * conditions with OR or AND. A command is built in one of two ways. From a live service wrapper
 * and an operation name, it seeds every operation parameter with an empty value. From a saved XML
 * element, it rebuilds the wrapper from the embedded WSDL, and ToXElement writes that same shape
 * back. Execute resolves each parameter template against the inputs, sends the SOAP request, and
 * returns a table trinket for queries or the string "OK" for other operations.
 */
using ElbeRix.Flow.Connector.Maximo.Maximo;
using ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo
{
   public class MaximoCommand
   {
      /// <summary>
      /// Name matches an operation parameter name; Value is a template string that may reference
      /// workflow variables and is resolved only when Execute runs.
      /// </summary>
      public class Parameter
      {
         public string Name { get; set; }
         public string Value { get; set; }
      }

      /// <summary>
      /// Throws ArgumentNullException for a null service or operation name; the operation is looked
      /// up before any parameter is created, so the list follows operation.ParameterNames in order.
      /// </summary>
      public MaximoCommand(MaximoServiceWrapper service, string operationName)
      {
         if (service == null)
         {
            throw new ArgumentNullException(nameof(service));
         }

         if (operationName == null)
         {
            throw new ArgumentNullException(nameof(operationName));
         }

         this.service = service;
         wsdlAddress = service.WsdlAddress;
         operation = service.GetOperation(operationName);
         // Each parameter starts with an empty template, so a new command lists every input the
         // operation accepts.
         parameters.AddRange(operation.ParameterNames.Select(p => new Parameter { Name = p, Value = string.Empty }));
      }

      /// <summary>
      /// Reads the layout ToXElement writes: a service element with an address, an optional type
      /// and the WSDL as its first child, an operation element naming the operation, and optional
      /// parameters, orderBy and useOrCondition elements; a missing service or operation element
      /// throws.
      /// </summary>
      public MaximoCommand(XElement element)
      {
         var serviceElement = element.Element(MaximoConnector.Namespace + "service");
         if (serviceElement == null)
         {
            throw new Exception("Missing 'service' element");
         }

         wsdlAddress = serviceElement.Attribute("address").Value;
         // A missing type attribute means ObjectService, and any value other than the exact text
         // StandardService also falls back to ObjectService below.
         var serviceType = serviceElement.Attribute("type") != null ? serviceElement.Attribute("type").Value : "ObjectService";
         MaximoServiceWrapper.ServiceType type = MaximoServiceWrapper.ServiceType.ObjectService;
         if (serviceType == "StandardService")
         {
            type = MaximoServiceWrapper.ServiceType.StandardService;
         }

         // Only the first child of the service element is taken as the WSDL document, which is
         // where ToXElement places the service's own XML root.
         var wsdl = new XDocument(serviceElement.Elements().First());
         service = new MaximoServiceWrapper(wsdl, type, wsdlAddress);

         var operationElement = element.Element(MaximoConnector.Namespace + "operation");
         if (operationElement == null)
         {
            throw new Exception("Missing 'operation' element");
         }

         string operationName = operationElement.Value;
         operation = service.GetOperation(operationName);

         var parametersElement = element.Element(MaximoConnector.Namespace + "parameters");
         if (parametersElement != null)
         {
            foreach (var p in parametersElement.Elements(MaximoConnector.Namespace + "parameter"))
            {
               // Saved parameters are taken as stored and are not checked against
               // operation.ParameterNames.
               parameters.Add(new Parameter { Name = p.Attribute("name").Value, Value = p.Value });
            }
         }

         XElement orderBy = element.Element(MaximoConnector.Namespace + "orderBy");
         if (orderBy != null)
         {
            OrderByColumn = orderBy.Value;
            // XmlConvert.ToBoolean accepts true, false, 1 and 0; the ascending attribute is
            // required whenever orderBy is present.
            OrderIsAscending = XmlConvert.ToBoolean(orderBy.Attribute("ascending").Value);
         }

         XElement useOrCondition = element.Element(MaximoConnector.Namespace + "useOrCondition");
         if (useOrCondition != null)
         {
            UseOrConditions = XmlConvert.ToBoolean(useOrCondition.Value);
         }
      }

      /// <summary>
      /// Each call resolves parameters in list order and adds them to the same operation object,
      /// then builds and sends the request with the caller's credentials, all timed under one
      /// measurement scope.
      /// </summary>
      internal async Task<Trinket> Execute(
         IReadOnlyDictionary<string, Trinket> input, string userName, string password,
         ITreasurer treasurer, IPackingKit packingKit, TimeMeasurement timeMeasurement)
      {
         using ( var tm = timeMeasurement.Spawn("MAXIMO_CONNECTOR_TASK_EXECUTE") )
         {
            // The input is copied into a TrinketDictionary so templates can look up variables by
            // name.
            var trinkets = new TrinketDictionary(input.ToDictionary(pair => pair.Key, pair => pair.Value));
            foreach (Parameter param in Parameters)
            {
               string val = await new TemplateString(param.Value).ResolveToString(trinkets);
               operation.AddInput(param.Name, val);
            }

            if (operation.IsQuery)
            {
               if (!string.IsNullOrEmpty(OrderByColumn))
               {
                  // Descending order is written by appending " desc" to the column, e.g. column
                  // STATUS with OrderIsAscending false gives "STATUS desc".
                  operation.QueryOrderField = OrderIsAscending ? OrderByColumn : OrderByColumn + " desc";
               }

               // The relation is set on every query run, so a false UseOrConditions puts it back
               // to And.
               operation.QueryConditionRelation =
                  UseOrConditions
                     ? MaximoOperationWrapper.ConditionRelation.Or
                     : MaximoOperationWrapper.ConditionRelation.And;
            }


            var webClient = new MaximoSOAPWebClient(
               operation.CreateSoapRequest(),
               Service.SoapAddress);

            // SendSOAPRequest is called synchronously inside this async method.
            var result = webClient.SendSOAPRequest(userName, password, Service.SoapAction);

            if (operation.IsQuery)
            {
               // The response is read into a DataTable limited to the operation's output fields,
               // and its column names, in table order, become the table trinket's columns.
               DataTable table = MaximoObjectServiceSOAPResponse.ToDataTable(result, operation.OutputFieldNames);
               var columnNames = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
               using (var reader = new DataTableTrinketReader(table.CreateDataReader(),columnNames))
               {
                  return new TableTrinket(
                     await TreasureTableTrinketDataProvider.FromReader(
                        reader, columnNames,
                        treasurer, packingKit));
               }
            }

            // Non-query operations return a fixed "OK" string rather than any response content.
            return StringTrinket.Create("OK");
         }
      }

      /// <summary>
      /// Writes the layout the XElement constructor reads; useOrCondition is always written, while
      /// orderBy is written only when a column is set.
      /// </summary>
      public XElement ToXElement()
      {
         XElement element =
            new XElement(MaximoConnector.Namespace + "command",
               new XElement(MaximoConnector.Namespace + "service",
                  new XAttribute("address", wsdlAddress),
                  new XAttribute("type", service.Type.ToString()),
                  service.ToXml().Root),
               new XElement(MaximoConnector.Namespace + "operation", operation.Name),
               new XElement(MaximoConnector.Namespace + "parameters",
                  Parameters.Select(p => new XElement(MaximoConnector.Namespace + "parameter",
                     new XAttribute("name", p.Name),
                     p.Value))));

         if (!string.IsNullOrEmpty(OrderByColumn))
         {
            element.Add(new XElement(MaximoConnector.Namespace + "orderBy",
               new XAttribute("ascending", OrderIsAscending),
               OrderByColumn));
         }

         element.Add(new XElement(MaximoConnector.Namespace + "useOrCondition", UseOrConditions));

         return element;
      }

      public string OrderByColumn { get; set; }

      public bool OrderIsAscending { get; set; }

      public bool UseOrConditions { get; set; }

      /// <summary>
      /// A command is reversible only when its operation reports no side effects.
      /// </summary>
      public bool IsReversible => !operation.HasSideEffects;

      /// <summary>
      /// Query operations declare a table variable whose columns are the operation's output field
      /// names, matching the table Execute returns; other operations declare a simple variable for
      /// the "OK" string.
      /// </summary>
      public WorkflowVariable GetOutput(string name)
      {
         if (operation.IsQuery)
         {
            return new TableVariable(name, operation.OutputFieldNames);
         }

         return new SimpleVariable(name);
      }

      public IEnumerable<Parameter> Parameters => parameters;

      private readonly MaximoServiceWrapper service;
      private readonly MaximoOperationWrapper operation;
      private readonly string wsdlAddress;
      private readonly XNamespace ns = MaximoConnector.Namespace;

      private readonly List<Parameter> parameters = new List<Parameter>();

      public MaximoServiceWrapper Service => service;

      public MaximoOperationWrapper Operation => operation;

      public string Name => operation.Name;
   }
}
