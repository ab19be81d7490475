/*
 * Builds the payer-movements window and the dialog that records a payment, and holds the helpers
 * that bring phone numbers and amounts to one form so that operations, payments and contacts can
 * be matched. A client's balance is what was sent to any of their slash-separated numbers, or the
 * stored running total if that is larger, minus payments linked to those numbers or, for payments
 * without a number, to the client's name. A payment is appended to PayerPaymentStore and saved at
 * once. The window is filled by RefreshSettlements before it is shown, and the payer filter
 * restricts what it lists.
 */
using System.Globalization;
using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows;

public partial class MainForm
{
    private sealed partial class SettlementManagerContext
    {
        private readonly MainForm owner;
        /// <summary>
        /// Seven columns, one row per client account; the payments list below has its own seven
        /// columns.
        /// </summary>
        private readonly ListView accountsList = NewListView("accountsList", "Client", "Numéros", "Payeur", "Recharges", "Règlements", "Reste", "Statut");
        private readonly ListView paymentsList = NewListView("paymentsList", "Date", "Type", "Client", "Numéro", "Payeur", "Montant", "Note");
        private readonly Label summaryLabel = new() { Name = "summaryLabel", Dock = DockStyle.Bottom, Height = 24 };
        private readonly SplitContainer split = new() { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
        /// <summary>
        /// Item 0, "TOUS", means no filtering; the other items are the distinct payer names from
        /// the phonebook.
        /// </summary>
        private readonly ComboBox payerFilter = new() { Name = "payerFilter", DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };

        internal SettlementManagerContext(MainForm owner, Form form)
        {
            this.owner = owner;
            payerFilter.Items.Add("TOUS");
            // Contacts with a blank payer are listed under their own name, because
            // ResolveDeclaredPayerForClient falls back to it. Duplicates are removed ignoring
            // case, and the names are sorted by the current culture.
            payerFilter.Items.AddRange(owner.phonebookEntries.Select(client => DisplayPayer(owner.ResolveDeclaredPayerForClient(client)))
                .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(payer => payer, StringComparer.CurrentCultureIgnoreCase).ToArray());
            payerFilter.SelectedIndex = 0;
            // Any change of filter reloads the lists through the same handler as the refresh
            // button.
            payerFilter.SelectedIndexChanged += OnRefreshClick;
            accountsList.ContextMenuStrip = new ContextMenuStrip();
            accountsList.ContextMenuStrip.Items.Add("Règlement", null, OnContextSettlementClick);
            accountsList.ContextMenuStrip.Items.Add("Actualiser", null, OnContextRefreshClick);
            split.Panel1.Controls.Add(accountsList);
            split.Panel2.Controls.Add(paymentsList);
            split.SizeChanged += OnSplitSizeChanged;
            var toolbar = NewButtonPanel(
                payerFilter,
                NewButton("refreshSettlementsButton", "Actualiser", OnRefreshClick),
                NewButton("settlementButton", "Règlement", OnSettlementClick),
                NewButton("depositButton", "Versement", OnDepositClick),
                NewButton("deletePaymentButton", "Supprimer le règlement", OnDeletePaymentClick));
            // WinForms docks the most recently added control first, so toolbar and summary take
            // their edges and the split, added first, fills what remains.
            toolbar.Dock = DockStyle.Top;
            form.Controls.Add(split);
            form.Controls.Add(summaryLabel);
            form.Controls.Add(toolbar);
        }

        private bool IsPayerShown(string payer)
        {
            // SelectedIndex 0 ("TOUS") or -1 shows every payer. Otherwise both sides are compared
            // in display form, so a blank payer matches the "-" entry.
            return payerFilter.SelectedIndex <= 0 || string.Equals(DisplayPayer(payer), payerFilter.SelectedItem as string, StringComparison.OrdinalIgnoreCase);
        }

        private static ListView NewListView(string name, params string[] columns)
        {
            var listView = new ListView { Name = name, Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, GridLines = true, MultiSelect = false, HideSelection = false };
            foreach (string column in columns)
            {
                // Every column starts 135 px wide.
                listView.Columns.Add(column, 135);
            }

            return listView;
        }
    }

    private void payerMovementsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        using Form form = NewDialog("payerMovementsForm", "Mouvements des payeurs", 1000, 640);
        // The lists are filled before the modal dialog opens.
        new SettlementManagerContext(this, form).RefreshSettlements();
        form.ShowDialog(this);
    }

    private void operationHistoryToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Newest operations come first; phone numbers are shown in the spaced 10-digit form when
        // they normalize to 10 digits.
        ShowListWindow("operationHistoryForm", "Operation History", ["Date", "Operation", "Client", "Phone", "Amount", "Answer"],
            ClientOperationStore.Load().OrderByDescending(operation => operation.Timestamp).Select(operation => new[]
            {
                operation.Timestamp.ToString("dd/MM/yyyy HH:mm"),
                operation.Operation,
                operation.ClientName,
                FormatPhoneNumberForDisplay(operation.PhoneNumber),
                operation.SentAmount,
                operation.Response
            }));
    }

    private void ShowClientSettlementDialog(PhonebookEntry client, string type)
    {
        using Form form = NewDialog("settlementForm", type + " - " + client.Name, 360, 120);
        var amountBox = new TextBox { Name = "settlementAmountTextBox", Dock = DockStyle.Top };
        var noteBox = new TextBox { Name = "settlementNoteTextBox", Dock = DockStyle.Top };
        Button saveButton = NewButton("saveSettlementButton", "Enregistrer", (sender, e) =>
        {
            // TryParseSentAmount accepts zero and negative values, so the positive check is done
            // here.
            if (!TryParseSentAmount(amountBox.Text, out decimal amount) || amount <= 0m)
            {
                MessageBox.Show("Saisissez un montant positif.", type, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Reloads the full list and saves it back with the new entry appended. Each entry gets
            // a new 32-hex-digit Guid as Id.
            List<PayerPaymentEntry> payments = PayerPaymentStore.Load();
            payments.Add(new PayerPaymentEntry
            {
                Id = Guid.NewGuid().ToString("N"),
                Timestamp = DateTime.Now,
                PaymentType = type,
                ClientName = client.Name,
                PhoneNumber = GetClientPhoneNumbers(client).FirstOrDefault() ?? string.Empty,
                Payer = ResolveDeclaredPayerForClient(client),
                Amount = amount,
                Note = noteBox.Text.Trim()
            });
            PayerPaymentStore.Save(payments);
            // Setting DialogResult closes the modal form; Cancel closes it without saving.
            form.DialogResult = DialogResult.OK;
        });
        Button cancelButton = NewButton("cancelSettlementButton", "Annuler", (sender, e) => form.DialogResult = DialogResult.Cancel);
        // Top-docked controls added later sit higher, so the form shows the amount label, amount
        // box, note label and note box from top to bottom.
        form.Controls.Add(noteBox);
        form.Controls.Add(new Label { Text = "Note :", Dock = DockStyle.Top });
        form.Controls.Add(amountBox);
        form.Controls.Add(new Label { Text = "Montant (DA) :", Dock = DockStyle.Top });
        form.Controls.Add(NewButtonPanel(saveButton, cancelButton));
        form.ShowDialog(this);
    }

    private string ResolveDeclaredPayerForClient(PhonebookEntry client)
    {
        // A blank Payer means the client pays for themselves.
        return string.IsNullOrWhiteSpace(client.Payer) ? client.Name : client.Payer;
    }

    private static string DisplayPayer(string payer) => string.IsNullOrWhiteSpace(payer) ? "-" : payer;

    private static string DisplayClient(PayerPaymentEntry payment)
    {
        return string.IsNullOrWhiteSpace(payment.ClientName) ? FormatPhoneNumberForDisplay(payment.PhoneNumber) : payment.ClientName;
    }

    private static IEnumerable<string> GetClientPhoneNumbers(PhonebookEntry client)
    {
        // "0555 12 34 56 / 0666..." yields two trimmed numbers. Empty pieces are dropped, and a
        // null number yields none.
        return (client.PhoneNumber ?? string.Empty).Split('/').Select(number => number.Trim()).Where(number => number.Length > 0);
    }

    // Digits only, with the international forms +213 / 00213 read as the local 0.
    private static string GetComparablePhoneNumber(string phone)
    {
        // Keeps only digits. For example "+213 555 12 34 56" becomes "213555123456" and then
        // "0555123456". "00213" is tested first, because it does not start with "213".
        string digits = new string((phone ?? string.Empty).Where(char.IsDigit).ToArray());
        return digits.StartsWith("00213") ? "0" + digits.Substring(5) : digits.StartsWith("213") ? "0" + digits.Substring(3) : digits;
    }

    private static string FormatPhoneNumberForDisplay(string phone)
    {
        string digits = GetComparablePhoneNumber(phone);
        // A 10-digit result is grouped 4-2-2-2, as "0555 12 34 56". Any other length shows the
        // original text trimmed.
        return digits.Length == 10
            ? $"{digits.Substring(0, 4)} {digits.Substring(4, 2)} {digits.Substring(6, 2)} {digits.Substring(8, 2)}"
            : (phone ?? string.Empty).Trim();
    }

    // Reads "1 000", "1000 DA" or "1000,50".
    private static bool TryParseSentAmount(string text, out decimal amount)
    {
        // Keeps digits, '.', ',' and '-', so "1 000 DA" becomes "1000". When a comma is present,
        // dots are taken as thousands separators: "1.000,50" becomes "1000.50".
        string normalized = new string((text ?? string.Empty).Where(character => char.IsDigit(character) || character is '.' or ',' or '-').ToArray());
        if (normalized.Contains(','))
        {
            normalized = normalized.Replace(".", string.Empty).Replace(',', '.');
        }

        return decimal.TryParse(normalized, NumberStyles.Number, CultureInfo.InvariantCulture, out amount);
    }

    private static decimal CalculateClientOutstandingBalance(PhonebookEntry client, List<ClientOperationEntry> operations, List<PayerPaymentEntry> payments)
    {
        // The client's numbers in comparable form, so "+213..." and "0..." count as the same
        // number.
        HashSet<string> clientPhones = GetClientPhoneNumbers(client).Select(GetComparablePhoneNumber).ToHashSet(StringComparer.OrdinalIgnoreCase);
        // Amounts that do not parse count as 0.
        decimal sent = operations.Where(operation => clientPhones.Contains(GetComparablePhoneNumber(operation.PhoneNumber)))
            .Sum(operation => TryParseSentAmount(operation.SentAmount, out decimal amount) ? amount : 0m);
        // A payment counts if its number is one of the client's numbers or, when it has no number,
        // if its client name matches ignoring case.
        decimal paid = payments.Where(payment => clientPhones.Contains(GetComparablePhoneNumber(payment.PhoneNumber)) ||
                (string.IsNullOrWhiteSpace(payment.PhoneNumber) && string.Equals(payment.ClientName, client.Name, StringComparison.OrdinalIgnoreCase)))
            .Sum(payment => payment.Amount);
        // The larger of the stored total and the history sum is used. With a total of 5000,
        // history of 3000 and 1000 paid, the balance is 4000. The result goes negative when
        // payments exceed it.
        return Math.Max(client.TotalSentAmount, sent) - paid;
    }
}
