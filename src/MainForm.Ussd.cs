/*
 * Drives recharges, offers, utility codes and balance checks for three operators from this form,
 * over each operator's serial modem port or, for DJEZZY when enabled, through AdbUssdClient. Ports
 * are detected or picked from the stored settings, and signal labels are coloured from a live
 * probe. Transfers run SendTransferAsync: validate the input, send the USSD, show the answer, log
 * the operation, update matching phonebook entries, then silently re-read the balance. A balance
 * read may trigger an SMS credit request to a supplier. It is throttled to one per hour, and its
 * timestamp is persisted in ussdSettings.
 */
using System.Globalization;
using System.IO.Ports;
using System.Text.RegularExpressions;
using FlexyUSSDWindows.Core;

namespace FlexyUSSDWindows;

public partial class MainForm
{
    /// <summary>
    /// Order matters: auto-detection takes the first name found in a modem reply, and "refresh all"
    /// queries the balances in this order.
    /// </summary>
    private static readonly string[] Operators = ["MOBILIS", "OOREDOO", "DJEZZY"];
    /// <summary>
    /// Formats balances with a space between thousands and a comma before decimals, so 1234.5 shows
    /// as "1 234,50".
    /// </summary>
    private static readonly NumberFormatInfo SoldFormat = new() { NumberGroupSeparator = " ", NumberDecimalSeparator = "," };

    private UssdSettings ussdSettings;
    private List<PhonebookEntry> phonebookEntries = [];
    /// <summary>
    /// Found by name after BuildDjezzyButtons creates it, and used as the DJEZZY target when a
    /// parsed balance is written to a button.
    /// </summary>
    private Button djezzySoldButton;

    public MainForm()
    {
        InitializeComponent();
        // Settings must be loaded before RefreshPorts, because SelectOperatorPort reads the stored
        // port for the selected operator.
        ussdSettings = UssdSettingsStore.Load();
        phonebookEntries = JsonFileStore.Read<List<PhonebookEntry>>(PhonebookPath);
        RefreshPhonebookList();
        RefreshPorts();
        operatorComboBox.SelectedIndex = 0;
        connectionGroupBox.Controls.AddRange([mobilisSignalLabel, ooredooSignalLabel, operatorCSignalLabel]);
        BuildDjezzyButtons();
        SmsArchiveStore.PurgeExpired();
        // Probing runs after the form is visible, because each probe awaits modem or ADB I/O.
        Shown += async (sender, e) => await RefreshSignalLabelsAsync();
    }

    private void BuildDjezzyButtons()
    {
        using Graphics graphics = CreateGraphics();
        // The DPI factor is relative to 96 DPI, the 100% scale.
        var context = new DjezzyActionContext { owner = this, dpiScale = graphics.DpiX / 96f };
        (string Name, string Text, EventHandler Click)[] actions =
        [
            ("djezzyFactureButton", "DJEZZY FACTURE", context.OnFactureClick),
            ("djezzyRechargeButton", "DJEZZY RECHARGE", context.OnRechargeClick),
            ("djezzyBonusButton", "FLEXY BONUS", context.OnBonusClick),
            ("djezzySoldButton", "DJEZZY: N/A", context.OnSoldClick),
            ("djezzyVerificationButton", "DJEZZY VÉRIFICATION", context.OnVerificationClick)
        ];
        // The span from the left edge of mobilisActivButton to the right edge of
        // ooredooActivButton, plus one gap, is split into five slots. Each button is one gap
        // narrower than its slot, so the buttons fill the span exactly. For example, a span of 592
        // and a gap of 8 give slots of 120 and buttons of 112.
        int width = (ooredooActivButton.Right - mobilisActivButton.Left + context.Scale(8)) / actions.Length;
        for (int i = 0; i < actions.Length; i++)
        {
            var button = new Button
            {
                Name = actions[i].Name,
                Text = actions[i].Text,
                Location = new Point(mobilisActivButton.Left + i * width, mobilisActivButton.Bottom + context.Scale(8)),
                Size = new Size(width - context.Scale(8), context.Scale(40)),
                BackColor = Color.Firebrick,
                ForeColor = Color.White,
                FlatStyle = FlatStyle.Flat,
                Font = new Font("Segoe UI", 8F, FontStyle.Bold)
            };
            button.Click += actions[i].Click;
            connectionGroupBox.Controls.Add(button);
        }

        // The lookup by name returns the button added in the loop above.
        djezzySoldButton = (Button)connectionGroupBox.Controls["djezzySoldButton"];

        // Grows the group box so the new row, with a margin below it, stays visible.
        connectionGroupBox.Height = djezzySoldButton.Bottom + context.Scale(12);
    }

    private string GetOperatorPort(string selectedOperator)
    {
        // Any operator other than MOBILIS or OOREDOO, including null, falls back to the DJEZZY
        // port.
        return selectedOperator switch
        {
            "MOBILIS" => ussdSettings.MobilisPort,
            "OOREDOO" => ussdSettings.OoredooPort,
            _ => ussdSettings.DjezzyPort
        };
    }

    private SupplierCreditSettings GetSupplierCredit(string selectedOperator)
    {
        return selectedOperator switch
        {
            "MOBILIS" => ussdSettings.MobilisSupplierCredit,
            "OOREDOO" => ussdSettings.OoredooSupplierCredit,
            _ => ussdSettings.DjezzySupplierCredit
        };
    }

    private void RefreshPorts()
    {
        portComboBox.Items.Clear();
        // The port list is rebuilt from the ports present right now, so the stored port is only
        // selected if it is still attached.
        portComboBox.Items.AddRange(SerialPort.GetPortNames());
        SelectOperatorPort();
    }

    private void SelectOperatorPort()
    {
        string port = GetOperatorPort(operatorComboBox.SelectedItem as string);
        // If the stored port is absent, the previous selection stays cleared and nothing is
        // chosen.
        if (portComboBox.Items.Contains(port))
        {
            portComboBox.SelectedItem = port;
        }
    }

    private async Task RefreshSignalLabelsAsync()
    {
        foreach ((string selectedOperator, Label label) in new[] { ("MOBILIS", mobilisSignalLabel), ("OOREDOO", ooredooSignalLabel), ("DJEZZY", operatorCSignalLabel) })
        {
            bool online;
            try
            {
                // A modem counts as online only when its signal value is between 1 and 31; any
                // other value, such as 0 or 99, shows red.
                online = selectedOperator == "DJEZZY" && ussdSettings.DjezzyUseAdb
                    ? await AdbUssdClient.IsOnlineAsync(ussdSettings.DjezzyAdbDeviceSerial)
                    : await GsmModem.GetSignalAsync(GetOperatorPort(selectedOperator)) is >= 1 and <= 31;
            }
            catch (Exception)
            {
                // Any failure, such as a missing port or an ADB error, is shown as offline rather
                // than stopping the loop for the remaining operators.
                online = false;
            }

            label.ForeColor = online ? Color.ForestGreen : Color.Firebrick;
        }
    }

    private async Task ResetPortsAsync()
    {
        RefreshPorts();
        await RefreshSignalLabelsAsync();
    }

    private async Task AutoDetectPortsAsync()
    {
        string[] ports = SerialPort.GetPortNames();
        // All ports are queried in parallel, and a port that throws yields an empty name. That
        // keeps names index-aligned with ports.
        string[] names = await Task.WhenAll(ports.Select(async port =>
        {
            try
            {
                return await GsmModem.GetOperatorNameAsync(port);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }));
        var found = new List<string>();
        for (int i = 0; i < ports.Length; i++)
        {
            // Uses case-insensitive substring matching against Operators in order, so the first
            // operator name found in the reply wins.
            string selectedOperator = Operators.FirstOrDefault(name => names[i].IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
            switch (selectedOperator)
            {
                case "MOBILIS": ussdSettings.MobilisPort = ports[i]; break;
                case "OOREDOO": ussdSettings.OoredooPort = ports[i]; break;
                case "DJEZZY": ussdSettings.DjezzyPort = ports[i]; break;
                // This continue skips to the next port, so unrecognised ports are not listed. If
                // two ports match the same operator, the later port is the one stored.
                default: continue;
            }

            found.Add(selectedOperator + ": " + ports[i]);
        }

        // Settings are saved only when at least one modem was identified, so a failed scan leaves
        // the stored ports untouched.
        if (found.Count == 0)
        {
            MessageBox.Show("No modem answered on the ports " + string.Join(", ", ports) + ".", "Auto Detect", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        UssdSettingsStore.Save(ussdSettings);
        MessageBox.Show("Modems found:\r\n" + string.Join("\r\n", found), "Auto Detect", MessageBoxButtons.OK, MessageBoxIcon.Information);
        await ResetPortsAsync();
    }

    private async void refreshButton_Click(object sender, EventArgs e) => await ResetPortsAsync();

    private async void refreshPortsToolStripMenuItem_Click(object sender, EventArgs e) => await ResetPortsAsync();

    private async void detectPortButton_Click(object sender, EventArgs e) => await AutoDetectPortsAsync();

    private async void autoDetectToolStripMenuItem_Click(object sender, EventArgs e) => await AutoDetectPortsAsync();

    private void operatorComboBox_SelectedIndexChanged(object sender, EventArgs e) => SelectOperatorPort();

    private void phoneTextBox_TextChanged(object sender, EventArgs e)
    {
        string phone = GetComparablePhoneNumber(phoneTextBox.Text);
        // Maps the number's prefix to a combo index: 06 to 0, 05 to 1, 07 to 2. Other prefixes
        // leave the selection unchanged.
        int index = phone.StartsWith("06") ? 0 : phone.StartsWith("05") ? 1 : phone.StartsWith("07") ? 2 : -1;
        if (index >= 0)
        {
            operatorComboBox.SelectedIndex = index;
        }
    }

    private string FillTemplate(string template, string phone, string amount)
    {
        // {amount} and {offer} receive the same value. {fournisseur} always takes the MOBILIS
        // code, whatever operator the template belongs to.
        return template.Replace("{phone}", phone).Replace("{amount}", amount).Replace("{offer}", amount)
            .Replace("{fournisseur}", ussdSettings.MobilisFournisseurCode).Replace("{pin}", pinTextBox.Text.Trim());
    }

    private bool CheckPin(bool required, string title)
    {
        if (required && string.IsNullOrWhiteSpace(pinTextBox.Text))
        {
            MessageBox.Show("Enter the PIN code.", title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        return true;
    }

    private Task<string> SendOperatorUssdAsync(string selectedOperator, string code, string portName = null)
    {
        // A non-null portName overrides the stored operator port. That includes an empty string,
        // which is not replaced.
        return selectedOperator == "DJEZZY" && ussdSettings.DjezzyUseAdb
            ? AdbUssdClient.SendUssdAsync(ussdSettings.DjezzyAdbDeviceSerial, code)
            : GsmModem.SendUssdAsync(portName ?? GetOperatorPort(selectedOperator), code);
    }

    private async Task SendTransferAsync(string selectedOperator, string template, string title, string amountText, string portName = null)
    {
        // Only the first number produced from the text box is used, after normalisation. An empty
        // result stops here before the PIN or amount are checked.
        string phone = GetComparablePhoneNumber(GetClientPhoneNumbers(new PhonebookEntry { PhoneNumber = phoneTextBox.Text }).FirstOrDefault());
        if (phone.Length == 0)
        {
            MessageBox.Show("Enter the phone number.", title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        if (!CheckPin(true, title))
        {
            return;
        }

        // Zero and negative amounts are rejected, as well as text TryParseSentAmount refuses.
        if (!TryParseSentAmount(amountText, out decimal amount) || amount <= 0m)
        {
            MessageBox.Show("Enter a positive amount.", title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }

        // Invariant formatting with at most two decimals: 1500.00 becomes "1500" and 12.5 becomes
        // "12.5". The same string is sent, logged and stored.
        string sentAmount = amount.ToString("0.##", CultureInfo.InvariantCulture);
        string answer;
        try
        {
            answer = await SendOperatorUssdAsync(selectedOperator, FillTemplate(template, phone, sentAmount), portName);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        MessageBox.Show(answer, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        // Every phonebook entry holding this normalised number is updated below, but only the
        // first entry's name goes into the operation log.
        List<PhonebookEntry> clients = phonebookEntries
            .Where(entry => GetClientPhoneNumbers(entry).Any(number => GetComparablePhoneNumber(number) == phone))
            .ToList();
        ClientOperationStore.Add(new ClientOperationEntry
        {
            Timestamp = DateTime.Now,
            Operator = selectedOperator,
            Operation = title,
            ClientName = clients.FirstOrDefault()?.Name ?? string.Empty,
            PhoneNumber = phone,
            SentAmount = sentAmount,
            Response = answer
        });
        // Totals are kept only after a USSD answer arrived. A thrown send returns earlier and
        // leaves them unchanged.
        foreach (PhonebookEntry client in clients)
        {
            client.LastSentAmount = amount;
            client.TotalSentAmount += amount;
        }

        SavePhonebook();
        // showAnswer is false here, so this balance read stays silent but can still trigger a
        // supplier credit request.
        await RefreshOperatorSoldButtonAsync(selectedOperator, false);
    }

    private async Task SendUtilityAsync(string selectedOperator, string template, string title)
    {
        // The PIN is demanded only when the template actually uses {pin}.
        if (!CheckPin(template.Contains("{pin}"), title))
        {
            return;
        }

        try
        {
            MessageBox.Show(await SendOperatorUssdAsync(selectedOperator, FillTemplate(template, string.Empty, string.Empty)), title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    private Task SendDjezzyTransferAsync(string template, string title) => SendTransferAsync("DJEZZY", template, title, amountTextBox.Text);

    private Task SendDjezzyUtilityAsync(string template, string title) => SendUtilityAsync("DJEZZY", template, title);

    private async Task RefreshOperatorSoldButtonAsync(string selectedOperator, bool showAnswer)
    {
        string template = selectedOperator switch
        {
            "MOBILIS" => ussdSettings.MobilisSoldTemplate,
            "OOREDOO" => ussdSettings.OoredooSoldTemplate,
            _ => ussdSettings.DjezzySoldTemplate
        };
        string title = selectedOperator + " SOLD";
        // Templates without {pin} run even when the PIN box is empty.
        if (!CheckPin(template.Contains("{pin}"), title))
        {
            return;
        }

        string answer;
        try
        {
            answer = await SendOperatorUssdAsync(selectedOperator, FillTemplate(template, string.Empty, string.Empty));
        }
        catch (Exception ex)
        {
            // Silent refreshes, such as the one after a transfer, swallow send errors entirely.
            if (showAnswer)
            {
                MessageBox.Show(ex.Message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return;
        }

        decimal balance = 0m;
        // Captures the digits and separators before DA or DZD, lazily and case-insensitively. For
        // "Solde: 1 234,50 DA" group 1 is "1 234,50".
        Match match = Regex.Match(answer, @"(\d[\d \u00A0\u202F.,]*?)\s*(DA|DZD)\b", RegexOptions.IgnoreCase);
        bool balanceRead = match.Success && TryParseSentAmount(match.Groups[1].Value, out balance);
        if (balanceRead)
        {
            Button button = selectedOperator switch
            {
                "MOBILIS" => mobilisSoldButton,
                "OOREDOO" => ooredooSoldButton,
                _ => djezzySoldButton
            };
            // The button text changes only when the amount parsed. Otherwise it keeps its previous
            // value.
            button.Text = $"{selectedOperator}: {balance.ToString("#,0.00", SoldFormat)} DA";
        }

        if (showAnswer)
        {
            MessageBox.Show(answer, title, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        if (balanceRead)
        {
            // Runs after the answer box closes and only with a parsed balance, so an unreadable
            // reply never triggers a request.
            await RequestSupplierCreditIfNeededAsync(selectedOperator, balance);
        }
    }

    private async Task RequestSupplierCreditIfNeededAsync(string selectedOperator, decimal balance)
    {
        SupplierCreditSettings supplier = GetSupplierCredit(selectedOperator);
        // Skips the request when the rule is inactive, has no supplier number, the balance is at
        // or above the minimum, or the last request was under an hour ago. For example, minimum
        // 5000, balance 4000 and a request 30 minutes ago means no SMS.
        if (!supplier.IsActive || string.IsNullOrWhiteSpace(supplier.SupplierNumber) || balance >= supplier.MinimumBalanceDzd ||
            supplier.LastAutomaticRequestAt > DateTime.Now.AddHours(-1))
        {
            return;
        }

        try
        {
            string amount = supplier.RequestedCreditAmountDzd.ToString("0.##", CultureInfo.InvariantCulture);
            await SendSmsForOperatorAsync(selectedOperator, supplier.SupplierNumber, supplier.RequestSmsText.Replace("{amount}", amount));
            // The timestamp is set and saved only after the SMS call completes, so a failed send
            // allows an immediate retry on the next balance read.
            supplier.LastAutomaticRequestAt = DateTime.Now;
            UssdSettingsStore.Save(ussdSettings);
        }
        catch (Exception ex)
        {
            MessageBox.Show("Supplier credit request not sent: " + ex.Message, selectedOperator, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    private Task SendSmsForOperatorAsync(string selectedOperator, string number, string text)
    {
        return GsmModem.SendSmsAsync(GetOperatorPort(selectedOperator), number, text);
    }

    private async void sendButton_Click(object sender, EventArgs e)
    {
        string selectedOperator = operatorComboBox.SelectedItem as string ?? "MOBILIS";
        string template = selectedOperator switch
        {
            "MOBILIS" => ussdSettings.MobilisRechargeTemplate,
            "OOREDOO" => ussdSettings.OoredooRechargeTemplate,
            _ => ussdSettings.OperatorCRechargeTemplate
        };
        // The port comes from the combo box rather than the stored setting. For DJEZZY with ADB
        // enabled it is ignored.
        await SendTransferAsync(selectedOperator, template, selectedOperator + " RECHARGE", amountTextBox.Text, portComboBox.SelectedItem as string ?? string.Empty);
    }

    /// <summary>
    /// The offer value is both the amount text and part of the title, so "500" goes through amount
    /// validation and fills {amount} and {offer}.
    /// </summary>
    private Task SendOoredooOfferAsync(string offer) => SendTransferAsync("OOREDOO", ussdSettings.OoredooOfferTemplate, "OOREDOO " + offer + " DA", offer);

    private async void ooredoo500Button_Click(object sender, EventArgs e) => await SendOoredooOfferAsync("500");

    private async void ooredoo1000Button_Click(object sender, EventArgs e) => await SendOoredooOfferAsync("1000");

    private async void ooredoo1200Button_Click(object sender, EventArgs e) => await SendOoredooOfferAsync("1200");

    private async void ooredoo1500Button_Click(object sender, EventArgs e) => await SendOoredooOfferAsync("1500");

    private async void ooredoo2000Button_Click(object sender, EventArgs e) => await SendOoredooOfferAsync("2000");

    private async void ooredoo2500Button_Click(object sender, EventArgs e) => await SendOoredooOfferAsync("2500");

    private async void ooredooActivButton_Click(object sender, EventArgs e) =>
        await SendTransferAsync("OOREDOO", ussdSettings.OoredooOfferTemplate, "OOREDOO ACTIV", amountTextBox.Text);

    private async void mobilisActivButton_Click(object sender, EventArgs e) =>
        await SendTransferAsync("MOBILIS", ussdSettings.MobilisActivTemplate, "MOBILIS ACTIV", amountTextBox.Text);

    private async void mobilisFactureButton_Click(object sender, EventArgs e) =>
        await SendTransferAsync("MOBILIS", ussdSettings.MobilisRechargeTemplate, "MOBILIS FACTURE", amountTextBox.Text);

    private async void ooredooOffersButton_Click(object sender, EventArgs e) => await SendUtilityAsync("OOREDOO", "*585#", "Ooredoo *585#");

    private async void ooredoo585MenuToolStripMenuItem_Click(object sender, EventArgs e) => await SendUtilityAsync("OOREDOO", "*585#", "Ooredoo *585#");

    private async void mobilisSoldButton_Click(object sender, EventArgs e) => await RefreshOperatorSoldButtonAsync("MOBILIS", true);

    private async void ooredooSoldButton_Click(object sender, EventArgs e) => await RefreshOperatorSoldButtonAsync("OOREDOO", true);

    private async void refreshMobilisSoldToolStripMenuItem_Click(object sender, EventArgs e) => await RefreshOperatorSoldButtonAsync("MOBILIS", true);

    private async void refreshOoredooSoldToolStripMenuItem_Click(object sender, EventArgs e) => await RefreshOperatorSoldButtonAsync("OOREDOO", true);

    private async void refreshAllSoldToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // Queries run one after another, each showing its own answer box before the next starts.
        foreach (string selectedOperator in Operators)
        {
            await RefreshOperatorSoldButtonAsync(selectedOperator, true);
        }
    }
}
