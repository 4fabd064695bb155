/*
 * Wizard page where the user may enter CodeKeep credentials. Finish with an empty email just
 * closes the page. Otherwise the password is hashed and checked with LoginUser. On success the
 * email, the hash and the id from GetUserId are written through Utils.SetRegistryValue before the
 * page closes, while a failed login keeps the page open with a message.
 */
namespace CodeKeepVS2003Addin
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Web.Services.Protocols;
	using Microsoft.ApplicationBlocks.ExceptionManagement;

	/// <summary>
	/// Second step of the first-run wizard: the CodeKeep account. It may be left empty.
	/// </summary>
	public class FirstRunStep2Form : CodeKeepVS2003Addin.FirstRunBaseForm
	{
		#region Declarations and Constants

		private const string MSGBOX_TITLE = "CodeKeep";

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Label lblHeader2;
		private System.Windows.Forms.GroupBox grpAccount;
		private System.Windows.Forms.Label lblEmail;
		private System.Windows.Forms.TextBox txtEmail;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblMsg;
		private System.Windows.Forms.Button btnFinish;

		#endregion

		public FirstRunStep2Form()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.lblHeader = new System.Windows.Forms.Label();
			this.lblHeader2 = new System.Windows.Forms.Label();
			this.grpAccount = new System.Windows.Forms.GroupBox();
			this.lblEmail = new System.Windows.Forms.Label();
			this.txtEmail = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblMsg = new System.Windows.Forms.Label();
			this.btnFinish = new System.Windows.Forms.Button();
			this.grpAccount.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(420, 24);
			this.label1.Text = "Step 2 - CodeKeep Account";
			// 
			// lblHeader
			// 
			this.lblHeader.Location = new System.Drawing.Point(12, 112);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(416, 36);
			this.lblHeader.Text = "Enter the email and password of your CodeKeep account, or leave them empty.";
			// 
			// lblHeader2
			// 
			this.lblHeader2.Location = new System.Drawing.Point(12, 148);
			this.lblHeader2.Name = "lblHeader2";
			this.lblHeader2.Size = new System.Drawing.Size(416, 36);
			this.lblHeader2.Text = "You can change these settings later by selecting Tools > CodeKeep > Settings.";
			// 
			// grpAccount
			// 
			this.grpAccount.Controls.Add(this.lblMsg);
			this.grpAccount.Controls.Add(this.lblEmail);
			this.grpAccount.Controls.Add(this.txtEmail);
			this.grpAccount.Controls.Add(this.lblPassword);
			this.grpAccount.Controls.Add(this.txtPassword);
			this.grpAccount.Location = new System.Drawing.Point(12, 200);
			this.grpAccount.Name = "grpAccount";
			this.grpAccount.Size = new System.Drawing.Size(416, 140);
			this.grpAccount.TabStop = false;
			this.grpAccount.Text = "CodeKeep Account";
			// 
			// lblMsg
			// 
			this.lblMsg.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMsg.Location = new System.Drawing.Point(16, 24);
			this.lblMsg.Name = "lblMsg";
			this.lblMsg.Size = new System.Drawing.Size(384, 23);
			this.lblMsg.Visible = false;
			// 
			// lblEmail
			// 
			this.lblEmail.Location = new System.Drawing.Point(16, 56);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(80, 23);
			this.lblEmail.Text = "Email:";
			// 
			// txtEmail
			// 
			this.txtEmail.Location = new System.Drawing.Point(100, 56);
			this.txtEmail.Name = "txtEmail";
			this.txtEmail.Size = new System.Drawing.Size(300, 21);
			this.txtEmail.TabIndex = 1;
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(16, 84);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(80, 23);
			this.lblPassword.Text = "Password:";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(100, 84);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(300, 21);
			this.txtPassword.TabIndex = 2;
			// 
			// btnFinish
			// 
			this.btnFinish.BackColor = System.Drawing.Color.SteelBlue;
			this.btnFinish.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnFinish.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnFinish.ForeColor = System.Drawing.Color.White;
			this.btnFinish.Location = new System.Drawing.Point(352, 464);
			this.btnFinish.Name = "btnFinish";
			this.btnFinish.Size = new System.Drawing.Size(75, 32);
			this.btnFinish.TabIndex = 3;
			this.btnFinish.Text = "Finish";
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			// 
			// FirstRunStep2Form
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(438, 504);
			this.Controls.Add(this.btnFinish);
			this.Controls.Add(this.grpAccount);
			this.Controls.Add(this.lblHeader2);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.label1);
			this.Name = "FirstRunStep2Form";
			this.Text = "CodeKeep Setup - CodeKeep Account";
			this.grpAccount.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods
		private void KillForm()
		{
			this.Hide();
			this.Close();
		}

		private void btnFinish_Click(object sender, System.EventArgs e)
		{
			// Only the email decides the skip: a password without an email is ignored, and nothing
			// already stored is cleared.
			if (txtEmail.Text.Length == 0)
			{
				KillForm();
				return;
			}

			try
			{
				Cursor = Cursors.WaitCursor;

				// The hash, not the typed password, is sent with passwordIsHashed set to true, and
				// it is also what gets stored.
				string password = Utils.HashIt(txtPassword.Text);

				CodeKeepService ws = new CodeKeepService();
				ws.Proxy = Utils.GetWebServiceProxy();
				ws.Timeout = 30000;
				bool ok = ws.LoginUser(txtEmail.Text, password, true);

				Cursor = Cursors.Default;

				if (ok)
				{
					Utils.SetRegistryValue("Email", txtEmail.Text);
					Utils.SetRegistryValue("Password", password);
					// GetUserId is a second service call. If it throws, Email and Password are
					// already written but UserId is not, and the form stays open.
					Utils.SetRegistryValue("UserId", ws.GetUserId(txtEmail.Text, password, true));
					KillForm();
				}
				else
				{
					lblMsg.Text = "Invalid email and/or password.";
					lblMsg.Visible = true;
				}
			}
			catch (SoapException ex)
			{
				// Every SoapException is reported as an unknown email, while other exceptions show
				// their own message.
				ExceptionManager.Publish(ex);
				Cursor = Cursors.Default;
				MessageBox.Show("Email '" + txtEmail.Text + "' does not exist.", MSGBOX_TITLE);
			}
			catch (Exception ex)
			{
				ExceptionManager.Publish(ex);
				Cursor = Cursors.Default;
				MessageBox.Show(ex.Message, MSGBOX_TITLE);
			}
		}
		#endregion
	}
}
