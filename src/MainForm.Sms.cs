/*
 * Sends an SMS to a contact through one of three operator modems, and gathers received SMS from
 * every operator whose port is set and present. Gathering lists all messages on a modem, archives
 * them and then deletes each one from the SIM. A failure ends only that operator's turn and is
 * reported afterwards. The retained archive is then shown, even when some operators failed.
 */
using System.IO.Ports;
using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows;

public partial class MainForm
{
    private void sendSmsButton_Click(object sender, EventArgs e)
    {
        PhonebookEntry entry = SelectedPhonebookEntry;
        if (entry == null)
        {
            MessageBox.Show("Sélectionnez d'abord un contact.", "SMS", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        using Form form = NewDialog("smsSendForm", "SMS - " + entry.Name, 420, 250);
        var context = new SmsSendContext
        {
            owner = this,
            entry = entry,
            form = form,
            recipientCombo = new ComboBox { Name = "recipientCombo", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top },
            messageBox = new TextBox { Name = "messageBox", Multiline = true, Dock = DockStyle.Fill }
        };
        context.recipientCombo.Items.AddRange(GetClientPhoneNumbers(entry).ToArray());
        // The combo has no selection when the contact has no numbers.
        context.recipientCombo.SelectedIndex = context.recipientCombo.Items.Count > 0 ? 0 : -1;
        context.buttons =
        [
            NewButton("mobilisSmsButton", "MOBILIS", context.OnMobilisClick),
            NewButton("ooredooSmsButton", "OOREDOO", context.OnOoredooClick),
            NewButton("djezzySmsButton", "DJEZZY", context.OnDjezzyClick)
        ];
        form.Controls.Add(context.messageBox);
        form.Controls.Add(context.recipientCombo);
        form.Controls.Add(NewButtonPanel(context.buttons));
        form.ShowDialog(this);
    }

    private async void readReceivedSmsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The port list is read once; operators whose port is unset or absent are skipped without
        // a message.
        string[] ports = SerialPort.GetPortNames();
        var failures = new List<string>();
        foreach (string selectedOperator in Operators)
        {
            string port = GetOperatorPort(selectedOperator);
            if (string.IsNullOrWhiteSpace(port) || !ports.Contains(port))
            {
                continue;
            }

            try
            {
                List<(int SimIndex, string Header, string Body)> messages = await GsmModem.ListSmsAsync(port);
                // Messages are archived before deletion, so if archiving throws, none are deleted
                // for that operator.
                SmsArchiveStore.Archive(selectedOperator, port, messages);
                foreach ((int simIndex, string _, string _) in messages)
                {
                    // Each message is deleted by its SIM index; a failed delete leaves the rest of
                    // that operator's messages on the SIM.
                    await GsmModem.DeleteSmsAsync(port, simIndex);
                }
            }
            catch (Exception ex)
            {
                failures.Add(selectedOperator + " : " + ex.Message);
            }
        }

        if (failures.Count > 0)
        {
            MessageBox.Show("Lecture des SMS impossible :\r\n" + string.Join("\r\n", failures), "SMS reçus", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        ShowListWindow("receivedSmsForm", "SMS reçus", ["Date", "Opérateur", "Expéditeur", "Catégorie", "Montant", "Texte"],
            SmsArchiveStore.LoadRetained().Select(message => new[]
            {
                message.ArchivedAt.ToString("dd/MM/yyyy HH:mm"),
                message.Operator,
                (message.Header ?? string.Empty).Split(' ')[0],
                message.Category,
                message.CreditAmountDzd is decimal amount ? $"{amount:N2} DA" : string.Empty,
                message.Body
            }));
    }

    private void ShowListWindow(string name, string title, string[] columns, IEnumerable<string[]> rows)
    {
        using Form form = NewDialog(name, title, 900, 450);
        var listView = new ListView { Name = name + "List", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true };
        foreach (string column in columns)
        {
            // The last column is 320 px wide, for the longest text; the others are 110 px. The
            // check compares strings, so a column named like the last one also gets 320.
            listView.Columns.Add(column, column == columns[columns.Length - 1] ? 320 : 110);
        }

        foreach (string[] row in rows)
        {
            listView.Items.Add(new ListViewItem(row));
        }

        form.Controls.Add(listView);
        form.ShowDialog(this);
    }
}
