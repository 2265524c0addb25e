/*
 * Modal dialog with a marquee bar, a status label and a Cancel button, driven from a worker
 * thread. SetStatus, CloseWithSuccess and CloseWithFailure do nothing while the form is hidden;
 * otherwise they marshal onto the UI thread with Invoke. The result is OK only through SetSuccess;
 * failure and the Cancel button give Cancel.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

public sealed class ProgressForm : Form
{
    private string mCurText;
    private IContainer components;
    private ProgressBar mProgressBar;
    private Button mBtnCancel;
    private Label mLblCurPath;

    public ProgressForm()
    {
        InitializeComponent();
        mCurText = String.Empty;
    }

    public void CloseWithSuccess()
    {
        if (Visible) Invoke(new EventHandler(SetSuccess));
    }

    public void CloseWithFailure()
    {
        if (Visible) Invoke(new EventHandler(delegate(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }));
    }

    public void SetStatus(string status)
    {
        if (Visible)
        {
            // The status is stored in a field because the EventHandler passed to Invoke carries no
            // status argument; UpdateCurLabel reads it on the UI thread.
            mCurText = status;
            Invoke(new EventHandler(UpdateCurLabel));
        }
    }

    void ButtonCancelClicked(object sender, EventArgs e)
    {
        Close();
    }

    void SetSuccess(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
        Close();
    }

    void UpdateCurLabel(object sender, EventArgs e)
    {
        mLblCurPath.Text = mCurText;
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
        ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressForm));
        mProgressBar = new ProgressBar();
        mBtnCancel = new Button();
        mLblCurPath = new Label();
        SuspendLayout();
        // 
        // mProgressBar
        // 
        mProgressBar.Location = new Point(12, 24);
        mProgressBar.MarqueeAnimationSpeed = 10;
        mProgressBar.Name = "mProgressBar";
        mProgressBar.Size = new Size(484, 23);
        mProgressBar.Style = ProgressBarStyle.Marquee;
        mProgressBar.TabIndex = 2;
        // 
        // mBtnCancel
        // 
        mBtnCancel.DialogResult = DialogResult.Cancel;
        mBtnCancel.Location = new Point(421, 79);
        mBtnCancel.Name = "mBtnCancel";
        mBtnCancel.Size = new Size(75, 23);
        mBtnCancel.TabIndex = 3;
        mBtnCancel.Text = "Cancel";
        mBtnCancel.UseVisualStyleBackColor = true;
        mBtnCancel.Click += new EventHandler(ButtonCancelClicked);
        // 
        // mLblCurPath
        // 
        mLblCurPath.AutoEllipsis = true;
        mLblCurPath.Location = new Point(9, 52);
        mLblCurPath.Name = "mLblCurPath";
        mLblCurPath.Size = new Size(487, 16);
        mLblCurPath.TabIndex = 1;
        mLblCurPath.Text = "Processing...";
        // 
        // ProgressForm
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        CancelButton = mBtnCancel;
        ClientSize = new Size(508, 114);
        Controls.Add(mLblCurPath);
        Controls.Add(mBtnCancel);
        Controls.Add(mProgressBar);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Icon = (Icon)resources.GetObject("$this.Icon");
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "ProgressForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Processing";
        ResumeLayout(false);
    }
}
