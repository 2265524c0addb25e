/*
 * A dialog for choosing between a folder target and a directory target and typing its path. The
 * constructor fills both controls in. After the dialog closes, the Target property builds a new
 * target object from whatever is checked and typed at that moment.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

/// <summary>
/// Asks for the kind and path of one report target, for Add and Edit.
/// </summary>
public sealed class TargetPickerForm : Form
{
    private IContainer components;
    private RadioButton mRbFolder;
    private RadioButton mRbDirectory;
    private Label mLblPath;
    private TextBox mTxtPath;
    private Button mBtnOk;
    private Button mBtnCancel;

    /// <summary>
    /// Shows the given kind chosen, Folder for rtNull, and the given path.
    /// </summary>
    public TargetPickerForm(ProviderKind kind, string path)
    {
        InitializeComponent();
        // Any kind other than rtAD, rtNull included, leaves the folder button checked, so exactly
        // one of the two buttons is on.
        mRbDirectory.Checked = kind == ProviderKind.rtAD;
        mRbFolder.Checked = !mRbDirectory.Checked;
        mTxtPath.Text = path;
    }

    /// <summary>
    /// The target of the chosen kind and path.
    /// </summary>
    public ResourceItem Target
    {
        get
        {
            if (mRbDirectory.Checked)
                return new DirectoryProvider(mTxtPath.Text);
            return new FileSystemTarget(mTxtPath.Text);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        mRbFolder = new RadioButton();
        mRbDirectory = new RadioButton();
        mLblPath = new Label();
        mTxtPath = new TextBox();
        mBtnOk = new Button();
        mBtnCancel = new Button();
        SuspendLayout();
        // 
        // mRbFolder
        // 
        mRbFolder.AutoSize = true;
        mRbFolder.Location = new Point(12, 12);
        mRbFolder.Name = "mRbFolder";
        mRbFolder.Size = new Size(54, 17);
        mRbFolder.TabIndex = 0;
        mRbFolder.Text = "Folder";
        mRbFolder.UseVisualStyleBackColor = true;
        // 
        // mRbDirectory
        // 
        mRbDirectory.AutoSize = true;
        mRbDirectory.Location = new Point(120, 12);
        mRbDirectory.Name = "mRbDirectory";
        mRbDirectory.Size = new Size(102, 17);
        mRbDirectory.TabIndex = 1;
        mRbDirectory.Text = "Active Directory";
        mRbDirectory.UseVisualStyleBackColor = true;
        // 
        // mLblPath
        // 
        mLblPath.AutoSize = true;
        mLblPath.Location = new Point(9, 40);
        mLblPath.Name = "mLblPath";
        mLblPath.Size = new Size(287, 13);
        mLblPath.TabIndex = 2;
        mLblPath.Text = "Folder path, or domain/container/... for Active Directory :";
        // 
        // mTxtPath
        // 
        mTxtPath.Location = new Point(12, 58);
        mTxtPath.Name = "mTxtPath";
        mTxtPath.Size = new Size(484, 20);
        mTxtPath.TabIndex = 3;
        // 
        // mBtnOk
        // 
        mBtnOk.DialogResult = DialogResult.OK;
        mBtnOk.Location = new Point(340, 91);
        mBtnOk.Name = "mBtnOk";
        mBtnOk.Size = new Size(75, 23);
        mBtnOk.TabIndex = 4;
        mBtnOk.Text = "OK";
        mBtnOk.UseVisualStyleBackColor = true;
        // 
        // mBtnCancel
        // 
        mBtnCancel.DialogResult = DialogResult.Cancel;
        mBtnCancel.Location = new Point(421, 91);
        mBtnCancel.Name = "mBtnCancel";
        mBtnCancel.Size = new Size(75, 23);
        mBtnCancel.TabIndex = 5;
        mBtnCancel.Text = "Cancel";
        mBtnCancel.UseVisualStyleBackColor = true;
        // 
        // TargetPickerForm
        // 
        AcceptButton = mBtnOk;
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = mBtnCancel;
        ClientSize = new Size(508, 126);
        Controls.Add(mRbFolder);
        Controls.Add(mRbDirectory);
        Controls.Add(mLblPath);
        Controls.Add(mTxtPath);
        Controls.Add(mBtnOk);
        Controls.Add(mBtnCancel);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "TargetPickerForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Target";
        ResumeLayout(false);
        PerformLayout();
    }
}
