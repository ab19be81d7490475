/*
 * Supplies the logic behind two management windows. The settlement manager reloads operations and
 * payments from their stores on every refresh and computes each listed client's recharged, paid
 * and remaining amounts. It then fills the accounts list, the payment history list and a summary
 * label. The backup manager lists the JSON files in the phonebook backup folder and restores or
 * deletes the selected one. Every action that changes stored data ends by re-reading the stores or
 * the folder, so the lists always show the saved state.
 */
using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows;

public partial class MainForm
{
    private sealed partial class SettlementManagerContext
    {
        /// <summary>
        /// Both stores are loaded fresh here, so changes saved elsewhere appear on the next
        /// refresh. The sort key is false for clients with a positive balance, and false orders
        /// before true, so clients who still owe come first and each group is sorted by name.
        /// </summary>
        internal void RefreshSettlements()
        {
            List<ClientOperationEntry> operations = ClientOperationStore.Load();
            List<PayerPaymentEntry> payments = PayerPaymentStore.Load();
            List<PhonebookEntry> listedClients = owner.phonebookEntries
                .Where(IsClientListed)
                .OrderBy(client => CalculateClientOutstandingBalance(client, operations, payments) <= decimal.Zero)
                .ThenBy(client => client.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            // Suspending redraw avoids repainting on every added row, and the finally block makes
            // sure EndUpdate runs even if building a row throws.
            accountsList.BeginUpdate();
            paymentsList.BeginUpdate();
            try
            {
                accountsList.Items.Clear();
                paymentsList.Items.Clear();
                decimal totalRecharged = 0m;
                foreach (PhonebookEntry client in listedClients)
                {
                    // Phones are normalised with GetComparablePhoneNumber and compared
                    // case-insensitively, so differently formatted copies of one number match the
                    // same operations and payments.
                    HashSet<string> clientPhones = (from phone in GetClientPhoneNumbers(client)
                                                    select GetComparablePhoneNumber(phone)).ToHashSet(StringComparer.OrdinalIgnoreCase);
                    // Sums the logged amounts of operations whose phone belongs to this client,
                    // and an amount that fails to parse counts as zero.
                    decimal sent = operations.Where(operation => clientPhones.Contains(GetComparablePhoneNumber(operation.PhoneNumber))).Select(operation => TryParseSentAmount(operation.SentAmount, out decimal result) ? result : 0m)
                        .Sum();
                    // Takes the larger of the entry's stored total and the logged sum: a stored
                    // 1500 with 1200 logged gives 1500.
                    decimal recharged = Math.Max(client.TotalSentAmount, sent);
                    // A payment counts for the client if its phone matches, or if it has no phone
                    // and its client name equals the client's name ignoring case. This sum draws
                    // on every stored payment, not only the listed ones.
                    decimal paid = payments.Where(payment => clientPhones.Contains(GetComparablePhoneNumber(payment.PhoneNumber)) || (string.IsNullOrWhiteSpace(payment.PhoneNumber) && string.Equals(payment.ClientName, client.Name, StringComparison.OrdinalIgnoreCase))).Sum(payment => payment.Amount);
                    // The remaining amount goes negative when the client has overpaid, and
                    // anything at or below zero is shown as paid in green.
                    decimal remaining = recharged - paid;
                    totalRecharged += recharged;
                    ListViewItem accountItem = new ListViewItem(client.Name ?? string.Empty)
                    {
                        Tag = client
                    };
                    accountItem.SubItems.Add(string.Join(" | ", from phone in GetClientPhoneNumbers(client)
                                                                 select FormatPhoneNumberForDisplay(phone)));
                    accountItem.SubItems.Add(DisplayPayer(owner.ResolveDeclaredPayerForClient(client)));
                    accountItem.SubItems.Add($"{recharged:N2} DA");
                    accountItem.SubItems.Add($"{paid:N2} DA");
                    accountItem.SubItems.Add($"{remaining:N2} DA");
                    // Sub-item 0 is the name, so indexes 5 and 6 below are the remaining amount
                    // and this status column.
                    accountItem.SubItems.Add((remaining > 0m) ? "NON PAYÉ" : "PAYÉ");
                    if (remaining > 0m)
                    {
                        accountItem.SubItems[5].ForeColor = Color.Firebrick;
                        accountItem.SubItems[6].ForeColor = Color.Firebrick;
                    }
                    else
                    {
                        accountItem.SubItems[5].ForeColor = Color.ForestGreen;
                        accountItem.SubItems[6].ForeColor = Color.ForestGreen;
                    }

                    // Without this, WinForms applies the item's own style to every cell and the
                    // per-cell colours set above would not show.
                    accountItem.UseItemStyleForSubItems = false;
                    accountsList.Items.Add(accountItem);
                }

                // The history and the summary use only payments whose payer is shown, while each
                // client's paid column above counts all matching payments, so the summary's
                // remainder need not equal the sum of the rows.
                List<PayerPaymentEntry> listedPayments = payments.Where(IsPaymentListed).ToList();
                foreach (PayerPaymentEntry payerPaymentEntry in from payment in listedPayments
                                                                orderby payment.Timestamp descending
                                                                select payment)
                {
                    ListViewItem paymentItem = new ListViewItem(payerPaymentEntry.Timestamp.ToString("dd/MM/yyyy HH:mm"))
                    {
                        Tag = payerPaymentEntry
                    };
                    paymentItem.SubItems.Add(payerPaymentEntry.PaymentType);
                    paymentItem.SubItems.Add(DisplayClient(payerPaymentEntry));
                    paymentItem.SubItems.Add(FormatPhoneNumberForDisplay(payerPaymentEntry.PhoneNumber));
                    paymentItem.SubItems.Add(DisplayPayer(payerPaymentEntry.Payer));
                    paymentItem.SubItems.Add($"{payerPaymentEntry.Amount:N2} DA");
                    paymentItem.SubItems.Add(payerPaymentEntry.Note ?? string.Empty);
                    paymentsList.Items.Add(paymentItem);
                }

                decimal totalPaid = listedPayments.Sum(payment => payment.Amount);
                // The summary remainder is the total recharged minus the total paid, for example
                // 5,000.00 minus 3,200.00 gives 1,800.00 DA.
                summaryLabel.Text = "Recharges : " + $"{totalRecharged:N2} DA" + "   |   Règlements : " + $"{totalPaid:N2} DA" + "   |   Reste : " + $"{totalRecharged - totalPaid:N2} DA";
            }
            finally
            {
                accountsList.EndUpdate();
                paymentsList.EndUpdate();
            }
        }

        /// <summary>
        /// A client is listed only when the payer declared for it by the owner passes IsPayerShown.
        /// </summary>
        internal bool IsClientListed(PhonebookEntry client)
        {
            return IsPayerShown(owner.ResolveDeclaredPayerForClient(client));
        }

        internal bool IsPaymentListed(PayerPaymentEntry payment)
        {
            return IsPayerShown(payment.Payer);
        }

        /// <summary>
        /// Returns the first selected row's client, or null when nothing is selected or the tag is
        /// not a phonebook entry.
        /// </summary>
        internal PhonebookEntry GetSelectedClient()
        {
            if (accountsList.SelectedItems.Count != 0)
            {
                return accountsList.SelectedItems[0].Tag as PhonebookEntry;
            }
            return null;
        }

        /// <summary>
        /// The type string is passed unchanged to the owner's dialog. The refresh afterwards makes
        /// any payment saved from the dialog appear.
        /// </summary>
        internal void OpenSettlementForSelectedClient(string type)
        {
            PhonebookEntry phonebookEntry = GetSelectedClient();
            if (phonebookEntry == null)
            {
                MessageBox.Show("Sélectionnez d'abord un client dans le tableau.", "Gestion des règlements", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                owner.ShowClientSettlementDialog(phonebookEntry, type);
                RefreshSettlements();
            }
        }

        internal void OnRefreshClick(object sender, EventArgs e)
        {
            RefreshSettlements();
        }

        internal void OnSettlementClick(object sender, EventArgs e)
        {
            OpenSettlementForSelectedClient("REGLEMENT");
        }

        internal void OnDepositClick(object sender, EventArgs e)
        {
            OpenSettlementForSelectedClient("VERSEMENT");
        }

        /// <summary>
        /// The context menu reuses the same paths as the toolbar buttons.
        /// </summary>
        internal void OnContextSettlementClick(object sender, EventArgs e)
        {
            OpenSettlementForSelectedClient("REGLEMENT");
        }

        internal void OnContextRefreshClick(object sender, EventArgs e)
        {
            RefreshSettlements();
        }

        /// <summary>
        /// The selected row's tag must be a payment entry, and anything else is treated as no
        /// selection.
        /// </summary>
        internal void OnDeletePaymentClick(object sender, EventArgs e)
        {
            PayerPaymentEntry selectedPayment = (paymentsList.SelectedItems.Count == 0) ? null : (paymentsList.SelectedItems[0].Tag as PayerPaymentEntry);
            if (selectedPayment == null)
            {
                MessageBox.Show("Sélectionnez un règlement dans l'historique.", "Gestion des règlements", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (MessageBox.Show($"Supprimer le règlement de {selectedPayment.Amount:N2} DA pour {DisplayClient(selectedPayment)} ?", "Confirmer la suppression", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Reloads the store and removes by Id instead of editing the displayed list, so
                // entries saved since the last refresh are kept when saving.
                List<PayerPaymentEntry> payments = PayerPaymentStore.Load();
                payments.RemoveAll(payment => payment.Id == selectedPayment.Id);
                PayerPaymentStore.Save(payments);
                RefreshSettlements();
            }
        }

        /// <summary>
        /// Leaves 160 pixels plus the splitter for the bottom panel. It applies the layout only
        /// when the top panel can still get its 190-pixel minimum, which keeps the splitter
        /// distance inside the allowed range. With a height of 500 and a splitter width of 4, the
        /// maximum is 336 and the distance stays 315. With a height of 400, the distance is clamped
        /// to 236.
        /// </summary>
        internal void OnSplitSizeChanged(object sender, EventArgs e)
        {
            int maximumDistance = split.Height - 160 - split.SplitterWidth;
            if (maximumDistance >= 190)
            {
                split.SplitterDistance = Math.Clamp(315, 190, maximumDistance);
                split.Panel1MinSize = 190;
                split.Panel2MinSize = 160;
            }
        }
    }

    /// <summary>
    /// Each row's tag holds the full path of a backup file, and the restore and delete handlers
    /// read it from there.
    /// </summary>
    private sealed class BackupManagerContext
    {
        public System.Windows.Forms.ListView listView;

        public MainForm owner;

        /// <summary>
        /// Creating the folder first lets a first run list an empty folder. Files are shown newest
        /// first with their write time, contact count and size in kilobytes, so 2,560 bytes shows
        /// as 2.5.
        /// </summary>
        internal void RefreshBackupList()
        {
            listView.Items.Clear();
            string phonebookBackupDirectory = GetPhonebookBackupDirectory();
            Directory.CreateDirectory(phonebookBackupDirectory);
            foreach (FileInfo item in (from x in new DirectoryInfo(phonebookBackupDirectory).GetFiles("*.json", SearchOption.TopDirectoryOnly)
                                       orderby x.LastWriteTime descending
                                       select x).ToList())
            {
                ListViewItem listViewItem = new ListViewItem(item.Name)
                {
                    Tag = item.FullName
                };
                listViewItem.SubItems.Add(item.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"));
                listViewItem.SubItems.Add(GetPhonebookBackupContactCount(item.FullName).ToString());
                listViewItem.SubItems.Add((item.Length / 1024.0).ToString("F1"));
                listView.Items.Add(listViewItem);
            }
        }

        internal void OnRefreshClick(object sender, EventArgs e)
        {
            RefreshBackupList();
        }

        internal void OnRestoreClick(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                MessageBox.Show("Select a backup file first.", "Backup Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The file may have been removed since the list was filled, so a missing path is
            // reported and the list is reloaded to drop stale rows.
            if (!(listView.SelectedItems[0].Tag is string path) || string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                MessageBox.Show("Selected backup file does not exist.", "Backup Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                RefreshBackupList();
                return;
            }
            // The list is refreshed after the restore so any change in the backup folder shows.
            owner.RestorePhonebookFromBackupFile(path);
            RefreshBackupList();
        }

        internal void OnDeleteClick(object sender, EventArgs e)
        {
            if (listView.SelectedItems.Count == 0)
            {
                MessageBox.Show("Select a backup file first.", "Backup Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!(listView.SelectedItems[0].Tag is string path) || string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                MessageBox.Show("Selected backup file does not exist.", "Backup Manager", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                RefreshBackupList();
                return;
            }
            if (MessageBox.Show("Delete backup file?\r\n" + path, "Backup Manager", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            // If the delete fails, the error is shown and the list is left as it was.
            try
            {
                File.Delete(path);
                RefreshBackupList();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to delete backup: " + ex.Message, "Backup Manager", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
