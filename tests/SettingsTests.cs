/*
 * Exercises the SettingsForm's four tabs, the first-run wizard and the Utils helpers against the
 * registry and the CodeKeep service. Open picks the tab by index: 0 for profile, 1 for account
 * validation, 2 for password and 3 for network. Each test then reads the message label or the
 * stored registry value after a button click. Registry values and the service's accounts outlive a
 * test, so tests clear what they check first and put back Jane's name, her password and the proxy
 * usage before they end.
 */
using System.Net;
using System.Windows.Forms;
using CodeKeepVS2003Addin;
using Xunit;

public class SettingsTests
{
    static SettingsForm Open(int tab)
    {
        var form = new SettingsForm();
        form.Show();
        Ui.Find<TabControl>(form, "tabSettings").SelectedIndex = tab;
        return form;
    }

    static void Validate(SettingsForm form, string email, string password)
    {
        Ui.Find<TextBox>(form, "txtEmailValidate").Text = email;
        Ui.Find<TextBox>(form, "txtPswdValidate").Text = password;
        Ui.Find<Button>(form, "btnValidate").PerformClick();
    }

    [Fact]
    public void ValidateAccountStoresTheUserAndRefusesAWrongPassword()
    {
        // Cleared so that the check below can tell that a refused password stores no user id.
        Utils.SetRegistryValue("UserId", "");
        using (var form = Open(1))
        {
            // The email exists but the password is wrong, so CodeKeepServiceStandIn's Check gives
            // null rather than a fault, and the refusal shows on the form's label.
            Validate(form, "demo@codekeep.test", "wrong");
            Assert.Equal("Invalid email and/or password.", Ui.Find<Label>(form, "lblMsgValidate").Text);
            Assert.Equal("", Utils.GetRegistryValue("UserId"));

            // An unknown email makes CodeKeepServiceStandIn's Check throw a SoapException, so its
            // text comes back as a message rather than on the label.
            var messages = Ui.Run(() => Validate(form, "nobody@codekeep.test", "x"));
            Assert.Equal(new[] { "Email 'nobody@codekeep.test' does not exist." }, messages);

            Validate(form, "demo@codekeep.test", "demo123");
            Assert.Equal("Your CodeKeep account has been validated.", Ui.Find<Label>(form, "lblMsgValidate").Text);
            Assert.Equal(Ui.Demo, Utils.GetRegistryValue("UserId"));
            // The registry keeps the hash of the password, not the typed text.
            Assert.Equal(Utils.HashIt("demo123"), Utils.GetRegistryValue("Password"));
            Assert.Equal("Demo", Ui.Find<TextBox>(form, "txtFName").Text);
        }
    }

    [Fact]
    public void ProfileIsLoadedAndSaved()
    {
        Ui.SignIn("jane@codekeep.test", "jane123", Ui.Jane);
        using (var form = Open(0))
        {
            Assert.Equal("jane@codekeep.test", Ui.Find<TextBox>(form, "txtEmailProfile").Text);
            Ui.Find<TextBox>(form, "txtFName").Text = "Janet";
            Ui.Find<Button>(form, "btnSaveProfile").PerformClick();
            Assert.Equal("You profile data has been saved.", Ui.Find<Label>(form, "lblMsgProfile").Text);
        }
        // Reopening proves that the saved first name comes back, while the last name stays as
        // seeded.
        using (var form = Open(0))
        {
            Assert.Equal("Janet", Ui.Find<TextBox>(form, "txtFName").Text);
            Assert.Equal("Coder", Ui.Find<TextBox>(form, "txtLName").Text);
            // Putting back "Jane" keeps the name that other tests expect, such as the "By Jane
            // Coder" owner line in SnippetTests.
            Ui.Find<TextBox>(form, "txtFName").Text = "Jane";
            Ui.Find<Button>(form, "btnSaveProfile").PerformClick();
        }
    }

    /// <summary>
    /// Each call opens a fresh form on the password tab and returns the message label's text, and
    /// the using block disposes the form afterward.
    /// </summary>
    static string ChangePassword(string current, string new1, string new2)
    {
        using (var form = Open(2))
        {
            Ui.Find<TextBox>(form, "txtCurrentPswd").Text = current;
            Ui.Find<TextBox>(form, "txtNewPswd").Text = new1;
            Ui.Find<TextBox>(form, "txtNewPswd2").Text = new2;
            Ui.Find<Button>(form, "btnChangePswd").PerformClick();
            return Ui.Find<Label>(form, "lblMsgChangePswd").Text;
        }
    }

    [Fact]
    public void ChangePasswordChecksTheCurrentOneAndTheRetypedOne()
    {
        Ui.SignIn("jane@codekeep.test", "jane123", Ui.Jane);
        Assert.Equal("Current password is incorrect.", ChangePassword("wrong", "new1", "new1"));
        // The current password is right here, so the refusal comes from the two new entries
        // differing.
        Assert.Equal("New passwords do not match.", ChangePassword("jane123", "new1", "new2"));
        Assert.Equal("Your password has been changed.", ChangePassword("jane123", "new1", "new1"));
        Assert.Equal(Utils.HashIt("new1"), Utils.GetRegistryValue("Password"));
        var ws = new CodeKeepService();
        // The service accepts the new hash and refuses the old one, so the change reached the
        // service and not only the registry.
        Assert.True(ws.LoginUser("jane@codekeep.test", Utils.HashIt("new1"), true));
        Assert.False(ws.LoginUser("jane@codekeep.test", Utils.HashIt("jane123"), true));
        // Changes the password back so that later sign-ins with jane123 still work.
        Assert.Equal("Your password has been changed.", ChangePassword("new1", "jane123", "jane123"));

        // Changed elsewhere since it was validated here: the service refuses the password kept in the registry.
        ws.ChangeUserPassword("jane@codekeep.test", Utils.HashIt("jane123"), Utils.HashIt("web1"), true);
        // The typed current password matches the registry, yet the service now holds the hash of
        // web1. The refusal therefore shows that the check is made against the service, and the
        // registry keeps the old hash.
        Assert.Equal("Current password is incorrect.", ChangePassword("jane123", "new1", "new1"));
        Assert.Equal(Utils.HashIt("jane123"), Utils.GetRegistryValue("Password"));
        // Restores jane123 on the service, and the assertion fails the test if that restore was
        // refused.
        Assert.True(ws.ChangeUserPassword("jane@codekeep.test", Utils.HashIt("web1"), Utils.HashIt("jane123"), true));
    }

    [Fact]
    public void NetworkSettingsAreSavedAndReloadedAndUsedForTheProxy()
    {
        try
        {
            using (var form = Open(3))
            {
                Ui.Find<RadioButton>(form, "rdoProxyUsePrivate").Checked = true;
                Ui.Find<TextBox>(form, "txtPrivateProxyAddr").Text = "http://proxy.codekeep.test";
                Ui.Find<TextBox>(form, "txtPrivateProxyPort").Text = "8080";
                Ui.Find<CheckBox>(form, "chkProxyAuthz").Checked = true;
                Ui.Find<TextBox>(form, "txtProxyUserName").Text = "me";
                Ui.Find<TextBox>(form, "txtProxyPswd").Text = "secret";
                Ui.Find<Button>(form, "btnSaveNetwork").PerformClick();
                Assert.Equal("Network settings have been saved.", Ui.Find<Label>(form, "lblMsgNetwork").Text);
            }
            using (var form = Open(3))
            {
                Assert.True(Ui.Find<RadioButton>(form, "rdoProxyUsePrivate").Checked);
                Assert.Equal("8080", Ui.Find<TextBox>(form, "txtPrivateProxyPort").Text);
                Assert.True(Ui.Find<TextBox>(form, "txtProxyUserName").Enabled);
            }
            var proxy = Utils.GetWebServiceProxy();
            // Uri.ToString adds the trailing slash to the address built from host and port.
            Assert.Equal("http://proxy.codekeep.test:8080/", proxy.Address.ToString());
            Assert.Equal("secret", ((NetworkCredential)proxy.Credentials).Password);

            Utils.SetRegistryValue("ProxyPrivatePort", ""); // as the forms save a port left empty
            Utils.SetRegistryValue("ProxyRequiresAuthZ", false);
            proxy = Utils.GetWebServiceProxy();
            // An http address with no port reports the default port, 80.
            Assert.Equal(80, proxy.Address.Port);
            Assert.Null(proxy.Credentials);

            Utils.SetRegistryValue("ProxyUsage", "IE");
            // With IE settings, the proxy carries the very instance of the process's default
            // credentials, not just equal ones.
            Assert.Same(CredentialCache.DefaultCredentials, Utils.GetWebServiceProxy().Credentials);
        }
        finally
        {
            // Reset in finally so that a failed assertion above does not leave a private proxy in
            // place for later tests.
            Utils.SetRegistryValue("ProxyUsage", "None");
        }
        // With ProxyUsage set to None, no proxy is made at all.
        Assert.Null(Utils.GetWebServiceProxy());
    }

    [Fact]
    public void LanguageNamesConvertBetweenTheFormsAndTheDatabase()
    {
        // "csharp" gives "C#", so the lookup from the database ignores case, and names with no
        // mapping, such as "VB.NET" and "Java", pass through unchanged.
        Assert.Equal("C++", Utils.ConvertLanguageFromDB("CPP"));
        Assert.Equal("C#", Utils.ConvertLanguageFromDB("csharp"));
        Assert.Equal("VB.NET", Utils.ConvertLanguageFromDB("VB.NET"));
        Assert.Equal("CPP", Utils.ConvertLanguageToDB("C++"));
        // "CSharp" is the spelling CodeKeepServiceStandIn stores and compares languages by, and
        // the comparison is exact.
        Assert.Equal("CSharp", Utils.ConvertLanguageToDB("C#"));
        Assert.Equal("Java", Utils.ConvertLanguageToDB("Java"));
    }

    [Fact]
    public void WizardSavesTheNetworkConnectionAndTheAccount()
    {
        Utils.SetRegistryValue("UserId", "");
        // Both values are cleared so that those checked at the end must have come from the wizard.
        Utils.SetRegistryValue("ProxyUsage", "");
        string refusal = null;
        Ui.Run(() => new FirstRunStep1Form().ShowDialog(), form =>
        {
            if (form is FirstRunStep1Form)
            {
                Ui.Find<RadioButton>(form, "rdoProxyUseNone").Checked = true;
                Ui.Find<Button>(form, "btnNext").PerformClick();
            }
            else if (form is FirstRunStep2Form)
            {
                Ui.Find<TextBox>(form, "txtEmail").Text = "demo@codekeep.test";
                Ui.Find<TextBox>(form, "txtPassword").Text = "wrong";
                Ui.Find<Button>(form, "btnFinish").PerformClick();
                // The refusal is read before the retry, which reuses the same step-2 form with the
                // right password.
                refusal = Ui.Find<Label>(form, "lblMsg").Text;
                Ui.Find<TextBox>(form, "txtPassword").Text = "demo123";
                Ui.Find<Button>(form, "btnFinish").PerformClick();
            }
        });
        Assert.Equal("Invalid email and/or password.", refusal);
        Assert.Equal("None", Utils.GetRegistryValue("ProxyUsage"));
        Assert.Equal(Ui.Demo, Utils.GetRegistryValue("UserId"));
    }
}
