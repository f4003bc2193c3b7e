namespace MediaManager.Dialogs
{
    public enum SNMessageBoxButtons
    {
        OK, OKCancel, AbortRetryIgnore, RetryCancel, YesNo, YesNoCancel, YesNoDelete,
        YesNoNoToAllCancel, YesYesToAllNoCancel, YesYesToAllNoNoToAllCancel
    }

    public enum SNMessageBoxResult
    {
        None, OK, Cancel, Abort, Retry, Ignore, Yes, No, YesToAll, NoToAll, Delete
    }

    public enum SNMessageBoxIcon
    {
        None, Asterisk, Error, Exclamation, Hand, Information, Question, Warning
    }

    public enum SNMessageBoxDefaultButton
    {
        none, button1, button2, button3, button4, button5
    }

    /// <summary>
    /// Flags. The lowest bit shows the checkbox (SNMessageBoxForm.InitCheckBox); the named
    /// warning modes are all shown with their "do not show again" checkbox.
    /// </summary>
    [System.Flags]
    public enum SNMessageBoxMode : short
    {
        none = 0,
        ChkBoxOn = 1,
        DetailsButton = 2,
        Common = ChkBoxOn | 4,
        ExtraCenter = ChkBoxOn | 8,
        OKBtnCancelBtn = ChkBoxOn | 16,
        WarningOkMode = ChkBoxOn | 32
    }
}
