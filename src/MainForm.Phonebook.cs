/*
 * Manages the phonebook: contacts are held in phonebookEntries and written whole to phonebook.json
 * on every change, after which the list view is rebuilt. Add, edit and delete work on the name,
 * phone and payer fields and the selected row. Import reads semicolon- or tab-separated lines and
 * skips numbers already present; export writes name;numbers;payer lines. Backups are timestamped
 * copies of the JSON file in a PhonebookBackups folder, listed and restored through a dialog. The
 * NewDialog, NewButton and NewButtonPanel builders serve the other dialogs too.
 */
using System.Text;
using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows;

public partial class MainForm
{
    private static string PhonebookPath => ApplicationDataPaths.GetFilePath("phonebook.json");

    /// <summary>
    /// GetFilePath creates only the Data folder; the backups folder itself is created when a backup
    /// is written.
    /// </summary>
    private static string GetPhonebookBackupDirectory() => ApplicationDataPaths.GetFilePath("PhonebookBackups");

    /// <summary>
    /// An unreadable or invalid file, or one that yields no list, counts as 0 contacts, so a broken
    /// backup still appears in the list.
    /// </summary>
    private static int GetPhonebookBackupContactCount(string path)
    {
        try
        {
            return JsonFileStore.Read<List<PhonebookEntry>>(path).Count;
        }
        catch (Exception)
        {
            return 0;
        }
    }

    private void SavePhonebook()
    {
        // Every edit goes through here, so the file and the view stay in step with the in-memory
        // list.
        JsonFileStore.Write(PhonebookPath, phonebookEntries);
        RefreshPhonebookList();
    }

    private void RefreshPhonebookList()
    {
        // The search text is matched both as a name substring and, normalized, as a number
        // substring. "0555" finds "+213 555..." because that normalizes to "0555...". Text without
        // digits gives an empty searchNumber, so only names are compared.
        string search = searchPhonebookTextBox.Text.Trim();
        string searchNumber = GetComparablePhoneNumber(search);
        // BeginUpdate suppresses redraws while the list is rebuilt; EndUpdate repaints it once.
        phonebookListBox.BeginUpdate();
        phonebookListBox.Items.Clear();
        foreach (PhonebookEntry entry in phonebookEntries.Where(entry => search.Length == 0 ||
            (entry.Name ?? string.Empty).IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0 ||
            (searchNumber.Length > 0 && GetClientPhoneNumbers(entry).Any(number => GetComparablePhoneNumber(number).Contains(searchNumber)))))
        {
            // Tag holds the entry object itself, so selecting a row leads back to the same
            // instance that edits change.
            var item = new ListViewItem(entry.Name ?? string.Empty) { Tag = entry };
            item.SubItems.Add(string.Join(" | ", GetClientPhoneNumbers(entry).Select(FormatPhoneNumberForDisplay)));
            item.SubItems.Add($"{entry.LastSentAmount:N2} DA");
            item.SubItems.Add($"{entry.TotalSentAmount:N2} DA");
            phonebookListBox.Items.Add(item);
        }

        phonebookListBox.EndUpdate();
    }

    private bool IsNumberInPhonebook(string phoneNumber)
    {
        // The input may hold several slash-separated numbers; it is a duplicate if any one of them
        // matches any number of any contact.
        HashSet<string> numbers = GetClientPhoneNumbers(new PhonebookEntry { PhoneNumber = phoneNumber }).Select(GetComparablePhoneNumber).ToHashSet();
        return phonebookEntries.Any(entry => GetClientPhoneNumbers(entry).Any(number => numbers.Contains(GetComparablePhoneNumber(number))));
    }

    /// <summary>
    /// The first selected row's entry, or null when nothing is selected.
    /// </summary>
    private PhonebookEntry SelectedPhonebookEntry => phonebookListBox.SelectedItems.Count == 0 ? null : phonebookListBox.SelectedItems[0].Tag as PhonebookEntry;

    private PhonebookEntry GetSelectedPhonebookEntry(string title)
    {
        PhonebookEntry entry = SelectedPhonebookEntry;
        if (entry == null)
        {
            MessageBox.Show("Select a contact first.", title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        return entry;
    }

    private void addPhonebookButton_Click(object sender, EventArgs e)
    {
        string name = nameTextBox.Text.Trim();
        string phone = phoneTextBox.Text.Trim();
        if (name.Length == 0 || phone.Length == 0)
        {
            MessageBox.Show("Enter the contact name and phone number.", "Phonebook", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // Only adding checks for duplicates here.
        if (IsNumberInPhonebook(phone))
        {
            MessageBox.Show("This phone number is already in the phonebook.", "Phonebook", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        phonebookEntries.Add(new PhonebookEntry { Name = name, PhoneNumber = phone, Payer = payerTextBox.Text.Trim() });
        SavePhonebook();
    }

    private void editPhonebookButton_Click(object sender, EventArgs e)
    {
        PhonebookEntry entry = GetSelectedPhonebookEntry("Edit Contact");
        if (entry != null)
        {
            // The entry is the instance held in phonebookEntries, so changing it in place and
            // saving writes the edit.
            entry.Name = nameTextBox.Text.Trim();
            entry.PhoneNumber = phoneTextBox.Text.Trim();
            entry.Payer = payerTextBox.Text.Trim();
            SavePhonebook();
        }
    }

    private void deletePhonebookButton_Click(object sender, EventArgs e)
    {
        PhonebookEntry entry = GetSelectedPhonebookEntry("Delete Contact");
        if (entry != null && MessageBox.Show("Delete " + entry.Name + "?", "Delete Contact", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
        {
            phonebookEntries.Remove(entry);
            SavePhonebook();
        }
    }

    private void searchPhonebookButton_Click(object sender, EventArgs e) => RefreshPhonebookList();

    private void phonebookListBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Loading the selected contact into the fields lets an edit start from its current values.
        if (SelectedPhonebookEntry is PhonebookEntry entry)
        {
            nameTextBox.Text = entry.Name;
            payerTextBox.Text = entry.Payer;
            phoneTextBox.Text = entry.PhoneNumber;
        }
    }

    private bool FillPhoneFromSelection(string title)
    {
        PhonebookEntry entry = GetSelectedPhonebookEntry(title);
        if (entry != null)
        {
            // Only the first of the contact's numbers is copied into the phone field.
            phoneTextBox.Text = GetClientPhoneNumbers(entry).FirstOrDefault() ?? string.Empty;
        }

        return entry != null;
    }

    private void phonebookListBox_DoubleClick(object sender, EventArgs e)
    {
        if (FillPhoneFromSelection("Phonebook"))
        {
            // A double-click prepares a send and moves focus to the amount.
            amountTextBox.Focus();
        }
    }

    private void usePhonebookButton_Click(object sender, EventArgs e)
    {
        if (FillPhoneFromSelection("Send from Book"))
        {
            // Fills the phone field from the selection and sends at once through the main send
            // handler.
            sendButton_Click(sender, e);
        }
    }

    private void savePhonebookToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Saving first makes the copy hold the current list. The name has one-second resolution,
        // so two saves in the same second overwrite the same backup.
        SavePhonebook();
        string backupPath = Path.Combine(Directory.CreateDirectory(GetPhonebookBackupDirectory()).FullName, $"phonebook-{DateTime.Now:yyyyMMdd-HHmmss}.json");
        File.Copy(PhonebookPath, backupPath, overwrite: true);
        MessageBox.Show("Phonebook saved.\r\nBackup: " + backupPath, "Save Phonebook", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void restorePhonebookBackupToolStripMenuItem_Click(object sender, EventArgs e)
    {
        using Form form = NewDialog("phonebookBackupManager", "Phonebook Backup Manager", 620, 400);
        var context = new BackupManagerContext
        {
            owner = this,
            listView = new ListView { Name = "backupListView", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false }
        };
        context.listView.Columns.Add("File", 260);
        context.listView.Columns.Add("Date", 150);
        context.listView.Columns.Add("Contacts", 80);
        context.listView.Columns.Add("Size KB", 80);
        form.Controls.Add(context.listView);
        form.Controls.Add(NewButtonPanel(
            NewButton("refreshBackupsButton", "Refresh", context.OnRefreshClick),
            NewButton("restoreBackupButton", "Restore", context.OnRestoreClick),
            NewButton("deleteBackupButton", "Delete", context.OnDeleteClick)));
        // The list is filled before the modal dialog opens.
        context.RefreshBackupList();
        form.ShowDialog(this);
    }

    private void RestorePhonebookFromBackupFile(string path)
    {
        if (MessageBox.Show("Replace the phonebook with this backup?\r\n" + path, "Restore Phonebook Backup", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
        {
            return;
        }

        try
        {
            // The in-memory list is replaced only if the read succeeds; on an exception the old
            // list stays and the error is shown.
            phonebookEntries = JsonFileStore.Read<List<PhonebookEntry>>(path);
            // Overwrites phonebook.json with the restored contacts and rebuilds the view.
            SavePhonebook();
            MessageBox.Show($"Phonebook restored: {phonebookEntries.Count} contacts.", "Restore Phonebook Backup", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Failed to restore backup: " + ex.Message, "Restore Phonebook Backup", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private void exportPhonebookToolStripMenuItem_Click(object sender, EventArgs e)
    {
        using var dialog = new SaveFileDialog { Filter = "Phonebook (*.dat)|*.dat", FileName = "phonebook.dat" };
        if (dialog.ShowDialog(this) == DialogResult.OK)
        {
            // Fields are joined with ';' as they are, and a contact's slash-separated numbers stay
            // in one field, which is the format the import reads back.
            File.WriteAllLines(dialog.FileName, phonebookEntries.Select(entry => $"{entry.Name};{entry.PhoneNumber};{entry.Payer}"), Encoding.UTF8);
            MessageBox.Show($"{phonebookEntries.Count} contacts exported to {dialog.FileName}.", "Export Phonebook", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }

    private void importPhonebookDatToolStripMenuItem_Click(object sender, EventArgs e)
    {
        using var dialog = new OpenFileDialog { Filter = "Phonebook (*.dat)|*.dat|All files (*.*)|*.*" };
        if (dialog.ShowDialog(this) != DialogResult.OK)
        {
            return;
        }

        int added = 0;
        int skipped = 0;
        // Blank lines are ignored and not counted as skipped.
        foreach (string line in File.ReadAllLines(dialog.FileName, Encoding.UTF8).Where(line => line.Trim().Length > 0))
        {
            string[] fields = line.Split(';', '\t').Select(field => field.Trim()).ToArray();
            // A line is skipped when it has fewer than two fields, a blank name or a number with
            // no digits, or when its number is already present. This includes numbers added
            // earlier in the same import, because IsNumberInPhonebook checks the live list.
            if (fields.Length < 2 || fields[0].Length == 0 || GetComparablePhoneNumber(fields[1]).Length == 0 || IsNumberInPhonebook(fields[1]))
            {
                skipped++;
                continue;
            }

            phonebookEntries.Add(new PhonebookEntry { Name = fields[0], PhoneNumber = fields[1], Payer = fields.Length > 2 ? fields[2] : string.Empty });
            added++;
        }

        // The list is saved even when no line was added.
        SavePhonebook();
        MessageBox.Show($"Import finished: {added} added, {skipped} skipped.", "Import Phonebook", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private static Form NewDialog(string name, string title, int width, int height)
    {
        return new Form
        {
            Name = name,
            Text = title,
            ClientSize = new Size(width, height),
            StartPosition = FormStartPosition.CenterParent,
            MinimizeBox = false,
            MaximizeBox = false
        };
    }

    private static Button NewButton(string name, string text, EventHandler click)
    {
        var button = new Button { Name = name, Text = text, AutoSize = true };
        button.Click += click;
        return button;
    }

    private static FlowLayoutPanel NewButtonPanel(params Control[] controls)
    {
        // Docked at the bottom and 38 px high; the controls flow left to right in the order given.
        var panel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, Padding = new Padding(4) };
        panel.Controls.AddRange(controls);
        return panel;
    }
}
