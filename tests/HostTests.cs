/*
 * Runs the add-in's Connect inside the MainForm host from end to end. A first start with no setup
 * state must step through the wizard once and add the commands and menus, and a later start must
 * skip the wizard. The menu items must open their forms, and the items must be hidden and shown
 * again as the Add-in Manager unloads and reloads the add-in. Each test sets the registry's
 * SetupState itself, because whether the wizard runs depends on it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CodeKeepVS2003Addin;
using VisualStudio;
using Xunit;

// The real Connect in the Visual Studio stand-in.
public class HostTests
{
    static MainForm Start(List<string> addinForms)
    {
        // The null start is needed because the compiler can't tell that the lambda assigns vs
        // before it is returned.
        MainForm vs = null;
        Assert.Empty(Ui.Run(() => { vs = new MainForm(); vs.Show(); }, form =>
        {
            if (form.GetType().Namespace == "CodeKeepVS2003Addin")
                addinForms.Add(form.GetType().Name);
            if (form is FirstRunStep1Form)
                Ui.Find<Button>(form, "btnNext").PerformClick();
            else if (form is FirstRunStep2Form)
                Ui.Find<Button>(form, "btnFinish").PerformClick();
        }));
        return vs;
    }

    static MenuItem CodeKeepMenu(MainForm vs)
    {
        // Single also fails on a duplicate. MainForm connects twice at load (UISetup, then
        // Startup), so this also checks that the CodeKeep popup is added only once.
        return vs.ToolsMenu.MenuItems.Cast<MenuItem>().Single(item => item.Text == "CodeKeep");
    }

    [Fact]
    public void FirstStartRunsTheWizardOnceAndAddsTheCommandsAndMenus()
    {
        // An empty value is not "SetupComplete", so AddinSetupState.State reads NotSetup and the
        // wizard runs.
        Utils.SetRegistryValue("SetupState", "");
        var addinForms = new List<string>();
        using (var vs = Start(addinForms))
        {
            Assert.Equal(new[] { "FirstRunStep1Form", "FirstRunStep2Form" }, addinForms);
            Assert.Equal(SetupState.SetupComplete, AddinSetupState.State);
            Assert.Equal(new[] { "CodeKeepVS2003Addin.Connect.Settings", "CodeKeepVS2003Addin.Connect.Search", "CodeKeepVS2003Addin.Connect.SendTo" },
                vs.Dte.CommandList.Cast<HostCommand>().Select(command => command.Name));
            Assert.Equal(new[] { "Settings", "Search", "Send to CodeKeep" }, CodeKeepMenu(vs).MenuItems.Cast<MenuItem>().Select(item => item.Text));
            Assert.Equal("Send to CodeKeep", vs.CodeWindow.ContextMenu.MenuItems[0].Text);
            vs.Close();
        }
        using (var vs = Start(addinForms))
        {
            // The list still holds the two forms from the first start, so any add-in form opened
            // by this start would raise the count.
            Assert.Equal(2, addinForms.Count);
            Assert.Equal(3, CodeKeepMenu(vs).MenuItems.Count);
            vs.Close();
        }
    }

    [Fact]
    public void MenusOpenTheFormsAndUnloadingHidesThem()
    {
        AddinSetupState.State = SetupState.SetupComplete;
        var opened = new List<string>();
        using (var vs = Start(opened))
        {
            var menu = CodeKeepMenu(vs);
            Ui.Run(() => menu.MenuItems[0].PerformClick(), form => { opened.Add(form.GetType().Name); form.Close(); });
            menu.MenuItems[1].PerformClick();
            Application.OpenForms.OfType<SearchForm>().Single().Close();

            // Fourteen characters select "public int Add" (6 + 1 + 3 + 1 + 3), the text the Add
            // form must show.
            vs.CodeWindow.Select(0, 14);
            vs.CodeWindow.ContextMenu.MenuItems[0].PerformClick();
            using (var add = Application.OpenForms.OfType<AddSnippetForm>().Single())
                Assert.Equal("public int Add", Ui.Find<TextBox>(add, "txtText").Text);
            vs.CodeWindow.Select(0, 0);
            // With nothing selected, Send to CodeKeep opens no Add form.
            vs.CodeWindow.ContextMenu.MenuItems[0].PerformClick();
            Assert.Empty(Application.OpenForms.OfType<AddSnippetForm>());
            Assert.Equal(new[] { "SettingsForm" }, opened);

            // Clicking while loaded disconnects with UserClosed, and the items held from before
            // stay but are hidden. The next click reconnects with AfterStartup and shows those
            // same items again.
            vs.AddinManagerItem.PerformClick();
            Assert.False(menu.Visible);
            Assert.False(vs.CodeWindow.ContextMenu.MenuItems[0].Visible);
            vs.AddinManagerItem.PerformClick();
            Assert.True(menu.Visible);
            Assert.True(vs.CodeWindow.ContextMenu.MenuItems[0].Visible);
            vs.Close();
        }
    }
}
