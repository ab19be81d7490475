using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows.Tests;

public class AccountsTests
{
    /// <summary>
    /// Returns every cell of one row, first column included, as plain text.
    /// </summary>
    private static string[] Row(ListView list, int index) => list.Items[index].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray();

    [Fact]
    public void PayerMovementsShowRestsAndTakeSettlements()
    {
        using var ui = new Ui(settings =>
        {
            JsonFileStore.Write(ApplicationDataPaths.GetFilePath("phonebook.json"), new List<PhonebookEntry>
            {
                new() { Name = "ALI", PhoneNumber = "+213 661 00 00 01", Payer = "PAPA" },
                new() { Name = "KARIM", PhoneNumber = "0551000002", Payer = "PAPA", TotalSentAmount = 300 },
                new() { Name = "SAMI", PhoneNumber = "0771000003" }
            });
            ClientOperationStore.Add(new() { Timestamp = DateTime.Now.AddHours(-1), Operation = "MOBILIS RECHARGE", PhoneNumber = "0661000001", SentAmount = "1 000 DA" });
            ClientOperationStore.Add(new() { Timestamp = DateTime.Now, Operation = "DJEZZY RECHARGE", PhoneNumber = "0771000003", SentAmount = "200" });
        });
        var seen = new List<string>();
        // One amount is used per Save click across both dialog openings. "abc" is refused and
        // keeps the form open, "400" closes the settlement, and "200" is used by the deposit.
        var amounts = new Queue<string>(["abc", "400", "200"]);
        ui.Dialog = form =>
        {
            if (form.Name == "settlementForm")
            {
                // The form stays open while input is refused, so each pass retries with the next
                // queued amount.
                while (form.DialogResult == DialogResult.None)
                {
                    Ui.Find<TextBox>(form, "settlementAmountTextBox").Text = amounts.Dequeue();
                    Ui.Find<Button>(form, "saveSettlementButton").PerformClick();
                }

                return;
            }

            ListView accounts = Ui.Find<ListView>(form, "accountsList");
            ListView payments = Ui.Find<ListView>(form, "paymentsList");
            // Clicked with nothing selected, so this only raises the first expected message.
            Ui.Find<Button>(form, "deletePaymentButton").PerformClick();
            // Still no client selected, giving the second expected message.
            Ui.Find<Button>(form, "settlementButton").PerformClick();
            seen.Add(string.Join(";", Row(accounts, 0)));
            accounts.Items[0].Selected = true;
            Ui.Find<Button>(form, "settlementButton").PerformClick();
            accounts.Items[0].Selected = true;
            Ui.Find<Button>(form, "depositButton").PerformClick();
            // Paid is now 600 (400 settlement + 200 deposit) and the rest is 400 (1000 - 600).
            seen.Add(string.Join(";", Row(accounts, 0).Skip(4)) + " / " + string.Join(";", Row(payments, 0).Skip(1)));
            payments.Items[0].Selected = true;
            Ui.Find<Button>(form, "deletePaymentButton").PerformClick();
            // Deleting the 200 deposit brings the rest back to 1000 - 400 = 600.
            seen.Add(string.Join(";", Row(accounts, 0).Skip(5)));
            Ui.Find<ComboBox>(form, "payerFilter").SelectedItem = "PAPA";
            // SAMI has no payer, so the filter keeps ALI and KARIM: 1000 + 300 recharged, 400
            // settled, 900 left.
            seen.Add(string.Join(",", accounts.Items.Cast<ListViewItem>().Select(item => item.Text)) + " " + Ui.Find<Label>(form, "summaryLabel").Text);
            form.Close();
        };
        ui.Menu("Payer Movements");
        // ALI's +213 number is shown in local form and matches the 0661000001 recharge.
        Assert.Equal($"ALI;0661 00 00 01;PAPA;{1000m:N2} DA;{0m:N2} DA;{1000m:N2} DA;NON PAYÉ", seen[0]);
        Assert.Equal($"{600m:N2} DA;{400m:N2} DA;NON PAYÉ / VERSEMENT;ALI;0661 00 00 01;PAPA;{200m:N2} DA;", seen[1]);
        Assert.Equal($"{600m:N2} DA;NON PAYÉ", seen[2]);
        Assert.Equal($"ALI,KARIM Recharges : {1300m:N2} DA   |   Règlements : {400m:N2} DA   |   Reste : {900m:N2} DA", seen[3]);
        Assert.Equal(["Gestion des règlements: Sélectionnez un règlement dans l'historique.", "Gestion des règlements: Sélectionnez d'abord un client dans le tableau.",
            "REGLEMENT: Saisissez un montant positif.", "Confirmer la suppression: Supprimer le règlement de " + $"{200m:N2} DA pour ALI ?"], ui.Messages);
        Assert.Equal(["REGLEMENT"], PayerPaymentStore.Load().Select(payment => payment.PaymentType));

        List<string> history = null;
        ui.Dialog = form =>
        {
            history = Ui.Find<ListView>(form, "operationHistoryFormList").Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text).ToList();
            form.Close();
        };
        ui.Menu("Operation History");
        // The newest operation comes first.
        Assert.Equal(["DJEZZY RECHARGE", "MOBILIS RECHARGE"], history);
    }
}
