using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FlexyUSSDWindows.Tests;

// Drives the real main window as a user does, inside stubs/with-modems.sh: finds controls by name,
// clicks them, records and closes each message box, and hands the program's own dialogs to Dialog.
public sealed class Ui : IDisposable
{
    /// <summary>
    /// Shared with the modem stubs: each operator has a balance, inbox and sent file here.
    /// </summary>
    public const string State = "/tmp/flexy-modems/";
    public static readonly string Data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
    public readonly MainForm Form;
    public readonly List<string> Messages = [];
    public Action<Form> Dialog = form => form.Close();
    private readonly HashSet<Form> seen = [];
    private readonly System.Windows.Forms.Timer watcher;
    /// <summary>
    /// Captured before the constructor replaces it, so Dispose can put it back.
    /// </summary>
    private readonly SynchronizationContext testContext = SynchronizationContext.Current;

    public Ui(Action<UssdSettings> configure = null)
    {
        // Lets the form's async continuations resume on this thread while Pump runs the loop.
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        if (Directory.Exists(Data)) Directory.Delete(Data, true);
        foreach (string op in new[] { "MOBILIS", "OOREDOO", "DJEZZY" })
        {
            // Every modem starts at 50000 DA; tests derive the expected balance from this.
            File.WriteAllText(State + op + "-balance", "50000");
            File.WriteAllText(State + op + "-inbox.txt", "");
            File.WriteAllText(State + op + "-sent.txt", "");
        }

        var settings = new UssdSettings { MobilisPort = "/dev/ttyUSB91", OoredooPort = "/dev/ttyUSB92", DjezzyPort = "/dev/ttyUSB93" };
        configure?.Invoke(settings);
        UssdSettingsStore.Save(settings);
        Form = new MainForm();
        watcher = Watch();
        Form.Show();
    }

    private System.Windows.Forms.Timer Watch()
    {
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (sender, e) =>
        {
            // seen.Add makes each form handled once across ticks; ToList because handling can open
            // or close forms.
            foreach (Form open in Application.OpenForms.Cast<Form>().Where(open => open != Form && seen.Add(open)).ToList())
            {
                // Message boxes are told apart by their private msgbox_text field; any other form
                // goes to Dialog.
                object text = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(open);
                if (text != null)
                {
                    Messages.Add(open.Text + ": " + text);
                    // Yes answers confirmation boxes and closes them too.
                    open.DialogResult = DialogResult.Yes;
                    continue;
                }

                using System.Windows.Forms.Timer nested = Watch();
                Dialog(open);
            }
        };
        timer.Start();
        return timer;
    }

    /// <summary>
    /// Single fails when the name is missing or used twice.
    /// </summary>
    public static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

    public T Find<T>(string name) where T : Control => Find<T>(Form, name);

    public void Type(string name, string text) => Find<TextBox>(name).Text = text;

    public void Click(string name) => Find<Button>(name).PerformClick();

    /// <summary>
    /// Only second-level menu items are searched.
    /// </summary>
    public void Menu(string text) => Form.MainMenuStrip.Items.Cast<ToolStripMenuItem>()
        .SelectMany(menu => menu.DropDownItems.Cast<ToolStripMenuItem>()).First(item => item.Text == text).PerformClick();

    public void Select(string listName, int index) => Find<ListView>(listName).Items[index].Selected = true;

    /// <summary>
    /// Returns the last check, so a timeout yields false instead of throwing.
    /// </summary>
    public bool Pump(Func<bool> until, int seconds = 40)
    {
        DateTime deadline = DateTime.Now.AddSeconds(seconds);
        while (!until() && DateTime.Now < deadline)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }

        return until();
    }

    // Waits for the n-th message box and returns its text.
    public string Message(int count = 1)
    {
        Assert.True(Pump(() => Messages.Count >= count), "no message box; saw: " + string.Join(" / ", Messages));
        return Messages[count - 1];
    }

    // Types the path into a file dialog's name box and clicks its Save / Open button.
    public static void ChooseFile(Form dialog, string path)
    {
        // The exact-type match skips ComboBox subclasses; the second plain one is the file name
        // box.
        dialog.Controls.OfType<ComboBox>().Where(box => box.GetType() == typeof(ComboBox)).ElementAt(1).Text = path;
        dialog.Controls.OfType<Button>().First(button => button.Text is "Save" or "Open").PerformClick();
    }

    public void AddContact(string name, string phone, string payer = "")
    {
        Type("nameTextBox", name);
        Type("phoneTextBox", phone);
        Type("payerTextBox", payer);
        Click("addPhonebookButton");
    }

    public string[] Names() => Find<ListView>("phonebookListBox").Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();

    public static string Modem(string op, string file) => File.ReadAllText(State + op + "-" + file);

    public void Dispose()
    {
        // Stopped before the form goes, so no tick runs against a disposed window.
        watcher.Dispose();
        Form.Dispose();
        SynchronizationContext.SetSynchronizationContext(testContext);
    }
}
