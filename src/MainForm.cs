/*
 * Runs the main window: it collects an account name and a list of file-system or directory
 * targets, and hands them to LogWriter to write a report. The constructor builds the controls and
 * then restores the saved account and list from the current user's registry; closing the form
 * writes them back. Each list row keeps the path in its text, the kind of target in Tag and the
 * kind's label in its second column. Generate, Add, Edit and the restore step all rebuild target
 * objects from the kind and path. Paths pass through EncodePath before they are joined into one
 * registry string, and through DecodePath when read back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;

public sealed class MainForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Key path under HKEY_CURRENT_USER that both LoadSettings and SaveSettings use.
    /// </summary>
    private const string RegistryFolder = @"Software\ZenroVia Technology\Ellavan Effective Permissions Reporting Tool";
    private const string UserTitleValue = "UserTitle";
    /// <summary>
    /// Holds every list row in one string: entries are separated by '#', and each entry is
    /// "&lt;kind as integer&gt;~&lt;encoded path&gt;".
    /// </summary>
    private const string SearchedObjectsValue = "SearchedObjects";

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.TextBox txtAccountName;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ListView listView;
    private System.Windows.Forms.Label lblObjects;
    private System.Windows.Forms.Button btnGenerate;
    private System.Windows.Forms.Button btnDelete;
    private System.Windows.Forms.Button btnAdd;
    private System.Windows.Forms.ColumnHeader hObject;
    private System.Windows.Forms.ColumnHeader hType;
    private System.Windows.Forms.PictureBox pbLogo;
    private System.Windows.Forms.LinkLabel llbAboutScriptor;
    private System.Windows.Forms.LinkLabel llbAboutScriptorX;
    private System.Windows.Forms.LinkLabel llbAboutPowerShellManagementLibrary;
    private System.Windows.Forms.LinkLabel llbAboutAutoaccessManager;
    private System.Windows.Forms.Label lblComments;
    private System.Windows.Forms.Label lblProducts;
    private System.Windows.Forms.LinkLabel llbFaq;
    private System.Windows.Forms.Panel pnlCommentsTopLine;
    private System.Windows.Forms.PictureBox pbAutoaccessManager;
    private System.Windows.Forms.PictureBox pbScriptor;
    private System.Windows.Forms.PictureBox pbScriptorX;
    private System.Windows.Forms.PictureBox pbPowerShellManagementLibrary;
    private System.Windows.Forms.PictureBox pbAutoaccessManagerIcon;
    private System.Windows.Forms.Button btnOpen;
    /// <summary>
    /// Its Checked state is inverted and passed to LogWriter as the second constructor argument
    /// when a report is generated.
    /// </summary>
    private System.Windows.Forms.CheckBox btnAccumulate;

    public MainForm()
    {
        InitializeComponent();
        // Must follow InitializeComponent, because LoadSettings writes into txtAccountName,
        // listView and btnDelete.
        LoadSettings();
    }

    #region Event Handlers
    private void btnGenerate_Click(object sender, EventArgs e)
    {
        // With no targets, the handler only shows a warning and returns, so no file dialog
        // appears.
        if (listView.Items.Count == 0)
            MessageBox.Show(ResourceStrings.GetTextEmptyTargetList(), ResourceStrings.GetTextEffectivePermAnalyzer(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        else
        {
            // An open dialog chooses the report path. With CheckFileExists off, a new file name
            // can be typed, and CheckPathExists still requires the folder to exist.
            OpenFileDialog saveFileDialog = new OpenFileDialog();
            saveFileDialog.Filter = ResourceStrings.GetTextReportFileFilter();
            saveFileDialog.FileName = ResourceStrings.GetTextDefaultReportName();
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.Title = ResourceStrings.GetTextReportFileDialogTitle();

            if (saveFileDialog.ShowDialog() != DialogResult.OK)
                return;

            // Builds one target object per row, in row order. The object's type is chosen by the
            // kind stored in the row's Tag.
            ResourceItem[] objects = new ResourceItem[listView.Items.Count];
            for (int i = 0; i < listView.Items.Count; i++)
            {
                ProviderKind objType = (ProviderKind)listView.Items[i].Tag;
                switch (objType)
                {
                    case ProviderKind.rtFS:
                        objects[i] = new FileSystemTarget(listView.Items[i].Text);
                        break;
                    case ProviderKind.rtAD:
                        objects[i] = new DirectoryProvider(listView.Items[i].Text);
                        break;
                }
            }

            LogWriter report = new LogWriter(saveFileDialog.FileName, !this.btnAccumulate.Checked, txtAccountName.Text, objects);
            // Report is written on a separate thread, started by ShowProgress once its modal dialog
            // is shown.
            DialogResult rc = (DialogResult)report.ShowProgress();
            // On cancel, Finish is called and a notice is shown. On success, the finished message
            // is formatted with the account name, and the report file is opened through its shell
            // file association.
            if (rc == DialogResult.Cancel)
            {
                report.Finish();
                MessageBox.Show(ResourceStrings.GetTextReportCancelled(), ResourceStrings.GetTextEffectivePermAnalyzer(), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            String message = String.Format(ResourceStrings.GetTextReportFinished(), txtAccountName.Text);
            MessageBox.Show(message, ResourceStrings.GetTextEffectivePermAnalyzer(), MessageBoxButtons.OK, MessageBoxIcon.Information);
            Process.Start(saveFileDialog.FileName);
        }
    }

    private void Add_Clicked(object sender, EventArgs e)
    {
        // rtNull and a null path open the picker with nothing preset.
        TargetPickerForm selectObjectDlg = new TargetPickerForm(ProviderKind.rtNull, null);
        DialogResult result = selectObjectDlg.ShowDialog();
        if (result == DialogResult.OK)
        {
            for (int i = 0; i < listView.Items.Count; i++)
            {
                // A duplicate needs both the same kind and the same path, compared after
                // lower-casing. For example, "C:\Data" and "c:\data" of the same kind are
                // rejected, but the same path with a different kind is allowed.
                if (string.Compare(listView.Items[i].Text.ToLower(), selectObjectDlg.Target.GetPath().ToLower()) == 0 &&
                    (ProviderKind)listView.Items[i].Tag == selectObjectDlg.Target.Kind())
                {
                    MessageBox.Show(ResourceStrings.GetTextDuplicateTarget(), ResourceStrings.GetTextEffectivePermAnalyzer(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            
            // The new row is selected, which raises ItemSelectionChanged and enables the Remove
            // and Edit buttons.
            ListViewItem item = new ListViewItem(selectObjectDlg.Target.GetPath());
            item.Tag = selectObjectDlg.Target.Kind();
            item.SubItems.Add(selectObjectDlg.Target.Label());
            listView.Items.Add(item);
            item.Selected = true;
        }
    }

    /// <summary>
    /// Each link handler hands its link string to Process.Start and discards any exception, so a
    /// failed launch does nothing. InitializeComponent wires the matching picture boxes to these
    /// same handlers.
    /// </summary>
    private void pbAboutScriptor_Click(object sender, EventArgs e)
    {
        try
        {
            Process.Start(ResourceStrings.GetTextScriptorLink());
        }
        catch
        { 
        }
    }

    private void llbAboutAutoaccessManager_Clicked(object sender, EventArgs e)
    {
        try
        {
            Process.Start(ResourceStrings.GetTextAutoaccessManagerLink());
        }
        catch
        { 
        }
    }

    private void llbAboutPowershellManagementLibrary_Clicked(object sender, EventArgs e)
    {
        try
        {
            Process.Start(ResourceStrings.GetTextPowerShellManagementLibraryLink());
        }
        catch
        {
        }
    }

    private void llbAboutScriptorX_Clicked(object sender, EventArgs e)
    {
        try
        {
            Process.Start(ResourceStrings.GetTextScriptorXLink());
        }
        catch
        {
        }
    }

    private void llbFaq_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
        try
        {
            Process.Start(ResourceStrings.GetTextFaqLink());
        }
        catch
        {
        }
    }

    private void LoadSettings()
    {
        // Remove stays disabled until at least one saved row has been restored below.
        btnDelete.Enabled = false;
        string data = string.Empty;
        try
        {
            // If the key or either value is absent, the resulting exception reaches the empty
            // catch below. The list then stays empty, and the account name is left to the fallback
            // further down.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryFolder))
            {
                txtAccountName.Text = key.GetValue(UserTitleValue).ToString();
                data = key.GetValue(SearchedObjectsValue).ToString();
            }
            if (data.Length != 0)
            {
                string[] strArray = data.Split(new char[] { '#' });
                if (strArray != null)
                {
                    foreach (string value in strArray)
                    {
                        string[] objectData = value.Split(new char[] { '~' });
                        // Only entries that split into exactly two parts are restored. Encoded
                        // paths never contain '~', so a well-formed entry always gives two parts.
                        // An exception on any entry ends the restore for that entry and every
                        // entry after it.
                        if (objectData != null && objectData.GetLength(0) == 2)
                        {
                            ProviderKind objectType = (ProviderKind)Convert.ToInt32(objectData[0]);
                            ResourceItem obj = null;
                            string path = DecodePath(objectData[1]);
                            switch (objectType)
                            {
                                case ProviderKind.rtFS:
                                    obj = new FileSystemTarget(path);
                                    break;
                                case ProviderKind.rtAD:
                                    obj = new DirectoryProvider(path);
                                    break;
                            }
                            ListViewItem item = new ListViewItem(path);
                            // The kind is stored here as the parsed integer, while Add and Edit
                            // store the ProviderKind value itself.
                            item.Tag = Convert.ToInt32(objectData[0]);
                            item.SubItems.Add(obj.Label());
                            listView.Items.Add(item);
                            btnDelete.Enabled = true;
                        }
                    }
                }
            }
        }
        catch
        {
        }

        if (txtAccountName.Text.Length == 0)
        {
            string userDomain = Environment.GetEnvironmentVariable("USERDOMAIN");
            if (userDomain.Length != 0)
                userDomain += @"\";
            
            string userName = Environment.UserName;
            if (userName.Length == 0)
                userName = "[anonymous]";

            txtAccountName.Text = userDomain + userName;
        }
    }

    private void SaveSettings()
    {
        try
        {
            // CreateSubKey creates any missing level of the key path, where OpenSubKey would
            // return null, and opens the key for writing.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryFolder);
            key.SetValue(UserTitleValue, txtAccountName.Text);
            string data = string.Empty;
            // Joins the rows with '#' only between entries, so two rows give
            // "<kind>~<path>#<kind>~<path>" with no trailing separator. This matches the split in
            // LoadSettings.
            for (int i = 0; i < listView.Items.Count; i++)
            {
                if (data.Length != 0)
                    data += "#";
                data += (int)listView.Items[i].Tag + "~" + EncodePath(listView.Items[i].Text);
            }
            key.SetValue(SearchedObjectsValue, data);
            key.Close();
        }
        catch
        {
        }
    }

    /// <summary>
    /// Replaces each '#', '~' and '^' with '^' followed by the character code as four lowercase hex
    /// digits, so the separators cannot appear inside a stored path. For example, '#' (0x23)
    /// formats as "  23", becomes "0023" and is written as "^0023"; "a#b" becomes "a^0023b".
    /// Escaping '^' itself keeps decoding unambiguous.
    /// </summary>
    private string EncodePath(string path)
    {
        string symbols = "#~^";
        int Length = path.Length;
        StringBuilder result = new StringBuilder(Length + 30);
        for (int i = 0; i < Length; i++)
        {
            char current = path[i];
            if (symbols.Contains(current.ToString()))
            {
                result.Append('^');
                string temp = string.Format("{0,4:x}", (int)current);
                temp = temp.Replace(' ', '0');
                result.Append(temp);
                continue;
            }
            else
                result.Append(current);
        }
        return result.ToString();
    }

    private string DecodePath(string str)
    {
        StringBuilder res = new StringBuilder(str.Length);
        for (int i = 0; i < str.Length; i++)
        {
            if (str[i] == '^')
            {
                // An escape is decoded only when four characters follow the '^'. For "^0023" at
                // index 0, the test 4 < 5 holds. With fewer characters, the '^' is dropped and the
                // rest is copied as ordinary text.
                if (i + 4 < str.Length)
                {
                    string hValue = str.Substring(i + 1, 4);
                    // Skips the four hex digits; the loop's own increment then moves past the last
                    // one.
                    i = i + 4;

                    int intValue = 0;
                    string character = "?";
                    // Hex that fails to parse, or a code that ConvertFromUtf32 rejects, yields "?"
                    // instead of a character.
                    if (Int32.TryParse(hValue, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out intValue))
                    {
                        try
                        {
                            character = char.ConvertFromUtf32(intValue);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                        }
                    }

                    res.Append(character);
                }
            }
            else
                res.Append(str[i]);
        }
        return res.ToString();
    }

    /// <summary>
    /// Runs on every close, so the account and list are saved even when no report was generated.
    /// </summary>
    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        SaveSettings();
    }

    private void Edit_Clicked(object sender, EventArgs e)
    {
        if (listView.SelectedItems.Count > 0)
        {
            TargetPickerForm selectObjectDlg = new TargetPickerForm(ProviderKind.rtNull, null);
            ListViewItem selectedItem = listView.SelectedItems[0];
            if (selectedItem != null)
            {
                // Opens the picker preset with the selected row's kind and path.
                selectObjectDlg = new TargetPickerForm((ProviderKind)selectedItem.Tag, selectedItem.Text);
                DialogResult dialogResult = selectObjectDlg.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    // Only rows that have a Type column are updated.
                    if (selectedItem.SubItems.Count > 1)
                    {
                        for (int i = 0; i < listView.Items.Count; i++)
                        {
                            // The duplicate check skips the edited row itself, so confirming an
                            // unchanged target is not reported as a duplicate.
                            if (listView.Items[i] != selectedItem &&
                                string.Compare(listView.Items[i].Text.ToLower(), selectObjectDlg.Target.GetPath().ToLower()) == 0 &&
                                (ProviderKind)listView.Items[i].Tag == selectObjectDlg.Target.Kind())
                            {
                                MessageBox.Show(ResourceStrings.GetTextDuplicateTarget(), ResourceStrings.GetTextEffectivePermAnalyzer(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return;
                            }
                        }
                        selectedItem.Tag = selectObjectDlg.Target.Kind();
                        selectedItem.SubItems[0].Text = selectObjectDlg.Target.GetPath();
                        selectedItem.SubItems[1].Text = selectObjectDlg.Target.Label();
                    }
                }
            }
        }
        else
        {
            MessageBox.Show(ResourceStrings.GetTextNothingSelected(), ResourceStrings.GetTextEffectivePermAnalyzer(), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }

    /// <summary>
    /// MultiSelect is off, so at most one row is selected. Remove and Edit are enabled exactly
    /// while one row is selected.
    /// </summary>
    private void listView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
    {
        bool accessible = listView.SelectedItems.Count > 0;
        btnDelete.Enabled = accessible;
        btnOpen.Enabled = accessible;
    }

    private void Delete_Clicked(object sender, EventArgs e)
    {
        if (listView.SelectedItems.Count > 0)
        {
            // After the selected row is removed, the first remaining row is selected. This keeps
            // Remove enabled until the list is empty.
            listView.Items.Remove(listView.SelectedItems[0]);
            if (listView.Items.Count > 0)
                listView.Items[0].Selected = true;
            if (listView.SelectedItems.Count == 0)
                btnDelete.Enabled = false;
        }
    }
    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Disposes the designer's component container before the base form releases its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
        this.label1 = new System.Windows.Forms.Label();
        this.txtAccountName = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.listView = new System.Windows.Forms.ListView();
        this.hObject = new System.Windows.Forms.ColumnHeader();
        this.hType = new System.Windows.Forms.ColumnHeader();
        this.lblObjects = new System.Windows.Forms.Label();
        this.btnGenerate = new System.Windows.Forms.Button();
        this.btnDelete = new System.Windows.Forms.Button();
        this.btnAdd = new System.Windows.Forms.Button();
        this.pbLogo = new System.Windows.Forms.PictureBox();
        this.llbAboutScriptor = new System.Windows.Forms.LinkLabel();
        this.llbAboutScriptorX = new System.Windows.Forms.LinkLabel();
        this.llbAboutPowerShellManagementLibrary = new System.Windows.Forms.LinkLabel();
        this.llbAboutAutoaccessManager = new System.Windows.Forms.LinkLabel();
        this.lblComments = new System.Windows.Forms.Label();
        this.lblProducts = new System.Windows.Forms.Label();
        this.llbFaq = new System.Windows.Forms.LinkLabel();
        this.pnlCommentsTopLine = new System.Windows.Forms.Panel();
        this.pbAutoaccessManager = new System.Windows.Forms.PictureBox();
        this.pbScriptor = new System.Windows.Forms.PictureBox();
        this.pbScriptorX = new System.Windows.Forms.PictureBox();
        this.pbPowerShellManagementLibrary = new System.Windows.Forms.PictureBox();
        this.pbAutoaccessManagerIcon = new System.Windows.Forms.PictureBox();
        this.btnOpen = new System.Windows.Forms.Button();
        this.btnAccumulate = new System.Windows.Forms.CheckBox();
        ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbAutoaccessManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbScriptor)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbScriptorX)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbPowerShellManagementLibrary)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbAutoaccessManagerIcon)).BeginInit();
        this.SuspendLayout();
        // 
        // label1
        // 
        this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.label1.Location = new System.Drawing.Point(131, 14);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(375, 41);
        this.label1.TabIndex = 0;
        this.label1.Text = "Effective Permission Report";
        // 
        // txtAccountName
        // 
        this.txtAccountName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.txtAccountName.Location = new System.Drawing.Point(12, 125);
        this.txtAccountName.Name = "txtAccountName";
        this.txtAccountName.Size = new System.Drawing.Size(494, 20);
        this.txtAccountName.TabIndex = 2;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(9, 107);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(235, 13);
        this.label2.TabIndex = 1;
        this.label2.Text = "User or Group name (i.g. EnterpriceName\\UserName) :";
        // 
        // listView
        // 
        this.listView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
        this.hObject,
        this.hType});
        this.listView.FullRowSelect = true;
        this.listView.GridLines = true;
        this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
        this.listView.HideSelection = false;
        this.listView.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.listView.Location = new System.Drawing.Point(12, 202);
        this.listView.MultiSelect = false;
        this.listView.Name = "listView";
        this.listView.ShowGroups = false;
        this.listView.Size = new System.Drawing.Size(494, 152);
        this.listView.TabIndex = 4;
        this.listView.UseCompatibleStateImageBehavior = false;
        this.listView.View = System.Windows.Forms.View.Details;
        this.listView.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listView_ItemSelectionChanged);
        // 
        // hObject
        // 
        this.hObject.Text = "Searched Object";
        this.hObject.Width = 300;
        // 
        // hType
        // 
        this.hType.Text = "Type";
        this.hType.Width = 150;
        // 
        // lblObjects
        // 
        this.lblObjects.AutoSize = true;
        this.lblObjects.Location = new System.Drawing.Point(9, 184);
        this.lblObjects.Name = "lblObjects";
        this.lblObjects.Size = new System.Drawing.Size(187, 13);
        this.lblObjects.TabIndex = 3;
        this.lblObjects.Text = "Folders and Organizational Units To Search :";
        // 
        // btnGenerate
        // 
        this.btnGenerate.Location = new System.Drawing.Point(12, 365);
        this.btnGenerate.Name = "btnGenerate";
        this.btnGenerate.Size = new System.Drawing.Size(75, 23);
        this.btnGenerate.TabIndex = 5;
        this.btnGenerate.Text = "Generate";
        this.btnGenerate.UseVisualStyleBackColor = true;
        this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
        // 
        // btnDelete
        // 
        this.btnDelete.Location = new System.Drawing.Point(93, 365);
        this.btnDelete.Name = "btnDelete";
        this.btnDelete.Size = new System.Drawing.Size(75, 23);
        this.btnDelete.TabIndex = 6;
        this.btnDelete.Text = "Remove";
        this.btnDelete.UseVisualStyleBackColor = true;
        this.btnDelete.Click += new System.EventHandler(this.Delete_Clicked);
        // 
        // btnAdd
        // 
        this.btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnAdd.Location = new System.Drawing.Point(404, 365);
        this.btnAdd.Name = "btnAdd";
        this.btnAdd.Size = new System.Drawing.Size(103, 23);
        this.btnAdd.TabIndex = 8;
        this.btnAdd.Text = "Add...";
        this.btnAdd.UseVisualStyleBackColor = true;
        this.btnAdd.Click += new System.EventHandler(this.Add_Clicked);
        // 
        // pbLogo
        // 
        this.pbLogo.Image = ResourceStrings.GetBitmapSortDescending16();
        this.pbLogo.InitialImage = ResourceStrings.GetBitmapSortDescending16();
        this.pbLogo.Location = new System.Drawing.Point(12, 12);
        this.pbLogo.Name = "pbLogo";
        this.pbLogo.Size = new System.Drawing.Size(108, 84);
        this.pbLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbLogo.TabIndex = 9;
        this.pbLogo.TabStop = false;
        // 
        // llbAboutScriptor
        // 
        this.llbAboutScriptor.AutoSize = true;
        this.llbAboutScriptor.Location = new System.Drawing.Point(29, 439);
        this.llbAboutScriptor.Name = "llbAboutScriptor";
        this.llbAboutScriptor.Size = new System.Drawing.Size(32, 13);
        this.llbAboutScriptor.TabIndex = 10;
        this.llbAboutScriptor.TabStop = true;
        this.llbAboutScriptor.Text = "FAR";
        this.llbAboutScriptor.Click += new System.EventHandler(this.pbAboutScriptor_Click);
        // 
        // llbAboutScriptorX
        // 
        this.llbAboutScriptorX.AutoSize = true;
        this.llbAboutScriptorX.Location = new System.Drawing.Point(84, 439);
        this.llbAboutScriptorX.Name = "llbAboutScriptorX";
        this.llbAboutScriptorX.Size = new System.Drawing.Size(62, 13);
        this.llbAboutScriptorX.TabIndex = 11;
        this.llbAboutScriptorX.TabStop = true;
        this.llbAboutScriptorX.Text = "ScriptorX";
        this.llbAboutScriptorX.Click += new System.EventHandler(this.llbAboutScriptorX_Clicked);
        // 
        // llbAboutPowerShellManagementLibrary
        // 
        this.llbAboutPowerShellManagementLibrary.AutoSize = true;
        this.llbAboutPowerShellManagementLibrary.Location = new System.Drawing.Point(169, 439);
        this.llbAboutPowerShellManagementLibrary.Name = "llbAboutPowerShellManagementLibrary";
        this.llbAboutPowerShellManagementLibrary.Size = new System.Drawing.Size(39, 13);
        this.llbAboutPowerShellManagementLibrary.TabIndex = 12;
        this.llbAboutPowerShellManagementLibrary.TabStop = true;
        this.llbAboutPowerShellManagementLibrary.Text = "PSMGT";
        this.llbAboutPowerShellManagementLibrary.Click += new System.EventHandler(this.llbAboutPowershellManagementLibrary_Clicked);
        // 
        // llbAboutAutoaccessManager
        // 
        this.llbAboutAutoaccessManager.AutoSize = true;
        this.llbAboutAutoaccessManager.Location = new System.Drawing.Point(231, 439);
        this.llbAboutAutoaccessManager.Name = "llbAboutAutoaccessManager";
        this.llbAboutAutoaccessManager.Size = new System.Drawing.Size(55, 13);
        this.llbAboutAutoaccessManager.TabIndex = 13;
        this.llbAboutAutoaccessManager.TabStop = true;
        this.llbAboutAutoaccessManager.Text = "AACCMGR";
        this.llbAboutAutoaccessManager.Click += new System.EventHandler(this.llbAboutAutoaccessManager_Clicked);
        // 
        // lblComments
        // 
        this.lblComments.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.lblComments.AutoSize = true;
        this.lblComments.Location = new System.Drawing.Point(350, 439);
        this.lblComments.Name = "lblComments";
        this.lblComments.Size = new System.Drawing.Size(161, 13);
        this.lblComments.TabIndex = 14;
        this.lblComments.Text = "Please contact support@bralario.com";
        // 
        // lblProducts
        // 
        this.lblProducts.AutoSize = true;
        this.lblProducts.Location = new System.Drawing.Point(9, 417);
        this.lblProducts.Name = "lblProducts";
        this.lblProducts.Size = new System.Drawing.Size(77, 13);
        this.lblProducts.TabIndex = 9;
        this.lblProducts.Text = "Additional info:";
        // 
        // llbFaq
        // 
        this.llbFaq.AutoSize = true;
        this.llbFaq.Location = new System.Drawing.Point(131, 55);
        this.llbFaq.Name = "llbFaq";
        this.llbFaq.Size = new System.Drawing.Size(138, 13);
        this.llbFaq.TabIndex = 14;
        this.llbFaq.TabStop = true;
        this.llbFaq.Text = "Read FAQ and Knowledge Base";
        this.llbFaq.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbFaq_LinkClicked);
        // 
        // pnlCommentsTopLine
        // 
        this.pnlCommentsTopLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlCommentsTopLine.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlCommentsTopLine.Location = new System.Drawing.Point(12, 399);
        this.pnlCommentsTopLine.Name = "pnlCommentsTopLine";
        this.pnlCommentsTopLine.Size = new System.Drawing.Size(494, 1);
        this.pnlCommentsTopLine.TabIndex = 15;
        // 
        // pbAutoaccessManager
        // 
        this.pbAutoaccessManager.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.pbAutoaccessManager.Image = ResourceStrings.GetBitmapSortRemove();
        this.pbAutoaccessManager.InitialImage = ResourceStrings.GetBitmapSortRemove();
        this.pbAutoaccessManager.Location = new System.Drawing.Point(404, 411);
        this.pbAutoaccessManager.Name = "pbAutoaccessManager";
        this.pbAutoaccessManager.Size = new System.Drawing.Size(103, 21);
        this.pbAutoaccessManager.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbAutoaccessManager.TabIndex = 16;
        this.pbAutoaccessManager.TabStop = false;
        // 
        // pbScriptor
        // 
        this.pbScriptor.Image = ResourceStrings.GetBitmapFolderBlue();
        this.pbScriptor.InitialImage = ResourceStrings.GetBitmapFolderBlue();
        this.pbScriptor.Location = new System.Drawing.Point(12, 437);
        this.pbScriptor.Name = "pbScriptor";
        this.pbScriptor.Size = new System.Drawing.Size(16, 16);
        this.pbScriptor.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbScriptor.TabIndex = 17;
        this.pbScriptor.TabStop = false;
        this.pbScriptor.Click += new System.EventHandler(this.pbAboutScriptor_Click);
        // 
        // pbScriptorX
        // 
        this.pbScriptorX.Image = ResourceStrings.GetBitmapUser16();
        this.pbScriptorX.InitialImage = ResourceStrings.GetBitmapUser16();
        this.pbScriptorX.Location = new System.Drawing.Point(67, 437);
        this.pbScriptorX.Name = "pbScriptorX";
        this.pbScriptorX.Size = new System.Drawing.Size(16, 16);
        this.pbScriptorX.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbScriptorX.TabIndex = 18;
        this.pbScriptorX.TabStop = false;
        this.pbScriptorX.Click += new System.EventHandler(this.llbAboutScriptorX_Clicked);
        // 
        // pbPowerShellManagementLibrary
        // 
        this.pbPowerShellManagementLibrary.Image = ResourceStrings.GetBitmapPowerShellManagementLibrary();
        this.pbPowerShellManagementLibrary.InitialImage = ResourceStrings.GetBitmapPowerShellManagementLibrary();
        this.pbPowerShellManagementLibrary.Location = new System.Drawing.Point(152, 437);
        this.pbPowerShellManagementLibrary.Name = "pbPowerShellManagementLibrary";
        this.pbPowerShellManagementLibrary.Size = new System.Drawing.Size(16, 16);
        this.pbPowerShellManagementLibrary.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbPowerShellManagementLibrary.TabIndex = 19;
        this.pbPowerShellManagementLibrary.TabStop = false;
        this.pbPowerShellManagementLibrary.Click += new System.EventHandler(this.llbAboutPowershellManagementLibrary_Clicked);
        // 
        // pbAutoaccessManagerIcon
        // 
        this.pbAutoaccessManagerIcon.Image = ResourceStrings.GetBitmapSortAddEvent();
        this.pbAutoaccessManagerIcon.InitialImage = ResourceStrings.GetBitmapSortAddEvent();
        this.pbAutoaccessManagerIcon.Location = new System.Drawing.Point(214, 437);
        this.pbAutoaccessManagerIcon.Name = "pbAutoaccessManagerIcon";
        this.pbAutoaccessManagerIcon.Size = new System.Drawing.Size(16, 16);
        this.pbAutoaccessManagerIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pbAutoaccessManagerIcon.TabIndex = 20;
        this.pbAutoaccessManagerIcon.TabStop = false;
        this.pbAutoaccessManagerIcon.Click += new System.EventHandler(this.llbAboutAutoaccessManager_Clicked);
        // 
        // btnOpen
        // 
        this.btnOpen.Location = new System.Drawing.Point(174, 365);
        this.btnOpen.Name = "btnOpen";
        this.btnOpen.Size = new System.Drawing.Size(75, 23);
        this.btnOpen.TabIndex = 7;
        this.btnOpen.Text = "Edit...";
        this.btnOpen.UseVisualStyleBackColor = true;
        this.btnOpen.Click += new System.EventHandler(this.Edit_Clicked);
        // 
        // btnAccumulate
        // 
        this.btnAccumulate.AutoSize = true;
        this.btnAccumulate.Location = new System.Drawing.Point(12, 156);
        this.btnAccumulate.Name = "btnAccumulate";
        this.btnAccumulate.Size = new System.Drawing.Size(201, 17);
        this.btnAccumulate.TabIndex = 3;
        this.btnAccumulate.Text = "Accumulate data in the existing report";
        this.btnAccumulate.UseVisualStyleBackColor = true;
        // 
        // MainForm
        // 
        this.AcceptButton = this.btnAdd;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(518, 464);
        this.Controls.Add(this.btnAccumulate);
        this.Controls.Add(this.btnOpen);
        this.Controls.Add(this.pbAutoaccessManagerIcon);
        this.Controls.Add(this.pbPowerShellManagementLibrary);
        this.Controls.Add(this.pbScriptorX);
        this.Controls.Add(this.pbScriptor);
        this.Controls.Add(this.pbAutoaccessManager);
        this.Controls.Add(this.pnlCommentsTopLine);
        this.Controls.Add(this.llbFaq);
        this.Controls.Add(this.lblProducts);
        this.Controls.Add(this.lblComments);
        this.Controls.Add(this.llbAboutAutoaccessManager);
        this.Controls.Add(this.llbAboutPowerShellManagementLibrary);
        this.Controls.Add(this.llbAboutScriptorX);
        this.Controls.Add(this.llbAboutScriptor);
        this.Controls.Add(this.pbLogo);
        this.Controls.Add(this.btnAdd);
        this.Controls.Add(this.btnDelete);
        this.Controls.Add(this.btnGenerate);
        this.Controls.Add(this.lblObjects);
        this.Controls.Add(this.listView);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.txtAccountName);
        this.Controls.Add(this.label1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.MaximizeBox = false;
        this.Name = "ReportDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Ellavan Effective Permissions Reporting Tool";
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
        ((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbAutoaccessManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbScriptor)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbScriptorX)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbPowerShellManagementLibrary)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pbAutoaccessManagerIcon)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
