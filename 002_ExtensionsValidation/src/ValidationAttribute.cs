/*
 * Marks a web method so ValidationExtension runs on its SOAP messages; Namespace and
 * SchemaLocation name one extra schema, which the extension adds only when Namespace is non-null.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Schema;

namespace Thinktecture.Tools.Web.Services.Extensions
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ValidationAttribute : SoapExtensionAttribute
	{
		string xmlNamespace;
		string schemaLocation;
		private int priority;


		public string Namespace 
		{
			set { xmlNamespace = value; }
			get { return xmlNamespace; }
		}

		/// <summary>
		/// Resolved by the extension through Server.MapPath, so it is a path within the web
		/// application.
		/// </summary>
		public string SchemaLocation
		{
			set { schemaLocation = value; }
			get { return schemaLocation; }
		}

		public ValidationAttribute()
		{
		}

		public ValidationAttribute(string ns, string schemaLoc)
		{
			Namespace = ns;
			SchemaLocation = schemaLoc;
		}

		public override Type ExtensionType
		{
			get { return typeof(ValidationExtension); }
		}

		public override int Priority
		{
			get { return priority; }
			set { priority = value; }
		}
	}
}
