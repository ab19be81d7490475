using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows.Tests;

public class UssdTests
{
    [Theory]
    [InlineData("sendButton", "0661234567", "MOBILIS", "MOBILIS RECHARGE", 1000)]
    [InlineData("sendButton", "0551234567", "OOREDOO", "OOREDOO RECHARGE", 1000)]
    [InlineData("sendButton", "0771234567", "DJEZZY", "DJEZZY RECHARGE", 1000)]
    [InlineData("ooredoo1500Button", "0551234567", "OOREDOO", "OOREDOO 1500 DA", 1500)]
    [InlineData("ooredooActivButton", "0551234567", "OOREDOO", "OOREDOO ACTIV", 1000)]
    [InlineData("mobilisActivButton", "0661234567", "MOBILIS", "MOBILIS ACTIV", 1000)]
    [InlineData("mobilisFactureButton", "0661234567", "MOBILIS", "MOBILIS FACTURE", 1000)]
    [InlineData("djezzyFactureButton", "0771234567", "DJEZZY", "DJEZZY FACTURE", 1000)]
    [InlineData("djezzyRechargeButton", "0771234567", "DJEZZY", "DJEZZY RECHARGE", 1000)]
    public void TransferIsSentRecordedAndItsSoldShown(string button, string phone, string op, string title, int amount)
    {
        using var ui = new Ui();
        ui.Type("nameTextBox", "ALI");
        ui.Type("phoneTextBox", phone);
        ui.Click("addPhonebookButton");
        ui.Type("pinTextBox", "1234");
        // The space separator must be accepted, so this is 1000.
        ui.Type("amountTextBox", "1 000");
        ui.Click(button);
        Assert.StartsWith($"{title}: Transfert de {amount} DA vers {phone}", ui.Message());
        // For 1000: 50000 - 1000 gives "49,000", then "49 000", so "MOBILIS: 49 000,00 DA".
        string sold = $"{op}: {50000 - amount:#,0}".Replace(",", " ") + ",00 DA";
        // The balance button updates after the message box, so wait for it.
        Assert.True(ui.Pump(() => ui.Find<Button>(op.ToLower() + "SoldButton").Text == sold), sold);
        Assert.Equal((50000 - amount).ToString(), Ui.Modem(op, "balance"));
        ClientOperationEntry operation = Assert.Single(ClientOperationStore.Load());
        Assert.Equal([op, title, "ALI", phone, amount.ToString()], [operation.Operator, operation.Operation, operation.ClientName, operation.PhoneNumber, operation.SentAmount]);
        PhonebookEntry client = JsonFileStore.Read<List<PhonebookEntry>>(ApplicationDataPaths.GetFilePath("phonebook.json")).Single();
        // After a single transfer the last amount and the total are equal.
        Assert.Equal([amount, amount], [client.LastSentAmount, client.TotalSentAmount]);
        Assert.Contains(amount.ToString("N2"), ui.Find<ListView>("phonebookListBox").Items[0].SubItems[3].Text);
    }

    [Theory]
    [InlineData("ooredooOffersButton", "Ooredoo *585#: Ooredoo: votre solde")]
    [InlineData("Ooredoo *585# Menu", "Ooredoo *585#: Ooredoo: votre solde")]
    [InlineData("djezzyBonusButton", "FLEXY BONUS: Djezzy: votre solde")]
    [InlineData("djezzyVerificationButton", "DJEZZY VÉRIFICATION: Djezzy: votre solde")]
    public void UtilityCodesShowTheAnswer(string trigger, string answer)
    {
        using var ui = new Ui();
        // Menu texts contain a space and button names do not.
        if (trigger.Contains(' ')) ui.Menu(trigger); else ui.Click(trigger);
        Assert.StartsWith(answer, ui.Message());
    }

    [Fact]
    public void SoldRefreshShowsTheBalanceAndAsksTheSupplierOnceAnHour()
    {
        // A 60000 minimum is above the 50000 stub balance, so reading the balance triggers a
        // supplier request.
        using var ui = new Ui(settings => settings.MobilisSupplierCredit = new SupplierCreditSettings
        {
            IsActive = true, SupplierNumber = "0661000000", RequestedCreditAmountDzd = 100000, MinimumBalanceDzd = 60000
        });
        ui.Type("pinTextBox", "1234");
        ui.Click("mobilisSoldButton");
        Assert.Equal("MOBILIS SOLD: Mobilis: votre solde est de 50 000,00 DA", ui.Message());
        Assert.Equal("MOBILIS: 50 000,00 DA", ui.Find<Button>("mobilisSoldButton").Text);
        // The request is sent in the background; wait until its time is saved.
        Assert.True(ui.Pump(() => UssdSettingsStore.Load().MobilisSupplierCredit.LastAutomaticRequestAt != null));
        Assert.Equal("0661000000|Bonjour, merci de créditer 100000 DA.\n", Ui.Modem("MOBILIS", "sent.txt"));

        ui.Menu("Refresh All Sold");
        // Message 1 is the earlier Mobilis box; the refresh adds three more, the last one Djezzy.
        Assert.StartsWith("DJEZZY SOLD: Djezzy: votre solde", ui.Message(4));
        Assert.Equal("OOREDOO: 50 000,00 DA", ui.Find<Button>("ooredooSoldButton").Text);
        // Give any second request time to be written; within the hour none must be sent.
        ui.Pump(() => false, 1);
        Assert.Single(File.ReadAllLines(Ui.State + "MOBILIS-sent.txt"));
    }

    [Fact]
    public void MissingPhonePinOrAmountIsToldAndNothingIsSent()
    {
        using var ui = new Ui();
        // Each click reports the first missing field, in the order phone, PIN, amount; 0 counts as
        // missing.
        ui.Click("sendButton");
        ui.Type("phoneTextBox", "0661234567");
        ui.Click("sendButton");
        ui.Type("pinTextBox", "1234");
        ui.Type("amountTextBox", "0");
        ui.Click("sendButton");
        // An empty PIN also stops the balance request.
        ui.Type("pinTextBox", "");
        ui.Click("mobilisSoldButton");
        Assert.Equal(["MOBILIS RECHARGE: Enter the phone number.", "MOBILIS RECHARGE: Enter the PIN code.", "MOBILIS RECHARGE: Enter a positive amount.", "MOBILIS SOLD: Enter the PIN code."],
            Enumerable.Range(1, 4).Select(ui.Message));
        Assert.Equal("50000", Ui.Modem("MOBILIS", "balance"));
        Assert.Empty(ClientOperationStore.Load());
    }
}
