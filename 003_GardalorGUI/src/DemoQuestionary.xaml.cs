/*
 * Shows the questionnaire bound to its own AnswerModel. On button click it sends the answer inside
 * a wait dialog, offers a retry after each failure, and then closes the host window.
 */
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    public partial class DemoQuestionary : UserControl
    {
        private readonly AnswerModel _model = new AnswerModel();

        public DemoQuestionary()
        {
            InitializeComponent();
            DataContext = _model;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The loop repeats only when a send fails and the user confirms the retry prompt. A
            // success or a declined retry ends it.
            var needRepeat = true;

            while (needRepeat)
            {
                needRepeat = false;
                using (var waitDialog = new WaitDialog(this, Localization.Strings.GUI.DemoQuestionary.WaitWindowText, host => _model.SendAnswerOnServerAndWait()))
                {
                    waitDialog.Run();

                    // A null Result, or false from SendAnswerOnServerAndWait, is treated as
                    // failure.
                    if (waitDialog.Result != null && (bool) waitDialog.Result)
                    {
                        GUIcommon.ShowInfo(this, Localization.Strings.GUI.DemoQuestionary.SendSucces);
                    }
                    else if (GUIcommon.ConfirmDlg(this, Localization.Strings.GUI.DemoQuestionary.SendErrorOccured))
                    {
                        needRepeat = true;
                    }
                }
            }

            // The enclosing Window is closed whether the answer was sent or the user gave up.
            GUIcommon.FindAncestor<Window>(this).Close();
        }
    }
}
