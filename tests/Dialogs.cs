using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

/// <summary>
/// Answers the modal dialogs that a click opens: every message box is read and closed, and every
/// other dialog is given to the next answer that takes it.
/// </summary>
static class Dialogs
{
    const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

    public static List<string> Click(Control control, params Func<Form, bool>[] answers)
    {
        List<string> messages = new List<string>();
        Click(control, messages, answers);
        return messages;
    }

    /// <summary> As Click, keeping the messages shown before the click ends in an exception </summary>
    public static void Click(Control control, List<string> messages, params Func<Form, bool>[] answers)
    {
        Queue<Func<Form, bool>> queue = new Queue<Func<Form, bool>>(answers);
        HashSet<Form> seen = new HashSet<Form>();
        DateTime deadline = DateTime.Now.AddSeconds(30);
        Timer timer = new Timer();
        timer.Interval = 50;
        timer.Tick += delegate
        {
            foreach (Form form in ToList(Application.OpenForms))
            {
                if (!form.Visible || !form.Modal || seen.Contains(form))
                    continue;
                if (DateTime.Now > deadline)
                    form.Close();
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    seen.Add(form);
                    messages.Add((string)form.GetType().GetField("msgbox_text", Private).GetValue(form));
                    form.Close();
                }
                else if (queue.Count > 0 && queue.Peek()(form))
                {
                    seen.Add(form);
                    queue.Dequeue();
                }
            }
        };
        timer.Start();
        try
        {
            if (control is Button)
                ((Button)control).PerformClick();
            else
                typeof(Control).GetMethod("OnClick", Private).Invoke(control, new object[] { EventArgs.Empty });
        }
        finally
        {
            timer.Dispose();
        }
        Assert.True(DateTime.Now <= deadline, "a dialog was left open");
        Assert.Empty(queue);
    }

    /// <summary> Takes the file dialog: enters the path and presses its Open button </summary>
    public static Func<Form, bool> File(string path)
    {
        return delegate(Form form)
        {
            FieldInfo owner = form.GetType().GetField("owner", Private);
            if (owner == null)
                return false;
            FileDialog dialog = (FileDialog)owner.GetValue(form);
            ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Private).GetValue(dialog)).Text = path;
            ((Button)typeof(FileDialog).GetField("openSaveButton", Private).GetValue(dialog)).PerformClick();
            return true;
        };
    }

    /// <summary> Takes a dialog of type T and does what act says with it </summary>
    public static Func<Form, bool> Take<T>(Action<T> act) where T : Form
    {
        return delegate(Form form)
        {
            if (!(form is T))
                return false;
            act((T)form);
            return true;
        };
    }

    /// <summary> Finds a control or other private field of a form by its name </summary>
    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, Private).GetValue(owner);
    }

    static List<Form> ToList(FormCollection forms)
    {
        List<Form> list = new List<Form>();
        foreach (Form form in forms)
            list.Add(form);
        return list;
    }
}
