using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows.Tests;

public class PhonebookTests
{
    [Fact]
    public void AddEditSearchDeleteAndSendFromBook()
    {
        using var ui = new Ui();
        // Clicked with empty fields, giving the first expected message.
        ui.Click("addPhonebookButton");
        ui.AddContact("ALI", "0661000001", "PAPA");
        ui.AddContact("KARIM", "0551000002/0771000009");
        ui.AddContact("SAMI", "0771000003");
        // 0771000009 is already KARIM's second number, so this add is refused as a duplicate.
        ui.AddContact("ALI BIS", "+213 771 00 00 09");
        // Nothing is selected yet, so edit reports that instead of loading a contact.
        ui.Click("editPhonebookButton");
        ui.Select("phonebookListBox", 1);
        Assert.Equal("0551000002/0771000009", ui.Find<TextBox>("phoneTextBox").Text);
        ui.Type("nameTextBox", "KARIM B");
        // The second click saves. Numbers joined by / are shown spaced and separated by |.
        ui.Click("editPhonebookButton");
        Assert.Equal("0551 00 00 02 | 0771 00 00 09", ui.Find<ListView>("phonebookListBox").Items[1].SubItems[1].Text);
        ui.Type("searchPhonebookTextBox", "0771000003");
        ui.Click("searchPhonebookButton");
        Assert.Equal(["SAMI"], ui.Names());
        ui.Type("searchPhonebookTextBox", "karim");
        ui.Click("searchPhonebookButton");
        Assert.Equal(["KARIM B"], ui.Names());
        // An empty search restores the full list, so row 2 is SAMI.
        ui.Type("searchPhonebookTextBox", "");
        ui.Click("searchPhonebookButton");
        ui.Select("phonebookListBox", 2);
        ui.Click("deletePhonebookButton");
        Assert.Equal(["ALI", "KARIM B"], ui.Names());
        Assert.Equal(["ALI", "KARIM B"], JsonFileStore.Read<List<PhonebookEntry>>(ApplicationDataPaths.GetFilePath("phonebook.json")).Select(entry => entry.Name));
        Assert.Equal(["Phonebook: Enter the contact name and phone number.", "Phonebook: This phone number is already in the phonebook.", "Edit Contact: Select a contact first.", "Delete Contact: Delete SAMI?"],
            Enumerable.Range(1, 4).Select(ui.Message));

        // ALI's 0661 prefix sends this through Mobilis.
        ui.Select("phonebookListBox", 0);
        ui.Type("pinTextBox", "1234");
        ui.Type("amountTextBox", "300");
        ui.Click("usePhonebookButton");
        Assert.StartsWith("MOBILIS RECHARGE: Transfert de 300 DA vers 0661000001", ui.Message(5));
        // KARIM's first number, 0551, picks Ooredoo.
        ui.Select("phonebookListBox", 1);
        ui.Click("sendButton");
        Assert.StartsWith("OOREDOO RECHARGE: Transfert de 300 DA vers 0551000002", ui.Message(6));
    }

    [Fact]
    public void SaveThenRestoreFromTheBackupManagerBringsBackADeletedContact()
    {
        using var ui = new Ui();
        ui.AddContact("ALI", "0661000001");
        ui.AddContact("KARIM", "0551000002");
        ui.Menu("Save Phonebook");
        Assert.Contains("PhonebookBackups", ui.Message());
        ui.Select("phonebookListBox", 0);
        ui.Click("deletePhonebookButton");
        Assert.Equal(["KARIM"], ui.Names());
        string[] row = null;
        ui.Dialog = form =>
        {
            ListView backups = Ui.Find<ListView>(form, "backupListView");
            row = backups.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(item => item.Text).ToArray();
            backups.Items[0].Selected = true;
            Ui.Find<Button>(form, "restoreBackupButton").PerformClick();
            form.Close();
        };
        ui.Menu("Phonebook Backup Manager");
        // The count is the one at save time, before the delete.
        Assert.Equal("2", row[2]);
        Assert.StartsWith("phonebook-", row[0]);
        Assert.Equal(["ALI", "KARIM"], ui.Names());
        Assert.Equal("Restore Phonebook Backup: Phonebook restored: 2 contacts.", ui.Message(4));
    }

    [Fact]
    public void ExportThenImportGivesTheSameContactsAndSkipsMalformedLines()
    {
        // Kept outside the data folder and deleted first, so lines from an earlier run cannot be
        // counted.
        string file = Path.Combine(Ui.Data, "..", "export-test.dat");
        File.Delete(file);
        using var ui = new Ui();
        ui.AddContact("ALI", "0661000001", "PAPA");
        ui.AddContact("KARIM", "0551000002");
        ui.Dialog = form => Ui.ChooseFile(form, file);
        ui.Menu("Export Phonebook");
        Assert.Equal(["ALI;0661000001;PAPA", "KARIM;0551000002;"], File.ReadAllLines(file));
        // Both appended lines end up in the skipped count.
        File.AppendAllText(file, "BROKEN LINE\nKARIM 2\t0551000002\n");
        // Empties the book so both exported contacts are added again.
        for (int i = 0; i < 2; i++)
        {
            ui.Select("phonebookListBox", 0);
            ui.Click("deletePhonebookButton");
        }

        ui.Menu("Import Phonebook (.dat)");
        Assert.Equal("Import Phonebook: Import finished: 2 added, 2 skipped.", ui.Message(4));
        Assert.Equal(["ALI", "KARIM"], ui.Names());
        // The payer survives the export and import round trip.
        Assert.Equal("PAPA", JsonFileStore.Read<List<PhonebookEntry>>(ApplicationDataPaths.GetFilePath("phonebook.json"))[0].Payer);
    }
}
