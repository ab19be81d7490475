using System.Text.Json;

namespace FlexyUSSDWindows.Tests;

public class StoreTests
{
    public StoreTests()
    {
        // Each test starts without a Data directory, so files left by an earlier test cannot leak
        // in.
        if (Directory.Exists(Ui.Data)) Directory.Delete(Ui.Data, true);
    }

    [Fact]
    public void SettingsReplaceLegacyTemplatesFillMissingValuesAndRoundTrip()
    {
        // Legacy templates, an empty template, null values and a zero minimum must all come back
        // as defaults: here "*766#", "COM12" and 2000 DA.
        File.WriteAllText(ApplicationDataPaths.GetFilePath("ussd-settings.json"),
            """{"MobilisRechargeTemplate":"*630*{phone}*04*{amount}*{pin}#","OperatorCRechargeTemplate":"*789*{phone}*{pin}*{amount}#","DjezzySoldTemplate":"","OoredooPort":null,"MobilisSupplierCredit":null,"OoredooSupplierCredit":{"MinimumBalanceDzd":0,"RequestSmsText":null}}""");
        UssdSettings loaded = UssdSettingsStore.Load();
        var defaults = new UssdSettings();
        Assert.Equal(defaults.MobilisRechargeTemplate, loaded.MobilisRechargeTemplate);
        Assert.Equal(defaults.OperatorCRechargeTemplate, loaded.OperatorCRechargeTemplate);
        Assert.Equal("*766#", loaded.DjezzySoldTemplate);
        Assert.Equal("COM12", loaded.OoredooPort);
        Assert.Equal(2000m, loaded.MobilisSupplierCredit.MinimumBalanceDzd);
        Assert.Equal(2000m, loaded.OoredooSupplierCredit.MinimumBalanceDzd);
        Assert.Equal(defaults.OoredooSupplierCredit.RequestSmsText, loaded.OoredooSupplierCredit.RequestSmsText);

        loaded.DjezzyPort = "/dev/ttyUSB93";
        loaded.DjezzySupplierCredit.IsActive = true;
        UssdSettingsStore.Save(loaded);
        // Comparing the JSON of both objects checks every property without listing each one.
        Assert.Equal(JsonSerializer.Serialize(loaded), JsonSerializer.Serialize(UssdSettingsStore.Load()));
    }

    [Fact]
    public void ArchiveClassifiesSupplierCreditsOnceAndPurgesOldMessages()
    {
        // "5 000" uses a space as thousands separator and must read as 5000; the other two texts
        // mention DA but stay "Autre".
        SmsArchiveStore.Archive("MOBILIS", "/dev/ttyUSB91",
            [(1, "+213661000000 26/12/01", "Versement de 5 000 DA effectué"), (2, "555", "Recharge de 4 999 DA"), (3, "556", "Bonjour 9000 DA")]);
        // Archiving the same SIM index again must not add a second entry, so three messages
        // remain.
        SmsArchiveStore.Archive("MOBILIS", "/dev/ttyUSB91", [(1, "+213661000000 26/12/01", "Versement de 5 000 DA effectué")]);
        List<ArchivedSmsMessage> messages = SmsArchiveStore.LoadRetained().OrderBy(message => message.SimIndex).ToList();
        Assert.Equal(["Crédit reçu fournisseur", "Autre", "Autre"], messages.Select(message => message.Category));
        Assert.Equal(5000m, messages[0].CreditAmountDzd);
        Assert.Null(messages[1].CreditAmountDzd);

        // One month and one day old is past retention, so the purge removes exactly this one and
        // keeps two.
        messages[0].ArchivedAt = DateTime.Now.AddMonths(-1).AddDays(-1);
        File.WriteAllText(SmsArchiveStore.GetArchivePath(), JsonSerializer.Serialize(messages));
        Assert.Equal(1, SmsArchiveStore.PurgeExpired());
        Assert.Equal(2, SmsArchiveStore.LoadRetained().Count);
    }
}
