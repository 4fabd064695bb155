/*
 * Runs the first page of a setup wizard, where the user picks how network traffic reaches a proxy:
 * no proxy, the Internet Explorer settings, or a private address and port, with optional
 * credentials. The radio-button clicks and the authorization checkbox all go through
 * SetVisibility, which enables or disables the dependent fields and unchecks the other radios.
 * Next writes six settings through Utils.SetRegistryValue, closes this form, and then opens
 * FirstRunStep2Form as a modal dialog.
 */
namespace CodeKeepVS2003Addin
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Web;

	public class FirstRunStep1Form : CodeKeepVS2003Addin.FirstRunBaseForm
	{
		#region Declarations and Constants

		private System.Windows.Forms.Label lblHeader2;
		private System.Windows.Forms.Label lblHeader;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtPrivateProxyPort;
		private System.Windows.Forms.Label lblPrivateProxyPort;
		private System.Windows.Forms.TextBox txtPrivateProxyAddr;
		private System.Windows.Forms.Label lblPrivateProxyAddr;
		private System.Windows.Forms.TextBox txtProxyPswd;
		private System.Windows.Forms.TextBox txtProxyUserName;
		private System.Windows.Forms.Label lblProxyUserName;
		private System.Windows.Forms.Label lblProxyPswd;
		private System.Windows.Forms.CheckBox chkProxyAuthz;
		private System.Windows.Forms.RadioButton rdoProxyUsePrivate;
		private System.Windows.Forms.RadioButton rdoProxyUseNone;
		private System.Windows.Forms.GroupBox grpNetworkCnn;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.RadioButton rdoProxyUseIE;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The 4 different setup types are here. They only control whether
		/// controls are enabled or disabled, kind of like a state engine.
		/// </summary>
		private enum FormState
		{
			DontUseProxy = 0,
			UseIEProxy,
			UsePrivateProxy,
			/// <summary>
			/// Unlike the first three values, this does not stand alone as a mode. It only enables
			/// the credential fields on top of the private-proxy state.
			/// </summary>
			ProxyNeedsAuthZ
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Create an instance of a class; simply resolves to InitializeComponent()
		/// </summary>
		public FirstRunStep1Form()
		{
			// Required for Windows Form Designer support
			InitializeComponent();
			// Matches the designer default, where rdoProxyUseNone is checked, so the address,
			// port, checkbox and credential fields start disabled.
			SetVisibility(FormState.DontUseProxy);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FirstRunStep1Form));
			this.lblHeader2 = new System.Windows.Forms.Label();
			this.lblHeader = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtPrivateProxyPort = new System.Windows.Forms.TextBox();
			this.lblPrivateProxyPort = new System.Windows.Forms.Label();
			this.txtPrivateProxyAddr = new System.Windows.Forms.TextBox();
			this.lblPrivateProxyAddr = new System.Windows.Forms.Label();
			this.btnNext = new System.Windows.Forms.Button();
			this.txtProxyPswd = new System.Windows.Forms.TextBox();
			this.txtProxyUserName = new System.Windows.Forms.TextBox();
			this.lblProxyUserName = new System.Windows.Forms.Label();
			this.lblProxyPswd = new System.Windows.Forms.Label();
			this.chkProxyAuthz = new System.Windows.Forms.CheckBox();
			this.rdoProxyUsePrivate = new System.Windows.Forms.RadioButton();
			this.rdoProxyUseNone = new System.Windows.Forms.RadioButton();
			this.grpNetworkCnn = new System.Windows.Forms.GroupBox();
			this.rdoProxyUseIE = new System.Windows.Forms.RadioButton();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.grpNetworkCnn.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHeader2
			// 
			this.lblHeader2.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader2.Location = new System.Drawing.Point(12, 148);
			this.lblHeader2.Name = "lblHeader2";
			this.lblHeader2.Size = new System.Drawing.Size(416, 36);
			this.lblHeader2.TabIndex = 9;
			this.lblHeader2.Text = "You can change these settings later by selecting Tools > CodeKeep > Settings.";
			// 
			// lblHeader
			// 
			this.lblHeader.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblHeader.Location = new System.Drawing.Point(12, 112);
			this.lblHeader.Name = "lblHeader";
			this.lblHeader.Size = new System.Drawing.Size(416, 36);
			this.lblHeader.TabIndex = 8;
			this.lblHeader.Text = "To get started with CodeKeep, take a moment to configure your network connection" +
				".";
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label1.Location = new System.Drawing.Point(8, 72);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(420, 24);
			this.label1.TabIndex = 10;
			this.label1.Text = "Step 1 - Network Connection";
			// 
			// txtPrivateProxyPort
			// 
			this.txtPrivateProxyPort.Location = new System.Drawing.Point(336, 112);
			this.txtPrivateProxyPort.Name = "txtPrivateProxyPort";
			this.txtPrivateProxyPort.Size = new System.Drawing.Size(64, 21);
			this.txtPrivateProxyPort.TabIndex = 39;
			this.txtPrivateProxyPort.Text = "";
			// 
			// lblPrivateProxyPort
			// 
			this.lblPrivateProxyPort.Location = new System.Drawing.Point(300, 112);
			this.lblPrivateProxyPort.Name = "lblPrivateProxyPort";
			this.lblPrivateProxyPort.Size = new System.Drawing.Size(36, 23);
			this.lblPrivateProxyPort.TabIndex = 38;
			this.lblPrivateProxyPort.Text = "Port:";
			// 
			// txtPrivateProxyAddr
			// 
			this.txtPrivateProxyAddr.Location = new System.Drawing.Point(72, 112);
			this.txtPrivateProxyAddr.Name = "txtPrivateProxyAddr";
			this.txtPrivateProxyAddr.Size = new System.Drawing.Size(220, 21);
			this.txtPrivateProxyAddr.TabIndex = 37;
			this.txtPrivateProxyAddr.Text = "";
			// 
			// lblPrivateProxyAddr
			// 
			this.lblPrivateProxyAddr.Location = new System.Drawing.Point(16, 108);
			this.lblPrivateProxyAddr.Name = "lblPrivateProxyAddr";
			this.lblPrivateProxyAddr.Size = new System.Drawing.Size(56, 23);
			this.lblPrivateProxyAddr.TabIndex = 36;
			this.lblPrivateProxyAddr.Text = "Address:";
			// 
			// btnNext
			// 
			this.btnNext.BackColor = System.Drawing.Color.SteelBlue;
			this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnNext.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnNext.ForeColor = System.Drawing.Color.White;
			this.btnNext.Location = new System.Drawing.Point(352, 464);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(75, 32);
			this.btnNext.TabIndex = 35;
			this.btnNext.Text = "Next >>";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// txtProxyPswd
			// 
			this.txtProxyPswd.Location = new System.Drawing.Point(100, 200);
			this.txtProxyPswd.Name = "txtProxyPswd";
			this.txtProxyPswd.PasswordChar = '*';
			this.txtProxyPswd.Size = new System.Drawing.Size(300, 21);
			this.txtProxyPswd.TabIndex = 34;
			this.txtProxyPswd.Text = "";
			// 
			// txtProxyUserName
			// 
			this.txtProxyUserName.Location = new System.Drawing.Point(100, 176);
			this.txtProxyUserName.Name = "txtProxyUserName";
			this.txtProxyUserName.Size = new System.Drawing.Size(300, 21);
			this.txtProxyUserName.TabIndex = 33;
			this.txtProxyUserName.Text = "";
			// 
			// lblProxyUserName
			// 
			this.lblProxyUserName.Location = new System.Drawing.Point(16, 172);
			this.lblProxyUserName.Name = "lblProxyUserName";
			this.lblProxyUserName.Size = new System.Drawing.Size(84, 23);
			this.lblProxyUserName.TabIndex = 32;
			this.lblProxyUserName.Text = "User Name:";
			// 
			// lblProxyPswd
			// 
			this.lblProxyPswd.Location = new System.Drawing.Point(16, 196);
			this.lblProxyPswd.Name = "lblProxyPswd";
			this.lblProxyPswd.Size = new System.Drawing.Size(84, 23);
			this.lblProxyPswd.TabIndex = 31;
			this.lblProxyPswd.Text = "Password:";
			// 
			// chkProxyAuthz
			// 
			this.chkProxyAuthz.Location = new System.Drawing.Point(16, 148);
			this.chkProxyAuthz.Name = "chkProxyAuthz";
			this.chkProxyAuthz.Size = new System.Drawing.Size(172, 24);
			this.chkProxyAuthz.TabIndex = 30;
			this.chkProxyAuthz.Text = "Proxy needs authorization";
			this.chkProxyAuthz.CheckedChanged += new System.EventHandler(this.chkProxyAuthz_CheckedChanged);
			// 
			// rdoProxyUsePrivate
			// 
			this.rdoProxyUsePrivate.Location = new System.Drawing.Point(16, 84);
			this.rdoProxyUsePrivate.Name = "rdoProxyUsePrivate";
			this.rdoProxyUsePrivate.Size = new System.Drawing.Size(212, 24);
			this.rdoProxyUsePrivate.TabIndex = 29;
			this.rdoProxyUsePrivate.TabStop = true;
			this.rdoProxyUsePrivate.Text = "Use private proxy server settings:";
			this.rdoProxyUsePrivate.Click += new System.EventHandler(this.rdoProxyUsePrivate_Click);
			// 
			// rdoProxyUseNone
			// 
			this.rdoProxyUseNone.Checked = true;
			this.rdoProxyUseNone.Location = new System.Drawing.Point(28, 228);
			this.rdoProxyUseNone.Name = "rdoProxyUseNone";
			this.rdoProxyUseNone.Size = new System.Drawing.Size(164, 24);
			this.rdoProxyUseNone.TabIndex = 28;
			this.rdoProxyUseNone.TabStop = true;
			this.rdoProxyUseNone.Text = "Don't use a proxy server";
			this.rdoProxyUseNone.Click += new System.EventHandler(this.rdoProxyUseNone_Click);
			// 
			// grpNetworkCnn
			// 
			this.grpNetworkCnn.Controls.Add(this.rdoProxyUseIE);
			this.grpNetworkCnn.Controls.Add(this.lblPrivateProxyPort);
			this.grpNetworkCnn.Controls.Add(this.txtPrivateProxyPort);
			this.grpNetworkCnn.Controls.Add(this.lblPrivateProxyAddr);
			this.grpNetworkCnn.Controls.Add(this.txtPrivateProxyAddr);
			this.grpNetworkCnn.Controls.Add(this.txtProxyPswd);
			this.grpNetworkCnn.Controls.Add(this.txtProxyUserName);
			this.grpNetworkCnn.Controls.Add(this.lblProxyUserName);
			this.grpNetworkCnn.Controls.Add(this.lblProxyPswd);
			this.grpNetworkCnn.Controls.Add(this.rdoProxyUsePrivate);
			this.grpNetworkCnn.Controls.Add(this.chkProxyAuthz);
			this.grpNetworkCnn.Location = new System.Drawing.Point(12, 200);
			this.grpNetworkCnn.Name = "grpNetworkCnn";
			this.grpNetworkCnn.Size = new System.Drawing.Size(416, 256);
			this.grpNetworkCnn.TabIndex = 40;
			this.grpNetworkCnn.TabStop = false;
			this.grpNetworkCnn.Text = "Network Connection";
			// 
			// rdoProxyUseIE
			// 
			this.rdoProxyUseIE.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.rdoProxyUseIE.Location = new System.Drawing.Point(16, 56);
			this.rdoProxyUseIE.Name = "rdoProxyUseIE";
			this.rdoProxyUseIE.Size = new System.Drawing.Size(296, 24);
			this.rdoProxyUseIE.TabIndex = 39;
			this.rdoProxyUseIE.TabStop = true;
			this.rdoProxyUseIE.Text = "Use proxy server settings from Internet Explorer";
			this.rdoProxyUseIE.Click += new System.EventHandler(this.rdoProxyUseIE_Click);
			// 
			// pictureBox2
			// 
			this.pictureBox2.BackColor = System.Drawing.Color.White;
			this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(0, 0);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(440, 60);
			this.pictureBox2.TabIndex = 41;
			this.pictureBox2.TabStop = false;
			// 
			// FirstRunStep1Form
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(438, 504);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.rdoProxyUseNone);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lblHeader2);
			this.Controls.Add(this.lblHeader);
			this.Controls.Add(this.grpNetworkCnn);
			this.Name = "FirstRunStep1Form";
			this.Text = "CodeKeep Setup - Network Connection";
			this.Controls.SetChildIndex(this.grpNetworkCnn, 0);
			this.Controls.SetChildIndex(this.lblHeader, 0);
			this.Controls.SetChildIndex(this.lblHeader2, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.rdoProxyUseNone, 0);
			this.Controls.SetChildIndex(this.btnNext, 0);
			this.Controls.SetChildIndex(this.pictureBox2, 0);
			this.grpNetworkCnn.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Methods
		private void KillForm()
		{
			// Hides and then closes this step before btnNext_Click opens step 2, so only one
			// wizard page is on screen.
			this.Hide();
			this.Close();
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			// Every field is saved whatever the chosen mode. An address, port or credentials typed
			// before switching back to None or IE are still written.
			Utils.SetRegistryValue("ProxyUsage", this.GetProxyUsage());
			Utils.SetRegistryValue("ProxyPrivateAddress", this.txtPrivateProxyAddr.Text);
			Utils.SetRegistryValue("ProxyPrivatePort", this.txtPrivateProxyPort.Text);
			Utils.SetRegistryValue("ProxyRequiresAuthZ", this.chkProxyAuthz.Checked);
			Utils.SetRegistryValue("ProxyUserName", this.txtProxyUserName.Text);
			Utils.SetRegistryValue("ProxyPassword", this.txtProxyPswd.Text);
			KillForm();
			FirstRunStep2Form nextForm = new FirstRunStep2Form();
			// ShowDialog blocks until step 2 closes, and then the dialog is disposed.
			nextForm.ShowDialog();
			nextForm.Dispose();
		}

		private void rdoProxyUseNone_Click(object sender, System.EventArgs e)
		{
			SetVisibility(FormState.DontUseProxy);
		}

		private void rdoProxyUseIE_Click(object sender, System.EventArgs e)
		{
			SetVisibility(FormState.UseIEProxy);
		}

		private void rdoProxyUsePrivate_Click(object sender, System.EventArgs e)
		{
			SetVisibility(FormState.UsePrivateProxy);
		}

		private void chkProxyAuthz_CheckedChanged(object sender, System.EventArgs e)
		{
			// Unchecking only disables the credential fields and keeps their text. The checkbox
			// itself is enabled only in the private-proxy state.
			if(chkProxyAuthz.Checked)
			{
				SetVisibility(FormState.ProxyNeedsAuthZ);
			}
			else
			{
				lblProxyUserName.Enabled = false;
				txtProxyUserName.Enabled = false;
				lblProxyPswd.Enabled = false;
				txtProxyPswd.Enabled = false;
			}
		}

		private string GetProxyUsage()
		{
			// Maps the checked radio to "None", "IE" or "Private". String.Empty is returned only
			// if none of the three is checked.
			if(rdoProxyUseNone.Checked)
				return "None";
			else if(rdoProxyUseIE.Checked)
				return "IE";
			else if(rdoProxyUsePrivate.Checked)
				return "Private";
			else
				return String.Empty;
		}

		/// <summary>
		/// Each mode unchecks the other radios by hand. rdoProxyUseNone sits directly on the form
		/// while the other two sit inside grpNetworkCnn, and Windows Forms only auto-unchecks
		/// radios within the same container.
		/// </summary>
		private void SetVisibility(FormState state)
		{
			switch(state)
			{
				case FormState.DontUseProxy:
					lblPrivateProxyAddr.Enabled = false;
					txtPrivateProxyAddr.Enabled = false;
					lblPrivateProxyPort.Enabled = false;
					txtPrivateProxyPort.Enabled = false;
					chkProxyAuthz.Enabled = false;
					lblProxyUserName.Enabled = false;
					txtProxyUserName.Enabled = false;
					lblProxyPswd.Enabled = false;
					txtProxyPswd.Enabled = false;

					// The None and IE states disable the checkbox but leave its Checked value as
					// it was.
					rdoProxyUseIE.Checked = false;
					rdoProxyUsePrivate.Checked = false;
					break;
				case FormState.UseIEProxy:
					lblPrivateProxyAddr.Enabled = false;
					txtPrivateProxyAddr.Enabled = false;
					lblPrivateProxyPort.Enabled = false;
					txtPrivateProxyPort.Enabled = false;
					chkProxyAuthz.Enabled = false;
					lblProxyUserName.Enabled = false;
					txtProxyUserName.Enabled = false;
					lblProxyPswd.Enabled = false;
					txtProxyPswd.Enabled = false;

					rdoProxyUseNone.Checked = false;
					rdoProxyUsePrivate.Checked = false;
					break;
				case FormState.UsePrivateProxy:
					lblPrivateProxyAddr.Enabled = true;
					txtPrivateProxyAddr.Enabled = true;
					lblPrivateProxyPort.Enabled = true;
					txtPrivateProxyPort.Enabled = true;
					chkProxyAuthz.Enabled = true;

					rdoProxyUseNone.Checked = false;
					rdoProxyUseIE.Checked = false;

					// Going from Private to IE and back to Private with the box still checked
					// re-enables the user name and password through this recursive call.
					if(chkProxyAuthz.Checked)
					{
						SetVisibility(FormState.ProxyNeedsAuthZ);
					}
					break;
				case FormState.ProxyNeedsAuthZ:
					// Only the credential fields change here. The address, port and radio states
					// stay as the private-proxy case set them.
					lblProxyUserName.Enabled = true;
					txtProxyUserName.Enabled = true;
					lblProxyPswd.Enabled = true;
					txtProxyPswd.Enabled = true;
					break;
			}
		}
		#endregion
	}
}
