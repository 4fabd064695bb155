/*
 * Shows a tabbed settings dialog whose handlers call a remote service client and read or write
 * named values through Utils.GetRegistryValue and Utils.SetRegistryValue. On load it reads the
 * stored user id; when one exists it fetches that user and fills the profile and change-password
 * fields, otherwise it shows a message and disables them. The Validate tab logs in with a hashed
 * password, then stores the email, that hash and the user id, and re-enables those fields, so the
 * profile and password tabs rely on this step having run. The password check compares a fresh hash
 * of the typed current password with the stored hash before any network call, and replaces the
 * stored hash when the service accepts the change. The network tab reloads its stored values each
 * time it is selected, saves them on Save, and routes its radio buttons and checkbox through
 * SetNetworkVisibility to enable or disable the proxy inputs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Web;
using Microsoft.ApplicationBlocks.ExceptionManagement;

namespace CodeKeepVS2003Addin
{
    /// <summary>
    /// Settings dialog for account, profile, password and network connection.
    /// </summary>
    public class SettingsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Caption for every message box this form shows.
        /// </summary>
        private const string MSGBOX_TITLE = "CodeKeep";

        private System.Windows.Forms.TabControl tabSettings;
        private System.Windows.Forms.TabPage tbpUserProfile;
        private System.Windows.Forms.TabPage tbpChangePswd;
        private System.Windows.Forms.Label lblFName;
        private System.Windows.Forms.Label lblLName;
        private System.Windows.Forms.Button btnSaveProfile;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TextBox txtFName;
        private System.Windows.Forms.TextBox txtLName;
        /// <summary>
        /// Status label for the User Profile tab; hidden by the designer until a handler writes a
        /// message and shows it.
        /// </summary>
        private System.Windows.Forms.Label lblMsgProfile;
        private System.Windows.Forms.TextBox txtEmailProfile;
        private System.Windows.Forms.Label lblEmailProfile;
        private System.Windows.Forms.Label lblMsgChangePswd;
        private System.Windows.Forms.Label lblEmailChangePswd;
        private System.Windows.Forms.Label lblCurrentPswd;
        private System.Windows.Forms.Label lblNewPswd;
        private System.Windows.Forms.TextBox txtEmailChangePswd;
        private System.Windows.Forms.TextBox txtNewPswd;
        private System.Windows.Forms.TextBox txtCurrentPswd;
        private System.Windows.Forms.Button btnChangePswd;
        private System.Windows.Forms.Label lblNewPswd2;
        private System.Windows.Forms.TextBox txtNewPswd2;
        private System.Windows.Forms.TabPage tbpValidateAcct;
        private System.Windows.Forms.Label lblMsgValidate;
        private System.Windows.Forms.TextBox txtPswdValidate;
        private System.Windows.Forms.Button btnValidate;
        private System.Windows.Forms.TextBox txtEmailValidate;
        private System.Windows.Forms.Label lblPswdValidate;
        private System.Windows.Forms.Label lblEmailValidate;
        private System.Windows.Forms.TabPage tbpNetworkCnn;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblMsgNetwork;
        private System.Windows.Forms.TextBox txtPrivateProxyPort;
        private System.Windows.Forms.TextBox txtPrivateProxyAddr;
        private System.Windows.Forms.Label lblPrivateProxyAddr;
        private System.Windows.Forms.TextBox txtProxyPswd;
        private System.Windows.Forms.TextBox txtProxyUserName;
        private System.Windows.Forms.Label lblProxyUserName;
        private System.Windows.Forms.Label lblProxyPswd;
        private System.Windows.Forms.Label lblPrivateProxyPort;
        /// <summary>
        /// Programmatic changes to Checked also raise CheckedChanged, which enables the credential
        /// inputs when checked, so code that sets it must apply the radio state afterwards.
        /// </summary>
        private System.Windows.Forms.CheckBox chkProxyAuthz;
        private System.Windows.Forms.RadioButton rdoProxyUsePrivate;
        private System.Windows.Forms.RadioButton rdoProxyUseNone;
        private System.Windows.Forms.Button btnSaveNetwork;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.RadioButton rdoProxyUseIE;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        
        /// <summary>
        /// Only builds the controls; account data is fetched in SettingsForm_Load and network data
        /// when its tab is selected.
        /// </summary>
        public SettingsForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Managed components are released only on an explicit dispose, not when finalizing.
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SettingsForm));
			this.tabSettings = new System.Windows.Forms.TabControl();
			this.tbpUserProfile = new System.Windows.Forms.TabPage();
			this.lblMsgProfile = new System.Windows.Forms.Label();
			this.txtEmailProfile = new System.Windows.Forms.TextBox();
			this.btnSaveProfile = new System.Windows.Forms.Button();
			this.txtLName = new System.Windows.Forms.TextBox();
			this.txtFName = new System.Windows.Forms.TextBox();
			this.lblLName = new System.Windows.Forms.Label();
			this.lblFName = new System.Windows.Forms.Label();
			this.lblEmailProfile = new System.Windows.Forms.Label();
			this.tbpValidateAcct = new System.Windows.Forms.TabPage();
			this.lblMsgValidate = new System.Windows.Forms.Label();
			this.txtPswdValidate = new System.Windows.Forms.TextBox();
			this.btnValidate = new System.Windows.Forms.Button();
			this.txtEmailValidate = new System.Windows.Forms.TextBox();
			this.lblPswdValidate = new System.Windows.Forms.Label();
			this.lblEmailValidate = new System.Windows.Forms.Label();
			this.tbpChangePswd = new System.Windows.Forms.TabPage();
			this.txtNewPswd2 = new System.Windows.Forms.TextBox();
			this.lblNewPswd2 = new System.Windows.Forms.Label();
			this.lblMsgChangePswd = new System.Windows.Forms.Label();
			this.btnChangePswd = new System.Windows.Forms.Button();
			this.txtCurrentPswd = new System.Windows.Forms.TextBox();
			this.txtNewPswd = new System.Windows.Forms.TextBox();
			this.txtEmailChangePswd = new System.Windows.Forms.TextBox();
			this.lblNewPswd = new System.Windows.Forms.Label();
			this.lblCurrentPswd = new System.Windows.Forms.Label();
			this.lblEmailChangePswd = new System.Windows.Forms.Label();
			this.tbpNetworkCnn = new System.Windows.Forms.TabPage();
			this.rdoProxyUseIE = new System.Windows.Forms.RadioButton();
			this.btnSaveNetwork = new System.Windows.Forms.Button();
			this.txtPrivateProxyPort = new System.Windows.Forms.TextBox();
			this.txtPrivateProxyAddr = new System.Windows.Forms.TextBox();
			this.lblPrivateProxyAddr = new System.Windows.Forms.Label();
			this.txtProxyPswd = new System.Windows.Forms.TextBox();
			this.txtProxyUserName = new System.Windows.Forms.TextBox();
			this.lblProxyUserName = new System.Windows.Forms.Label();
			this.lblProxyPswd = new System.Windows.Forms.Label();
			this.lblPrivateProxyPort = new System.Windows.Forms.Label();
			this.chkProxyAuthz = new System.Windows.Forms.CheckBox();
			this.rdoProxyUsePrivate = new System.Windows.Forms.RadioButton();
			this.rdoProxyUseNone = new System.Windows.Forms.RadioButton();
			this.lblMsgNetwork = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.label9 = new System.Windows.Forms.Label();
			this.tabSettings.SuspendLayout();
			this.tbpUserProfile.SuspendLayout();
			this.tbpValidateAcct.SuspendLayout();
			this.tbpChangePswd.SuspendLayout();
			this.tbpNetworkCnn.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabSettings
			// 
			this.tabSettings.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tbpUserProfile,
																					  this.tbpValidateAcct,
																					  this.tbpChangePswd,
																					  this.tbpNetworkCnn});
			this.tabSettings.Location = new System.Drawing.Point(16, 112);
			this.tabSettings.Name = "tabSettings";
			this.tabSettings.SelectedIndex = 0;
			this.tabSettings.Size = new System.Drawing.Size(448, 384);
			this.tabSettings.TabIndex = 0;
			this.tabSettings.SelectedIndexChanged += new System.EventHandler(this.tabSettings_SelectedIndexChanged);
			// 
			// tbpUserProfile
			// 
			this.tbpUserProfile.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.lblMsgProfile,
																						 this.txtEmailProfile,
																						 this.btnSaveProfile,
																						 this.txtLName,
																						 this.txtFName,
																						 this.lblLName,
																						 this.lblFName,
																						 this.lblEmailProfile});
			this.tbpUserProfile.Location = new System.Drawing.Point(4, 27);
			this.tbpUserProfile.Name = "tbpUserProfile";
			this.tbpUserProfile.Size = new System.Drawing.Size(440, 353);
			this.tbpUserProfile.TabIndex = 0;
			this.tbpUserProfile.Text = "User Profile";
			// 
			// lblMsgProfile
			// 
			this.lblMsgProfile.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMsgProfile.Location = new System.Drawing.Point(16, 12);
			this.lblMsgProfile.Name = "lblMsgProfile";
			this.lblMsgProfile.Size = new System.Drawing.Size(332, 23);
			this.lblMsgProfile.TabIndex = 7;
			this.lblMsgProfile.Visible = false;
			// 
			// txtEmailProfile
			// 
			this.txtEmailProfile.Enabled = false;
			this.txtEmailProfile.Location = new System.Drawing.Point(96, 44);
			this.txtEmailProfile.Name = "txtEmailProfile";
			this.txtEmailProfile.Size = new System.Drawing.Size(252, 21);
			this.txtEmailProfile.TabIndex = 1;
			this.txtEmailProfile.Text = "";
			// 
			// btnSaveProfile
			// 
			this.btnSaveProfile.BackColor = System.Drawing.Color.SteelBlue;
			this.btnSaveProfile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSaveProfile.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnSaveProfile.ForeColor = System.Drawing.Color.White;
			this.btnSaveProfile.Location = new System.Drawing.Point(272, 124);
			this.btnSaveProfile.Name = "btnSaveProfile";
			this.btnSaveProfile.Size = new System.Drawing.Size(75, 32);
			this.btnSaveProfile.TabIndex = 4;
			this.btnSaveProfile.Text = "Save";
			this.btnSaveProfile.Click += new System.EventHandler(this.btnSaveProfile_Click);
			// 
			// txtLName
			// 
			this.txtLName.Location = new System.Drawing.Point(96, 92);
			this.txtLName.Name = "txtLName";
			this.txtLName.Size = new System.Drawing.Size(252, 21);
			this.txtLName.TabIndex = 3;
			this.txtLName.Text = "";
			this.txtLName.Enter += new System.EventHandler(this.txtLName_Enter);
			// 
			// txtFName
			// 
			this.txtFName.Location = new System.Drawing.Point(96, 68);
			this.txtFName.Name = "txtFName";
			this.txtFName.Size = new System.Drawing.Size(252, 21);
			this.txtFName.TabIndex = 2;
			this.txtFName.Text = "";
			this.txtFName.Enter += new System.EventHandler(this.txtFName_Enter);
			// 
			// lblLName
			// 
			this.lblLName.Location = new System.Drawing.Point(16, 92);
			this.lblLName.Name = "lblLName";
			this.lblLName.Size = new System.Drawing.Size(80, 23);
			this.lblLName.TabIndex = 2;
			this.lblLName.Text = "Last Name:";
			// 
			// lblFName
			// 
			this.lblFName.Location = new System.Drawing.Point(16, 68);
			this.lblFName.Name = "lblFName";
			this.lblFName.Size = new System.Drawing.Size(80, 23);
			this.lblFName.TabIndex = 1;
			this.lblFName.Text = "First Name:";
			// 
			// lblEmailProfile
			// 
			this.lblEmailProfile.Location = new System.Drawing.Point(16, 44);
			this.lblEmailProfile.Name = "lblEmailProfile";
			this.lblEmailProfile.Size = new System.Drawing.Size(80, 23);
			this.lblEmailProfile.TabIndex = 0;
			this.lblEmailProfile.Text = "Email:";
			// 
			// tbpValidateAcct
			// 
			this.tbpValidateAcct.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.lblMsgValidate,
																						  this.txtPswdValidate,
																						  this.btnValidate,
																						  this.txtEmailValidate,
																						  this.lblPswdValidate,
																						  this.lblEmailValidate});
			this.tbpValidateAcct.Location = new System.Drawing.Point(4, 22);
			this.tbpValidateAcct.Name = "tbpValidateAcct";
			this.tbpValidateAcct.Size = new System.Drawing.Size(440, 358);
			this.tbpValidateAcct.TabIndex = 2;
			this.tbpValidateAcct.Text = "Validate Account";
			// 
			// lblMsgValidate
			// 
			this.lblMsgValidate.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMsgValidate.Location = new System.Drawing.Point(16, 12);
			this.lblMsgValidate.Name = "lblMsgValidate";
			this.lblMsgValidate.Size = new System.Drawing.Size(332, 23);
			this.lblMsgValidate.TabIndex = 9;
			this.lblMsgValidate.Visible = false;
			// 
			// txtPswdValidate
			// 
			this.txtPswdValidate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtPswdValidate.Location = new System.Drawing.Point(96, 68);
			this.txtPswdValidate.Name = "txtPswdValidate";
			this.txtPswdValidate.PasswordChar = '*';
			this.txtPswdValidate.Size = new System.Drawing.Size(252, 21);
			this.txtPswdValidate.TabIndex = 2;
			this.txtPswdValidate.Text = "";
			this.txtPswdValidate.Enter += new System.EventHandler(this.txtPswdValidate_Enter);
			// 
			// btnValidate
			// 
			this.btnValidate.BackColor = System.Drawing.Color.SteelBlue;
			this.btnValidate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnValidate.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnValidate.ForeColor = System.Drawing.Color.White;
			this.btnValidate.Location = new System.Drawing.Point(272, 100);
			this.btnValidate.Name = "btnValidate";
			this.btnValidate.Size = new System.Drawing.Size(75, 32);
			this.btnValidate.TabIndex = 3;
			this.btnValidate.Text = "Validate";
			this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
			// 
			// txtEmailValidate
			// 
			this.txtEmailValidate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.txtEmailValidate.Location = new System.Drawing.Point(96, 44);
			this.txtEmailValidate.Name = "txtEmailValidate";
			this.txtEmailValidate.Size = new System.Drawing.Size(252, 21);
			this.txtEmailValidate.TabIndex = 1;
			this.txtEmailValidate.Text = "";
			this.txtEmailValidate.Enter += new System.EventHandler(this.txtEmailValidate_Enter);
			// 
			// lblPswdValidate
			// 
			this.lblPswdValidate.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblPswdValidate.Location = new System.Drawing.Point(16, 68);
			this.lblPswdValidate.Name = "lblPswdValidate";
			this.lblPswdValidate.Size = new System.Drawing.Size(80, 23);
			this.lblPswdValidate.TabIndex = 5;
			this.lblPswdValidate.Text = "Password:";
			// 
			// lblEmailValidate
			// 
			this.lblEmailValidate.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblEmailValidate.Location = new System.Drawing.Point(16, 44);
			this.lblEmailValidate.Name = "lblEmailValidate";
			this.lblEmailValidate.Size = new System.Drawing.Size(80, 23);
			this.lblEmailValidate.TabIndex = 4;
			this.lblEmailValidate.Text = "Email:";
			// 
			// tbpChangePswd
			// 
			this.tbpChangePswd.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.txtNewPswd2,
																						this.lblNewPswd2,
																						this.lblMsgChangePswd,
																						this.btnChangePswd,
																						this.txtCurrentPswd,
																						this.txtNewPswd,
																						this.txtEmailChangePswd,
																						this.lblNewPswd,
																						this.lblCurrentPswd,
																						this.lblEmailChangePswd});
			this.tbpChangePswd.Location = new System.Drawing.Point(4, 22);
			this.tbpChangePswd.Name = "tbpChangePswd";
			this.tbpChangePswd.Size = new System.Drawing.Size(440, 358);
			this.tbpChangePswd.TabIndex = 1;
			this.tbpChangePswd.Text = "Change Password";
			// 
			// txtNewPswd2
			// 
			this.txtNewPswd2.Location = new System.Drawing.Point(156, 116);
			this.txtNewPswd2.Name = "txtNewPswd2";
			this.txtNewPswd2.PasswordChar = '*';
			this.txtNewPswd2.Size = new System.Drawing.Size(192, 21);
			this.txtNewPswd2.TabIndex = 4;
			this.txtNewPswd2.Text = "";
			this.txtNewPswd2.Enter += new System.EventHandler(this.txtNewPswd2_Enter);
			// 
			// lblNewPswd2
			// 
			this.lblNewPswd2.Location = new System.Drawing.Point(16, 116);
			this.lblNewPswd2.Name = "lblNewPswd2";
			this.lblNewPswd2.Size = new System.Drawing.Size(140, 23);
			this.lblNewPswd2.TabIndex = 8;
			this.lblNewPswd2.Text = "Re-type New Password:";
			// 
			// lblMsgChangePswd
			// 
			this.lblMsgChangePswd.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMsgChangePswd.Location = new System.Drawing.Point(16, 12);
			this.lblMsgChangePswd.Name = "lblMsgChangePswd";
			this.lblMsgChangePswd.Size = new System.Drawing.Size(332, 23);
			this.lblMsgChangePswd.TabIndex = 7;
			this.lblMsgChangePswd.Visible = false;
			// 
			// btnChangePswd
			// 
			this.btnChangePswd.BackColor = System.Drawing.Color.SteelBlue;
			this.btnChangePswd.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnChangePswd.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnChangePswd.ForeColor = System.Drawing.Color.White;
			this.btnChangePswd.Location = new System.Drawing.Point(224, 148);
			this.btnChangePswd.Name = "btnChangePswd";
			this.btnChangePswd.Size = new System.Drawing.Size(124, 32);
			this.btnChangePswd.TabIndex = 5;
			this.btnChangePswd.Text = "Change Password";
			this.btnChangePswd.Click += new System.EventHandler(this.btnChangePswd_Click);
			// 
			// txtCurrentPswd
			// 
			this.txtCurrentPswd.Location = new System.Drawing.Point(156, 68);
			this.txtCurrentPswd.Name = "txtCurrentPswd";
			this.txtCurrentPswd.PasswordChar = '*';
			this.txtCurrentPswd.Size = new System.Drawing.Size(192, 21);
			this.txtCurrentPswd.TabIndex = 2;
			this.txtCurrentPswd.Text = "";
			this.txtCurrentPswd.Enter += new System.EventHandler(this.txtCurrentPswd_Enter);
			// 
			// txtNewPswd
			// 
			this.txtNewPswd.Location = new System.Drawing.Point(156, 92);
			this.txtNewPswd.Name = "txtNewPswd";
			this.txtNewPswd.PasswordChar = '*';
			this.txtNewPswd.Size = new System.Drawing.Size(192, 21);
			this.txtNewPswd.TabIndex = 3;
			this.txtNewPswd.Text = "";
			this.txtNewPswd.Enter += new System.EventHandler(this.txtNewPswd_Enter);
			// 
			// txtEmailChangePswd
			// 
			this.txtEmailChangePswd.Enabled = false;
			this.txtEmailChangePswd.Location = new System.Drawing.Point(96, 44);
			this.txtEmailChangePswd.Name = "txtEmailChangePswd";
			this.txtEmailChangePswd.Size = new System.Drawing.Size(252, 21);
			this.txtEmailChangePswd.TabIndex = 1;
			this.txtEmailChangePswd.Text = "";
			// 
			// lblNewPswd
			// 
			this.lblNewPswd.Location = new System.Drawing.Point(16, 92);
			this.lblNewPswd.Name = "lblNewPswd";
			this.lblNewPswd.Size = new System.Drawing.Size(140, 23);
			this.lblNewPswd.TabIndex = 2;
			this.lblNewPswd.Text = "New Password:";
			// 
			// lblCurrentPswd
			// 
			this.lblCurrentPswd.Location = new System.Drawing.Point(16, 68);
			this.lblCurrentPswd.Name = "lblCurrentPswd";
			this.lblCurrentPswd.Size = new System.Drawing.Size(140, 23);
			this.lblCurrentPswd.TabIndex = 1;
			this.lblCurrentPswd.Text = "Current Password:";
			// 
			// lblEmailChangePswd
			// 
			this.lblEmailChangePswd.Location = new System.Drawing.Point(16, 44);
			this.lblEmailChangePswd.Name = "lblEmailChangePswd";
			this.lblEmailChangePswd.Size = new System.Drawing.Size(80, 23);
			this.lblEmailChangePswd.TabIndex = 0;
			this.lblEmailChangePswd.Text = "Email:";
			// 
			// tbpNetworkCnn
			// 
			this.tbpNetworkCnn.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.rdoProxyUseIE,
																						this.btnSaveNetwork,
																						this.txtPrivateProxyPort,
																						this.txtPrivateProxyAddr,
																						this.lblPrivateProxyAddr,
																						this.txtProxyPswd,
																						this.txtProxyUserName,
																						this.lblProxyUserName,
																						this.lblProxyPswd,
																						this.lblPrivateProxyPort,
																						this.chkProxyAuthz,
																						this.rdoProxyUsePrivate,
																						this.rdoProxyUseNone,
																						this.lblMsgNetwork});
			this.tbpNetworkCnn.Location = new System.Drawing.Point(4, 27);
			this.tbpNetworkCnn.Name = "tbpNetworkCnn";
			this.tbpNetworkCnn.Size = new System.Drawing.Size(440, 353);
			this.tbpNetworkCnn.TabIndex = 3;
			this.tbpNetworkCnn.Text = "Network Connection";
			// 
			// rdoProxyUseIE
			// 
			this.rdoProxyUseIE.Location = new System.Drawing.Point(16, 72);
			this.rdoProxyUseIE.Name = "rdoProxyUseIE";
			this.rdoProxyUseIE.Size = new System.Drawing.Size(296, 24);
			this.rdoProxyUseIE.TabIndex = 50;
			this.rdoProxyUseIE.Text = "Use proxy server settings from Internet Explorer";
			this.rdoProxyUseIE.Click += new System.EventHandler(this.rdoProxyUseIE_Click);
			// 
			// btnSaveNetwork
			// 
			this.btnSaveNetwork.BackColor = System.Drawing.Color.SteelBlue;
			this.btnSaveNetwork.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSaveNetwork.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnSaveNetwork.ForeColor = System.Drawing.Color.White;
			this.btnSaveNetwork.Location = new System.Drawing.Point(324, 244);
			this.btnSaveNetwork.Name = "btnSaveNetwork";
			this.btnSaveNetwork.Size = new System.Drawing.Size(75, 32);
			this.btnSaveNetwork.TabIndex = 8;
			this.btnSaveNetwork.Text = "Save";
			this.btnSaveNetwork.Click += new System.EventHandler(this.btnSaveNetwork_Click);
			// 
			// txtPrivateProxyPort
			// 
			this.txtPrivateProxyPort.Location = new System.Drawing.Point(336, 124);
			this.txtPrivateProxyPort.Name = "txtPrivateProxyPort";
			this.txtPrivateProxyPort.Size = new System.Drawing.Size(64, 21);
			this.txtPrivateProxyPort.TabIndex = 4;
			this.txtPrivateProxyPort.Text = "";
			// 
			// txtPrivateProxyAddr
			// 
			this.txtPrivateProxyAddr.Location = new System.Drawing.Point(72, 124);
			this.txtPrivateProxyAddr.Name = "txtPrivateProxyAddr";
			this.txtPrivateProxyAddr.Size = new System.Drawing.Size(220, 21);
			this.txtPrivateProxyAddr.TabIndex = 3;
			this.txtPrivateProxyAddr.Text = "";
			// 
			// lblPrivateProxyAddr
			// 
			this.lblPrivateProxyAddr.Location = new System.Drawing.Point(16, 124);
			this.lblPrivateProxyAddr.Name = "lblPrivateProxyAddr";
			this.lblPrivateProxyAddr.Size = new System.Drawing.Size(56, 23);
			this.lblPrivateProxyAddr.TabIndex = 47;
			this.lblPrivateProxyAddr.Text = "Address:";
			// 
			// txtProxyPswd
			// 
			this.txtProxyPswd.Location = new System.Drawing.Point(100, 212);
			this.txtProxyPswd.Name = "txtProxyPswd";
			this.txtProxyPswd.PasswordChar = '*';
			this.txtProxyPswd.Size = new System.Drawing.Size(300, 21);
			this.txtProxyPswd.TabIndex = 7;
			this.txtProxyPswd.Text = "";
			// 
			// txtProxyUserName
			// 
			this.txtProxyUserName.Location = new System.Drawing.Point(100, 188);
			this.txtProxyUserName.Name = "txtProxyUserName";
			this.txtProxyUserName.Size = new System.Drawing.Size(300, 21);
			this.txtProxyUserName.TabIndex = 6;
			this.txtProxyUserName.Text = "";
			// 
			// lblProxyUserName
			// 
			this.lblProxyUserName.Location = new System.Drawing.Point(16, 188);
			this.lblProxyUserName.Name = "lblProxyUserName";
			this.lblProxyUserName.Size = new System.Drawing.Size(84, 23);
			this.lblProxyUserName.TabIndex = 44;
			this.lblProxyUserName.Text = "User Name:";
			// 
			// lblProxyPswd
			// 
			this.lblProxyPswd.Location = new System.Drawing.Point(16, 212);
			this.lblProxyPswd.Name = "lblProxyPswd";
			this.lblProxyPswd.Size = new System.Drawing.Size(84, 23);
			this.lblProxyPswd.TabIndex = 43;
			this.lblProxyPswd.Text = "Password:";
			// 
			// lblPrivateProxyPort
			// 
			this.lblPrivateProxyPort.Location = new System.Drawing.Point(300, 124);
			this.lblPrivateProxyPort.Name = "lblPrivateProxyPort";
			this.lblPrivateProxyPort.Size = new System.Drawing.Size(36, 23);
			this.lblPrivateProxyPort.TabIndex = 49;
			this.lblPrivateProxyPort.Text = "Port:";
			// 
			// chkProxyAuthz
			// 
			this.chkProxyAuthz.Location = new System.Drawing.Point(16, 164);
			this.chkProxyAuthz.Name = "chkProxyAuthz";
			this.chkProxyAuthz.Size = new System.Drawing.Size(172, 24);
			this.chkProxyAuthz.TabIndex = 5;
			this.chkProxyAuthz.Text = "Proxy needs authorization";
			this.chkProxyAuthz.CheckedChanged += new System.EventHandler(this.chkProxyAuthz_CheckedChanged);
			// 
			// rdoProxyUsePrivate
			// 
			this.rdoProxyUsePrivate.Location = new System.Drawing.Point(16, 100);
			this.rdoProxyUsePrivate.Name = "rdoProxyUsePrivate";
			this.rdoProxyUsePrivate.Size = new System.Drawing.Size(212, 24);
			this.rdoProxyUsePrivate.TabIndex = 2;
			this.rdoProxyUsePrivate.Text = "Use private proxy server settings:";
			this.rdoProxyUsePrivate.Click += new System.EventHandler(this.rdoProxyUsePrivate_Click);
			// 
			// rdoProxyUseNone
			// 
			this.rdoProxyUseNone.Checked = true;
			this.rdoProxyUseNone.Location = new System.Drawing.Point(16, 44);
			this.rdoProxyUseNone.Name = "rdoProxyUseNone";
			this.rdoProxyUseNone.Size = new System.Drawing.Size(164, 24);
			this.rdoProxyUseNone.TabIndex = 1;
			this.rdoProxyUseNone.TabStop = true;
			this.rdoProxyUseNone.Text = "Don\'t use a proxy server";
			this.rdoProxyUseNone.Click += new System.EventHandler(this.rdoProxyUseNone_Click);
			// 
			// lblMsgNetwork
			// 
			this.lblMsgNetwork.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblMsgNetwork.Location = new System.Drawing.Point(16, 12);
			this.lblMsgNetwork.Name = "lblMsgNetwork";
			this.lblMsgNetwork.Size = new System.Drawing.Size(332, 23);
			this.lblMsgNetwork.TabIndex = 10;
			// 
			// btnClose
			// 
			this.btnClose.BackColor = System.Drawing.Color.SteelBlue;
			this.btnClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnClose.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnClose.ForeColor = System.Drawing.Color.White;
			this.btnClose.Location = new System.Drawing.Point(392, 508);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 32);
			this.btnClose.TabIndex = 0;
			this.btnClose.Text = "Close";
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.BackColor = System.Drawing.Color.White;
			this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(0, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(476, 60);
			this.pictureBox1.TabIndex = 1;
			this.pictureBox1.TabStop = false;
			// 
			// label9
			// 
			this.label9.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label9.Font = new System.Drawing.Font("Trebuchet MS", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label9.Location = new System.Drawing.Point(12, 72);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(452, 28);
			this.label9.TabIndex = 19;
			this.label9.Text = "CodeKeep Settings";
			// 
			// SettingsForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(474, 552);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.label9,
																		  this.pictureBox1,
																		  this.tabSettings,
																		  this.btnClose});
			this.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "SettingsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "CodeKeep Settings";
			this.Load += new System.EventHandler(this.SettingsForm_Load);
			this.tabSettings.ResumeLayout(false);
			this.tbpUserProfile.ResumeLayout(false);
			this.tbpValidateAcct.ResumeLayout(false);
			this.tbpChangePswd.ResumeLayout(false);
			this.tbpNetworkCnn.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Closes the dialog without saving any pending edits on the tabs.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Sends the names from the profile tab together with the stored email and stored password;
        /// when the service returns false, no message is shown and the label keeps its previous
        /// text.
        /// </summary>
        private void btnSaveProfile_Click(object sender, System.EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                // The stored value is already the hash written by btnValidate_Click or
                // btnChangePswd_Click, so it is sent as is without hashing again.
                string password = Utils.GetRegistryValue("Password") as string;

                // Update user profile.
                CodeKeepService ws = new CodeKeepService();
                ws.Proxy = Utils.GetWebServiceProxy();
                // Timeout is in milliseconds, so each service call here may wait up to 30 seconds;
                // the same value is used in every handler.
                ws.Timeout = 30000;
                bool ok = ws.UpdateUserProfile(txtEmailProfile.Text, password, 
					txtFName.Text, txtLName.Text, true);

                if (ok)
                {
                    lblMsgProfile.Text = "You profile data has been saved.";
                    lblMsgProfile.Visible = true;
                }

                // The cursor is reset on both the success and the exception path so it never stays
                // as a wait cursor.
                Cursor = Cursors.Default;
            }
            catch (Exception ex)
            {
                ExceptionManager.Publish(ex);
                Cursor = Cursors.Default;
                MessageBox.Show(ex.Message, MSGBOX_TITLE);
            }
        }

        /// <summary>
        /// Decides whether the account tabs are usable: a stored user id means a validation
        /// happened earlier.
        /// </summary>
        private void SettingsForm_Load(object sender, System.EventArgs e)
        {
            // Get user id from registry
            string userId = Utils.GetRegistryValue("UserId") as string;

			// A null id (value never stored) or an empty one both count as not validated.
			if (userId != null && userId.Length > 0)
			{
				try
				{
					Cursor = Cursors.WaitCursor;

					// Get user entity
					CodeKeepService ws = new CodeKeepService();
                    ws.Proxy = Utils.GetWebServiceProxy();
                    ws.Timeout = 30000;

					// On failure the catch below shows the error but leaves the fields enabled and
					// empty.
					User user = ws.GetUserByUserId(userId);

					Cursor = Cursors.Default;

					if (user != null)
					{
                        // The email comes from the stored values written at validation, not from
                        // the returned user entity.
                        string email = Utils.GetRegistryValue("Email") as string;
						PopulateFields(email, user.FirstName, user.LastName);
					}
					else
					{
						lblMsgProfile.Text = "Error retrieving user entity.";
						lblMsgChangePswd.Text = "Error retrieving user entity.";

						lblMsgProfile.Visible = true;
						lblMsgChangePswd.Visible = true;

						// Only the profile and password inputs are disabled; the Validate and
						// Network tabs stay usable so the user can still validate.
						DisableFields();
					}
				}
				catch (Exception ex)
				{
					ExceptionManager.Publish(ex);
					Cursor = Cursors.Default;
					MessageBox.Show(ex.Message, MSGBOX_TITLE);
				}
			}
			else
			{
				lblMsgProfile.Text = "You have not validated your CodeKeep account.";
				lblMsgChangePswd.Text = "You have not validated your CodeKeep account.";

				lblMsgProfile.Visible = true;
				lblMsgChangePswd.Visible = true;

				DisableFields();
			}
		}

        #region User Profile Section

        /// <summary>
        /// Runs two local checks in order before contacting the service; only when both pass is the
        /// password sent.
        /// </summary>
        private void btnChangePswd_Click(object sender, System.EventArgs e)
        {
			// Compared against a hash of the typed text, so the stored value must be the hash; a
			// mismatch stops here with no network call.
			string registryPassword = Utils.GetRegistryValue("Password") as string;
			
			// Validate current password
			if (Utils.HashIt(txtCurrentPswd.Text) != registryPassword)
			{
				lblMsgChangePswd.Text = "Current password is incorrect.";
				lblMsgChangePswd.Visible = true;
			}

			// Validate new passwords
			else if (txtNewPswd.Text != txtNewPswd2.Text)
			{
				// The only rule on the new password is that both entries are equal, so two empty
				// entries pass this check.
				lblMsgChangePswd.Text = "New passwords do not match.";
				lblMsgChangePswd.Visible = true;
			}
			else
			{
				try
				{
					// Both values are hashed before sending, so the service never receives the
					// typed text.
					string currentPassword = Utils.HashIt(txtCurrentPswd.Text);
					string newPassword = Utils.HashIt(txtNewPswd.Text);

					Cursor = Cursors.WaitCursor;

					// Change user password.
					CodeKeepService ws = new CodeKeepService();
                    ws.Proxy = Utils.GetWebServiceProxy();
                    ws.Timeout = 30000;
					// The email comes from the disabled box filled by PopulateFields.
					bool ok = ws.ChangeUserPassword(txtEmailChangePswd.Text, currentPassword, newPassword, true);

					Cursor = Cursors.Default;

					// Update password in registry
					if (ok)
						Utils.SetRegistryValue("Password", newPassword);

					// A false result is reported as a wrong current password; the stored hash is
					// left unchanged in that case, so later local checks still match the service.
					lblMsgChangePswd.Text = ok ? "Your password has been changed." : "Current password is incorrect.";
					lblMsgChangePswd.Visible = true;
				}
				catch (Exception ex)
				{
					ExceptionManager.Publish(ex);
					Cursor = Cursors.Default;
					MessageBox.Show(ex.Message, MSGBOX_TITLE);
				}
			}
		}

		/// <summary>
		/// Writes the email into both tabs' email boxes, which stay disabled because neither
		/// EnableFields nor DisableFields touches them.
		/// </summary>
		private void PopulateFields(string email, string firstName, string lastName)
		{
			txtEmailProfile.Text = email;
			txtEmailChangePswd.Text = email;
			txtFName.Text = firstName;
			txtLName.Text = lastName;
		}

		/// <summary>
		/// Also hides both message labels so a stale "not validated" text disappears once
		/// validation succeeds.
		/// </summary>
		private void EnableFields()
		{
			lblMsgChangePswd.Visible = false;
			lblMsgProfile.Visible = false;

			txtFName.Enabled = true;
			txtLName.Enabled = true;
			btnSaveProfile.Enabled = true;

			txtCurrentPswd.Enabled = true;
			txtNewPswd.Enabled = true;
			txtNewPswd2.Enabled = true;
			btnChangePswd.Enabled = true;
		}

		/// <summary>
		/// Leaves the message labels alone, so callers set and show their message before or after
		/// calling this.
		/// </summary>
		private void DisableFields()
		{
			txtFName.Enabled = false;
			txtLName.Enabled = false;
			btnSaveProfile.Enabled = false;

			txtCurrentPswd.Enabled = false;
			txtNewPswd.Enabled = false;
			txtNewPswd2.Enabled = false;
			btnChangePswd.Enabled = false;
		}
		#endregion

		#region Validate Account Section
		/// <summary>
		/// Logs in, and on success stores the account values that the other tabs use, then unlocks
		/// and fills those tabs.
		/// </summary>
		private void btnValidate_Click(object sender, System.EventArgs e)
		{
			try
			{
				Cursor = Cursors.WaitCursor;

				// Hashed once and reused for login, for the user id lookup and for storage, so all
				// three see the same value.
				string password = Utils.HashIt(txtPswdValidate.Text);

				// Login user.
				CodeKeepService ws = new CodeKeepService();
                ws.Proxy = Utils.GetWebServiceProxy();
                ws.Timeout = 30000;
                bool ok = ws.LoginUser(txtEmailValidate.Text, password, true);

                if (ok)
                {
                    // The id is requested only after a successful login and is stored next, which
                    // SettingsForm_Load relies on.
                    string userId = ws.GetUserId(txtEmailValidate.Text, password, true);

                    // Persist registry values
                    Utils.SetRegistryValue("Email", txtEmailValidate.Text);
                    // Stores the hash, not the typed text; btnChangePswd_Click compares against it
                    // and btnSaveProfile_Click sends it.
                    Utils.SetRegistryValue("Password", password);
                    Utils.SetRegistryValue("UserId", userId);

                    // Get user entity, to get first and last name.
                    User user = ws.GetUserByUserId(userId);

                    lblMsgValidate.Text = "Your CodeKeep account has been validated.";
                    lblMsgValidate.Visible = true;

                    // EnableFields runs before PopulateFields and clears the message labels on the
                    // other tabs; this tab's own label stays visible.
                    EnableFields();
                    PopulateFields(txtEmailValidate.Text, user.FirstName, user.LastName);
                }
                else
                {
                    lblMsgValidate.Text = "Invalid email and/or password.";
                    lblMsgValidate.Visible = true;
                }

                Cursor = Cursors.Default;
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // Must do to consume custom errors on the service and to log exceptions.
                ExceptionManager.Publish(ex);

                // Any SOAP fault from these calls is reported to the user as an unknown email.
                Cursor = Cursors.Default;
                MessageBox.Show("Email '" + txtEmailValidate.Text + "' does not exist.", MSGBOX_TITLE);
            }
            catch (Exception ex)
            {
                ExceptionManager.Publish(ex);
                Cursor = Cursors.Default;
                MessageBox.Show(ex.Message, MSGBOX_TITLE);
            }
        }

        #endregion

        #region Network Connection
        /// <summary>
        /// Each radio click maps straight to one FormState, so the visible inputs follow the
        /// selected proxy mode.
        /// </summary>
        private void rdoProxyUseNone_Click(object sender, System.EventArgs e)
        {
            SetNetworkVisibility(FormState.DontUseProxy);
        }

        private void rdoProxyUsePrivate_Click(object sender, System.EventArgs e)
        {
            SetNetworkVisibility(FormState.UsePrivateProxy);
        }

        private void rdoProxyUseIE_Click(object sender, System.EventArgs e)
        {
            SetNetworkVisibility(FormState.UseIEProxy);
        }

        /// <summary>
        /// The unchecked branch disables the credential inputs directly because FormState has no
        /// state for hiding only those.
        /// </summary>
        private void chkProxyAuthz_CheckedChanged(object sender, System.EventArgs e)
        {
            if (chkProxyAuthz.Checked)
            {
                SetNetworkVisibility(FormState.ProxyNeedsAuthZ);
            }
            else
            {
                lblProxyUserName.Enabled = false;
                txtProxyUserName.Enabled = false;
                lblProxyPswd.Enabled = false;
                txtProxyPswd.Enabled = false;
            }
        }

        /// <summary>
        /// Saves all six values whatever the selected mode, including text in disabled boxes, so
        /// switching modes later keeps the private-proxy entries.
        /// </summary>
        private void btnSaveNetwork_Click(object sender, System.EventArgs e)
        {
            Utils.SetRegistryValue("ProxyUsage", GetProxyUsage());
            Utils.SetRegistryValue("ProxyPrivateAddress", txtPrivateProxyAddr.Text);
            Utils.SetRegistryValue("ProxyPrivatePort", txtPrivateProxyPort.Text);
            // Stored as a bool; LoadNetworkConnection reads it back with Convert.ToBoolean.
            Utils.SetRegistryValue("ProxyRequiresAuthZ", chkProxyAuthz.Checked);
            Utils.SetRegistryValue("ProxyUserName", txtProxyUserName.Text);
            Utils.SetRegistryValue("ProxyPassword", txtProxyPswd.Text);

            lblMsgNetwork.Text = "Network settings have been saved.";
        }

        /// <summary>
        /// Returns "None", "IE" or "Private"; these strings must match the cases in SetProxyUsage,
        /// and an empty string is returned only if no radio is checked.
        /// </summary>
        private string GetProxyUsage()
        {
            if (rdoProxyUseNone.Checked) return "None";
            else if (rdoProxyUseIE.Checked) return "IE";
            else if (rdoProxyUsePrivate.Checked) return "Private";
            else return String.Empty;
        }

        /// <summary>
        /// A missing stored value arrives as null and falls to the default, so a first run shows
        /// "None" selected.
        /// </summary>
        private void SetProxyUsage(string proxyUsage)
        {
            switch (proxyUsage)
            {
                case "None":
                    rdoProxyUseNone.Checked = true;
                    break;
                case "Private":
                    rdoProxyUsePrivate.Checked = true;
                    break;
                case "IE":
                    rdoProxyUseIE.Checked = true;
                    break;
                default:
                    rdoProxyUseNone.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// Enables or disables the proxy inputs for one state; ProxyNeedsAuthZ touches only the
        /// credential inputs.
        /// </summary>
        private void SetNetworkVisibility(FormState state)
        {
            // Enable/Disable controls
            switch (state)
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

                    break;

                // Identical to DontUseProxy: with the IE option every private-proxy input is
                // disabled.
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

                    break;

                case FormState.UsePrivateProxy:

                    lblPrivateProxyAddr.Enabled = true;
                    txtPrivateProxyAddr.Enabled = true;
                    lblPrivateProxyPort.Enabled = true;
                    txtPrivateProxyPort.Enabled = true;
                    chkProxyAuthz.Enabled = true;

                    // Re-enters this method so the credential inputs follow the checkbox; when
                    // unchecked they keep whatever state the checkbox handler last gave them.
                    if (chkProxyAuthz.Checked)
                    {
                        SetNetworkVisibility(FormState.ProxyNeedsAuthZ);
                    }
                    
                    break;
 
                case FormState.ProxyNeedsAuthZ:

                    lblProxyUserName.Enabled = true;
                    txtProxyUserName.Enabled = true;
                    lblProxyPswd.Enabled = true;
                    txtProxyPswd.Enabled = true;

                    break;
            }
        }

        /// <summary>
        /// UI states for the network tab; only SetNetworkVisibility interprets them.
        /// </summary>
        private enum FormState
        {
            DontUseProxy,
            UseIEProxy,
            UsePrivateProxy,
            ProxyNeedsAuthZ
        }

		/// <summary>
		/// Reloads on every visit, so unsaved edits on the network tab are lost when the user
		/// switches away and back.
		/// </summary>
		private void tabSettings_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Matches on the tab caption, which must stay equal to the text set in
			// InitializeComponent.
			if (tabSettings.SelectedTab.Text == "Network Connection")
			{
				LoadNetworkConnection();
			}
		}

		private void LoadNetworkConnection()
		{
			// "as string" gives null for a missing value, and setting TextBox.Text to null leaves
			// the box empty.
			txtPrivateProxyAddr.Text = Utils.GetRegistryValue("ProxyPrivateAddress") as string;
			txtPrivateProxyPort.Text = Utils.GetRegistryValue("ProxyPrivatePort") as string;
			// Convert.ToBoolean(null) is false, so a missing value leaves the box unchecked;
			// setting true here enables the credential inputs via CheckedChanged.
			chkProxyAuthz.Checked = Convert.ToBoolean(Utils.GetRegistryValue("ProxyRequiresAuthZ"));
			txtProxyUserName.Text = Utils.GetRegistryValue("ProxyUserName") as string;
			txtProxyPswd.Text = Utils.GetRegistryValue("ProxyPassword") as string;
			// Applied after the checkbox so the mode chosen next has the final word on which
			// inputs stay enabled.
			SetProxyUsage(Utils.GetRegistryValue("ProxyUsage") as string);

			// SetProxyUsage always leaves exactly one radio checked, so exactly one of these three
			// calls runs, e.g. "IE" stored gives UseIEProxy and disables the credentials the
			// checkbox may have just enabled.
			if (rdoProxyUseNone.Checked)
			{
				SetNetworkVisibility(FormState.DontUseProxy);
			}
			if (rdoProxyUseIE.Checked)
			{
				SetNetworkVisibility(FormState.UseIEProxy);
			}
			if (rdoProxyUsePrivate.Checked)
			{
				SetNetworkVisibility(FormState.UsePrivateProxy);
			}
		}
		#endregion
		//Txt events
		private void txtFName_Enter(object sender, System.EventArgs e)
		{
			// Selecting all on entry lets typing replace the current content; the other Enter
			// handlers below do the same for their boxes.
			txtFName.SelectAll();
		}
		private void txtLName_Enter(object sender, System.EventArgs e)
		{
			txtLName.SelectAll();
		}

		private void txtCurrentPswd_Enter(object sender, System.EventArgs e)
		{
			txtCurrentPswd.SelectAll();
		}

		private void txtNewPswd_Enter(object sender, System.EventArgs e)
		{
			txtNewPswd.SelectAll();
		}

		private void txtNewPswd2_Enter(object sender, System.EventArgs e)
		{
			txtNewPswd2.SelectAll();
		}

		private void txtEmailValidate_Enter(object sender, System.EventArgs e)
		{
			txtEmailValidate.SelectAll();
		}

		private void txtPswdValidate_Enter(object sender, System.EventArgs e)
		{
			txtPswdValidate.SelectAll();
		}
    }
}
