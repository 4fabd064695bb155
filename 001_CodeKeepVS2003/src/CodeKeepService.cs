/*
 * SOAP client for the CodeKeep web service, together with the XML-serialized types it exchanges.
 * Each public method packs its arguments in order into an object array and calls
 * SoapHttpClientProtocol.Invoke with the web method name. It then casts the first element of the
 * returned array to its declared type; DeleteSnippet discards the result. The endpoint URL is read
 * once, in the static constructor, and copied into every new instance, while callers set Proxy and
 * Timeout themselves. Snippet, Category, User, SearchBy and SearchUsing are serialized in the
 * service namespace, so their member names must match the service's schema.
 */
using System;
using System.Configuration;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace CodeKeepVS2003Addin
{
	/// <summary>
	/// Client of the CodeKeep web service, as wsdl.exe makes one, with the web methods that the add-in calls.
	/// Its Url comes from the appSettings entry "CodeKeepService.Url" of the hosting program's config.
	/// </summary>
	[WebServiceBinding(Name = "CodeKeepServiceSoap", Namespace = CodeKeepService.NAMESPACE)]
	public class CodeKeepService : SoapHttpClientProtocol
	{
		/// <summary>
		/// Serves both as the XML namespace of the messages and types and as the prefix of each
		/// SOAPAction, for example NAMESPACE + "LoginUser". Changing it changes every call.
		/// </summary>
		public const string NAMESPACE = "http://www.codekeep.net/";

		// Read before the first instance: under Mono, creating one swaps the configuration system for ASP.NET's.
		private static readonly string url;

		static CodeKeepService()
		{
			// If the key is missing, url is null and each instance is given that null Url.
			url = ConfigurationManager.AppSettings["CodeKeepService.Url"];
		}

		public CodeKeepService()
		{
			this.Url = url;
		}

		[SoapDocumentMethod(NAMESPACE + "LoginUser", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public bool LoginUser(string email, string password, bool passwordIsHashed)
		{
			// The array order must match this method's parameter order, because Invoke pairs
			// values with parameters by position. passwordIsHashed tells the service whether
			// password is already a hash; the wizard passes true together with a Utils.HashIt
			// value.
			return (bool)this.Invoke("LoginUser", new object[] { email, password, passwordIsHashed })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "GetUserId", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public string GetUserId(string email, string password, bool passwordIsHashed)
		{
			return (string)this.Invoke("GetUserId", new object[] { email, password, passwordIsHashed })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "GetUserByUserId", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public User GetUserByUserId(string userId)
		{
			return (User)this.Invoke("GetUserByUserId", new object[] { userId })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "UpdateUserProfile", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public bool UpdateUserProfile(string email, string password, string firstName, string lastName, bool passwordIsHashed)
		{
			return (bool)this.Invoke("UpdateUserProfile", new object[] { email, password, firstName, lastName, passwordIsHashed })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "ChangeUserPassword", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public bool ChangeUserPassword(string email, string currentPassword, string newPassword, bool passwordIsHashed)
		{
			return (bool)this.Invoke("ChangeUserPassword", new object[] { email, currentPassword, newPassword, passwordIsHashed })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "GetAllSnippets", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public Snippet[] GetAllSnippets(string userId)
		{
			// A null response casts to null without error, so a caller may get null as well as an
			// empty array.
			return (Snippet[])this.Invoke("GetAllSnippets", new object[] { userId })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "SearchSnippets", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public Snippet[] SearchSnippets(string searchFor, SearchBy searchBy, SearchUsing searchUsing, string[] languages)
		{
			return (Snippet[])this.Invoke("SearchSnippets", new object[] { searchFor, searchBy, searchUsing, languages })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "GetSnippet", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public Snippet GetSnippet(string snippetId)
		{
			// Here too a null response yields null; ViewEditSnippetForm checks for a null snippet.
			return (Snippet)this.Invoke("GetSnippet", new object[] { snippetId })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "AddSnippet", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public string AddSnippet(string email, string password, Snippet snippet)
		{
			// The result is the new snippet's id, which AddSnippetForm stores in SnippetId.
			return (string)this.Invoke("AddSnippet", new object[] { email, password, snippet })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "UpdateSnippet", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public bool UpdateSnippet(string email, string password, Snippet snippet)
		{
			return (bool)this.Invoke("UpdateSnippet", new object[] { email, password, snippet })[0];
		}

		[SoapDocumentMethod(NAMESPACE + "DeleteSnippet", RequestNamespace = NAMESPACE, ResponseNamespace = NAMESPACE)]
		public void DeleteSnippet(string snippetId)
		{
			// No result is read, so a failure shows up only as an exception from Invoke.
			this.Invoke("DeleteSnippet", new object[] { snippetId });
		}
	}

	/// <summary>
	/// XmlSerializer writes the public fields as elements named after them. DateCreated and
	/// LastUpdated are value types, so an unset date is sent as DateTime.MinValue rather than left
	/// out.
	/// </summary>
	[XmlType(Namespace = CodeKeepService.NAMESPACE)]
	public class Snippet
	{
		public string SnippetId;
		public int RowId;
		public string UserId;
		public string Author;
		public string Title;
		public string Description;
		public string Language;
		public Category Category;
		/// <summary>
		/// Holds the text "Public" or "Private"; that is what the forms set and compare.
		/// </summary>
		public string Accessibility;
		public string Text;
		public string Usage;
		public string Notes;
		public string InputMethod;
		public int ViewCount;
		public int DownloadCount;
		public DateTime DateCreated;
		public DateTime LastUpdated;
	}

	[XmlType(Namespace = CodeKeepService.NAMESPACE)]
	public class Category
	{
		public string Name;
	}

	[XmlType(Namespace = CodeKeepService.NAMESPACE)]
	public class User
	{
		public string UserId;
		public string FirstName;
		public string LastName;
	}

	/// <summary>
	/// Enum values are serialized by name, so renaming a member changes what is sent.
	/// </summary>
	[XmlType(Namespace = CodeKeepService.NAMESPACE)]
	public enum SearchBy
	{
		Title,
		Description
	}

	[XmlType(Namespace = CodeKeepService.NAMESPACE)]
	public enum SearchUsing
	{
		AllWords,
		AnyWord,
		ExactPhrase
	}
}
