/*
 * Shows a modal message dialog through static overloads that fill in defaults and all funnel into
 * one full Show. The defaults are a "Message" caption, no checkbox text, an OK button, no icon, no
 * mode and the form's own default button. That Show builds an SNMessageBoxForm, applies the
 * checkbox state and any default-button override, and makes the form topmost when there is no
 * usable owner. It then shows the form modally, puts keyboard focus back, and returns the button
 * result, passing the checkbox state back through the ref argument. A separate mapper turns that
 * result into the WinForms DialogResult.
 */
#region Using directives

using System;
using System.Windows.Forms;

using Sony.MediaSoftware.Tools;

#endregion

namespace MediaManager.Dialogs
{
    public class SNMessageBox
    {
        #region METHODS

        #region Show()
        public static SNMessageBoxResult Show(IWin32Window owner, string text)
        {
            // These short overloads show no checkbox, so this local only satisfies the ref
            // parameter and its value after the call is discarded.
            bool fChecked = false;
            return Show(owner, text, "Message", string.Empty, ref fChecked, SNMessageBoxButtons.OK, SNMessageBoxDefaultButton.none, SNMessageBoxIcon.None, SNMessageBoxMode.none);
        }

        public static SNMessageBoxResult Show(IWin32Window owner, string text, string caption)
        {
            bool fChecked = false;
            return Show(owner, text, caption, string.Empty, ref fChecked, SNMessageBoxButtons.OK, SNMessageBoxDefaultButton.none, SNMessageBoxIcon.None, SNMessageBoxMode.none);
        }

        public static SNMessageBoxResult Show(IWin32Window owner, string text, string caption, SNMessageBoxButtons buttons)
        {
            bool fChecked = false;
            return Show(owner, text, caption, string.Empty, ref fChecked, buttons, SNMessageBoxDefaultButton.none, SNMessageBoxIcon.None, SNMessageBoxMode.none);
        }

        public static SNMessageBoxResult Show(IWin32Window owner, string text, string caption, SNMessageBoxButtons buttons, SNMessageBoxIcon icon)
        {
            bool fChecked = false;
            return Show(owner, text, caption, string.Empty, ref fChecked, buttons, SNMessageBoxDefaultButton.none, icon, SNMessageBoxMode.none);
        }

        public static SNMessageBoxResult Show(IWin32Window owner, string text, string caption, SNMessageBoxButtons buttons, SNMessageBoxIcon icon, SNMessageBoxDefaultButton defaultButton)
        {
            bool fChecked = false;
            return Show(owner, text, caption, string.Empty, ref fChecked, buttons, defaultButton, icon, SNMessageBoxMode.none);
        }

        public static SNMessageBoxResult Show(IWin32Window owner, string text, string caption, SNMessageBoxButtons buttons, SNMessageBoxIcon icon, SNMessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            bool fChecked = false;
            return Show(owner, text, caption, string.Empty, ref fChecked, buttons, defaultButton, icon, SNMessageBoxMode.none);
        }

        /// <summary>
        /// The checkbox string goes on as the form's checkbox text, the final checkbox state comes
        /// back through fChecked, and the default button is left to the form.
        /// </summary>
        public static SNMessageBoxResult Show(IWin32Window owner,
            string text,
            string caption,
            string detail,
            string checkbox,
            ref bool fChecked,
            SNMessageBoxButtons buttons,
            SNMessageBoxIcon icon,
            SNMessageBoxMode mode)
        {
            return Show(owner, text, caption, checkbox, ref fChecked, buttons, SNMessageBoxDefaultButton.none, icon, mode);
        }

        public static SNMessageBoxResult Show(IWin32Window owner,
            string text,
            string caption,
            string checkbox,
            ref bool fChecked,
            SNMessageBoxButtons buttons,
            SNMessageBoxDefaultButton defaultButton,
            SNMessageBoxIcon icon,
            SNMessageBoxMode mode)
        {
            // The using block disposes the form on every exit, including an exception thrown while
            // the dialog is up.
            using (SNMessageBoxForm msgBoxForm = new SNMessageBoxForm(text, caption, checkbox, buttons, icon, mode))
            {
                // Seeding from fChecked lets a caller show the checkbox already ticked; the same
                // variable receives the user's final choice after the dialog closes.
                msgBoxForm.Checked = fChecked;

                // Used for overrides only, otherwise use the default configuration,
                // set in the constructor, for default button.
                if (defaultButton != SNMessageBoxDefaultButton.none)
                    msgBoxForm.SetDefaultButton(defaultButton);

                // if the owner is NULL then Windows can make this window the topmost window because the FORM is not set to topmost
                //   if the focus is ever lost then the focus can rebound between windows
                // Long story short. If the owner is NULL then set the FORM to topmost.
                if (owner == null || owner.Handle == IntPtr.Zero)
                    msgBoxForm.TopMost = true;

                // The focused window is captured before the modal loop because closing the dialog
                // can leave focus elsewhere. It is restored only if the handle was non-zero and
                // IsWindow still reports it as a window, since it may have been destroyed while
                // the dialog was open.
                IntPtr savedFocus = NativeWin32.GetFocus();
                msgBoxForm.ShowDialog(owner);
                if (savedFocus != IntPtr.Zero && NativeWin32.IsWindow(savedFocus))
                    NativeWin32.SetFocus(savedFocus);

                // Read after ShowDialog returns, so it reflects what the user left ticked when the
                // dialog closed.
                fChecked = msgBoxForm.Checked;

                // The result is copied into a local before Close and returned afterwards; disposal
                // follows at the end of the using block.
                SNMessageBoxResult result = msgBoxForm.SNMessageBoxResult;
                msgBoxForm.Close();

                return result;
            }
        }

        // this function exists to convert from a SN message box to a WinForms MessageBox
        public static DialogResult DialogResultFromSNMessageBoxResult(SNMessageBoxResult snResult)
        {
            // Each named result maps to the DialogResult of the same name, while None and any
            // value not listed fall through to DialogResult.None.
            switch (snResult)
            {
                case SNMessageBoxResult.Abort:
                    return DialogResult.Abort;
                case SNMessageBoxResult.Cancel:
                    return DialogResult.Cancel;
                case SNMessageBoxResult.Ignore:
                    return DialogResult.Ignore;
                case SNMessageBoxResult.No:
                    return DialogResult.No;
                case SNMessageBoxResult.OK:
                    return DialogResult.OK;
                case SNMessageBoxResult.Retry:
                    return DialogResult.Retry;
                case SNMessageBoxResult.Yes:
                    return DialogResult.Yes;
                case SNMessageBoxResult.None:
                default:
                    return DialogResult.None;
            }

        }

        #endregion

        #endregion
    }
}
