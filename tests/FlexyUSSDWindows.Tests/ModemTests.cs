namespace FlexyUSSDWindows.Tests;

public class ModemTests
{
    [Fact]
    public void AutoDetectStoresTheStandInPortsAndTurnsTheLabelsGreen()
    {
        // All three ports are blank, so detection must find and save each one.
        using var ui = new Ui(settings => settings.MobilisPort = settings.OoredooPort = settings.DjezzyPort = "");
        ui.Click("detectPortButton");
        string message = ui.Message();
        Assert.All(new[] { "MOBILIS: /dev/ttyUSB91", "OOREDOO: /dev/ttyUSB92", "DJEZZY: /dev/ttyUSB93" }, found => Assert.Contains(found, message));
        UssdSettings saved = UssdSettingsStore.Load();
        Assert.Equal(["/dev/ttyUSB91", "/dev/ttyUSB92", "/dev/ttyUSB93"], [saved.MobilisPort, saved.OoredooPort, saved.DjezzyPort]);
        Assert.True(ui.Pump(() => new[] { "mobilisSignalLabel", "ooredooSignalLabel", "operatorCSignalLabel" }
            .All(name => ui.Find<Label>(name).ForeColor == Color.ForestGreen)));
        ui.Find<ComboBox>("operatorComboBox").SelectedItem = "OOREDOO";
        // Switching the operator must load that operator's saved port.
        Assert.Equal("/dev/ttyUSB92", ui.Find<ComboBox>("portComboBox").SelectedItem);
    }

    [Fact]
    public void ResetPortsLeavesAnOperatorWithoutModemRed()
    {
        // /dev/ttyUSB99 gives no answer (see the IOException case below), so after the reset
        // Ooredoo stays red while Mobilis keeps its detected port.
        using var ui = new Ui(settings => settings.OoredooPort = "/dev/ttyUSB99");
        ui.Menu("Reset Ports");
        Assert.True(ui.Pump(() => ui.Find<Label>("ooredooSignalLabel").ForeColor == Color.Firebrick));
        Assert.Equal(Color.ForestGreen, ui.Find<Label>("mobilisSignalLabel").ForeColor);
        Assert.Equal("/dev/ttyUSB91", ui.Find<ComboBox>("portComboBox").SelectedItem);
    }

    [Fact]
    public void UssdThroughTheModemReturnsItsAnswerAndAnUnknownPortFails()
    {
        Assert.Equal("Mobilis: votre solde est de 50 000,00 DA", GsmModem.SendUssdAsync("/dev/ttyUSB91", "*632*01*1234#").Result);
        // GetResult rethrows the IOException itself; Result would wrap it in an
        // AggregateException.
        var error = Assert.Throws<IOException>(() => GsmModem.SendUssdAsync("/dev/ttyUSB99", "*632*01*1234#").GetAwaiter().GetResult());
        Assert.Contains("/dev/ttyUSB99", error.Message);
    }

    /// <summary>
    /// Covers the local, spaced +213 and 00213 forms; the operator follows from the digits after
    /// the country code.
    /// </summary>
    [Theory]
    [InlineData("0551234567", "OOREDOO", "/dev/ttyUSB92")]
    [InlineData("+213 770 12 34 56", "DJEZZY", "/dev/ttyUSB93")]
    [InlineData("00213661234567", "MOBILIS", "/dev/ttyUSB91")]
    public void PhonePrefixSelectsTheOperatorAndItsPort(string phone, string op, string port)
    {
        using var ui = new Ui();
        // Preselect an operator so the phone prefix has to decide.
        ui.Find<ComboBox>("operatorComboBox").SelectedIndex = 2;
        ui.Type("phoneTextBox", phone);
        Assert.Equal(op, ui.Find<ComboBox>("operatorComboBox").SelectedItem);
        Assert.Equal(port, ui.Find<ComboBox>("portComboBox").SelectedItem);
    }
}
