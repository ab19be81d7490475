/*
 * Builds the main window of a mobile-recharge tool and wires each control's events to handler
 * methods of this class. The left "Connection && USSD" group holds the modem port picker, operator
 * picker, phone, PIN and amount inputs, preset amount buttons and balance buttons. The right
 * "Phonebook" group holds search, contact inputs, the contact list and its actions. A menu strip
 * exposes port tools, phonebook import and backup, history views and balance refreshes.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Windows.Forms;
using System.IO.Compression;
using Microsoft.Win32;

namespace FlexyUSSDWindows;

public partial class MainForm : Form
{
    /// <summary>
    /// Creates every control first, then suspends layout on both groups, the menu and the form so
    /// the many property changes cause no repeated layout passes. After properties, children and
    /// event wiring are set, layout resumes. The fields are assigned only here, so code that reads
    /// them must run after this call.
    /// </summary>
    private void InitializeComponent()
    {
        this.portComboBox = new System.Windows.Forms.ComboBox();
        this.refreshButton = new System.Windows.Forms.Button();
        this.detectPortButton = new System.Windows.Forms.Button();
        this.portLabel = new System.Windows.Forms.Label();
        this.operatorLabel = new System.Windows.Forms.Label();
        this.operatorComboBox = new System.Windows.Forms.ComboBox();
        this.mobilisSignalLabel = new System.Windows.Forms.Label();
        this.ooredooSignalLabel = new System.Windows.Forms.Label();
        this.operatorCSignalLabel = new System.Windows.Forms.Label();
        this.soldCreditsLabel = new System.Windows.Forms.Label();
        this.phoneLabel = new System.Windows.Forms.Label();
        this.phoneTextBox = new System.Windows.Forms.TextBox();
        this.pinLabel = new System.Windows.Forms.Label();
        this.pinTextBox = new System.Windows.Forms.TextBox();
        this.amountLabel = new System.Windows.Forms.Label();
        this.amountTextBox = new System.Windows.Forms.TextBox();
        this.sendButton = new System.Windows.Forms.Button();
        this.ooredooOffersButton = new System.Windows.Forms.Button();
        this.ooredoo1000Button = new System.Windows.Forms.Button();
        this.ooredoo1500Button = new System.Windows.Forms.Button();
        this.ooredoo2000Button = new System.Windows.Forms.Button();
        this.ooredoo2500Button = new System.Windows.Forms.Button();
        this.ooredoo500Button = new System.Windows.Forms.Button();
        this.ooredoo1200Button = new System.Windows.Forms.Button();
        this.mobilisSoldButton = new System.Windows.Forms.Button();
        this.ooredooSoldButton = new System.Windows.Forms.Button();
        this.mobilisFactureButton = new System.Windows.Forms.Button();
        this.mobilisActivButton = new System.Windows.Forms.Button();
        this.ooredooActivButton = new System.Windows.Forms.Button();
        this.connectionGroupBox = new System.Windows.Forms.GroupBox();
        this.phonebookGroupBox = new System.Windows.Forms.GroupBox();
        this.nameTextBox = new System.Windows.Forms.TextBox();
        this.payerTextBox = new System.Windows.Forms.TextBox();
        this.addPhonebookButton = new System.Windows.Forms.Button();
        this.phonebookListBox = new System.Windows.Forms.ListView();
        this.phonebookNameColumn = new System.Windows.Forms.ColumnHeader();
        this.phonebookNumberColumn = new System.Windows.Forms.ColumnHeader();
        this.phonebookLastAmountColumn = new System.Windows.Forms.ColumnHeader();
        this.phonebookTotalSentColumn = new System.Windows.Forms.ColumnHeader();
        this.deletePhonebookButton = new System.Windows.Forms.Button();
        this.editPhonebookButton = new System.Windows.Forms.Button();
        this.searchPhonebookTextBox = new System.Windows.Forms.TextBox();
        this.searchPhonebookButton = new System.Windows.Forms.Button();
        this.sendSmsButton = new System.Windows.Forms.Button();
        this.usePhonebookButton = new System.Windows.Forms.Button();
        this.mainMenuStrip = new System.Windows.Forms.MenuStrip();
        this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.toolsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.refreshPortsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.autoDetectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.ooredoo585MenuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.parametersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.configureUssdCommandsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.importPhonebookDatToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.restorePhonebookBackupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.phonebookBackupManagerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.savePhonebookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.exportPhonebookToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.readReceivedSmsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.operationHistoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.payerMovementsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.refreshAllSoldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.refreshMobilisSoldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.refreshOoredooSoldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
        this.connectionGroupBox.SuspendLayout();
        this.phonebookGroupBox.SuspendLayout();
        this.mainMenuStrip.SuspendLayout();
        this.SuspendLayout();
        // 
        // portComboBox
        // 
        this.portComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.portComboBox.FormattingEnabled = true;
        this.portComboBox.Location = new System.Drawing.Point(130, 31);
        this.portComboBox.Name = "portComboBox";
        this.portComboBox.Size = new System.Drawing.Size(150, 21);
        this.portComboBox.TabIndex = 0;
        // 
        // refreshButton
        // 
        this.refreshButton.Location = new System.Drawing.Point(290, 29);
        this.refreshButton.Name = "refreshButton";
        this.refreshButton.Size = new System.Drawing.Size(110, 23);
        this.refreshButton.TabIndex = 1;
        this.refreshButton.Text = "Reset Ports";
        this.refreshButton.UseVisualStyleBackColor = true;
        this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
        // 
        // detectPortButton
        // 
        this.detectPortButton.Location = new System.Drawing.Point(410, 29);
        this.detectPortButton.Name = "detectPortButton";
        this.detectPortButton.Size = new System.Drawing.Size(110, 23);
        this.detectPortButton.TabIndex = 2;
        this.detectPortButton.Text = "Auto Detect";
        this.detectPortButton.UseVisualStyleBackColor = true;
        this.detectPortButton.Click += new System.EventHandler(this.detectPortButton_Click);
        // 
        // portLabel
        // 
        this.portLabel.AutoSize = true;
        this.portLabel.Location = new System.Drawing.Point(20, 34);
        this.portLabel.Name = "portLabel";
        this.portLabel.Size = new System.Drawing.Size(70, 13);
        this.portLabel.TabIndex = 3;
        this.portLabel.Text = "Modem Port:";
        // 
        // operatorLabel
        // 
        this.operatorLabel.AutoSize = true;
        this.operatorLabel.Location = new System.Drawing.Point(20, 75);
        this.operatorLabel.Name = "operatorLabel";
        this.operatorLabel.Size = new System.Drawing.Size(52, 13);
        this.operatorLabel.TabIndex = 4;
        this.operatorLabel.Text = "Operator:";
        // 
        // operatorComboBox
        // 
        this.operatorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.operatorComboBox.FormattingEnabled = true;
        this.operatorComboBox.Items.AddRange(new object[] { "MOBILIS", "OOREDOO", "DJEZZY" });
        this.operatorComboBox.Location = new System.Drawing.Point(130, 72);
        this.operatorComboBox.Name = "operatorComboBox";
        this.operatorComboBox.Size = new System.Drawing.Size(150, 21);
        this.operatorComboBox.TabIndex = 5;
        this.operatorComboBox.SelectedIndexChanged += new System.EventHandler(this.operatorComboBox_SelectedIndexChanged);
        // 
        // mobilisSignalLabel
        // 
        this.mobilisSignalLabel.AutoSize = false;
        this.mobilisSignalLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.mobilisSignalLabel.Location = new System.Drawing.Point(70, 121);
        this.mobilisSignalLabel.Name = "mobilisSignalLabel";
        this.mobilisSignalLabel.Size = new System.Drawing.Size(65, 20);
        this.mobilisSignalLabel.TabIndex = 6;
        this.mobilisSignalLabel.Text = "MOBILIS";
        this.mobilisSignalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // ooredooSignalLabel
        // 
        this.ooredooSignalLabel.AutoSize = false;
        this.ooredooSignalLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.ooredooSignalLabel.Location = new System.Drawing.Point(280, 121);
        this.ooredooSignalLabel.Name = "ooredooSignalLabel";
        this.ooredooSignalLabel.Size = new System.Drawing.Size(65, 20);
        this.ooredooSignalLabel.TabIndex = 7;
        this.ooredooSignalLabel.Text = "OOREDOO";
        this.ooredooSignalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // operatorCSignalLabel
        // 
        this.operatorCSignalLabel.AutoSize = false;
        this.operatorCSignalLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.operatorCSignalLabel.Location = new System.Drawing.Point(490, 121);
        this.operatorCSignalLabel.Name = "operatorCSignalLabel";
        this.operatorCSignalLabel.Size = new System.Drawing.Size(65, 20);
        this.operatorCSignalLabel.TabIndex = 8;
        this.operatorCSignalLabel.Text = "DJEZZY";
        this.operatorCSignalLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // soldCreditsLabel
        // 
        this.soldCreditsLabel.AutoSize = true;
        this.soldCreditsLabel.Location = new System.Drawing.Point(300, 118);
        this.soldCreditsLabel.Name = "soldCreditsLabel";
        this.soldCreditsLabel.Size = new System.Drawing.Size(97, 13);
        this.soldCreditsLabel.TabIndex = 9;
        this.soldCreditsLabel.Text = "Sold credits: N/A";
        // 
        // phoneLabel
        // 
        this.phoneLabel.AutoSize = true;
        this.phoneLabel.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        this.phoneLabel.Location = new System.Drawing.Point(20, 182);
        this.phoneLabel.Name = "phoneLabel";
        this.phoneLabel.Size = new System.Drawing.Size(111, 17);
        this.phoneLabel.TabIndex = 10;
        this.phoneLabel.Text = "Phone Number:";
        // 
        // phoneTextBox
        // 
        this.phoneTextBox.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        this.phoneTextBox.Location = new System.Drawing.Point(130, 176);
        this.phoneTextBox.Name = "phoneTextBox";
        this.phoneTextBox.Size = new System.Drawing.Size(430, 29);
        this.phoneTextBox.TabIndex = 11;
        this.phoneTextBox.TextChanged += new System.EventHandler(this.phoneTextBox_TextChanged);
        // 
        // pinLabel
        // 
        this.pinLabel.AutoSize = true;
        this.pinLabel.Location = new System.Drawing.Point(20, 224);
        this.pinLabel.Name = "pinLabel";
        this.pinLabel.Size = new System.Drawing.Size(50, 13);
        this.pinLabel.TabIndex = 12;
        this.pinLabel.Text = "PIN Code:";
        // 
        // pinTextBox
        // 
        this.pinTextBox.Location = new System.Drawing.Point(130, 221);
        this.pinTextBox.Name = "pinTextBox";
        this.pinTextBox.Size = new System.Drawing.Size(430, 20);
        this.pinTextBox.TabIndex = 13;
        this.pinTextBox.UseSystemPasswordChar = true;
        // 
        // amountLabel
        // 
        this.amountLabel.AutoSize = true;
        this.amountLabel.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.amountLabel.Location = new System.Drawing.Point(20, 262);
        this.amountLabel.Name = "amountLabel";
        this.amountLabel.Size = new System.Drawing.Size(43, 13);
        this.amountLabel.TabIndex = 14;
        this.amountLabel.Text = "Amount:";
        // 
        // amountTextBox
        // 
        this.amountTextBox.Location = new System.Drawing.Point(130, 259);
        this.amountTextBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.amountTextBox.Name = "amountTextBox";
        this.amountTextBox.Size = new System.Drawing.Size(430, 20);
        this.amountTextBox.TabIndex = 15;
        // 
        // sendButton
        // 
        this.sendButton.Location = new System.Drawing.Point(130, 298);
        this.sendButton.Name = "sendButton";
        this.sendButton.Size = new System.Drawing.Size(200, 32);
        this.sendButton.TabIndex = 16;
        this.sendButton.Text = "Send USSD";
        this.sendButton.UseVisualStyleBackColor = true;
        this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
        // 
        // ooredooOffersButton
        // 
        this.ooredooOffersButton.Location = new System.Drawing.Point(340, 298);
        this.ooredooOffersButton.Name = "ooredooOffersButton";
        this.ooredooOffersButton.Size = new System.Drawing.Size(220, 32);
        this.ooredooOffersButton.TabIndex = 17;
        this.ooredooOffersButton.Text = "Ooredoo *585#";
        this.ooredooOffersButton.UseVisualStyleBackColor = true;
        this.ooredooOffersButton.Click += new System.EventHandler(this.ooredooOffersButton_Click);
        // 
        // ooredoo1000Button
        // 
        this.ooredoo1000Button.Location = new System.Drawing.Point(128, 344);
        this.ooredoo1000Button.Name = "ooredoo1000Button";
        this.ooredoo1000Button.Size = new System.Drawing.Size(100, 30);
        this.ooredoo1000Button.TabIndex = 17;
        this.ooredoo1000Button.Text = "1000DA";
        this.ooredoo1000Button.UseVisualStyleBackColor = true;
        this.ooredoo1000Button.Click += new System.EventHandler(this.ooredoo1000Button_Click);
        //
        // ooredoo1500Button
        //
        this.ooredoo1500Button.Location = new System.Drawing.Point(344, 344);
        this.ooredoo1500Button.Name = "ooredoo1500Button";
        this.ooredoo1500Button.Size = new System.Drawing.Size(100, 30);
        this.ooredoo1500Button.TabIndex = 19;
        this.ooredoo1500Button.Text = "1500DA";
        this.ooredoo1500Button.UseVisualStyleBackColor = true;
        this.ooredoo1500Button.Click += new System.EventHandler(this.ooredoo1500Button_Click);
        //
        // ooredoo2000Button
        //
        this.ooredoo2000Button.Location = new System.Drawing.Point(452, 344);
        this.ooredoo2000Button.Name = "ooredoo2000Button";
        this.ooredoo2000Button.Size = new System.Drawing.Size(100, 30);
        this.ooredoo2000Button.TabIndex = 20;
        this.ooredoo2000Button.Text = "2000DA";
        this.ooredoo2000Button.UseVisualStyleBackColor = true;
        this.ooredoo2000Button.Click += new System.EventHandler(this.ooredoo2000Button_Click);
        //
        // ooredoo2500Button
        //
        this.ooredoo2500Button.Location = new System.Drawing.Point(20, 380);
        this.ooredoo2500Button.Name = "ooredoo2500Button";
        this.ooredoo2500Button.Size = new System.Drawing.Size(100, 30);
        this.ooredoo2500Button.TabIndex = 19;
        this.ooredoo2500Button.Text = "2500DA";
        this.ooredoo2500Button.UseVisualStyleBackColor = true;
        this.ooredoo2500Button.Click += new System.EventHandler(this.ooredoo2500Button_Click);
        //
        // ooredoo500Button
        //
        this.ooredoo500Button.Location = new System.Drawing.Point(20, 344);
        this.ooredoo500Button.Name = "ooredoo500Button";
        this.ooredoo500Button.Size = new System.Drawing.Size(100, 30);
        this.ooredoo500Button.TabIndex = 16;
        this.ooredoo500Button.Text = "500DA";
        this.ooredoo500Button.UseVisualStyleBackColor = true;
        this.ooredoo500Button.Click += new System.EventHandler(this.ooredoo500Button_Click);
        //
        // ooredoo1200Button
        //
        this.ooredoo1200Button.Location = new System.Drawing.Point(236, 344);
        this.ooredoo1200Button.Name = "ooredoo1200Button";
        this.ooredoo1200Button.Size = new System.Drawing.Size(100, 30);
        this.ooredoo1200Button.TabIndex = 18;
        this.ooredoo1200Button.Text = "1200DA";
        this.ooredoo1200Button.UseVisualStyleBackColor = true;
        this.ooredoo1200Button.Click += new System.EventHandler(this.ooredoo1200Button_Click);
        // 
        // mobilisSoldButton
        // 
        this.mobilisSoldButton.Location = new System.Drawing.Point(20, 426);
        this.mobilisSoldButton.Name = "mobilisSoldButton";
        this.mobilisSoldButton.Size = new System.Drawing.Size(265, 32);
        this.mobilisSoldButton.TabIndex = 22;
        this.mobilisSoldButton.Text = "MOBILIS: N/A";
        this.mobilisSoldButton.UseVisualStyleBackColor = true;
        this.mobilisSoldButton.Click += new System.EventHandler(this.mobilisSoldButton_Click);
        // 
        // ooredooSoldButton
        // 
        this.ooredooSoldButton.Location = new System.Drawing.Point(305, 426);
        this.ooredooSoldButton.Name = "ooredooSoldButton";
        this.ooredooSoldButton.Size = new System.Drawing.Size(265, 32);
        this.ooredooSoldButton.TabIndex = 23;
        this.ooredooSoldButton.Text = "OOREDOO: N/A";
        this.ooredooSoldButton.UseVisualStyleBackColor = true;
        this.ooredooSoldButton.Click += new System.EventHandler(this.ooredooSoldButton_Click);
        // 
        // mobilisFactureButton
        // 
        this.mobilisFactureButton.Location = new System.Drawing.Point(128, 380);
        this.mobilisFactureButton.Name = "mobilisFactureButton";
        this.mobilisFactureButton.Size = new System.Drawing.Size(424, 30);
        this.mobilisFactureButton.TabIndex = 24;
        this.mobilisFactureButton.Text = "MOBILIS FACTURE";
        this.mobilisFactureButton.UseVisualStyleBackColor = true;
        this.mobilisFactureButton.Click += new System.EventHandler(this.mobilisFactureButton_Click);
        // 
        // mobilisActivButton
        // 
        this.mobilisActivButton.Location = new System.Drawing.Point(20, 468);
        this.mobilisActivButton.Name = "mobilisActivButton";
        this.mobilisActivButton.Size = new System.Drawing.Size(265, 32);
        this.mobilisActivButton.TabIndex = 25;
        this.mobilisActivButton.Text = "MOBILIS ACTIV";
        this.mobilisActivButton.BackColor = System.Drawing.Color.ForestGreen;
        this.mobilisActivButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.mobilisActivButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.mobilisActivButton.ForeColor = System.Drawing.Color.White;
        this.mobilisActivButton.UseVisualStyleBackColor = false;
        this.mobilisActivButton.Click += new System.EventHandler(this.mobilisActivButton_Click);
        // 
        // ooredooActivButton
        // 
        this.ooredooActivButton.Location = new System.Drawing.Point(305, 468);
        this.ooredooActivButton.Name = "ooredooActivButton";
        this.ooredooActivButton.Size = new System.Drawing.Size(265, 32);
        this.ooredooActivButton.TabIndex = 21;
        this.ooredooActivButton.Text = "OOREDOO ACTIV";
        this.ooredooActivButton.BackColor = System.Drawing.Color.Firebrick;
        this.ooredooActivButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.ooredooActivButton.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.ooredooActivButton.ForeColor = System.Drawing.Color.White;
        this.ooredooActivButton.UseVisualStyleBackColor = false;
        this.ooredooActivButton.Click += new System.EventHandler(this.ooredooActivButton_Click);
        // 
        // connectionGroupBox
        // 
        this.connectionGroupBox.Controls.Add(this.portLabel);
        this.connectionGroupBox.Controls.Add(this.portComboBox);
        this.connectionGroupBox.Controls.Add(this.refreshButton);
        this.connectionGroupBox.Controls.Add(this.detectPortButton);
        this.connectionGroupBox.Controls.Add(this.operatorLabel);
        this.connectionGroupBox.Controls.Add(this.operatorComboBox);
        this.connectionGroupBox.Controls.Add(this.phoneLabel);
        this.connectionGroupBox.Controls.Add(this.phoneTextBox);
        this.connectionGroupBox.Controls.Add(this.pinLabel);
        this.connectionGroupBox.Controls.Add(this.pinTextBox);
        this.connectionGroupBox.Controls.Add(this.amountLabel);
        this.connectionGroupBox.Controls.Add(this.amountTextBox);
        this.connectionGroupBox.Controls.Add(this.sendButton);
        this.connectionGroupBox.Controls.Add(this.ooredooOffersButton);
        this.connectionGroupBox.Controls.Add(this.ooredoo1000Button);
        this.connectionGroupBox.Controls.Add(this.ooredoo1500Button);
        this.connectionGroupBox.Controls.Add(this.ooredoo2000Button);
        this.connectionGroupBox.Controls.Add(this.ooredoo2500Button);
        this.connectionGroupBox.Controls.Add(this.ooredoo500Button);
        this.connectionGroupBox.Controls.Add(this.ooredoo1200Button);
        this.connectionGroupBox.Controls.Add(this.mobilisSoldButton);
        this.connectionGroupBox.Controls.Add(this.ooredooSoldButton);
        this.connectionGroupBox.Controls.Add(this.mobilisFactureButton);
        this.connectionGroupBox.Controls.Add(this.mobilisActivButton);
        this.connectionGroupBox.Controls.Add(this.ooredooActivButton);
        this.connectionGroupBox.Location = new System.Drawing.Point(15, 34);
        this.connectionGroupBox.Name = "connectionGroupBox";
        this.connectionGroupBox.Size = new System.Drawing.Size(590, 515);
        this.connectionGroupBox.TabIndex = 17;
        this.connectionGroupBox.TabStop = false;
        this.connectionGroupBox.Text = "Connection && USSD";
        // 
        // phonebookGroupBox
        // 
        this.phonebookGroupBox.Controls.Add(this.searchPhonebookTextBox);
        this.phonebookGroupBox.Controls.Add(this.searchPhonebookButton);
        this.phonebookGroupBox.Controls.Add(this.nameTextBox);
        this.phonebookGroupBox.Controls.Add(this.payerTextBox);
        this.phonebookGroupBox.Controls.Add(this.addPhonebookButton);
        this.phonebookGroupBox.Controls.Add(this.phonebookListBox);
        this.phonebookGroupBox.Controls.Add(this.usePhonebookButton);
        this.phonebookGroupBox.Controls.Add(this.sendSmsButton);
        this.phonebookGroupBox.Controls.Add(this.deletePhonebookButton);
        this.phonebookGroupBox.Controls.Add(this.editPhonebookButton);
        this.phonebookGroupBox.Location = new System.Drawing.Point(620, 34);
        this.phonebookGroupBox.Name = "phonebookGroupBox";
        this.phonebookGroupBox.Size = new System.Drawing.Size(665, 601);
        this.phonebookGroupBox.TabIndex = 18;
        this.phonebookGroupBox.TabStop = false;
        this.phonebookGroupBox.Text = "Phonebook";
        // 
        // searchPhonebookTextBox
        // 
        this.searchPhonebookTextBox.Location = new System.Drawing.Point(16, 22);
        this.searchPhonebookTextBox.Name = "searchPhonebookTextBox";
        this.searchPhonebookTextBox.PlaceholderText = "Search name or number";
        this.searchPhonebookTextBox.Size = new System.Drawing.Size(505, 23);
        this.searchPhonebookTextBox.TabIndex = 0;
        // 
        // searchPhonebookButton
        // 
        this.searchPhonebookButton.Location = new System.Drawing.Point(529, 20);
        this.searchPhonebookButton.Name = "searchPhonebookButton";
        this.searchPhonebookButton.Size = new System.Drawing.Size(120, 25);
        this.searchPhonebookButton.TabIndex = 1;
        this.searchPhonebookButton.Text = "Search";
        this.searchPhonebookButton.UseVisualStyleBackColor = true;
        this.searchPhonebookButton.Click += new System.EventHandler(this.searchPhonebookButton_Click);
        // 
        // nameTextBox
        // 
        this.nameTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
        this.nameTextBox.Location = new System.Drawing.Point(16, 57);
        this.nameTextBox.Name = "nameTextBox";
        this.nameTextBox.PlaceholderText = "Contact Name";
        this.nameTextBox.Size = new System.Drawing.Size(505, 23);
        this.nameTextBox.TabIndex = 2;
        // 
        // payerTextBox
        // 
        this.payerTextBox.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
        this.payerTextBox.Location = new System.Drawing.Point(16, 87);
        this.payerTextBox.Name = "payerTextBox";
        this.payerTextBox.PlaceholderText = "Payer (optional)";
        this.payerTextBox.Size = new System.Drawing.Size(505, 23);
        this.payerTextBox.TabIndex = 3;
        // 
        // addPhonebookButton
        // 
        this.addPhonebookButton.Location = new System.Drawing.Point(529, 55);
        this.addPhonebookButton.Name = "addPhonebookButton";
        this.addPhonebookButton.Size = new System.Drawing.Size(120, 25);
        this.addPhonebookButton.TabIndex = 4;
        this.addPhonebookButton.Text = "Add";
        this.addPhonebookButton.UseVisualStyleBackColor = true;
        this.addPhonebookButton.Click += new System.EventHandler(this.addPhonebookButton_Click);
        // 
        // phonebookListBox
        // 
        this.phonebookListBox.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.phonebookNameColumn, this.phonebookNumberColumn, this.phonebookLastAmountColumn, this.phonebookTotalSentColumn });
        this.phonebookListBox.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
        this.phonebookListBox.FullRowSelect = true;
        this.phonebookListBox.GridLines = true;
        this.phonebookListBox.HideSelection = false;
        this.phonebookListBox.Location = new System.Drawing.Point(16, 122);
        this.phonebookListBox.MultiSelect = false;
        this.phonebookListBox.Name = "phonebookListBox";
        this.phonebookListBox.Size = new System.Drawing.Size(632, 360);
        this.phonebookListBox.TabIndex = 5;
        this.phonebookListBox.UseCompatibleStateImageBehavior = false;
        this.phonebookListBox.View = System.Windows.Forms.View.Details;
        this.phonebookListBox.SelectedIndexChanged += new System.EventHandler(this.phonebookListBox_SelectedIndexChanged);
        this.phonebookListBox.DoubleClick += new System.EventHandler(this.phonebookListBox_DoubleClick);
        // 
        // phonebookNameColumn
        // 
        this.phonebookNameColumn.Text = "Name";
        this.phonebookNameColumn.Width = 220;
        // 
        // phonebookNumberColumn
        // 
        this.phonebookNumberColumn.Text = "Phone Number";
        this.phonebookNumberColumn.Width = 280;
        // 
        // phonebookLastAmountColumn
        // 
        this.phonebookLastAmountColumn.Text = "Last Amount Sent";
        this.phonebookLastAmountColumn.Width = 130;
        // 
        // phonebookTotalSentColumn
        // 
        this.phonebookTotalSentColumn.Text = "Total Sent";
        this.phonebookTotalSentColumn.Width = 110;
        // 
        // usePhonebookButton
        // 
        this.usePhonebookButton.Location = new System.Drawing.Point(16, 490);
        this.usePhonebookButton.Name = "usePhonebookButton";
        this.usePhonebookButton.Size = new System.Drawing.Size(306, 34);
        this.usePhonebookButton.TabIndex = 6;
        this.usePhonebookButton.Text = "Send from Book";
        this.usePhonebookButton.UseVisualStyleBackColor = true;
        this.usePhonebookButton.Click += new System.EventHandler(this.usePhonebookButton_Click);
        // 
        // sendSmsButton
        // 
        this.sendSmsButton.Location = new System.Drawing.Point(342, 490);
        this.sendSmsButton.Name = "sendSmsButton";
        this.sendSmsButton.Size = new System.Drawing.Size(306, 34);
        this.sendSmsButton.TabIndex = 7;
        this.sendSmsButton.Text = "Send SMS";
        this.sendSmsButton.UseVisualStyleBackColor = true;
        this.sendSmsButton.Click += new System.EventHandler(this.sendSmsButton_Click);
        // 
        // deletePhonebookButton
        // 
        this.deletePhonebookButton.Location = new System.Drawing.Point(16, 534);
        this.deletePhonebookButton.Name = "deletePhonebookButton";
        this.deletePhonebookButton.Size = new System.Drawing.Size(306, 34);
        this.deletePhonebookButton.TabIndex = 8;
        this.deletePhonebookButton.Text = "Delete";
        this.deletePhonebookButton.UseVisualStyleBackColor = true;
        this.deletePhonebookButton.Click += new System.EventHandler(this.deletePhonebookButton_Click);
        // 
        // editPhonebookButton
        // 
        this.editPhonebookButton.Location = new System.Drawing.Point(342, 534);
        this.editPhonebookButton.Name = "editPhonebookButton";
        this.editPhonebookButton.Size = new System.Drawing.Size(306, 34);
        this.editPhonebookButton.TabIndex = 9;
        this.editPhonebookButton.Text = "Edit";
        this.editPhonebookButton.UseVisualStyleBackColor = true;
        this.editPhonebookButton.Click += new System.EventHandler(this.editPhonebookButton_Click);
        // 
        // mainMenuStrip
        // 
        this.mainMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.toolsToolStripMenuItem,
            this.parametersToolStripMenuItem,
            this.helpToolStripMenuItem});
        this.mainMenuStrip.Location = new System.Drawing.Point(0, 0);
        this.mainMenuStrip.Name = "mainMenuStrip";
        this.mainMenuStrip.Size = new System.Drawing.Size(1300, 24);
        this.mainMenuStrip.TabIndex = 15;
        this.mainMenuStrip.Text = "mainMenuStrip";
        // 
        // fileToolStripMenuItem
        // 
        this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
        this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
        this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
        this.fileToolStripMenuItem.Text = "File";
        // 
        // exitToolStripMenuItem
        // 
        this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
        this.exitToolStripMenuItem.Size = new System.Drawing.Size(93, 22);
        this.exitToolStripMenuItem.Text = "Exit";
        this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
        // 
        // toolsToolStripMenuItem
        // 
        this.toolsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshPortsToolStripMenuItem,
            this.autoDetectToolStripMenuItem,
            this.ooredoo585MenuToolStripMenuItem});
        this.toolsToolStripMenuItem.Name = "toolsToolStripMenuItem";
        this.toolsToolStripMenuItem.Size = new System.Drawing.Size(46, 20);
        this.toolsToolStripMenuItem.Text = "Tools";
        // 
        // refreshPortsToolStripMenuItem
        // 
        this.refreshPortsToolStripMenuItem.Name = "refreshPortsToolStripMenuItem";
        this.refreshPortsToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
        this.refreshPortsToolStripMenuItem.Text = "Reset Ports";
        this.refreshPortsToolStripMenuItem.Click += new System.EventHandler(this.refreshPortsToolStripMenuItem_Click);
        // 
        // autoDetectToolStripMenuItem
        // 
        this.autoDetectToolStripMenuItem.Name = "autoDetectToolStripMenuItem";
        this.autoDetectToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
        this.autoDetectToolStripMenuItem.Text = "Auto Detect";
        this.autoDetectToolStripMenuItem.Click += new System.EventHandler(this.autoDetectToolStripMenuItem_Click);
        // 
        // ooredoo585MenuToolStripMenuItem
        // 
        this.ooredoo585MenuToolStripMenuItem.Name = "ooredoo585MenuToolStripMenuItem";
        this.ooredoo585MenuToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
        this.ooredoo585MenuToolStripMenuItem.Text = "Ooredoo *585# Menu";
        this.ooredoo585MenuToolStripMenuItem.Click += new System.EventHandler(this.ooredoo585MenuToolStripMenuItem_Click);
        // 
        // parametersToolStripMenuItem
        // 
        this.parametersToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.configureUssdCommandsToolStripMenuItem,
            this.importPhonebookDatToolStripMenuItem,
            this.restorePhonebookBackupToolStripMenuItem,
            this.phonebookBackupManagerToolStripMenuItem,
            this.savePhonebookToolStripMenuItem,
            this.exportPhonebookToolStripMenuItem,
            this.readReceivedSmsToolStripMenuItem,
            this.operationHistoryToolStripMenuItem,
            this.payerMovementsToolStripMenuItem,
            this.refreshAllSoldToolStripMenuItem,
            this.refreshMobilisSoldToolStripMenuItem,
            this.refreshOoredooSoldToolStripMenuItem});
        this.parametersToolStripMenuItem.Name = "parametersToolStripMenuItem";
        this.parametersToolStripMenuItem.Size = new System.Drawing.Size(78, 20);
        this.parametersToolStripMenuItem.Text = "Parameters";
        // 
        // configureUssdCommandsToolStripMenuItem
        // 
        this.configureUssdCommandsToolStripMenuItem.Name = "configureUssdCommandsToolStripMenuItem";
        this.configureUssdCommandsToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.configureUssdCommandsToolStripMenuItem.Text = "Configure USSD and COM Ports";
        this.configureUssdCommandsToolStripMenuItem.Click += new System.EventHandler(this.configureUssdCommandsToolStripMenuItem_Click);
        // 
        // importPhonebookDatToolStripMenuItem
        // 
        this.importPhonebookDatToolStripMenuItem.Name = "importPhonebookDatToolStripMenuItem";
        this.importPhonebookDatToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.importPhonebookDatToolStripMenuItem.Text = "Import Phonebook (.dat)";
        this.importPhonebookDatToolStripMenuItem.Click += new System.EventHandler(this.importPhonebookDatToolStripMenuItem_Click);
        // 
        // restorePhonebookBackupToolStripMenuItem
        // 
        this.restorePhonebookBackupToolStripMenuItem.Name = "restorePhonebookBackupToolStripMenuItem";
        this.restorePhonebookBackupToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.restorePhonebookBackupToolStripMenuItem.Text = "Restore Phonebook Backup";
        this.restorePhonebookBackupToolStripMenuItem.Click += new System.EventHandler(this.restorePhonebookBackupToolStripMenuItem_Click);
        // 
        // phonebookBackupManagerToolStripMenuItem
        // 
        this.phonebookBackupManagerToolStripMenuItem.Name = "phonebookBackupManagerToolStripMenuItem";
        this.phonebookBackupManagerToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.phonebookBackupManagerToolStripMenuItem.Text = "Phonebook Backup Manager";
        this.phonebookBackupManagerToolStripMenuItem.Click += new System.EventHandler(this.restorePhonebookBackupToolStripMenuItem_Click);
        // 
        // savePhonebookToolStripMenuItem
        // 
        this.savePhonebookToolStripMenuItem.Name = "savePhonebookToolStripMenuItem";
        this.savePhonebookToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.savePhonebookToolStripMenuItem.Text = "Save Phonebook";
        this.savePhonebookToolStripMenuItem.Click += new System.EventHandler(this.savePhonebookToolStripMenuItem_Click);
        // 
        // exportPhonebookToolStripMenuItem
        // 
        this.exportPhonebookToolStripMenuItem.Name = "exportPhonebookToolStripMenuItem";
        this.exportPhonebookToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.exportPhonebookToolStripMenuItem.Text = "Export Phonebook";
        this.exportPhonebookToolStripMenuItem.Click += new System.EventHandler(this.exportPhonebookToolStripMenuItem_Click);
        // 
        // readReceivedSmsToolStripMenuItem
        // 
        this.readReceivedSmsToolStripMenuItem.Name = "readReceivedSmsToolStripMenuItem";
        this.readReceivedSmsToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.readReceivedSmsToolStripMenuItem.Text = "SMS reçus";
        this.readReceivedSmsToolStripMenuItem.Click += new System.EventHandler(this.readReceivedSmsToolStripMenuItem_Click);
        // 
        // operationHistoryToolStripMenuItem
        // 
        this.operationHistoryToolStripMenuItem.Name = "operationHistoryToolStripMenuItem";
        this.operationHistoryToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.operationHistoryToolStripMenuItem.Text = "Operation History";
        this.operationHistoryToolStripMenuItem.Click += new System.EventHandler(this.operationHistoryToolStripMenuItem_Click);
        // 
        // payerMovementsToolStripMenuItem
        // 
        this.payerMovementsToolStripMenuItem.Name = "payerMovementsToolStripMenuItem";
        this.payerMovementsToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.payerMovementsToolStripMenuItem.Text = "Payer Movements";
        this.payerMovementsToolStripMenuItem.Click += new System.EventHandler(this.payerMovementsToolStripMenuItem_Click);
        // 
        // refreshAllSoldToolStripMenuItem
        // 
        this.refreshAllSoldToolStripMenuItem.Name = "refreshAllSoldToolStripMenuItem";
        this.refreshAllSoldToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.refreshAllSoldToolStripMenuItem.Text = "Refresh All Sold";
        this.refreshAllSoldToolStripMenuItem.Click += new System.EventHandler(this.refreshAllSoldToolStripMenuItem_Click);
        // 
        // refreshMobilisSoldToolStripMenuItem
        // 
        this.refreshMobilisSoldToolStripMenuItem.Name = "refreshMobilisSoldToolStripMenuItem";
        this.refreshMobilisSoldToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.refreshMobilisSoldToolStripMenuItem.Text = "Refresh Mobilis Sold";
        this.refreshMobilisSoldToolStripMenuItem.Click += new System.EventHandler(this.refreshMobilisSoldToolStripMenuItem_Click);
        // 
        // refreshOoredooSoldToolStripMenuItem
        // 
        this.refreshOoredooSoldToolStripMenuItem.Name = "refreshOoredooSoldToolStripMenuItem";
        this.refreshOoredooSoldToolStripMenuItem.Size = new System.Drawing.Size(224, 22);
        this.refreshOoredooSoldToolStripMenuItem.Text = "Refresh Ooredoo Sold";
        this.refreshOoredooSoldToolStripMenuItem.Click += new System.EventHandler(this.refreshOoredooSoldToolStripMenuItem_Click);
        // 
        // helpToolStripMenuItem
        // 
        this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutToolStripMenuItem});
        this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
        this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
        this.helpToolStripMenuItem.Text = "Help";
        // 
        // aboutToolStripMenuItem
        // 
        this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
        this.aboutToolStripMenuItem.Size = new System.Drawing.Size(107, 22);
        this.aboutToolStripMenuItem.Text = "About";
        this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
        // 
        // MainForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(1300, 650);
        this.Controls.Add(this.mainMenuStrip);
        this.Controls.Add(this.connectionGroupBox);
        this.Controls.Add(this.phonebookGroupBox);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MainMenuStrip = this.mainMenuStrip;
        this.MaximizeBox = false;
        this.Name = "MainForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "RECHARGE MOBILE";
        this.mainMenuStrip.ResumeLayout(false);
        this.mainMenuStrip.PerformLayout();
        this.connectionGroupBox.ResumeLayout(false);
        this.connectionGroupBox.PerformLayout();
        this.phonebookGroupBox.ResumeLayout(false);
        this.phonebookGroupBox.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// DropDownList style lets the user pick only a listed port, never type one.
    /// </summary>
    private System.Windows.Forms.ComboBox portComboBox;
    private System.Windows.Forms.Button refreshButton;
    private System.Windows.Forms.Button detectPortButton;
    private System.Windows.Forms.Label portLabel;
    private System.Windows.Forms.Label operatorLabel;
    /// <summary>
    /// Items are fixed in the order MOBILIS, OOREDOO, DJEZZY, so SelectedIndex 0, 1 and 2 map to
    /// them in that order.
    /// </summary>
    private System.Windows.Forms.ComboBox operatorComboBox;
    private System.Windows.Forms.Label mobilisSignalLabel;
    private System.Windows.Forms.Label ooredooSignalLabel;
    private System.Windows.Forms.Label operatorCSignalLabel;
    private System.Windows.Forms.Label soldCreditsLabel;
    private System.Windows.Forms.Label phoneLabel;
    private System.Windows.Forms.TextBox phoneTextBox;
    private System.Windows.Forms.Label pinLabel;
    /// <summary>
    /// Masks the typed PIN with the system password character.
    /// </summary>
    private System.Windows.Forms.TextBox pinTextBox;
    private System.Windows.Forms.Label amountLabel;
    private System.Windows.Forms.TextBox amountTextBox;
    private System.Windows.Forms.Button sendButton;
    private System.Windows.Forms.Button ooredooOffersButton;
    /// <summary>
    /// Each preset amount button has its own click handler rather than a shared one.
    /// </summary>
    private System.Windows.Forms.Button ooredoo1000Button;
    private System.Windows.Forms.Button ooredoo1500Button;
    private System.Windows.Forms.Button ooredoo2000Button;
    private System.Windows.Forms.Button ooredoo2500Button;
    private System.Windows.Forms.Button ooredoo500Button;
    private System.Windows.Forms.Button ooredoo1200Button;
    private System.Windows.Forms.Button mobilisSoldButton;
    private System.Windows.Forms.Button ooredooSoldButton;
    private System.Windows.Forms.Button mobilisFactureButton;
    private System.Windows.Forms.Button mobilisActivButton;
    private System.Windows.Forms.Button ooredooActivButton;
    /// <summary>
    /// Parent of the port, operator, input and USSD or balance buttons, so child Locations are
    /// relative to this box.
    /// </summary>
    private System.Windows.Forms.GroupBox connectionGroupBox;
    private System.Windows.Forms.GroupBox phonebookGroupBox;
    /// <summary>
    /// Name and payer inputs force uppercase as the user types.
    /// </summary>
    private System.Windows.Forms.TextBox nameTextBox;
    private System.Windows.Forms.TextBox payerTextBox;
    private System.Windows.Forms.Button addPhonebookButton;
    /// <summary>
    /// Details view with four columns (name, number, last amount, total sent), whole-row single
    /// selection, and a selection kept visible when focus moves to the buttons.
    /// </summary>
    private System.Windows.Forms.ListView phonebookListBox;
    private System.Windows.Forms.ColumnHeader phonebookNameColumn;
    private System.Windows.Forms.ColumnHeader phonebookNumberColumn;
    private System.Windows.Forms.ColumnHeader phonebookLastAmountColumn;
    private System.Windows.Forms.ColumnHeader phonebookTotalSentColumn;
    private System.Windows.Forms.Button deletePhonebookButton;
    private System.Windows.Forms.Button editPhonebookButton;
    private System.Windows.Forms.TextBox searchPhonebookTextBox;
    private System.Windows.Forms.Button searchPhonebookButton;
    private System.Windows.Forms.Button sendSmsButton;
    private System.Windows.Forms.Button usePhonebookButton;
    private System.Windows.Forms.MenuStrip mainMenuStrip;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem toolsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem refreshPortsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem autoDetectToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem ooredoo585MenuToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem parametersToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem configureUssdCommandsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem importPhonebookDatToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem restorePhonebookBackupToolStripMenuItem;
    /// <summary>
    /// Wired to the same click handler as the restore-backup item, so both menu entries run one
    /// action.
    /// </summary>
    private System.Windows.Forms.ToolStripMenuItem phonebookBackupManagerToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem savePhonebookToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem exportPhonebookToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem readReceivedSmsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem operationHistoryToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem payerMovementsToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem refreshAllSoldToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem refreshMobilisSoldToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem refreshOoredooSoldToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
}
