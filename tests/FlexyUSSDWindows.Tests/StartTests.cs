namespace FlexyUSSDWindows.Tests;

public class StartTests
{
    [Fact]
    public void MainWindowShowsSignalLabelsAndDjezzyButtons()
    {
        using var ui = new Ui();
        // Runs the message loop for one second so the window finishes loading and laying out
        // before its controls are inspected.
        ui.Pump(() => false, 1);
        GroupBox group = ui.Find<GroupBox>("connectionGroupBox");
        Assert.Equal("RECHARGE MOBILE", ui.Form.Text);
        Assert.All(new[] { "mobilisSignalLabel", "ooredooSignalLabel", "operatorCSignalLabel" }, name => Assert.Same(group, ui.Find<Label>(name).Parent));
        Assert.Equal(["DJEZZY FACTURE", "DJEZZY RECHARGE", "FLEXY BONUS", "DJEZZY: N/A", "DJEZZY VÉRIFICATION"],
            new[] { "djezzyFactureButton", "djezzyRechargeButton", "djezzyBonusButton", "djezzySoldButton", "djezzyVerificationButton" }.Select(name => ui.Find<Button>(name).Text));
        // The last Djezzy button must end inside the group box, or it would be cut off.
        Assert.True(ui.Find<Button>("djezzySoldButton").Bottom < group.Height);
    }

    [Fact]
    public void AboutNamesTheProgramAndExitCloses()
    {
        using var ui = new Ui();
        ui.Menu("About");
        Assert.Contains("RECHARGE MOBILE", ui.Message());
        ui.Menu("Exit");
        // Exit may either dispose the window or only hide it; both count as closed.
        Assert.True(ui.Form.IsDisposed || !ui.Form.Visible);
    }
}
