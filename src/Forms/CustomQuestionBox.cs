/*
 * Asks a Yes/No question in a modal dialog, using the dialog form of CustomMessageBox.
 */
using DalriZo.UI;

namespace DalriZo.Forms
{
    public static class CustomQuestionBox
    {
        /// <summary>
        /// Shows the question and returns DialogResult.Yes, or DialogResult.No when the user
        /// answers No, presses Escape or closes the window.
        /// </summary>
        public static DialogResult ShowBox(string title, string message)
        {
            using var dialog = new CustomDialogForm(title, message, UiTheme.Primary, "?", true);
            return dialog.ShowDialog() == DialogResult.Yes ? DialogResult.Yes : DialogResult.No;
        }
    }
}
