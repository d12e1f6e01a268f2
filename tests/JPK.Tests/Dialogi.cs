using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace JPK.Tests
{
    /// <summary>
    /// Answers the program's modal message boxes and file dialogs on the UI thread (Mono's own
    /// dialog forms): records each message text, answers with the queued reply (a DialogResult for
    /// a message box, a path for a file dialog, an Action for a modal window of the program) or, with none queued, the first button.
    /// </summary>
    public static class Dialogi
    {
        public static List<string> Komunikaty = new List<string>();
        public static Queue<object> Odpowiedzi = new Queue<object>();
        static Timer zegar;
        const BindingFlags Prywatne = BindingFlags.Instance | BindingFlags.NonPublic;

        public static void Start()
        {
            zegar = new Timer { Interval = 100 };
            zegar.Tick += (s, e) => Odpowiedz();
            zegar.Start();
        }

        public static void Zeruj()
        {
            Komunikaty.Clear();
            Odpowiedzi.Clear();
        }

        static void Odpowiedz()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Visible || f.Tag as string == "odpowiedziano") continue;
                if (f.GetType().Name == "MessageBoxForm")
                {
                    f.Tag = "odpowiedziano";
                    Komunikaty.Add((string)f.GetType().GetField("msgbox_text", Prywatne).GetValue(f));
                    var przyciski = (MessageBoxButtons)f.GetType().GetField("msgbox_buttons", Prywatne).GetValue(f);
                    f.DialogResult = Odpowiedzi.Count > 0 && Odpowiedzi.Peek() is DialogResult ? (DialogResult)Odpowiedzi.Dequeue()
                        : przyciski == MessageBoxButtons.YesNo || przyciski == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
                }
                else if (f.Modal && f.GetType().Namespace == "JPK" && Odpowiedzi.Count > 0 && Odpowiedzi.Peek() is Action<Form>)
                {
                    f.Tag = "odpowiedziano";
                    ((Action<Form>)Odpowiedzi.Dequeue())(f);
                }
                else if (f.GetType().Name == "DialogForm")
                {
                    f.Tag = "odpowiedziano";
                    var dialog = f.GetType().GetField("owner", Prywatne).GetValue(f);
                    if (dialog is FileDialog && Odpowiedzi.Count > 0 && Odpowiedzi.Peek() is string)
                    {
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", Prywatne).GetValue(dialog)).Text = (string)Odpowiedzi.Dequeue();
                        typeof(FileDialog).GetMethod("OnClickOpenSaveButton", Prywatne).Invoke(dialog, new object[] { null, EventArgs.Empty });
                    }
                    else
                    {
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
            }
        }
    }
}
