/*
 * Tests the snippet features against the CodeKeep service. These are the SearchForm's own-snippet
 * and repository searches, deleting through the grid's row-header menu, the AddSnippetForm behind
 * Send to CodeKeep and the ViewEditSnippetForm opened by a double-click. Search fills a SearchForm
 * with the mode, words, search-using text and languages, and Go clicks Go and reads the sorted
 * titles back from the grid's DataTable. PointAt and RightClickRowHeader drive the grid with mouse
 * coordinates. Snippets a test adds are deleted before it ends, so the seeded data the searches
 * expect stays as it was.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CodeKeepVS2003Addin;
using Xunit;

public class SnippetTests
{
    static string AddForDemo(string title)
    {
        var snippet = new Snippet { Title = title, Language = "CSharp", Accessibility = "Public", Text = "x++;", Category = new Category { Name = "Tests" } };
        // CodeKeepServiceStandIn's AddSnippet checks the password as already hashed and returns
        // the new Guid id.
        return new CodeKeepService().AddSnippet("demo@codekeep.test", Utils.HashIt("demo123"), snippet);
    }

    static SearchForm Search(bool repository, string searchFor = "", string searchUsing = "All of the words entered", params string[] languages)
    {
        var form = new SearchForm();
        form.Show();
        var mode = Ui.Find<RadioButton>(form, repository ? "rdoSearchRepository" : "rdoAllMySnippets");
        mode.Select();
        mode.Checked = true;
        Ui.Find<TextBox>(form, "txtSearchFor").Text = searchFor;
        Ui.Find<ComboBox>(form, "cboSearchUsing").Text = searchUsing;
        var list = Ui.Find<CheckedListBox>(form, "chkLanguageList");
        // A display name not in the list gives index -1, and SetItemChecked then throws.
        foreach (var language in languages)
            list.SetItemChecked(list.Items.IndexOf(language), true);
        return form;
    }

    static string[] Titles(SearchForm form)
    {
        var table = Ui.Find<DataGrid>(form, "grdSnippets").DataSource as DataTable;
        // A grid with no DataTable, as before any search, gives no titles, and sorting makes the
        // comparisons independent of the grid's order.
        return table == null ? new string[0] : table.Rows.Cast<DataRow>().Select(r => (string)r["Title"]).OrderBy(t => t).ToArray();
    }

    static string[] Go(SearchForm form)
    {
        Ui.Run(() => Ui.Find<Button>(form, "btnGo").PerformClick());
        return Titles(form);
    }

    // Puts the mouse over a row's header or first cell, as a user does before clicking.
    static Point PointAt(SearchForm form, string title, DataGrid.HitTestType type)
    {
        var grid = Ui.Find<DataGrid>(form, "grdSnippets");
        // The row number is the title's position in the DataTable, so it matches the grid row only
        // while the grid shows the table's rows in that order.
        int row = System.Array.IndexOf(((DataTable)grid.DataSource).Rows.Cast<DataRow>().Select(r => (string)r["Title"]).ToArray(), title);
        // Only the first 60 pixels of each line are scanned. A row outside the grid's visible
        // height is not found, and the helper then throws.
        for (int y = 0; y < grid.Height; y++)
            for (int x = 0; x < 60; x++)
            {
                var hit = grid.HitTest(x, y);
                if (hit.Type == type && hit.Row == row)
                {
                    // The real cursor is moved as well, while the client point is returned for the
                    // mouse event.
                    Cursor.Position = grid.PointToScreen(new Point(x, y));
                    return new Point(x, y);
                }
            }
        throw new Xunit.Sdk.XunitException("no row " + title);
    }

    // Right-clicks a row's header through the grid, which selects the row and fills the form's menu.
    static ContextMenu RightClickRowHeader(SearchForm form, string title)
    {
        var point = PointAt(form, title, DataGrid.HitTestType.RowHeader);
        Ui.Call(Ui.Find<DataGrid>(form, "grdSnippets"), "OnMouseDown", new MouseEventArgs(MouseButtons.Right, 1, point.X, point.Y, 0));
        // The menu is read by reflection from the form's private ctxGrid field after the
        // mouse-down.
        return (ContextMenu)typeof(SearchForm).GetField("ctxGrid", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
    }

    static string[] DeleteByRowHeader(SearchForm form, string title)
    {
        var menu = RightClickRowHeader(form, title);
        return Ui.Run(() => menu.MenuItems[0].PerformClick(), null, DialogResult.Yes).ToArray();
    }

    [Fact]
    public void AllMySnippetsListsTheUsersOwnIncludingPrivate()
    {
        Ui.SignIn("demo@codekeep.test", "demo123", Ui.Demo);
        using (var form = Search(false))
        {
            var titles = Go(form);
            // The demo's own list includes its private snippets, because GetAllSnippets filters on
            // user id alone, and it leaves out Jane's "Reverse a list".
            Assert.Contains("Read a registry value", titles);
            Assert.DoesNotContain("Reverse a list", titles);
            Assert.Equal("# of Snippets Found: " + titles.Length, Ui.Find<Label>(form, "lblSnippetCount").Text);
        }
    }

    [Fact]
    public void RepositorySearchUsesTheModeTheFieldAndTheLanguages()
    {
        // With all words, Matches lowercases both texts and needs "reverse" and "string" in the
        // title. "Reverse a string" therefore matches, and "Reverse a list" lacks "string".
        using (var form = Search(true, "reverse string", "All of the words entered", "C#", "Python"))
            Assert.Equal(new[] { "Reverse a string" }, Go(form));
        // With any word, "reverse" alone is enough, so both titles match.
        using (var form = Search(true, "reverse string", "Any of the words entered", "C#", "Python"))
            Assert.Equal(new[] { "Reverse a list", "Reverse a string" }, Go(form));
        // The exact phrase is a substring test, so "a list" matches only "Reverse a list".
        using (var form = Search(true, "a list", "The exact phrase entered", "C#", "Python"))
            Assert.Equal(new[] { "Reverse a list" }, Go(form));
        // With C++ and Python checked, only the Python snippet is left.
        using (var form = Search(true, "reverse", "Any of the words entered", "C++", "Python"))
            Assert.Equal(new[] { "Reverse a list" }, Go(form));
        using (var form = Search(true, "string filter", "All of the words entered", "SQL"))
        {
            // Searching by description requires both words in the description, and only the SQL
            // snippet has them.
            Ui.Find<ComboBox>(form, "cboSearchBy").Text = "Description";
            Assert.Equal(new[] { "Count rows of a table" }, Go(form));
        }
        // With no language checked, the search is refused rather than run empty.
        using (var form = Search(true, "reverse"))
            Assert.Equal(new[] { "You must choose at least one language to search from." }, Ui.Run(() => Ui.Find<Button>(form, "btnGo").PerformClick()));
        using (var form = Search(true, "nothing like this", "All of the words entered", "C#"))
            Assert.Equal(new[] { "There are no code snippets in CodeKeep that match your search criteria." }, Ui.Run(() => Ui.Find<Button>(form, "btnGo").PerformClick()));
    }

    [Fact]
    public void RowHeaderDeletesOnlyTheUsersOwnSnippet()
    {
        Ui.SignIn("demo@codekeep.test", "demo123", Ui.Demo);
        var id = AddForDemo("Delete me");
        using (var form = Search(false))
        {
            Go(form);
            // The expected texts are the confirmation and then the result.
            Assert.Equal(new[] { "Delete snippet 'Delete me' from CodeKeep?", "Snippet 'Delete me' has been deleted from CodeKeep." }, DeleteByRowHeader(form, "Delete me"));
            Assert.DoesNotContain("Delete me", Titles(form));
            // The service removes the snippet from its list, so GetSnippet by its id now gives
            // null.
            Assert.Null(new CodeKeepService().GetSnippet(id));
            // For a snippet the user owns, the menu's first item offers the delete.
            Assert.Equal("Delete this snippet", RightClickRowHeader(form, "Read a registry value").MenuItems[0].Text);
        }
        using (var form = Search(true, "reverse", "Any of the words entered", "C#", "Python"))
        {
            Go(form);
            // Jane's snippet is refused and stays in the grid.
            Assert.Equal(new[] { "You are not authorized to delete the selected snippet." }, DeleteByRowHeader(form, "Reverse a list"));
            Assert.Contains("Reverse a list", Titles(form));
        }
    }

    [Fact]
    public void SendToCodeKeepAddsTheSnippetForTheValidatedUser()
    {
        // Cleared so that the first save is refused for lack of a validated account.
        Utils.SetRegistryValue("UserId", "");
        using (var form = new AddSnippetForm("int answer = 42;"))
        {
            form.Show();
            Ui.Find<TextBox>(form, "txtTitle").Text = "The answer";
            Assert.Equal(new[] { "You have not validated your CodeKeep account. Validate it in Tools > CodeKeep > Settings." },
                Ui.Run(() => Ui.Find<Button>(form, "btnSave").PerformClick()));

            Ui.SignIn("demo@codekeep.test", "demo123", Ui.Demo);
            // A title of a single space is refused like an empty one.
            Ui.Find<TextBox>(form, "txtTitle").Text = " ";
            Assert.Equal(new[] { "You must enter a title for the snippet." }, Ui.Run(() => Ui.Find<Button>(form, "btnSave").PerformClick()));

            Ui.Find<TextBox>(form, "txtTitle").Text = "The answer";
            Ui.Find<ComboBox>(form, "cboLanguage").Text = "C++";
            Ui.Find<TextBox>(form, "txtCategory").Text = "Numbers";
            Ui.Find<RadioButton>(form, "rdoPrivate").Checked = true;
            Assert.Empty(Ui.Run(() => Ui.Find<Button>(form, "btnSave").PerformClick()));
            Assert.Equal("Snippet 'The answer' has been added to CodeKeep.", Ui.Find<Label>(form, "lblMsg").Text);
        }
        var ws = new CodeKeepService();
        var added = ws.GetAllSnippets(Ui.Demo).Single(s => s.Title == "The answer");
        Assert.Equal("int answer = 42;", added.Text);
        // The C++ chosen on the form is stored as "CPP", the database spelling.
        Assert.Equal("CPP", added.Language);
        Assert.Equal("Numbers", added.Category.Name);
        Assert.Equal("Private", added.Accessibility);
        // Deleted so that the demo's own list stays as seeded for other tests.
        ws.DeleteSnippet(added.SnippetId);
    }

    [Fact]
    public void DoubleClickOpensTheSnippetAndOnlyItsOwnerCanChangeIt()
    {
        Ui.SignIn("demo@codekeep.test", "demo123", Ui.Demo);
        var id = AddForDemo("Edit me");
        using (var search = Search(false))
        {
            Go(search);
            var point = PointAt(search, "Edit me", DataGrid.HitTestType.Cell);
            // A left mouse-up on the row's cell is sent before the double-click, as in a user's
            // click. The view form stays open after the search form is disposed.
            Ui.Call(search, "grdSnippets_MouseUp", null, new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            Ui.Call(search, "grdSnippets_DoubleClick", null, System.EventArgs.Empty);
        }
        using (var form = Application.OpenForms.OfType<ViewEditSnippetForm>().Single())
        {
            Assert.Equal("Edit me", Ui.Find<TextBox>(form, "txtTitle").Text);
            // The stored "CSharp" is shown as "C#".
            Assert.Equal("C#", Ui.Find<ComboBox>(form, "cboLanguage").Text);
            Assert.Equal("Tests", Ui.Find<TextBox>(form, "txtCategory").Text);
            Ui.Find<TextBox>(form, "txtTitle").Text = "Edited";
            Ui.Find<TextBox>(form, "txtText").Text = "x--;";
            Assert.Empty(Ui.Run(() => Ui.Find<Button>(form, "btnSave").PerformClick()));
            Assert.Equal("Snippet 'Edited' has been saved.", Ui.Find<Label>(form, "lblMsg").Text);
        }
        var ws = new CodeKeepService();
        Assert.Equal("x--;", ws.GetSnippet(id).Text);
        Assert.Equal("Edited", ws.GetSnippet(id).Title);
        ws.DeleteSnippet(id);

        // Single also checks that Jane's "Reverse a list" is the only public Python snippet with
        // "list" in its title.
        var janes = ws.SearchSnippets("list", SearchBy.Title, SearchUsing.AllWords, new[] { "Python" }).Single();
        using (var form = new ViewEditSnippetForm(janes.SnippetId))
        {
            form.Show();
            Assert.Equal("Reverse a list", Ui.Find<TextBox>(form, "txtTitle").Text);
            Assert.True(Ui.Find<TextBox>(form, "txtTitle").ReadOnly);
            Assert.False(Ui.Find<Button>(form, "btnSave").Enabled);
            // The author text is the owner's first and last names joined by a space, which is why
            // SettingsTests puts Jane's name back.
            Assert.Equal("By Jane Coder. Only its owner can change this snippet.", Ui.Find<Label>(form, "lblMsg").Text);
        }
    }
}
