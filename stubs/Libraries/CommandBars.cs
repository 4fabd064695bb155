// Stand-in for the Microsoft Office command bars (office.dll, Microsoft.Office.Core) that Visual Studio hands to add-ins:
// only the members that the CodeKeep add-in calls. A bar stands over a WinForms Menu, a control over a MenuItem,
// so that the host shows what the add-in adds.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlButton = 1,
		msoControlPopup = 10
	}

	public class _CommandBars
	{
		private Hashtable bars = new Hashtable();

		public void Add(string name, Menu menu)
		{
			bars[name] = new CommandBar(menu);
		}

		public CommandBar this[object index]
		{
			get
			{
				CommandBar bar = bars[index] as CommandBar;
				if (bar == null)
					throw new ArgumentException("Command bar not found: " + index);
				return bar;
			}
		}
	}

	public class CommandBar
	{
		public readonly Menu Menu;

		public CommandBar(Menu menu)
		{
			Menu = menu;
		}

		public CommandBarControls Controls
		{
			get { return new CommandBarControls(Menu); }
		}
	}

	public class CommandBarControls : IEnumerable
	{
		private Menu menu;

		public CommandBarControls(Menu menu)
		{
			this.menu = menu;
		}

		/// <summary>Adds a control before the one at position Before (1-based), or at the end.</summary>
		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			MenuItem item = new MenuItem();
			int index = Before == null ? menu.MenuItems.Count : Math.Min(Math.Max(Convert.ToInt32(Before) - 1, 0), menu.MenuItems.Count);
			menu.MenuItems.Add(index, item);
			if (Type is MsoControlType && (MsoControlType)Type == MsoControlType.msoControlPopup)
				return new CommandBarPopup(item);
			return new CommandBarControl(item);
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList controls = new ArrayList();
			foreach (MenuItem item in menu.MenuItems)
				controls.Add(item.Tag as CommandBarControl ?? new CommandBarControl(item));
			return controls.GetEnumerator();
		}
	}

	public class CommandBarControl
	{
		public readonly MenuItem MenuItem;

		public CommandBarControl(MenuItem item)
		{
			MenuItem = item;
			item.Tag = this;
		}

		public string Caption
		{
			get { return MenuItem.Text; }
			set { MenuItem.Text = value; }
		}

		public bool Visible
		{
			get { return MenuItem.Visible; }
			set { MenuItem.Visible = value; }
		}
	}

	public class CommandBarPopup : CommandBarControl
	{
		public CommandBarPopup(MenuItem item) : base(item)
		{
		}

		public CommandBar CommandBar
		{
			get { return new CommandBar(MenuItem); }
		}
	}
}
