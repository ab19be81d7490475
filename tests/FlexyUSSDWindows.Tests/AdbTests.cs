namespace FlexyUSSDWindows.Tests;

public class AdbTests
{
    [Fact]
    public void DjezzyGoesThroughThePhoneWhenAdbIsOn()
    {
        // The Djezzy port is empty with ADB on, so a green signal and a done recharge show the
        // phone route carried them.
        using var ui = new Ui(settings => (settings.DjezzyUseAdb, settings.DjezzyAdbDeviceSerial, settings.DjezzyPort) = (true, "R58M123", ""));
        Assert.True(ui.Pump(() => ui.Find<Label>("operatorCSignalLabel").ForeColor == Color.ForestGreen));
        ui.Type("phoneTextBox", "0771234567");
        ui.Type("pinTextBox", "1234");
        ui.Type("amountTextBox", "500");
        ui.Click("djezzyRechargeButton");
        Assert.Equal("DJEZZY RECHARGE: Transfert de 500 DA vers 0771234567 effectue. Nouveau solde: 49 500,00 DA", ui.Message());
        Assert.True(ui.Pump(() => ui.Find<Button>("djezzySoldButton").Text == "DJEZZY: 49 500,00 DA"));
        ui.Click("djezzySoldButton");
        Assert.Equal("DJEZZY SOLD: Djezzy: votre solde est de 49 500,00 DA", ui.Message(2));
        Assert.False(File.Exists(Ui.State + "DJEZZY-adb-dialog.txt"));
    }
}
