using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using System.Xml.Schema;
using Thinktecture.Tools.Web.Services.Extensions;

namespace Thinktecture.Tools.Web.Services.Extensions
{
	/// <summary>
	/// SOAP Extensions to perform XSD validation against message content.
	/// </summary>
	public class ValidationExtension : SoapExtension
	{
		private ValidationEventHandler validateEventHandler;
		private XmlSchemaCollection schemaCache;

		public ValidationExtension()
		{
			// Initialize the validation event handler
			validateEventHandler = new ValidationEventHandler(OnValidate);
			// Initialize schema cache
			schemaCache = new XmlSchemaCollection();
		}

		/// <summary>
		/// Runs once per service type. The cache it returns is the initializer that ASP.NET hands
		/// to Initialize on every instance, so schemas are loaded only here.
		/// </summary>
		public override object GetInitializer(Type serviceType)
		{
			try
			{
				// Load our intrinsic schema(s) from file. These make 
				// references from the incoming request.
				LoadSchemaFromResourceFile("Thinktecture.Tools.Web.Services.Extensions.Validation.schemas", "soapenvelope");

				// Retrieve the WSDL file
				Uri url = HttpContext.Current.Request.Url;
				string requestPath = url.AbsolutePath;
				int index = requestPath.LastIndexOf("/");
				// The key is the last path segment plus "_Wsdl". For example, "/app/Orders.asmx"
				// gives "Orders.asmx_Wsdl", which is then looked up in appSettings.
				string wsdlKey = requestPath.Substring(index+1, requestPath.Length-index-1) + "_Wsdl";
				string wsdlLocation = System.Configuration.ConfigurationSettings.AppSettings[wsdlKey];
				wsdlLocation = HttpContext.Current.Server.MapPath(wsdlLocation);
				// A missing or malformed WSDL throws here, inside the try, so it surfaces as
				// MetadataLoadingException.
				System.Web.Services.Description.ServiceDescription.Read(wsdlLocation);

				// Load all schemas defined in the WSDL file
				LoadSchemasFromServiceDescription(wsdlLocation);
			}
			catch (Exception e) 
			{
				throw new MetadataLoadingException("An error occured while trying to load validation schemas.", e);
			}
			catch 
			{
				// This clause is reached only by thrown objects that do not derive from Exception.
				throw new MetadataLoadingException("An error occured while trying to load validation schemas.");
			}

			return schemaCache;
		}

		public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
		{
			ValidationAttribute attr = attribute as ValidationAttribute;

			try
			{
				if (attr.Namespace != null)
				{
					// SchemaLocation is mapped relative to the application, so it must be a
					// virtual path.
					schemaCache.Add(attr.Namespace, HttpContext.Current.Server.MapPath(attr.SchemaLocation));
				}
			}
			catch (Exception e) 
			{
				throw new MetadataLoadingException("An error occured while trying to load validation schemas.", e);
			}
			catch 
			{
				throw new MetadataLoadingException("An error occured while trying to load validation schemas.");
			}

			// Then the SOAP envelope schema and the WSDL file's schemas, as for the registered extension.
			return GetInitializer(methodInfo.DeclaringType);
		}

		/// <summary>
		/// Ensures that the SoapExtension has initialized any state it requires for the stream.
		/// </summary>
		public override void Initialize(object initializer)
		{
			// Replaces the constructor's empty collection with the shared cache, so every instance
			// validates against the same schemas.
			schemaCache = (XmlSchemaCollection)initializer;
		}

		/// <summary>
		/// Loads the XML Schema document from the embedded resource file.
		/// </summary>
		/// <param name="root">Root of the resource file (normally the qualified namespace of the assembly, e.g. foo.bar.resource).</param>
		/// <param name="resourceName">The name of the XML Schema to be loaded from the resource file (e.g. schema1.xsd)</param>
		private void LoadSchemaFromResourceFile(string root, string resourceName)
		{
			ResourceManager manager = new ResourceManager(root, Assembly.Load(Assembly.GetExecutingAssembly().ToString()));
			// A missing resource gives null here, and the StringReader below then throws.
			string resource = manager.GetString(resourceName);

			StringReader resourceReader = new StringReader(resource);
			XmlTextReader xmlReader = new XmlTextReader(resourceReader);
			XmlSchema schema = XmlSchema.Read(xmlReader, null);
			schemaCache.Add(schema);
			xmlReader.Close();
		}
		
		public override void	ProcessMessage(SoapMessage message)
		{
			switch (message.Stage)
			{
				// Validation only runs here, while the stream still holds the raw XML.
				case SoapMessageStage.BeforeDeserialize:
					
					try
					{
						XmlTextReader xr = new XmlTextReader(message.Stream);
						xr.DtdProcessing = DtdProcessing.Prohibit;
						XmlValidatingReader vr = new XmlValidatingReader(xr);
						vr.Schemas.Add(schemaCache);
						vr.ValidationEventHandler += validateEventHandler;

						// Reading to the end is what drives validation. The first event raised
						// stops the loop through OnValidate.
						while (vr.Read()){}
					}
					finally
					{
						// Runs even after a failed validation. The deserializer needs the stream
						// back at its start, so the stream must be seekable.
						message.Stream.Position = 0;
					}
					
					break;
			}
		}

		private void OnValidate(object source, ValidationEventArgs args)
		{
			// Severity is not checked, so warnings abort the message too. Each one becomes a SOAP
			// Client fault.
			throw new SoapException(string.Format(System.Globalization.CultureInfo.CurrentCulture, "Validation error: {0}", args.Exception.Message), SoapException.ClientFaultCode);
		}

		private void LoadSchemasFromServiceDescription(string wsdlLocation)
		{
			System.Collections.ArrayList processedSchemas = new System.Collections.ArrayList();

			System.Web.Services.Discovery.DiscoveryClientProtocol client = new System.Web.Services.Discovery.DiscoveryClientProtocol();
			client.AllowAutoRedirect = true;
			client.Credentials = System.Net.CredentialCache.DefaultCredentials;
			// Discovery plus ResolveAll pull in the WSDL's imported and referenced documents. They
			// are fetched with the process's default credentials.
			client.DiscoverAny(wsdlLocation);
			client.ResolveAll();

			if (client.Documents.Count > 0)
			{
				foreach(Object obj in client.Documents.Values)
				{
					if (obj is XmlSchema)
					{
						if (((XmlSchema)obj).Includes.Count == 0)
						{
							schemaCache.Add((XmlSchema)obj);
						}
						else
						{
							// Schemas that use xs:include are held back. They are added only after
							// every include-free schema is already in the cache.
							processedSchemas.Add((XmlSchema)obj);
						}
					}
				}

				// Load up processed schema's
				foreach(XmlSchema xs in processedSchemas)
				{
					schemaCache.Add(xs);
				}
			}
		}
	}
}
