/*
 * Writes a text report of an access scan to a file while a modal progress dialog is shown.
 * ShowProgress opens the dialog, and the dialog's Shown event starts WriteLog on a new thread.
 * WriteLog opens the writer, writes the header and runs scanner.Scan with this object as the
 * ILogSink, so the scanner's callbacks write resource headings, entries, errors and group lists
 * through Out. The flags firstResource, resourceStarted and alternate carry state between those
 * callbacks; they choose the separator marks and switch row numbers between 1 and 2. When Scan
 * returns, the dialog closes with OK; when it throws, it closes with Cancel.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

sealed class LogWriter : ILogSink
{
    string logPath;
    string accountName;
    ResourceItem[] resources;
    AccessScanner scanner;
    bool scopeOnly;
    /// <summary>
    /// True from a resource heading until the first entry or error under it; OnLogEPResource uses
    /// it to choose which mark ends the previous resource.
    /// </summary>
    bool resourceStarted;
    ProgressForm progressForm;
    /// <summary>
    /// Selects row number 2 when true and 1 when false; each entry or error flips it, and every
    /// resource heading resets it.
    /// </summary>
    bool alternate;
    /// <summary>
    /// Keeps any end mark from being written before the first resource heading.
    /// </summary>
    bool firstResource;
    /// <summary>
    /// Assigned only for the duration of WriteLog and read through Out by every callback.
    /// </summary>
    StreamWriter writer;

    public LogWriter(string logPath, bool scopeOnly, string accountName, ResourceItem[] resources)
    {
        resourceStarted = false;
        firstResource = true;
        alternate = false;

        this.logPath = logPath;
        this.accountName = accountName;
        this.resources = resources;
        scanner = new AccessScanner();
        progressForm = new ProgressForm();
        this.scopeOnly = scopeOnly;
    }

    public void WriteLog()
    {
        try
        {
            string header = ResourceStrings.GetTextLogEffectivePermsForMark() + String.Format(ResourceStrings.GetTextScopedFolder(), accountName);
            // Appends to an existing file at logPath when accumulating (scopeOnly false), and
            // overwrites it otherwise.
            writer = new StreamWriter(logPath, !scopeOnly, Encoding.UTF8);
            using (writer)
            {
                Out.WriteLine(header);
                // Scan reports back through the ILogSink methods below, which write through Out,
                // so writer must be assigned before this call.
                scanner.Scan(accountName, scopeOnly, resources, this);

                // The end-of-resource mark is written even when no resource was reported.
                Out.WriteLine(ResourceStrings.GetTextLogEORMark());
                Out.WriteLine(ResourceStrings.GetTextLogEndMark());
            }

            progressForm.CloseWithSuccess();
        }
        catch (Exception ex)
        {
            // Any failure, cancellation included, ends here; the using block has already closed
            // the writer, so the file is not left open.
            MessageBox.Show(ResourceStrings.GetTextFailedProcess() + ex.Message, ResourceStrings.GetTextEffectivePermAnalyzer(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            progressForm.CloseWithFailure();
        }

        // After the run Out returns null.
        writer = null;
    }

    /// <summary>
    /// Starts WriteLog on its own thread once the dialog is shown, so that the dialog is there to be
    /// closed with the result.
    /// </summary>
    public int ShowProgress()
    {
        // ShowDialog returns OK after CloseWithSuccess, and Cancel after CloseWithFailure or the
        // Cancel button; closing the dialog does not stop the worker thread.
        progressForm.Shown += delegate { new Thread(new ThreadStart(WriteLog)).Start(); };
        return (int)progressForm.ShowDialog();
    }

    public void Finish()
    {
        // Finish only forwards to scanner.Cancel; it does not touch the writer or the dialog.
        scanner.Cancel();
    }

    void ILogSink.OnLogEPResource(ResourceItem item)
    {
        StreamWriter output = Out;
        // Example: resource A with two entries, then resource B. A gets no leading mark, and its
        // first entry clears resourceStarted, so the end-of-resource mark goes before B. Had A no
        // entries or errors, resourceStarted would still be true, and the next-resource mark
        // formatted with accountName would go before B.
        if (firstResource)
            firstResource = false;
        else if (!resourceStarted)
            output.WriteLine(ResourceStrings.GetTextLogEORMark());
        else
            output.WriteLine(String.Format(ResourceStrings.GetTextLogEPNextResourceMark(), accountName));

        string _line = String.Format(ResourceStrings.GetStrLogEPFormatResourceMark(), item.Label(), item.GetPath());
        output.WriteLine(_line);

        resourceStarted = true;
        alternate = false;
    }

    void ILogSink.OnLogEPEntry(AccessNode node, AccessNode.AccessEntry entry)
    {
        StreamWriter output = Out;
        if (resourceStarted)
        {
            output.WriteLine(ResourceStrings.GetTextEPEntryMarkSeparate());
            resourceStarted = false;
        }

        int row = alternate ? 2 : 1;
        string account = String.Empty;
        // Marked entries show the machine-account text instead of their own account name.
        if (entry.IsMarked())
            account = ResourceStrings.GetTextEPEntryMachineAccountNameOption();
        else
            account = entry.AccountName();
        // Resolved names are appended comma-separated, so names G1 and G2 give "X member of G1,
        // G2".
        if (entry.GetResolvedNames() != null)
        {
            account += " member of ";
            for (int i = 0; i < entry.GetResolvedNames().Length; ++i)
            {
                account += entry.GetResolvedNames()[i];
                if (i != entry.GetResolvedNames().Length - 1) account += ", ";
            }
        }
        string rights = entry.RightsDescription();
        // Both suffixes can apply, giving for example "Read (denied) (inherited)".
        if (!entry.IsAllow())
            rights += " (denied)";
        if (entry.IsInherited())
            rights += " (inherited)";

        // The format gets row at positions 0, 2 and 4, with node name, rights and account at 1, 3
        // and 5.
        string _line = String.Format(ResourceStrings.GetStrLogEPEntryFormatMark(), row, node.Name(), row, rights, row, account);
        output.WriteLine(_line);

        alternate = !alternate;
    }

    void ILogSink.OnLogError(string err)
    {
        StreamWriter output = Out;
        // An error under a resource closes its heading the same way an entry does and takes the
        // next alternating row number.
        if (resourceStarted)
        {
            output.WriteLine(ResourceStrings.GetTextEPEntryMarkSeparate());
            resourceStarted = false;
        }

        int row = alternate ? 2 : 1;
        string _line = String.Format(ResourceStrings.GetStrLogErrorFormat(), row, err);
        output.WriteLine(_line);

        alternate = !alternate;
    }

    void ILogSink.OnUpdateProgress(string status)
    {
        progressForm.SetStatus(status);
    }

    void ILogSink.OnLogGroupMembership(string[] groups)
    {
        // Sorts the caller's array in place.
        Array.Sort(groups);

        string _line = String.Format(ResourceStrings.GetStrLogGroupMembershipFormatMark(), accountName);
        // Group rows go 1, 2, 1, ... starting at 1, apart from the alternate field, and the whole
        // block is written with one WriteLine.
        int row = 1;
        foreach (string group in groups)
        {
            _line += String.Format(ResourceStrings.GetStrLogGroupMembershipEntryFormat(), row, group);
            row = (row == 1) ? 2 : 1;
        }
        // Uses the scope mark when scopeOnly is true and the other type mark otherwise.
        _line += String.Format(ResourceStrings.GetStrLogGroupMembershipFormatMarkEnd(), accountName, scopeOnly ? ResourceStrings.GetTextLogTypeScopeMark() : ResourceStrings.GetTextLogTypeEffsMark());

        {
            StreamWriter output = Out;
            output.WriteLine(_line);
        }
    }
    /// <summary>
    /// Null outside WriteLog, so the callbacks can write only while a run is in progress.
    /// </summary>
    private StreamWriter Out
    {
        get
        {
            return writer;
        }
    }
}
