/*
 * Test support: drives a form as a user does, by typing into its boxes and calling its private
 * handlers, while a timer answers the modal windows the call opens and records what they said.
 */
using System.Reflection;
using DalriZo.Forms;

namespace DalriZo.Tests
{
    public static class FormDriver
    {
        /// <summary>Windows opened by the innermost running call are answered by that call.</summary>
        private static readonly Stack<List<string>> Active = new();

        /// <summary>Reads a private field of a form.</summary>
        public static T Get<T>(object form, string field) =>
            (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(form)!;

        /// <summary>Puts text into a control held in a private field.</summary>
        public static void Type(object form, string field, string text) => Get<Control>(form, field).Text = text;

        /// <summary>Calls a private method of a form (a handler gets null and EventArgs.Empty),
        /// answering each message box with its accept button and any other modal window with
        /// <paramref name="answer"/>; returns "title: message" of each message box shown.</summary>
        public static List<string> Click(object form, string method, Action<Form>? answer = null, params object[] args)
        {
            var m = form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                ?? throw new MissingMethodException(method);
            return Answer(() => m.Invoke(form, args.Length > 0 ? args : m.GetParameters().Length == 0 ? null : new object?[] { null, EventArgs.Empty }), answer);
        }

        /// <summary>Runs act, answering the modal windows it opens as Click does.</summary>
        public static List<string> Answer(Action act, Action<Form>? answer = null)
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
                        ((IButtonControl)f.AcceptButton).PerformClick();
                    }
                    else
                    {
                        answer!(f);
                    }
                }
            };
            Active.Push(shown);
            timer.Start();
            try
            {
                act();
            }
            finally
            {
                Active.Pop();
            }
            return shown;
        }
    }
}
