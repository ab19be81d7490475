namespace FlexyUSSDWindows.Tests;

public class SmsTests
{
    [Fact]
    public void SmsFromTheDialogGoesThroughTheChosenOperator()
    {
        using var ui = new Ui();
        // Nothing is selected yet, giving the first refusal.
        ui.Click("sendSmsButton");
        ui.AddContact("ALI", "0551000001/0661000001");
        ui.Select("phonebookListBox", 0);
        ui.Dialog = form =>
        {
            // The text is still empty, giving the second refusal.
            Ui.Find<Button>(form, "ooredooSmsButton").PerformClick();
            // Index 1 is the contact's second number. The pressed SIM, not the 0661 prefix,
            // decides the operator, so Mobilis sends nothing.
            Ui.Find<ComboBox>(form, "recipientCombo").SelectedIndex = 1;
            Ui.Find<TextBox>(form, "messageBox").Text = "Votre flexy est arrivé";
            Ui.Find<Button>(form, "ooredooSmsButton").PerformClick();
        };
        ui.Click("sendSmsButton");
        Assert.Equal(["SMS: Sélectionnez d'abord un contact.", "SMS: Saisissez le texte du SMS.", "SMS: SMS envoyé par la SIM OOREDOO."], Enumerable.Range(1, 3).Select(ui.Message));
        Assert.Equal("0661000001|Votre flexy est arrivé\n", Ui.Modem("OOREDOO", "sent.txt"));
        Assert.Equal("", Ui.Modem("MOBILIS", "sent.txt"));
    }

    [Fact]
    public void ReceivedSmsAreArchivedClassifiedAndDeletedFromTheSim()
    {
        // Djezzy points at a port that does not answer; reading must still end without any
        // message.
        using var ui = new Ui(settings => settings.DjezzyPort = "/dev/ttyUSB99");
        File.WriteAllText(Ui.State + "MOBILIS-inbox.txt", "0661000000|Versement de 20 000 DA effectué\n+213550000000|Bonjour\n");
        var rows = new List<string[]>();
        ui.Dialog = form =>
        {
            rows = Ui.Find<ListView>(form, "receivedSmsFormList").Items.Cast<ListViewItem>()
                .Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray()).ToList();
            form.Close();
        };
        ui.Menu("SMS reçus");
        // The inbox is read in the background, so wait for rows.
        Assert.True(ui.Pump(() => rows.Count > 0));
        Assert.Equal(["MOBILIS", "0661000000", "Crédit reçu fournisseur", 20000m.ToString("N2") + " DA", "Versement de 20 000 DA effectué"],
            rows.Single(row => row[2] == "0661000000").Skip(1));
        Assert.Equal(["Autre", "", "Bonjour"], rows.Single(row => row[2] == "+213550000000").Skip(3));
        // Messages that were read are removed from the SIM.
        Assert.Equal("", Ui.Modem("MOBILIS", "inbox.txt"));

        rows.Clear();
        ui.Menu("SMS reçus");
        Assert.True(ui.Pump(() => rows.Count > 0));
        // The second read shows the same two archived messages without duplicates.
        Assert.Equal(2, rows.Count);
        Assert.Empty(ui.Messages);
    }
}
