// Stand-in for Visual Studio .NET 2003 as the host of the CodeKeep add-in: a window with a Tools menu and a code
// window. It creates the real Connect, connects it as Visual Studio does at its first start after the add-in is
// installed, runs the add-in's commands from the menus, and unloads and loads it from Tools > Add-in Manager.
using System;
using System.Windows.Forms;
using CodeKeepVS2003Addin;
using Extensibility;

namespace VisualStudio
{
	public class MainForm : Form
	{
		public readonly MenuItem ToolsMenu = new MenuItem("&Tools");
		public readonly MenuItem AddinManagerItem = new MenuItem("Add-in Manager: CodeKeep loaded");
		public readonly TextBox CodeWindow = new TextBox();
		public readonly Dte Dte;
		private Connect connect = new Connect();
		private object application, addIn = Automation.Of<EnvDTE.AddIn>(new HostAddIn());
		private bool loaded;

		public MainForm()
		{
			Text = "Microsoft Development Environment (stand-in)";
			Width = 800;
			Height = 600;
			CodeWindow.Multiline = true;
			CodeWindow.Dock = DockStyle.Fill;
			CodeWindow.ScrollBars = ScrollBars.Both;
			CodeWindow.Font = new System.Drawing.Font("Courier New", 10F);
			CodeWindow.Text = "public int Add(int a, int b)\r\n{\r\n\treturn a + b;\r\n}\r\n";
			CodeWindow.ContextMenu = new ContextMenu();
			Controls.Add(CodeWindow);
			ToolsMenu.MenuItems.Add(AddinManagerItem);
			AddinManagerItem.Click += new EventHandler(AddinManager_Click);
			Menu = new MainMenu(new MenuItem[] { ToolsMenu });

			Dte = new Dte(CodeWindow);
			Dte.Target = connect;
			Dte.Bars.Add("Tools", ToolsMenu);
			Dte.Bars.Add("Code Window", CodeWindow.ContextMenu);
			application = Automation.Of<EnvDTE._DTE>(Dte);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			Array custom = new object[0];
			connect.OnConnection(application, ext_ConnectMode.ext_cm_UISetup, addIn, ref custom);
			connect.OnConnection(application, ext_ConnectMode.ext_cm_Startup, addIn, ref custom);
			connect.OnStartupComplete(ref custom);
			loaded = true;
		}

		private void AddinManager_Click(object sender, EventArgs e)
		{
			Array custom = new object[0];
			if (loaded)
				connect.OnDisconnection(ext_DisconnectMode.ext_dm_UserClosed, ref custom);
			else
				connect.OnConnection(application, ext_ConnectMode.ext_cm_AfterStartup, addIn, ref custom);
			loaded = !loaded;
			AddinManagerItem.Text = "Add-in Manager: CodeKeep " + (loaded ? "loaded" : "unloaded");
		}

		protected override void OnClosed(EventArgs e)
		{
			Array custom = new object[0];
			connect.OnBeginShutdown(ref custom);
			connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
			base.OnClosed(e);
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
