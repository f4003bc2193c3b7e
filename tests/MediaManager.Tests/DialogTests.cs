/*
 * Drives the message box and the string-request dialog through their real forms inside Ui.Run.
 * Each Ui.WhenShown call is handed the steps that press or fill the dialog's controls, and it
 * comes before the modal Show or ShowDialog it belongs to. The asserts then check what that call
 * returned. Both classes are in the "GUI" collection, so xUnit runs them one after another and
 * never in parallel with other tests of that collection.
 */
using System.Windows.Forms;
using MediaManager;
using MediaManager.Dialogs;
using Xunit;

namespace MediaManager.Tests
{
    [Collection("GUI")]
    public class SNMessageBoxTests
    {
        [Fact]
        public void Show_ReturnsTheClickedButton_AndEnterTakesTheDefault()
        {
            Ui.Run(() =>
            {
                // Enter presses the default button: button2 of Yes/No/Cancel is "No".
                Ui.WhenShown<SNMessageBoxForm>(f => f.AcceptButton.PerformClick());
                SNMessageBoxResult viaDefault = SNMessageBox.Show(null, "Delete these files?", "Media Manager",
                    SNMessageBoxButtons.YesNoCancel, SNMessageBoxIcon.Question, SNMessageBoxDefaultButton.button2);
                Assert.Equal(SNMessageBoxResult.No, viaDefault);

                // A click on a named button gives its result, and the checkbox state comes back.
                bool doNotShow = false;
                // The checkbox and button are looked up by control name, so renaming chkBox or
                // btnYesToAll in the form breaks this step.
                Ui.WhenShown<SNMessageBoxForm>(f =>
                {
                    ((CheckBox)Ui.Find(f, "chkBox")).Checked = true;
                    ((Button)Ui.Find(f, "btnYesToAll")).PerformClick();
                });
                // This overload takes the checkbox text and a ref bool. doNotShow goes in false,
                // and the assert below expects it to come back true because the box was ticked
                // before the click.
                SNMessageBoxResult clicked = SNMessageBox.Show(null, "Replace the file?", "Media Manager", string.Empty,
                    "Do not show this again", ref doNotShow, SNMessageBoxButtons.YesYesToAllNoCancel, SNMessageBoxIcon.Question, SNMessageBoxMode.Common);
                Assert.Equal(SNMessageBoxResult.YesToAll, clicked);
                Assert.True(doNotShow);

                // Closing without a button (Escape maps to Cancel) keeps the Cancel result.
                Ui.WhenShown<SNMessageBoxForm>(f => f.CancelButton.PerformClick());
                Assert.Equal(SNMessageBoxResult.Cancel, SNMessageBox.Show(null, "Retry the copy?", "Media Manager", SNMessageBoxButtons.RetryCancel));
            });
        }
    }

    [Collection("GUI")]
    public class RequestStringDlgTests
    {
        [Fact]
        public void ShowDialog_ReturnsTypedText_AndRefusesWhatTheCheckRefuses()
        {
            Ui.Run(() =>
            {
                using (RequestStringDlg dlg = new RequestStringDlg())
                {
                    dlg.TitleText = "Name Device";
                    dlg.MessageText = "Type a unique name for the device";
                    // The callers validate on every change (GaugeCtrl: 1 to 20 characters).
                    dlg.textInputBox.TextChanged += delegate
                    {
                        // By this rule the 31-character text typed below fails and the 9-character
                        // "MY PLAYER" passes.
                        bool valid = dlg.TextInput.Length >= 1 && dlg.TextInput.Length <= 20;
                        dlg.ShowBalloonTip(valid ? string.Empty : "Please enter a valid volume label");
                        dlg.TextValid = valid;
                    };
                    bool stillOpenAfterRefusal = false;
                    Ui.WhenShown<RequestStringDlg>(f =>
                    {
                        f.textInputBox.Text = "A NAME FAR TOO LONG FOR A LABEL";
                        f.AcceptButton.PerformClick();
                        // DoEvents lets the messages queued by the click run before Visible is
                        // read, so the flag shows the dialog's state after the refused click.
                        Application.DoEvents();
                        stillOpenAfterRefusal = f.Visible;
                        f.textInputBox.Text = "MY PLAYER";
                        f.AcceptButton.PerformClick();
                    });
                    // ShowDialog returns only after the second click closes the dialog. The
                    // asserts then check the refusal, the OK result and the accepted text.
                    DialogResult result = dlg.ShowDialog();
                    Assert.True(stillOpenAfterRefusal);
                    Assert.Equal(DialogResult.OK, result);
                    Assert.Equal("MY PLAYER", dlg.TextInput);
                }
            });
        }
    }
}
