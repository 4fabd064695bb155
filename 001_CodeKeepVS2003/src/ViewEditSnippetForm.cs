/*
 * Form for viewing a CodeKeep snippet, built on AddSnippetForm's layout and save path. On Load it
 * fetches the snippet by id and copies it into the controls. If the stored user id differs from
 * the snippet's UserId, all editing and Save are locked. Saving runs the base btnSave_Click, which
 * rebuilds m_snippet's fields, and then this SaveSnippet override, which calls UpdateSnippet
 * instead of AddSnippet.
 */
using System;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.ExceptionManagement;

namespace CodeKeepVS2003Addin
{
	/// <summary>
	/// Shows a snippet from CodeKeep; its owner can change and save it.
	/// </summary>
	public class ViewEditSnippetForm : AddSnippetForm
	{
		private string m_snippetId;

		/// <summary>
		/// The base form gets an empty code text; Load fills the controls later.
		/// </summary>
		public ViewEditSnippetForm(string snippetId) : base(string.Empty)
		{
			m_snippetId = snippetId;
			this.Text = "View / Edit Snippet";
			this.label1.Text = "View / Edit Snippet";
			this.Load += new System.EventHandler(this.ViewEditSnippetForm_Load);
		}

		private void ViewEditSnippetForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				CodeKeepService ws = new CodeKeepService();
				ws.Proxy = Utils.GetWebServiceProxy();
				ws.Timeout = 30000;
				// If this call throws, m_snippet keeps its earlier non-null value, so the code
				// below still runs with it.
				m_snippet = ws.GetSnippet(m_snippetId);
				this.Cursor = Cursors.Default;
			}
			catch (Exception ex)
			{
				ExceptionManager.Publish(ex);
				this.Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, MSGBOX_TITLE);
			}

			// A null reply is replaced with an empty Snippet, so later reads of its fields do not
			// hit null.
			if (m_snippet == null)
			{
				m_snippet = new Snippet();
				lblMsg.Text = "This snippet could not be found in CodeKeep.";
				lblMsg.Visible = true;
				btnSave.Enabled = false;
				return;
			}

			txtTitle.Text = m_snippet.Title;
			txtDescription.Text = m_snippet.Description;
			cboLanguage.Text = Utils.ConvertLanguageFromDB(m_snippet.Language);
			txtCategory.Text = m_snippet.Category == null ? string.Empty : m_snippet.Category.Name;
			// Any value other than "Private", including null, is shown as Public.
			rdoPrivate.Checked = m_snippet.Accessibility == "Private";
			rdoPublic.Checked = !rdoPrivate.Checked;
			txtText.Text = m_snippet.Text;

			// Ids are compared as strings: if no id is stored, any snippet that has a UserId is
			// read-only.
			if (m_snippet.UserId != Utils.GetRegistryValue("UserId") as string)
			{
				txtTitle.ReadOnly = true;
				txtDescription.ReadOnly = true;
				txtCategory.ReadOnly = true;
				txtText.ReadOnly = true;
				cboLanguage.Enabled = false;
				rdoPublic.Enabled = false;
				rdoPrivate.Enabled = false;
				btnSave.Enabled = false;
				lblMsg.Text = string.Format("By {0}. Only its owner can change this snippet.", m_snippet.Author);
				lblMsg.Visible = true;
			}
		}

		protected override string SaveSnippet(CodeKeepService ws, string email, string password)
		{
			// m_snippet still carries the SnippetId from GetSnippet, which identifies the snippet
			// to update. Save stays enabled, so later clicks update it again.
			if (ws.UpdateSnippet(email, password, m_snippet))
				return string.Format("Snippet '{0}' has been saved.", m_snippet.Title);
			return "The snippet could not be saved.";
		}
	}
}
