/*
 * Builds the settings dialog by reflection over the loaded UssdSettings, one row per property,
 * nested SupplierCreditSettings included. Each row registers a reader closure that copies the
 * control's value back into the settings object. OK runs the readers and saves only when every
 * decimal parses. After a save, the settings are reloaded from the store and the ports are reset.
 */
using System.Globalization;
using System.IO.Ports;
using System.Reflection;

namespace FlexyUSSDWindows;

public partial class MainForm
{
    private async void configureUssdCommandsToolStripMenuItem_Click(object sender, EventArgs e)
    {
        // The loaded object is edited in place by the readers; Cancel leaves the store untouched
        // because nothing is saved.
        UssdSettings settings = UssdSettingsStore.Load();
        using Form form = NewDialog("settingsForm", "Configure USSD and COM Ports", 640, 600);
        var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true, Padding = new Padding(6) };
        var readers = new List<Func<string>>();
        AddSettingRows(table, settings, string.Empty, readers);
        Button okButton = NewButton("okSettingsButton", "OK", (o, args) =>
        {
            // Select is lazy, so readers run in order and stop at the first decimal that does not
            // parse. Earlier readers have already written their values, but nothing is saved.
            string invalid = readers.Select(read => read()).FirstOrDefault(name => name != null);
            if (invalid != null)
            {
                MessageBox.Show(invalid + " must be a number.", "Settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            UssdSettingsStore.Save(settings);
            form.DialogResult = DialogResult.OK;
        });
        form.Controls.Add(table);
        form.Controls.Add(NewButtonPanel(okButton, NewButton("cancelSettingsButton", "Cancel", (o, args) => form.DialogResult = DialogResult.Cancel)));
        if (form.ShowDialog(this) == DialogResult.OK)
        {
            // The settings are taken fresh from the store rather than from the edited object.
            ussdSettings = UssdSettingsStore.Load();
            await ResetPortsAsync();
        }
    }

    // One row for each value: a check box, a list or a text box named after the value's path;
    // each reader writes the control's value back and returns the name of a value that is not a number.
    private static void AddSettingRows(TableLayoutPanel table, object target, string prefix, List<Func<string>> readers)
    {
        foreach (PropertyInfo property in target.GetType().GetProperties())
        {
            string name = prefix + property.Name;
            object value = property.GetValue(target);
            // Nested supplier settings get rows named "Parent.Child", through the prefix passed
            // down.
            if (value is SupplierCreditSettings supplier)
            {
                AddSettingRows(table, supplier, name + ".", readers);
                continue;
            }

            // DateTime? properties get no row and keep their stored value.
            if (property.PropertyType == typeof(DateTime?))
            {
                continue;
            }

            Control control;
            if (value is bool isChecked)
            {
                var checkBox = new CheckBox { Checked = isChecked };
                readers.Add(() => { property.SetValue(target, checkBox.Checked); return null; });
                control = checkBox;
            }
            else if (property.Name == nameof(UssdSettings.MobilisFournisseurCode))
            {
                var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                comboBox.Items.AddRange(UssdSettingsStore.MobilisFournisseurs.Select(fournisseur => fournisseur.Name).ToArray());
                // The index is -1 when the stored code is not in the list; the reader then writes
                // the old value back.
                comboBox.SelectedIndex = Array.FindIndex(UssdSettingsStore.MobilisFournisseurs, fournisseur => fournisseur.Code == (string)value);
                readers.Add(() =>
                {
                    property.SetValue(target, comboBox.SelectedIndex < 0 ? value : UssdSettingsStore.MobilisFournisseurs[comboBox.SelectedIndex].Code);
                    return null;
                });
                control = comboBox;
            }
            else
            {
                // Properties whose names end in "Port" get an editable combo filled with the
                // serial ports present now, so an absent port can still be typed.
                control = property.Name.EndsWith("Port") ? new ComboBox() : new TextBox();
                if (control is ComboBox portList)
                {
                    portList.Items.AddRange(SerialPort.GetPortNames());
                }

                // Invariant culture shows decimals with '.', which TryParseSentAmount reads back
                // unchanged.
                control.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
                readers.Add(() =>
                {
                    // Every property that is not a decimal receives the trimmed text as a string.
                    if (property.PropertyType != typeof(decimal))
                    {
                        property.SetValue(target, control.Text.Trim());
                    }
                    else if (TryParseSentAmount(control.Text, out decimal number))
                    {
                        property.SetValue(target, number);
                    }
                    else
                    {
                        return name;
                    }

                    return null;
                });
            }

            control.Name = name;
            control.Width = 380;
            // With two columns, each label and its control fill one row.
            table.Controls.Add(new Label { Text = name, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }
    }

    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
        MessageBox.Show($"{Text}\r\nFlexyUSSDWindows {Application.ProductVersion}", "About", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    private void exitToolStripMenuItem_Click(object sender, EventArgs e) => Close();
}
