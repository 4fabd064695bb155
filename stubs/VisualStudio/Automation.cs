// Stand-in for Visual Studio .NET 2003's automation objects (EnvDTE): each object is a RealProxy over the real
// EnvDTE interface that hands the calls the add-in makes to a plain class here with members of the same name.
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using EnvDTE;
using Microsoft.Office.Core;

namespace VisualStudio
{
	public class Automation : RealProxy
	{
		private object target;

		private Automation(Type type, object target) : base(type)
		{
			this.target = target;
		}

		public static T Of<T>(object target)
		{
			return (T)new Automation(typeof(T), target).GetTransparentProxy();
		}

		public override IMessage Invoke(IMessage msg)
		{
			IMethodCallMessage call = (IMethodCallMessage)msg;
			object[] args = call.Args;
			// Any EnvDTE member without a public method of the same name on the target fails with
			// NotImplementedException here, whereas Visual Studio's objects implement the whole
			// interface.
			MethodInfo method = target.GetType().GetMethod(call.MethodName, BindingFlags.Public | BindingFlags.Instance);
			if (method == null)
				return new ReturnMessage(new NotImplementedException(call.MethodName), call);
			try
			{
				return new ReturnMessage(method.Invoke(target, args), args, args.Length, call.LogicalCallContext, call);
			}
			catch (TargetInvocationException e)
			{
				return new ReturnMessage(e.InnerException, call);
			}
		}
	}

	/// <summary>The _DTE root object: one code window, the commands and the command bars.</summary>
	public class Dte
	{
		public readonly ArrayList CommandList = new ArrayList();
		public readonly _CommandBars Bars = new _CommandBars();
		public readonly TextBox CodeWindow;
		public IDTCommandTarget Target;

		public Dte(TextBox codeWindow)
		{
			CodeWindow = codeWindow;
		}

		public Commands get_Commands() { return Automation.Of<Commands>(this); }
		public object get_CommandBars() { return Bars; }
		public Window get_ActiveWindow() { return Automation.Of<Window>(this); }
		public Document get_ActiveDocument() { return Automation.Of<Document>(this); }

		// Commands
		public Command AddNamedCommand(AddIn addIn, string name, string buttonText, string tooltip, bool msoButton, int bitmap, ref object[] contextUIGUIDs, int disabledFlags)
		{
			// Tooltip, msoButton, bitmap, context GUIDs and disabled flags are ignored in this
			// stub, while Visual Studio uses them for the command's tooltip, icon and
			// availability. As in Visual Studio, the full name is the ProgID plus "." and the
			// short name.
			HostCommand command = new HostCommand(this, addIn.ProgID + "." + name, buttonText);
			CommandList.Add(command);
			return Automation.Of<Command>(command);
		}

		public Command Item(object index, int id)
		{
			foreach (HostCommand command in CommandList)
				if (command.Name == (string)index)
					return Automation.Of<Command>(command);
			throw new ArgumentException("Command not found: " + index);
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList commands = new ArrayList();
			foreach (HostCommand command in CommandList)
				commands.Add(Automation.Of<Command>(command));
			return commands.GetEnumerator();
		}

		// Window
		public vsWindowType get_Type() { return vsWindowType.vsWindowTypeCodeWindow; }

		// Document
		public object get_Selection() { return Automation.Of<TextSelection>(this); }

		// TextSelection
		public bool get_IsEmpty() { return CodeWindow.SelectionLength == 0; }
		public string get_Text() { return CodeWindow.SelectedText; }
	}

	/// <summary>A named command; its controls are menu items that run it through the add-in.</summary>
	public class HostCommand
	{
		private Dte dte;
		private string buttonText;
		private ArrayList items = new ArrayList();
		public readonly string Name;

		public HostCommand(Dte dte, string name, string buttonText)
		{
			this.dte = dte;
			this.Name = name;
			this.buttonText = buttonText;
		}

		public string get_Name() { return Name; }

		public void Delete()
		{
			dte.CommandList.Remove(this);
			foreach (MenuItem item in items)
				item.Parent.MenuItems.Remove(item);
		}

		public object AddControl(object owner, int position)
		{
			Menu menu = ((CommandBar)owner).Menu;
			MenuItem item = new MenuItem(buttonText, new EventHandler(Run));
			menu.MenuItems.Add(Math.Min(Math.Max(position - 1, 0), menu.MenuItems.Count), item);
			items.Add(item);
			return new CommandBarControl(item);
		}

		private void Run(object sender, EventArgs e)
		{
			vsCommandStatus status = vsCommandStatus.vsCommandStatusUnsupported;
			object text = null, varIn = null, varOut = null;
			bool handled = false;
			dte.Target.QueryStatus(Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			if ((status & vsCommandStatus.vsCommandStatusEnabled) != 0)
				dte.Target.Exec(Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
		}
	}

	/// <summary>The add-in as the host knows it.</summary>
	public class HostAddIn
	{
		public string get_ProgID() { return ((ProgIdAttribute)Attribute.GetCustomAttribute(typeof(CodeKeepVS2003Addin.Connect), typeof(ProgIdAttribute))).Value; }
	}
}
