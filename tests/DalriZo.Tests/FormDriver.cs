/*
 * Test support: drives forms as a user does. A private handler is called by name, and the modal
 * windows it opens are answered from a timer: message boxes with their Yes/OK (or No) button and
 * any other window by the test's own answer (without one, it is left to the program's own code);
 * what the message boxes said is returned ("title: message"; Titles keeps the titles). An async
 * handler's continuations are run on the test thread, and Mono's save dialog is answered with a path.
 */
using System.Reflection;
using DalriZo.Forms;

namespace DalriZo.Tests
{
    public static class FormDriver
    {
        /// <summary>Reads a private field of a form.</summary>
        public static T Get<T>(object form, string field) =>
            (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(form)!;

        /// <summary>Types text into the control held in a private field.</summary>
        public static void Type(object form, string field, string text) => Get<Control>(form, field).Text = text;

        /// <summary>Reads the text of the control held in a private field.</summary>
        public static string Text(object form, string field) => Get<Control>(form, field).Text;

        /// <summary>The titles of the message boxes in a list <see cref="Answer"/> returned.</summary>
        public static List<string> Titles(List<string> shown) => shown.Select(s => s.Substring(0, s.IndexOf(": "))).ToList();

        /// <summary>Windows opened by the innermost running action are answered by that call.</summary>
        private static readonly Stack<List<string>> Active = new();

        /// <summary>Calls a private method of a form (a handler gets null and EventArgs.Empty).</summary>
        public static void Invoke(object form, string method, params object[] args)
        {
            var m = form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                ?? throw new MissingMethodException(method);
            m.Invoke(form, args.Length > 0 ? args : m.GetParameters().Length == 0 ? null : new object?[] { null, EventArgs.Empty });
        }

        /// <summary>Invokes a private method, answering its windows as <see cref="Answer"/> does.</summary>
        public static List<string> Click(object form, string method, Action<Form>? answer = null, params object[] args) =>
            Answer(() => Invoke(form, method, args), answer);

        /// <summary>Calls an async handler and runs its continuations here until it has finished.</summary>
        public static List<string> ClickAsync(Form form, string handler, Action<Form>? answer = null) =>
            Answer(() => TestThreadContext.Use(context =>
            {
                Click(form, handler);
                context.RunUntil(() => !context.Running);
            }), answer);

        /// <summary>Answers Mono's save dialog: types the path as the file name and presses Save.</summary>
        public static void SaveAs(Form dialog, string path)
        {
            IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => All(x).Prepend(x));
            All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text.EndsWith(".csv")).Text = path;
            All(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
        }

        /// <summary>Runs the action, answering each message box with its accept button (its cancel
        /// button when <paramref name="accept"/> is false) and any other modal window with
        /// <paramref name="answer"/> (without one, it is left to the program's own code); returns
        /// "title: message" of each message box shown.</summary>
        public static List<string> Answer(Action action, Action<Form>? answer = null, bool accept = true)
        {
            var shown = new List<string>();
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using var timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => Active.Peek() == shown && f.Modal && f.Visible && seen.Add(f)).ToList())
                {
                    if (f is CustomDialogForm)
                    {
                        shown.Add(f.Text + ": " + Get<Label>(f, "lblMessage").Text);
                        ((IButtonControl)(accept ? f.AcceptButton : f.CancelButton)).PerformClick();
                    }
                    else
                    {
                        answer?.Invoke(f);
                    }
                }
            };
            Active.Push(shown);
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                Active.Pop();
            }
            return shown;
        }
    }
}
