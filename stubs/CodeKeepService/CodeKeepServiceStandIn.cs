// Stand-in for the CodeKeep web service, which can't be had: the web methods that the add-in calls,
// over users and snippets kept in memory and seeded from CodeKeep.xml beside the .asmx file.
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

namespace CodeKeepVS2003Addin.StandIn
{
	[WebService(Namespace = CodeKeepService.NAMESPACE)]
	public class CodeKeepServiceStandIn : WebService
	{
		private class Account
		{
			public string Email;
			public string Password;
			public User User = new User();
		}

		private static ArrayList accounts = new ArrayList();
		private static ArrayList snippets = new ArrayList();
		private static int lastRowId;

		static CodeKeepServiceStandIn()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(HttpRuntime.AppDomainAppPath + "CodeKeep.xml");
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("User"))
			{
				Account account = new Account();
				account.Email = e.GetAttribute("Email");
				account.Password = Hash(e.GetAttribute("Password"));
				account.User.UserId = e.GetAttribute("UserId");
				account.User.FirstName = e.GetAttribute("FirstName");
				account.User.LastName = e.GetAttribute("LastName");
				accounts.Add(account);
			}
			foreach (XmlElement e in doc.DocumentElement.SelectNodes("Snippet"))
			{
				Snippet snippet = new Snippet();
				snippet.Title = e.GetAttribute("Title");
				snippet.Description = e.GetAttribute("Description");
				snippet.Language = e.GetAttribute("Language");
				snippet.Category = new Category();
				snippet.Category.Name = e.GetAttribute("Category");
				snippet.Accessibility = e.GetAttribute("Accessibility");
				snippet.Text = e.InnerText;
				Add(FindById(e.GetAttribute("UserId")), snippet);
			}
		}

		private static string Hash(string password)
		{
			return FormsAuthentication.HashPasswordForStoringInConfigFile(password, "sha1");
		}

		private static Account FindById(string userId)
		{
			foreach (Account account in accounts)
				if (account.User.UserId == userId)
					return account;
			return null;
		}

		/// <summary>The account of this email when the password is right, else null; a fault for an unknown email.</summary>
		private static Account Check(string email, string password, bool passwordIsHashed)
		{
			foreach (Account account in accounts)
				if (string.Compare(account.Email, email, true) == 0)
					return account.Password == (passwordIsHashed ? password : Hash(password)) ? account : null;
			throw new SoapException("Email '" + email + "' does not exist.", SoapException.ClientFaultCode);
		}

		private static Snippet FindSnippet(string snippetId)
		{
			foreach (Snippet snippet in snippets)
				if (snippet.SnippetId == snippetId)
					return snippet;
			return null;
		}

		private static void Add(Account owner, Snippet snippet)
		{
			snippet.RowId = ++lastRowId;
			snippet.SnippetId = Guid.NewGuid().ToString();
			snippet.UserId = owner.User.UserId;
			snippet.Author = owner.User.FirstName + " " + owner.User.LastName;
			snippet.DateCreated = snippet.LastUpdated = DateTime.Now;
			snippets.Add(snippet);
		}

		private static bool Matches(string field, string searchFor, SearchUsing searchUsing)
		{
			field = field == null ? string.Empty : field.ToLower();
			searchFor = searchFor == null ? string.Empty : searchFor.ToLower();
			if (searchUsing == SearchUsing.ExactPhrase)
				return field.IndexOf(searchFor) >= 0;
			foreach (string word in searchFor.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				bool found = field.IndexOf(word) >= 0;
				if (found && searchUsing == SearchUsing.AnyWord)
					return true;
				if (!found && searchUsing == SearchUsing.AllWords)
					return false;
			}
			return searchUsing == SearchUsing.AllWords;
		}

		[WebMethod]
		public bool LoginUser(string email, string password, bool passwordIsHashed)
		{
			lock (accounts) return Check(email, password, passwordIsHashed) != null;
		}

		[WebMethod]
		public string GetUserId(string email, string password, bool passwordIsHashed)
		{
			lock (accounts)
			{
				Account account = Check(email, password, passwordIsHashed);
				return account == null ? null : account.User.UserId;
			}
		}

		[WebMethod]
		public User GetUserByUserId(string userId)
		{
			lock (accounts)
			{
				Account account = FindById(userId);
				return account == null ? null : account.User;
			}
		}

		[WebMethod]
		public bool UpdateUserProfile(string email, string password, string firstName, string lastName, bool passwordIsHashed)
		{
			lock (accounts)
			{
				Account account = Check(email, password, passwordIsHashed);
				if (account == null)
					return false;
				account.User.FirstName = firstName;
				account.User.LastName = lastName;
				return true;
			}
		}

		[WebMethod]
		public bool ChangeUserPassword(string email, string currentPassword, string newPassword, bool passwordIsHashed)
		{
			lock (accounts)
			{
				Account account = Check(email, currentPassword, passwordIsHashed);
				if (account == null)
					return false;
				account.Password = passwordIsHashed ? newPassword : Hash(newPassword);
				return true;
			}
		}

		[WebMethod]
		public Snippet[] GetAllSnippets(string userId)
		{
			ArrayList found = new ArrayList();
			lock (accounts)
				foreach (Snippet snippet in snippets)
					if (snippet.UserId == userId)
						found.Add(snippet);
			return (Snippet[])found.ToArray(typeof(Snippet));
		}

		[WebMethod]
		public Snippet[] SearchSnippets(string searchFor, SearchBy searchBy, SearchUsing searchUsing, string[] languages)
		{
			ArrayList found = new ArrayList();
			lock (accounts)
				foreach (Snippet snippet in snippets)
					if (snippet.Accessibility == "Public" && Array.IndexOf(languages, snippet.Language) >= 0
						&& Matches(searchBy == SearchBy.Title ? snippet.Title : snippet.Description, searchFor, searchUsing))
						found.Add(snippet);
			return (Snippet[])found.ToArray(typeof(Snippet));
		}

		[WebMethod]
		public Snippet GetSnippet(string snippetId)
		{
			lock (accounts) return FindSnippet(snippetId);
		}

		[WebMethod]
		public string AddSnippet(string email, string password, Snippet snippet)
		{
			lock (accounts)
			{
				Account account = Check(email, password, true);
				if (account == null)
					throw new SoapException("Invalid email and/or password.", SoapException.ClientFaultCode);
				Add(account, snippet);
				return snippet.SnippetId;
			}
		}

		[WebMethod]
		public bool UpdateSnippet(string email, string password, Snippet snippet)
		{
			lock (accounts)
			{
				Account account = Check(email, password, true);
				Snippet stored = FindSnippet(snippet.SnippetId);
				if (account == null || stored == null || stored.UserId != account.User.UserId)
					return false;
				stored.Title = snippet.Title;
				stored.Description = snippet.Description;
				stored.Language = snippet.Language;
				stored.Category = snippet.Category;
				stored.Accessibility = snippet.Accessibility;
				stored.Text = snippet.Text;
				stored.LastUpdated = DateTime.Now;
				return true;
			}
		}

		[WebMethod]
		public void DeleteSnippet(string snippetId)
		{
			lock (accounts) snippets.Remove(FindSnippet(snippetId));
		}
	}
}
