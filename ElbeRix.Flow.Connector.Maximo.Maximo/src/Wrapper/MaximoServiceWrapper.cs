using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper
{
	/// <summary>
	/// Represents a generic Maximo service.
	/// </summary>
	public class MaximoServiceWrapper
	{
		
		private readonly MaximoService service;

		/// <summary>
		/// Creates a new instance of <see cref="MaximoServiceWrapper"/>, this class
		/// represents a generic Maximo service. This method wraps the specified service.
		/// </summary>
		public MaximoServiceWrapper(MaximoService service)
		{
			this.service = service;
			Type = (service is MaximoStandardService ? ServiceType.StandardService : ServiceType.ObjectService);
		}

		/// <summary>
		/// Creates a new instance of <see cref="MaximoServiceWrapper"/>, this class
		/// represents a generic Maximo service. This method reads from the specified
		/// WSDL document.
		/// </summary>
		public MaximoServiceWrapper(XDocument document, ServiceType type, string wsdlAddress)
		{
			// Object services are built with FromXml; anything other than ObjectService is treated
			// as a standard service.
			if (type == ServiceType.ObjectService)
				this.service = MaximoObjectService.FromXml(document, wsdlAddress, false);
			else
				this.service = new MaximoStandardService(document, wsdlAddress);
			this.Type = type;
		}

		/// <summary>
		/// Gets the name of this service.
		/// </summary>
		public string ServiceName { get { return service.ServiceName; } }

		/// <summary>
		/// Returns the action required in the SOAP header to access the service
		/// based on its service type.
		/// </summary>
		public string SoapAction
		{
			get
			{
				// Standard services expect the "action" SOAP action, and object services expect
				// "processDocument".
				if (service is MaximoStandardService)
					return "action";
				else
					return "processDocument";
			}
		}

		/// <summary>
		/// Gets the service type.
		/// </summary>
		public ServiceType Type { get; private set; }

		/// <summary>
		/// Returns the service as an XML document.
		/// </summary>
		public XDocument ToXml()
		{
			return service.Document;
		}

		/// <summary>
		/// Gets a collection of operation names for this service. For
		/// standard services, "changeStatus" is returned.
		/// </summary>
		public IEnumerable<string> OperationNames
		{
			get
			{
				if (service is MaximoObjectService)
					return (service as MaximoObjectService).OperationNames;
				else
					return Enumerable.Repeat("changeStatus", 1);
			}
		}

		/// <summary>
		/// Gets a wrapped operation.
		/// </summary>
		public MaximoOperationWrapper GetOperation(string name)
		{
			if (service is MaximoObjectService)
			{
				// This local shadows the field to hold its cast to MaximoObjectService.
				var service = this.service as MaximoObjectService;
				return new MaximoObjectServiceOperationWrapper(service, service.GetOperation(name));
			}
			else
				return new MaximoStandardServiceOperationWrapper(service as MaximoStandardService);
		}

		/// <summary>
		/// Returns the SOAP service URL of this service.
		/// </summary>
		public string SoapAddress
		{
			get
			{
				return service.SoapAddress;
			}
		}

		/// <summary>
		/// Returns the WSDL service URL of this service.
		/// </summary>
		public string WsdlAddress
		{
			get
			{
				return service.WsdlAddress;
			}
		}

		/// <summary>
		/// Specifies the type of the service.
		/// </summary>
		public enum ServiceType
		{
			/// <summary>
			/// Specifies an object service.
			/// </summary>
			ObjectService,
			/// <summary>
			/// Specifies a standard service.
			/// </summary>
			StandardService
		}

	}
}
