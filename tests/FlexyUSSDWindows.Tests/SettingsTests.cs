namespace FlexyUSSDWindows.Tests;

public class SettingsTests
{
    [Fact]
    public void SettingsDialogSavesEveryKindOfValueAndTheNextRechargeUsesThem()
    {
        using var ui = new Ui();
        // Snapshot used to prove that a refused OK writes nothing.
        string before = File.ReadAllText(ApplicationDataPaths.GetFilePath("ussd-settings.json"));
        ui.Dialog = form =>
        {
            Ui.Find<TextBox>(form, "MobilisRechargeTemplate").Text = "*633*{phone}*{fournisseur}*{fournisseur}*{pin}#";
            Ui.Find<ComboBox>(form, "OoredooPort").Text = "/dev/ttyUSB93";
            // The combo shows POSTE, but its code 01 is what gets saved.
            Ui.Find<ComboBox>(form, "MobilisFournisseurCode").SelectedItem = "POSTE";
            Ui.Find<CheckBox>(form, "MobilisSupplierCredit.IsActive").Checked = true;
            Ui.Find<TextBox>(form, "MobilisSupplierCredit.SupplierNumber").Text = "0661000000";
            // The " DA" suffix and spaces are accepted; this is saved as 60000.
            Ui.Find<TextBox>(form, "MobilisSupplierCredit.MinimumBalanceDzd").Text = "60 000 DA";
            // Not a number, so the first OK must be refused and leave the file unchanged.
            Ui.Find<TextBox>(form, "MobilisSupplierCredit.RequestedCreditAmountDzd").Text = "abc";
            Ui.Find<Button>(form, "okSettingsButton").PerformClick();
            Assert.Equal(before, File.ReadAllText(ApplicationDataPaths.GetFilePath("ussd-settings.json")));
            Ui.Find<TextBox>(form, "MobilisSupplierCredit.RequestedCreditAmountDzd").Text = "100000";
            Ui.Find<Button>(form, "okSettingsButton").PerformClick();
        };
        ui.Menu("Configure USSD and COM Ports");
        Assert.Equal("Settings: MobilisSupplierCredit.RequestedCreditAmountDzd must be a number.", ui.Message());
        UssdSettings saved = UssdSettingsStore.Load();
        Assert.Equal(["/dev/ttyUSB93", "01", "0661000000"], [saved.OoredooPort, saved.MobilisFournisseurCode, saved.MobilisSupplierCredit.SupplierNumber]);
        Assert.Equal([60000m, 100000m], [saved.MobilisSupplierCredit.MinimumBalanceDzd, saved.MobilisSupplierCredit.RequestedCreditAmountDzd]);

        ui.Type("phoneTextBox", "0661234567");
        ui.Type("pinTextBox", "1234");
        ui.Type("amountTextBox", "1000");
        ui.Click("sendButton");
        // With the new template the reported amount is the fournisseur code, 01.
        Assert.StartsWith("MOBILIS RECHARGE: Transfert de 01 DA", ui.Message(2));
        // The supplier credit is sent later, so wait until the supplier number shows in the
        // Mobilis sent file.
        Assert.True(ui.Pump(() => Ui.Modem("MOBILIS", "sent.txt").Contains("0661000000|")));
        Assert.Equal("49999", Ui.Modem("MOBILIS", "balance"));
    }
}
