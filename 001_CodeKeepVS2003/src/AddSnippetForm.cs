/*
 * Form that collects a title, description, language, category, visibility and code text, builds a
 * Snippet from them and sends it to the CodeKeep web service with the email and password read
 * through Utils.GetRegistryValue. The constructor fills the code box. btnSave_Click checks the
 * stored user id and the title, copies the controls into m_snippet, sets up a service client and
 * hands it to the virtual SaveSnippet. The text SaveSnippet returns is shown in lblMsg. The
 * controls are protected, so a subclass can reuse them and override SaveSnippet to store the
 * snippet another way.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.ApplicationBlocks.ExceptionManagement;

namespace CodeKeepVS2003Addin
{
	/// <summary>
	/// Sends the selected code to CodeKeep as a new snippet of the validated user.
	/// </summary>
	public class AddSnippetForm : System.Windows.Forms.Form
	{
		protected const string MSGBOX_TITLE = "CodeKeep";

		protected System.Windows.Forms.Label label1;
		protected System.Windows.Forms.Label lblTitle;
		protected System.Windows.Forms.TextBox txtTitle;
		protected System.Windows.Forms.Label lblDescription;
		protected System.Windows.Forms.TextBox txtDescription;
		protected System.Windows.Forms.Label lblLanguage;
		protected System.Windows.Forms.ComboBox cboLanguage;
		protected System.Windows.Forms.Label lblCategory;
		protected System.Windows.Forms.TextBox txtCategory;
		protected System.Windows.Forms.RadioButton rdoPublic;
		protected System.Windows.Forms.RadioButton rdoPrivate;
		protected System.Windows.Forms.TextBox txtText;
		protected System.Windows.Forms.Label lblMsg;
		protected System.Windows.Forms.Button btnSave;
		protected System.Windows.Forms.Button btnClose;
		/// <summary>
		/// The form keeps this one object across saves: each click overwrites its fields, and
		/// SaveSnippet writes the service's id into it. A subclass may replace it.
		/// </summary>
		protected Snippet m_snippet = new Snippet();

		public AddSnippetForm(string text)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			this.txtText.Text = text;
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.lblTitle = new System.Windows.Forms.Label();
			this.txtTitle = new System.Windows.Forms.TextBox();
			this.lblDescription = new System.Windows.Forms.Label();
			this.txtDescription = new System.Windows.Forms.TextBox();
			this.lblLanguage = new System.Windows.Forms.Label();
			this.cboLanguage = new System.Windows.Forms.ComboBox();
			this.lblCategory = new System.Windows.Forms.Label();
			this.txtCategory = new System.Windows.Forms.TextBox();
			this.rdoPublic = new System.Windows.Forms.RadioButton();
			this.rdoPrivate = new System.Windows.Forms.RadioButton();
			this.txtText = new System.Windows.Forms.TextBox();
			this.lblMsg = new System.Windows.Forms.Label();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(576, 28);
			this.label1.Text = "Send to CodeKeep";
			// 
			// lblTitle
			// 
			this.lblTitle.Location = new System.Drawing.Point(12, 52);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(84, 23);
			this.lblTitle.Text = "Title:";
			// 
			// txtTitle
			// 
			this.txtTitle.Location = new System.Drawing.Point(96, 52);
			this.txtTitle.Name = "txtTitle";
			this.txtTitle.Size = new System.Drawing.Size(492, 21);
			this.txtTitle.TabIndex = 1;
			// 
			// lblDescription
			// 
			this.lblDescription.Location = new System.Drawing.Point(12, 80);
			this.lblDescription.Name = "lblDescription";
			this.lblDescription.Size = new System.Drawing.Size(84, 23);
			this.lblDescription.Text = "Description:";
			// 
			// txtDescription
			// 
			this.txtDescription.Location = new System.Drawing.Point(96, 80);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Size = new System.Drawing.Size(492, 44);
			this.txtDescription.TabIndex = 2;
			// 
			// lblLanguage
			// 
			this.lblLanguage.Location = new System.Drawing.Point(12, 132);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new System.Drawing.Size(84, 23);
			this.lblLanguage.Text = "Language:";
			// 
			// cboLanguage
			// 
			this.cboLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboLanguage.Items.AddRange(new object[] {
															 "ASP",
															 "ASP.NET",
															 "CodeSmith",
															 "C++",
															 "C#",
															 "CSS",
															 "HTML",
															 "Java",
															 "JavaScript",
															 "Other",
															 "Perl",
															 "PHP",
															 "Python",
															 "SQL",
															 "VB.NET",
															 "VB6",
															 "VBA",
															 "VBScript",
															 "XML",
															 "XSL"});
			this.cboLanguage.Location = new System.Drawing.Point(96, 132);
			this.cboLanguage.Name = "cboLanguage";
			this.cboLanguage.Size = new System.Drawing.Size(172, 26);
			this.cboLanguage.TabIndex = 3;
			// 
			// lblCategory
			// 
			this.lblCategory.Location = new System.Drawing.Point(284, 132);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(68, 23);
			this.lblCategory.Text = "Category:";
			// 
			// txtCategory
			// 
			this.txtCategory.Location = new System.Drawing.Point(352, 132);
			this.txtCategory.Name = "txtCategory";
			this.txtCategory.Size = new System.Drawing.Size(236, 21);
			this.txtCategory.TabIndex = 4;
			// 
			// rdoPublic
			// 
			this.rdoPublic.Checked = true;
			this.rdoPublic.Location = new System.Drawing.Point(96, 160);
			this.rdoPublic.Name = "rdoPublic";
			this.rdoPublic.Size = new System.Drawing.Size(80, 24);
			this.rdoPublic.TabIndex = 5;
			this.rdoPublic.Text = "Public";
			// 
			// rdoPrivate
			// 
			this.rdoPrivate.Location = new System.Drawing.Point(180, 160);
			this.rdoPrivate.Name = "rdoPrivate";
			this.rdoPrivate.Size = new System.Drawing.Size(80, 24);
			this.rdoPrivate.TabIndex = 6;
			this.rdoPrivate.Text = "Private";
			// 
			// txtText
			// 
			this.txtText.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtText.Location = new System.Drawing.Point(12, 192);
			this.txtText.Multiline = true;
			this.txtText.Name = "txtText";
			this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtText.Size = new System.Drawing.Size(576, 276);
			this.txtText.TabIndex = 7;
			this.txtText.WordWrap = false;
			// 
			// lblMsg
			// 
			this.lblMsg.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMsg.Location = new System.Drawing.Point(12, 480);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(410, 32);
			this.lblMsg.Visible = false;
			// 
			// btnSave
			// 
			this.btnSave.BackColor = System.Drawing.Color.SteelBlue;
			this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSave.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnSave.ForeColor = System.Drawing.Color.White;
			this.btnSave.Location = new System.Drawing.Point(432, 480);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 32);
			this.btnSave.TabIndex = 8;
			this.btnSave.Text = "Save";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// btnClose
			// 
			this.btnClose.BackColor = System.Drawing.Color.SteelBlue;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnClose.ForeColor = System.Drawing.Color.White;
			this.btnClose.Location = new System.Drawing.Point(513, 480);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 32);
			this.btnClose.TabIndex = 9;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// AddSnippetForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(600, 524);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label1,
																		  this.lblTitle,
																		  this.txtTitle,
																		  this.lblDescription,
																		  this.txtDescription,
																		  this.lblLanguage,
																		  this.cboLanguage,
																		  this.lblCategory,
																		  this.txtCategory,
																		  this.rdoPublic,
																		  this.rdoPrivate,
																		  this.txtText,
																		  this.lblMsg,
																		  this.btnSave,
																		  this.btnClose});
			this.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "AddSnippetForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Send to CodeKeep";
			this.ResumeLayout(false);

		}
		#endregion

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			string userId = Utils.GetRegistryValue("UserId") as string;
			// A null or empty id stops the save before any service call is made.
			if (userId == null || userId.Length == 0)
			{
				MessageBox.Show("You have not validated your CodeKeep account. Validate it in Tools > CodeKeep > Settings.", MSGBOX_TITLE);
				return;
			}
			// A title of only whitespace counts as empty, but the untrimmed text is what gets
			// stored.
			if (txtTitle.Text.Trim().Length == 0)
			{
				MessageBox.Show("You must enter a title for the snippet.", MSGBOX_TITLE);
				return;
			}

			try
			{
				this.Cursor = Cursors.WaitCursor;
				m_snippet.Title = txtTitle.Text;
				m_snippet.Description = txtDescription.Text;
				m_snippet.Language = Utils.ConvertLanguageToDB(cboLanguage.Text);
				// A fresh Category replaces any earlier one; an empty box sends an empty name
				// rather than null.
				m_snippet.Category = new Category();
				m_snippet.Category.Name = txtCategory.Text;
				m_snippet.Accessibility = rdoPublic.Checked ? "Public" : "Private";
				m_snippet.Text = txtText.Text;

				CodeKeepService ws = new CodeKeepService();
				ws.Proxy = Utils.GetWebServiceProxy();
				// Timeout is in milliseconds, so each call is allowed 30 seconds.
				ws.Timeout = 30000;
				lblMsg.Text = SaveSnippet(ws, Utils.GetRegistryValue("Email") as string, Utils.GetRegistryValue("Password") as string);
				lblMsg.Visible = true;
				this.Cursor = Cursors.Default;
			}
			catch (Exception ex)
			{
				// Any failure, including one from the service call, is published and shown while
				// the form stays open. Save stays enabled, so the user can try again.
				ExceptionManager.Publish(ex);
				this.Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, MSGBOX_TITLE);
			}
		}

		/// <summary>
		/// Stores the snippet in CodeKeep and returns the message to show.
		/// </summary>
		protected virtual string SaveSnippet(CodeKeepService ws, string email, string password)
		{
			// The returned id goes back into m_snippet. Save is then disabled, so a second click
			// cannot add the snippet again; if AddSnippet throws, this line is not reached.
			m_snippet.SnippetId = ws.AddSnippet(email, password, m_snippet);
			btnSave.Enabled = false;
			return string.Format("Snippet '{0}' has been added to CodeKeep.", m_snippet.Title);
		}
	}
}
