/*
 * UI tests that drive MainForm through its buttons. Dialogs answers the modal windows each click
 * opens, and reflection reaches the form's private controls. Each test first writes or clears the
 * stored account name and target list in the current user's registry, then opens a new form, which
 * reads that state when it starts. Dispose closes the form and removes both the registry folder
 * and the test's temp folder. Tests run one at a time because they share one registry key and
 * change the process's working folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The jobs of the main window, driven through its buttons and the dialogs they open.
/// </summary>
public class MainFormTests : IDisposable
{
    /// <summary>
    /// The key path is read from MainForm's own private static field, so the tests use the same key
    /// the form reads and writes.
    /// </summary>
    static readonly string RegistryFolder = (string)typeof(MainForm).GetField("RegistryFolder", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own empty folder.
    /// </summary>
    readonly string temp = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "ep" + Guid.NewGuid().ToString("N"))).FullName;
    MainForm form;

    public void Dispose()
    {
        if (form != null)
            form.Dispose();
        // Passing false means a missing key raises no error.
        Registry.CurrentUser.DeleteSubKeyTree(RegistryFolder, false);
        Directory.Delete(temp, true);
    }

    /// <summary> Stores a name and target list as an earlier run would have, or nothing </summary>
    static void Store(string name, string targets)
    {
        Registry.CurrentUser.DeleteSubKeyTree(RegistryFolder, false);
        // Passing null leaves nothing stored, so the form starts as on a first run.
        if (name == null)
            return;
        RegistryKey key = Registry.CurrentUser.CreateSubKey(RegistryFolder);
        key.SetValue("UserTitle", name);
        key.SetValue("SearchedObjects", targets);
        key.Close();
    }

    MainForm Open()
    {
        form = new MainForm();
        form.Show();
        return form;
    }

    T Get<T>(string name)
    {
        return Dialogs.Field<T>(form, name);
    }

    List<string> Click(string button, params Func<Form, bool>[] answers)
    {
        return Dialogs.Click(Get<Button>(button), answers);
    }

    static Func<Form, bool> Pick(ProviderKind kind, string path)
    {
        return Dialogs.Take<TargetPickerForm>(delegate(TargetPickerForm picker)
        {
            // Controls are set through the picker's private fields. Pressing OK closes the dialog
            // with DialogResult.OK, just as a user's click would.
            Dialogs.Field<RadioButton>(picker, kind == ProviderKind.rtAD ? "mRbDirectory" : "mRbFolder").Checked = true;
            Dialogs.Field<TextBox>(picker, "mTxtPath").Text = path;
            Dialogs.Field<Button>(picker, "mBtnOk").PerformClick();
        });
    }

    /// <summary> Each item as text, kind number and type column </summary>
    List<string> Items()
    {
        List<string> items = new List<string>();
        foreach (ListViewItem item in Get<ListView>("listView").Items)
            items.Add(item.Text + "|" + Convert.ToInt32(item.Tag) + "|" + item.SubItems[1].Text);
        return items;
    }

    /// <summary> Takes the file dialog as Dialogs.File does, then runs a program on the chosen path </summary>
    static Func<Form, bool> FileThen(string path, string program, string arguments)
    {
        Func<Form, bool> file = Dialogs.File(path);
        return delegate(Form dialog)
        {
            if (!file(dialog))
                return false;
            // This runs after the dialog has taken the path but before the form writes the report,
            // so the test can replace the report file first.
            Process.Start(program, arguments + path).WaitForExit();
            return true;
        };
    }

    /// <summary>
    /// The label is taken from an instance, so its text is not written into the tests.
    /// </summary>
    static readonly string DirectoryLabel = new DirectoryProvider("corp.example.com").Label();

    [Fact]
    public void StartShowsStoredNameAndTargets()
    {
        // Targets are separated by '#', and kind and path by '~'. As the expected item shows,
        // '^0023' in a stored path reads back as '#'.
        Store(@"CORP\jsmith", "1~/data/a^0023b#2~corp.example.com/Sales");
        Open();
        Assert.Equal(@"CORP\jsmith", Get<TextBox>("txtAccountName").Text);
        Assert.Equal(new[] { "/data/a#b|1|Folder", "corp.example.com/Sales|2|" + DirectoryLabel }, Items());
    }

    [Fact]
    public void StartWithNothingStoredShowsLogonName()
    {
        Store(null, null);
        Open();
        // With nothing stored, the name defaults to USERDOMAIN, a backslash, and the logon name.
        Assert.Equal(Environment.GetEnvironmentVariable("USERDOMAIN") + @"\" + Environment.UserName, Get<TextBox>("txtAccountName").Text);
        Assert.Empty(Items());
    }

    [Fact]
    public void AddedTargetsAndNameSurviveClosingAndReopening()
    {
        Store(null, null);
        Open();
        Get<TextBox>("txtAccountName").Text = "Everyone";
        // The paths contain '#', '~' and '^', so the save must escape its own separators for the
        // items to read back unchanged.
        Click("btnAdd", Pick(ProviderKind.rtFS, "/data/a#b~c^d"));
        Click("btnAdd", Pick(ProviderKind.rtAD, "corp.example.com/x~y"));
        string[] expected = { "/data/a#b~c^d|1|Folder", "corp.example.com/x~y|2|" + DirectoryLabel };
        Assert.Equal(expected, Items());

        // Closing the form and opening a new one checks that both name and targets were kept in
        // the registry.
        form.Close();
        Open();
        Assert.Equal("Everyone", Get<TextBox>("txtAccountName").Text);
        Assert.Equal(expected, Items());
    }

    [Fact]
    public void AddRefusesTargetAlreadyListedOfTheSameKind()
    {
        Store("Everyone", "1~/data/x");
        Open();
        // The duplicate check ignores case but compares only within a kind. The same path as a
        // directory target is accepted without any message.
        Assert.Equal(new[] { ResourceStrings.GetTextDuplicateTarget() }, Click("btnAdd", Pick(ProviderKind.rtFS, "/DATA/X")));
        Assert.Empty(Click("btnAdd", Pick(ProviderKind.rtAD, "/data/x")));
        Assert.Equal(new[] { "/data/x|1|Folder", "/data/x|2|" + DirectoryLabel }, Items());
    }

    [Fact]
    public void EditShowsTheTargetAndChangesKindAndPath()
    {
        Store("Everyone", "1~/data/x");
        Open();
        // Edit acts on the selected item. The picker must open showing that item's kind and path.
        Get<ListView>("listView").Items[0].Selected = true;
        Click("btnOpen", Dialogs.Take<TargetPickerForm>(delegate(TargetPickerForm picker)
        {
            Assert.True(Dialogs.Field<RadioButton>(picker, "mRbFolder").Checked);
            Assert.Equal("/data/x", Dialogs.Field<TextBox>(picker, "mTxtPath").Text);
            Pick(ProviderKind.rtAD, "corp.example.com/Sales")(picker);
        }));
        Assert.Equal(new[] { "corp.example.com/Sales|2|" + DirectoryLabel }, Items());
    }

    [Fact]
    public void EditRefusedAsDuplicateKeepsTheOldKind()
    {
        Store("Everyone", "1~/data/x#2~corp.example.com/Sales");
        Open();
        Get<ListView>("listView").Items[0].Selected = true;
        // The new value differs from the existing directory target only in case. It is refused,
        // and the edited item keeps kind 1 and its old path.
        Assert.Equal(new[] { ResourceStrings.GetTextDuplicateTarget() }, Click("btnOpen", Pick(ProviderKind.rtAD, "corp.example.com/sales")));
        Assert.Equal(new[] { "/data/x|1|Folder", "corp.example.com/Sales|2|" + DirectoryLabel }, Items());
    }

    [Fact]
    public void RemoveDeletesTheSelectedTarget()
    {
        Store("Everyone", "1~/data/x#1~/data/y");
        Open();
        Get<ListView>("listView").Items[0].Selected = true;
        Click("btnDelete");
        Assert.Equal(new[] { "/data/y|1|Folder" }, Items());
        // After a removal, the item that moves up into the removed one's place becomes selected.
        Assert.True(Get<ListView>("listView").Items[0].Selected);
    }

    [Fact]
    public void GenerateWithAnEmptyListWarnsInsteadOfAdding()
    {
        Store("Everyone", "");
        Open();
        // The warning is the only message box, and no picker is opened.
        Assert.Equal(new[] { ResourceStrings.GetTextEmptyTargetList() }, Click("btnGenerate"));
    }

    [Fact]
    public void GenerateWritesTheReportAndOpensIt()
    {
        string folder = Directory.CreateDirectory(Path.Combine(temp, "data")).FullName;
        // The expected rows are the root folder and its two subfolders.
        string[] rows = { folder, Directory.CreateDirectory(Path.Combine(folder, "a")).FullName, Directory.CreateDirectory(Path.Combine(folder, "b")).FullName };
        string report = Path.Combine(temp, "report.html");
        Store("Everyone", "1~" + folder);
        Open();

        List<string> messages = new List<string>();
        // Record.Exception lets the test go on when opening the finished report throws. The
        // messages list still holds the boxes shown before that.
        Exception opening = Record.Exception(delegate { Dialogs.Click(Get<Button>("btnGenerate"), messages, Dialogs.File(report)); });

        // Mono finds no program here to hand the report to, so opening it fails once it is written.
        Assert.True(opening == null || opening is Win32Exception, Convert.ToString(opening));
        Assert.Equal(new[] { string.Format(ResourceStrings.GetTextReportFinished(), "Everyone") }, messages);
        string html = File.ReadAllText(report);
        Assert.Contains(string.Format(ResourceStrings.GetTextScopedFolder(), "Everyone"), html);
        Assert.Contains(string.Format(ResourceStrings.GetStrLogEPFormatResourceMark(), "Folder", folder), html);
        foreach (string row in rows)
            Assert.Matches(">" + Regex.Escape(row) + "[:<]", html);
        Assert.EndsWith(ResourceStrings.GetTextLogEndMark(), html.TrimEnd());
    }

    [Fact]
    public void GenerateWithAccumulateCheckedAddsToTheExistingReport()
    {
        string report = Path.Combine(temp, "report.html");
        Store("Everyone", "1~" + temp);
        Open();
        // The first run, unchecked, writes a new report. The second, checked, adds to it.
        foreach (bool accumulate in new[] { false, true })
        {
            Get<CheckBox>("btnAccumulate").Checked = accumulate;
            Record.Exception(delegate { Click("btnGenerate", Dialogs.File(report)); });
        }

        string start = ResourceStrings.GetTextLogEffectivePermsForMark() + string.Format(ResourceStrings.GetTextScopedFolder(), "Everyone");
        // An empty first part means the file starts with a report, and three parts mean exactly
        // two reports. The first is of the scope type and ends with the end mark. The second is of
        // the effective type.
        string[] reports = File.ReadAllText(report).Split(new[] { start }, StringSplitOptions.None);
        Assert.Equal("", reports[0]);
        Assert.Equal(3, reports.Length);
        Assert.Contains(ResourceStrings.GetTextLogTypeScopeMark(), reports[1]);
        Assert.EndsWith(ResourceStrings.GetTextLogEndMark(), reports[1].TrimEnd());
        Assert.Contains(ResourceStrings.GetTextLogTypeEffsMark(), reports[2]);
    }

    [Fact]
    public void GenerateCancelledFromTheProgressDialogSaysSoAndOpensNothing()
    {
        Store("Everyone", "1~" + temp);
        Open();
        // The report is made a named pipe once the file dialog has closed: writing it then waits
        // until the pipe is read, so Cancel always comes first.
        string report = Path.Combine(temp, "report.html");
        // The picker step makes the pipe, then Cancel is pressed on the progress dialog while the
        // writer is blocked.
        List<string> messages = Click("btnGenerate", FileThen(report, "mkfifo", ""), Dialogs.Take<ProgressForm>(delegate(ProgressForm progress)
        {
            Dialogs.Field<Button>(progress, "mBtnCancel").PerformClick();
        }));
        Assert.Equal(new[] { ResourceStrings.GetTextReportCancelled() }, messages);
        // Reading the pipe releases the blocked writer. Even after Cancel, the report still ends
        // with the end mark.
        using (StreamReader pipe = new StreamReader(new FileStream(report, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            Assert.EndsWith(ResourceStrings.GetTextLogEndMark(), pipe.ReadToEnd().TrimEnd());
    }

    [Fact]
    public void GenerateOntoAFullDiskSaysSoAndLeavesTheReportFree()
    {
        // Forty targets give more rows than the writer holds, so writing fails before the report
        // ends, and the report's folder is deep enough that the row telling of that failure fails
        // too. The report is made a link to /dev/full once the file dialog has closed.
        string targets = "1~" + temp;
        // Forty copies of the same folder as targets.
        for (int i = 1; i < 40; i++)
            targets += "#1~" + temp;
        Store("Everyone", targets);
        Open();
        string folder = temp;
        foreach (char name in "abcd")
            folder = Directory.CreateDirectory(Path.Combine(folder, new string(name, 250))).FullName;
        string report = Path.Combine(folder, "report.html");
        List<string> messages = Click("btnGenerate", FileThen(report, "ln", "-s /dev/full "));
        // Two boxes are expected: the failure message, then the cancelled notice.
        Assert.Equal(2, messages.Count);
        Assert.StartsWith(ResourceStrings.GetTextFailedProcess(), messages[0]);
        Assert.Equal(ResourceStrings.GetTextReportCancelled(), messages[1]);
        // Opening with FileShare.None throws while any other handle is still open on the report,
        // so this checks the form released it.
        using (new FileStream(report, FileMode.Open, FileAccess.Write, FileShare.None))
        {
        }
    }

    [Fact]
    public void LinksOpenTheirAddresses()
    {
        Store("Everyone", "");
        Open();
        Dictionary<string, string> links = new Dictionary<string, string>();
        links.Add("llbAboutScriptor", ResourceStrings.GetTextScriptorLink());
        links.Add("llbAboutAutoaccessManager", ResourceStrings.GetTextAutoaccessManagerLink());
        links.Add("llbFaq", ResourceStrings.GetTextFaqLink());
        links.Add("llbAboutScriptorX", ResourceStrings.GetTextScriptorXLink());
        links.Add("llbAboutPowerShellManagementLibrary", ResourceStrings.GetTextPowerShellManagementLibraryLink());
        // Under Mono, starting an address first looks for a program of that name in the working
        // folder: one is put there for each address, and it notes that it was started.
        string opened = Path.Combine(temp, "opened");
        foreach (string address in links.Values)
        {
            // Collapsing "//" to "/" turns each address into a nested path under the temp folder.
            string program = Path.Combine(temp, address.Replace("//", "/"));
            Directory.CreateDirectory(Path.GetDirectoryName(program));
            File.WriteAllText(program, "#!/bin/sh\necho \"$0\" >> " + opened + "\n");
            Process.Start("chmod", "+x " + program).WaitForExit();
        }

        string previous = Environment.CurrentDirectory;
        // The working folder is switched so that starting an address finds the scripts written
        // above. The finally block restores it for later tests.
        Environment.CurrentDirectory = temp;
        try
        {
            foreach (string link in links.Keys)
            {
                LinkLabel label = Get<LinkLabel>(link);
                // The FAQ label is fired through OnLinkClicked with its first link, rather than
                // through a click.
                if (link == "llbFaq")
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(label.Links[0]) });
                else
                    Dialogs.Click(label);
            }
        }
        finally
        {
            Environment.CurrentDirectory = previous;
        }
        // The programs run on their own, so this polls up to 100 times at 100 ms each, about ten
        // seconds, until every script has written its line.
        for (int wait = 0; wait < 100 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < links.Count); wait++)
            Thread.Sleep(100);

        List<string> expected = new List<string>();
        foreach (string address in links.Values)
            expected.Add(Path.Combine(temp, address));
        List<string> actual = new List<string>(File.ReadAllLines(opened));
        // Sorting both lists makes the check independent of the order in which the scripts
        // finished.
        expected.Sort();
        actual.Sort();
        Assert.Equal(expected, actual);
    }
}
