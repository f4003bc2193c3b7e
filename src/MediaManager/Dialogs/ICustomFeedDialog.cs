using System.Windows.Forms;

namespace MediaManager.Dialogs
{
    /// <summary>
    /// A dialog that builds the address of a feed from a web service's choices.
    /// </summary>
    public interface ICustomFeedDialog
    {
        DialogResult ShowDialog();
        DialogResult ShowDialog(IWin32Window owner);
    }
}
