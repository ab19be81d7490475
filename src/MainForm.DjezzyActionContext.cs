/*
 * Routes the Djezzy action buttons to the owning MainForm. Each click handler passes a template
 * from the owner's ussdSettings and a fixed label to one of the owner's Djezzy send methods, so
 * this class holds no state beyond the owner reference and the DPI factor.
 */
namespace FlexyUSSDWindows;

public partial class MainForm
{
    private sealed class DjezzyActionContext
    {
        public float dpiScale;

        public MainForm owner;

        /// <summary>
        /// Scales a layout size by dpiScale and rounds to the nearest pixel, so 24 at a scale of
        /// 1.25 gives 30.
        /// </summary>
        internal int Scale(int value)
        {
            return (int)Math.Round(value * dpiScale);
        }

        /// <summary>
        /// This is async void so it can serve as an event handler, which means an exception from
        /// the awaited send is raised on the UI context instead of being returned to a caller.
        /// </summary>
        internal async void OnFactureClick(object sender, EventArgs e)
        {
            await owner.SendDjezzyTransferAsync(owner.ussdSettings.DjezzyFactureTemplate, "DJEZZY FACTURE");
        }

        internal async void OnRechargeClick(object sender, EventArgs e)
        {
            await owner.SendDjezzyTransferAsync(owner.ussdSettings.OperatorCRechargeTemplate, "DJEZZY RECHARGE");
        }

        internal async void OnBonusClick(object sender, EventArgs e)
        {
            await owner.SendDjezzyUtilityAsync(owner.ussdSettings.DjezzyBonusTemplate, "FLEXY BONUS");
        }

        internal async void OnSoldClick(object sender, EventArgs e)
        {
            // Passes the operator name and true straight through to the owner's refresh.
            await owner.RefreshOperatorSoldButtonAsync("DJEZZY", true);
        }

        internal async void OnVerificationClick(object sender, EventArgs e)
        {
            await owner.SendDjezzyUtilityAsync(owner.ussdSettings.DjezzyVerificationTemplate, "DJEZZY VÉRIFICATION");
        }
    }
}
