namespace CodeKeepVS2003Addin
{
	using System;
	using Extensibility;
	using EnvDTE;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using Microsoft.ApplicationBlocks.ExceptionManagement; 
	using System.Web.Services.Protocols;

	//
	/// <summary>Summary description for Connect.</summary>
	//
	[GuidAttribute("83CC6654-4675-4C6B-B1B8-FD85FB9E80FB"), ProgId("CodeKeepVS2003Addin.Connect")]
	public class Connect : IDTExtensibility2, IDTCommandTarget
	{
		/// <summary>
		/// Each name is the ProgId above, a dot, and the short name given to AddNamedCommand.
		/// QueryStatus, Exec and RemoveAddinCommands all match on these full strings, so renaming
		/// either side breaks them.
		/// </summary>
		private const string COMMAND_NAME_SETTINGS = "CodeKeepVS2003Addin.Connect.Settings";
		private const string COMMAND_NAME_SEARCH = "CodeKeepVS2003Addin.Connect.Search";
		private const string COMMAND_NAME_SENDTO = "CodeKeepVS2003Addin.Connect.SendTo";

		private _DTE m_dteApplication;
		private AddIn m_dteAddInInstance;

		//
		/// <summary>Implements the constructor for the Shared class library object.</summary>
		//
		#region Standard Addin code

		public Connect()
		{
		}
		
		//
		/// <summary>Implements the OnConnection method of the IDTExtensibility2 interface.  
		/// Receives notification that the Add-in is being loaded.</summary>
		/// <param term='application'>Root object of the host application.  
		/// This is the VS .NET Automation Object Dynamic Environment Edit 
		/// and Compile Root Automation Object</param>
		/// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
		/// <param term='addInInst'>Object representing this Add-in.</param>
		/// <param term='custom'>Custom setup parameters</param>
		/// <see cref="IDTExtensibility2"/>
		//
		public void OnConnection(object application, 
			ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			try
			{
				m_dteApplication = (_DTE)application;
				m_dteAddInInstance = (AddIn)addInInst;

				// Runs only in UI setup mode, and only until the wizard finishes. Existing
				// commands are removed first so that a registration left from an earlier install
				// does not collide with the new one.
				if (connectMode == ext_ConnectMode.ext_cm_UISetup && AddinSetupState.State == SetupState.NotSetup)
				{
                    RemoveAddinCommands();
					CreateAddinCommands();

					FirstRunStep1Form firstrun1 = new FirstRunStep1Form();
                    firstrun1.ShowDialog();
                    firstrun1.Dispose();

					// Set only after the wizard closes. If anything above throws, the state stays
					// NotSetup and the next UI setup load repeats this block.
					AddinSetupState.State = SetupState.SetupComplete;
				}

				// Menus are attached only when loading at or after startup; every other connect
				// mode stops here.
				if (connectMode != ext_ConnectMode.ext_cm_Startup && 
					connectMode != ext_ConnectMode.ext_cm_AfterStartup)
					return;

				CreateAddinMenus();
            }
            catch (Exception ex)
            {
				ExceptionManager.Publish(ex);
				MessageBox.Show( ex.Message );
            }
        }

		//
		/// <summary>Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		//
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{			
			// Only a user-driven unload hides the menus. On any other disconnect the controls are
			// left as they are.
			if (disconnectMode != ext_DisconnectMode.ext_dm_UserClosed)
				return;

			try
			{
				Microsoft.Office.Core.CommandBar commandBar = ((Microsoft.Office.Core._CommandBars)m_dteApplication.CommandBars)["Tools"];

				// Hidden rather than deleted, so CreateAddinMenus can find and show the same popup
				// again instead of adding a second one.
				Microsoft.Office.Core.CommandBarPopup popup = GetPopupFromCommandBar(commandBar, "CodeKeep");
				if(popup != null)
					popup.Visible = false;

				commandBar = ((Microsoft.Office.Core._CommandBars)m_dteApplication.CommandBars)["Code Window"];
				foreach (Microsoft.Office.Core.CommandBarControl ctrl in commandBar.Controls)
				{
					// This caption must match the button text given to the SendTo command in
					// CreateAddinCommands.
					if(ctrl.Caption == "Send to CodeKeep")
						ctrl.Visible = false;
				}
            }
            catch (Exception ex)
            {
				ExceptionManager.Publish(ex);
				MessageBox.Show( ex.Message );
            }

		}

		//
		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.  
		/// Receives notification that the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />		
		//
		public void OnAddInsUpdate(ref Array custom)
		{	    
		}

		//
		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface.  
		/// Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		//
		public void OnStartupComplete(ref Array custom)
		{			
		}

		//
		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface.  
		/// Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		//
		public void OnBeginShutdown(ref Array custom)
		{
		}

		//
		/// <summary>Implements the QueryStatus method of the IDTCommandTarget interface.  
		/// This is called when the command's availability is updated</summary>
		/// <param name='commandName'>The name of the command to determine state for.</param>
		/// <param name='neededText'>Text that is needed for the command.</param>
		/// <param name='status'>The state of the command in the user interface.</param>
		/// <param name='commandText'>Text requested by the neededText parameter.</param>
		/// <seealso class='Exec' />
		//
		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, 
			ref vsCommandStatus status, ref object commandText)
		{
			// Status is set only for plain state queries on the three commands. Text requests and
			// other command names leave it unchanged.
			if(neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				if(commandName == COMMAND_NAME_SETTINGS || commandName == COMMAND_NAME_SEARCH || commandName == COMMAND_NAME_SENDTO)
				{
					status = (vsCommandStatus)(vsCommandStatus.vsCommandStatusEnabled | vsCommandStatus.vsCommandStatusSupported);
				}
			}
		}

		//
		/// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
		/// <param name='commandName'>The name of the command to execute.</param>
		/// <param name='executeOption'>Describes how the command should be run.</param>
		/// <param name='varIn'>Parameters passed from the caller to the command handler.</param>
		/// <param name='varOut'>Parameters passed from the command handler to the caller.</param>
		/// <param name='handled'>Informs the caller if the command was handled or not.</param>
		/// <seealso class='Exec' />
		//
		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			try
			{
                // Stays false for any option other than DoDefault, and also when one of the
                // handlers throws. For DoDefault it becomes true even if the name matches none of
                // the cases.
                handled = false;
				if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
				{
					switch(commandName)
					{
						case COMMAND_NAME_SETTINGS:
							ExecuteSettings();
							break;
						case COMMAND_NAME_SEARCH:
							ExecuteSearch();
							break;
						case COMMAND_NAME_SENDTO:
							ExecuteSendTo();
							break;
					}
					handled = true;
					return;
				}
			}
            catch(Exception ex)
            {
				ExceptionManager.Publish(ex);
				MessageBox.Show( ex.Message );
            }
		}

		#endregion

		//
		/// <summary>Creates the commands for CodeKeep.</summary>
		//
		private void CreateAddinCommands()
		{
			// Only ArgumentException is caught here. Any other failure from AddNamedCommand
			// reaches the caller's handler.
			try
			{
				object[] contextGUIDS = new object[] { };
				m_dteApplication.Commands.AddNamedCommand(m_dteAddInInstance, "Settings", "Settings", 
					"Change CodeKeep settings", true, 2932, ref contextGUIDS, 
					(int)vsCommandStatus.vsCommandStatusEnabled | (int)vsCommandStatus.vsCommandStatusSupported);
				m_dteApplication.Commands.AddNamedCommand(m_dteAddInInstance, "Search", "Search", 
					"Search for snippets in CodeKeep", true, 1922, ref contextGUIDS, 
					(int)vsCommandStatus.vsCommandStatusEnabled | (int)vsCommandStatus.vsCommandStatusSupported);
				m_dteApplication.Commands.AddNamedCommand(m_dteAddInInstance, "SendTo", "Send to CodeKeep", 
					"Send snippet to CodeKeep", true, 39, ref contextGUIDS, 
					(int)vsCommandStatus.vsCommandStatusEnabled | (int)vsCommandStatus.vsCommandStatusSupported);
			}
			catch ( ArgumentException ex )
			{
				ExceptionManager.Publish( ex );
				MessageBox.Show( ex.Message, "Error creating CodeKeep commands", MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
        }

        //
        /// <summary>Removes commands for CodeKeep.</summary>
        //
        private void RemoveAddinCommands()
        {
            foreach (Command command in m_dteApplication.Commands)
            {
                if (command.Name == COMMAND_NAME_SETTINGS || command.Name == COMMAND_NAME_SEARCH || command.Name == COMMAND_NAME_SENDTO)
                {
                    try
                    {
                        command.Delete();
                    }
                    catch (System.Runtime.InteropServices.COMException)
                    {
                        // When CodeKeep is updated through the control panel, Visual Studio doesn't always notice
                        // that the addin has been updated and won't re-load itself. If this happens, we'll re-load ourselves, 
                        // then try to call this code again. In this case, the delete fails with a COM execption, but we can ignore
                        // it. OnConnection() will detect that the command doesn't exist and will re-create it instead if we're not
                        // setting up for the first time.
                    }
                }
            }
        }

		//
		/// <summary>Creates the menus for CodeKeep.</summary>
		//
		private void CreateAddinMenus()
		{
			// If a lookup throws ArgumentException, the commands are rebuilt and looked up once
			// more. A second failure is not caught here and reaches OnConnection's handler.
			Command searchCmd = null;
			Command settingsCmd = null;
			Command sendToCmd = null;
			try
			{
				settingsCmd = m_dteApplication.Commands.Item(COMMAND_NAME_SETTINGS, -1);
				searchCmd = m_dteApplication.Commands.Item(COMMAND_NAME_SEARCH, -1);
				sendToCmd = m_dteApplication.Commands.Item(COMMAND_NAME_SENDTO, -1);
			}
			catch (ArgumentException)
			{
				RemoveAddinCommands();
				CreateAddinCommands();

				settingsCmd = m_dteApplication.Commands.Item(COMMAND_NAME_SETTINGS, -1);
				searchCmd = m_dteApplication.Commands.Item(COMMAND_NAME_SEARCH, -1);
				sendToCmd = m_dteApplication.Commands.Item(COMMAND_NAME_SENDTO, -1);
			}

			try
			{
				Microsoft.Office.Core.CommandBar commandBar = ((Microsoft.Office.Core._CommandBars)m_dteApplication.CommandBars)["Tools"];

				Microsoft.Office.Core.CommandBarPopup popup = GetPopupFromCommandBar(commandBar, "CodeKeep");
				// The popup is created with Temporary set to false, so it outlives the session.
				// Later loads find it by caption and only make it visible, which means the three
				// commands are added to it only when it is first created.
				if(popup == null)
				{
					popup = (Microsoft.Office.Core.CommandBarPopup)commandBar.Controls.Add(
						Microsoft.Office.Core.MsoControlType.msoControlPopup,1,null,1,false);
					popup.Caption = "CodeKeep";

					settingsCmd.AddControl(popup.CommandBar, 1);
					searchCmd.AddControl(popup.CommandBar, 2);
					sendToCmd.AddControl(popup.CommandBar, 3);
				}
				popup.Visible = true;

				commandBar = ((Microsoft.Office.Core._CommandBars)m_dteApplication.CommandBars)["Code Window"];
				Microsoft.Office.Core.CommandBarControl menu = null;
				// Same find-or-add pattern for the code window's context bar: reuse the existing
				// button found by caption, otherwise add one at position 1.
				foreach (Microsoft.Office.Core.CommandBarControl ctrl in commandBar.Controls)
				{
					if(ctrl.Caption == "Send to CodeKeep")
					{
						menu = ctrl;
						break;
					}
				}

				if (menu != null)
					menu.Visible = true;
				else
					sendToCmd.AddControl(commandBar, 1);
			}
			catch ( ArgumentException ex )
			{
				ExceptionManager.Publish( ex );
				MessageBox.Show( ex.Message, "Error creating CodeKeep menus", MessageBoxButtons.OK, MessageBoxIcon.Error );
			}
		}
		
		//
		/// <summary>Performs the SendTo adding action.</summary>
		//
		private void ExecuteSendTo()
		{
			Window window = m_dteApplication.ActiveWindow;

			// Only document and code windows qualify. An empty selection, or one that is not a
			// TextSelection, does nothing.
			if(window.Type == vsWindowType.vsWindowTypeDocument || window.Type == vsWindowType.vsWindowTypeCodeWindow)
			{
				TextSelection selection = m_dteApplication.ActiveDocument.Selection as TextSelection;
				if(selection != null && selection.IsEmpty == false)
				{
					// Shown modeless; closing the form disposes it.
					AddSnippetForm addSnippetForm = new AddSnippetForm(selection.Text);
					addSnippetForm.Show();
				}
			}
		}

        //
        /// <summary>Opens the search form in a non-modal mode.</summary>
        //
        private void ExecuteSearch()
        {
            // Each invocation opens a separate modeless window.
            SearchForm searchForm = new SearchForm();
            searchForm.Show();
        }

		//
		/// <summary>Opens the settings form in a modal mode.</summary>
		//
		private void ExecuteSettings()
		{
			// Modal, so the form is disposed here once ShowDialog returns.
			SettingsForm settingsForm = new SettingsForm();
			settingsForm.ShowDialog();
			settingsForm.Dispose();
		}	

		//
		/// <summary>Searches the given command bar looking for the control with the given caption.</summary>
		//
		private Microsoft.Office.Core.CommandBarPopup GetPopupFromCommandBar(
			Microsoft.Office.Core.CommandBar commandBar, string caption)
		{
			// Returns the first control with a matching caption. Returns null when there is none
			// or when that control is not a popup.
			Microsoft.Office.Core.CommandBarPopup popup = null;
			foreach (Microsoft.Office.Core.CommandBarControl ctrl in commandBar.Controls)
			{
				if(ctrl != null && ctrl.Caption == caption)
				{
					popup = ctrl as Microsoft.Office.Core.CommandBarPopup;
					break;
				}
			}
			return popup;
		}
	}

    /// <summary>
    /// Shared base for the setup wizard steps: a 438 by 504 fixed tool window, centred on screen,
    /// with a 60 pixel banner across the top.
    /// </summary>
    public class FirstRunBaseForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.PictureBox pictureBox1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public FirstRunBaseForm()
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
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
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
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager( typeof( FirstRunBaseForm ) );
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Image = ( (System.Drawing.Image)( resources.GetObject( "pictureBox1.Image" ) ) );
            this.pictureBox1.Location = new System.Drawing.Point( -1, 0 );
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size( 440, 60 );
            this.pictureBox1.TabIndex = 42;
            this.pictureBox1.TabStop = false;
            // 
            // FirstRunBaseForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size( 6, 14 );
            this.ClientSize = new System.Drawing.Size( 438, 504 );
            this.Controls.Add( this.pictureBox1 );
            this.Font = new System.Drawing.Font( "Trebuchet MS", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ( (byte)( 0 ) ) );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "FirstRunBaseForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FirstRunBaseForm";
            this.ResumeLayout( false );

        }
        #endregion

		
    }
}
