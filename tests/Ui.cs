using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the add-in's forms: finds their controls, answers message boxes and drives modal dialogs.
static class Ui
{
    /// <summary>
    /// Searches all descendants; Single throws unless exactly one control has the name.
    /// </summary>
    public static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }

    public const string Demo = "5b7f0d7e-1c1a-4d8e-9a51-6c3f0a1e2d01", Jane = "9e2c4a10-7f3b-4c55-8d1e-2a6b9c0f3e02";

    // What a validated account leaves in the registry.
    public static void SignIn(string email, string password, string userId)
    {
        CodeKeepVS2003Addin.Utils.SetRegistryValue("Email", email);
        CodeKeepVS2003Addin.Utils.SetRegistryValue("Password", CodeKeepVS2003Addin.Utils.HashIt(password));
        CodeKeepVS2003Addin.Utils.SetRegistryValue("UserId", userId);
    }

    public static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    // Runs action; each message box that opens meanwhile is answered and its text kept,
    // and each other form that opens is handed once to onForm.
    public static List<string> Run(Action action, Action<Form> onForm = null, DialogResult answer = DialogResult.OK)
    {
        var messages = new List<string>();
        // Forms open before the action are marked seen, so only the ones it opens are handled.
        var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        // A Windows Forms timer ticks only while a message loop runs, so it fires inside the modal
        // loops the action opens.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // Copied first, since answering a form can close it and change OpenForms mid-loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // Hidden forms are not recorded, so they are caught once they are shown.
                if (!form.Visible || !seen.Add(form))
                    continue;
                if (form.GetType().Name == "MessageBoxForm")
                {
                    messages.Add((string)form.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form));
                    // Setting DialogResult closes the modal box.
                    form.BeginInvoke((MethodInvoker)(() => form.DialogResult = answer));
                }
                else if (onForm != null)
                    form.BeginInvoke((MethodInvoker)(() => onForm(form)));
            }
        };
        timer.Start();
        try { action(); }
        finally { timer.Dispose(); }
        return messages;
    }
}
