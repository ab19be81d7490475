/*
 * Holds the state of an SMS dialog for one phonebook entry, with one send button per operator SIM.
 * Each button handler calls SendSmsAsync with its operator name. All buttons stay disabled while a
 * send is running. On success the dialog closes with OK, and on failure the buttons are re-enabled
 * so the user can retry with another SIM.
 */
using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows;

public partial class MainForm
{
    private sealed class SmsSendContext
    {
        public System.Windows.Forms.TextBox messageBox;

        public System.Windows.Forms.Button[] buttons;

        public MainForm owner;

        public System.Windows.Forms.ComboBox recipientCombo;

        public PhonebookEntry entry;

        public System.Windows.Forms.Form form;

        /// <summary>
        /// Blank or whitespace-only text is rejected before any button is disabled. The recipient
        /// is the combo's selected item, or the entry's own number when nothing is selected.
        /// </summary>
        internal async Task SendSmsAsync(string selectedOperator)
        {
            string text = messageBox.Text.Trim();
            if (string.IsNullOrWhiteSpace(text))
            {
                MessageBox.Show("Saisissez le texte du SMS.", "SMS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            foreach (System.Windows.Forms.Button button in buttons)
            {
                button.Enabled = false;
            }

            try
            {
                await owner.SendSmsForOperatorAsync(selectedOperator, recipientCombo.SelectedItem?.ToString() ?? entry.PhoneNumber, text);
                MessageBox.Show("SMS envoyé par la SIM " + selectedOperator + ".", "SMS", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // DialogResult is set before Close so the code that opened the form sees OK.
                form.DialogResult = DialogResult.OK;
                form.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Échec d'envoi par " + selectedOperator + " : " + ex.Message, "SMS", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The buttons are re-enabled only on failure, because on success the form has
                // already closed.
                foreach (System.Windows.Forms.Button button in buttons)
                {
                    button.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Event handlers must be async void, and SendSmsAsync catches its own send errors and
        /// shows them.
        /// </summary>
        internal async void OnMobilisClick(object sender, EventArgs e)
        {
            await SendSmsAsync("MOBILIS");
        }

        internal async void OnOoredooClick(object sender, EventArgs e)
        {
            await SendSmsAsync("OOREDOO");
        }

        internal async void OnDjezzyClick(object sender, EventArgs e)
        {
            await SendSmsAsync("DJEZZY");
        }
    }
}
