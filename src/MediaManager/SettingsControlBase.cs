/*
 * Base user control for settings pages: subclasses raise Changed or ResetAppState through the
 * public On methods and can override the empty SetupControlsPerFocus hook.
 */
using System;
using System.Windows.Forms;

namespace MediaManager
{
	public class SettingsControlBase : System.Windows.Forms.UserControl
	{
		public event EventHandler Changed;
		public event EventHandler ResetAppState;

		public void OnChanged(EventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		public void OnResetAppState(EventArgs e)
		{
			if (ResetAppState != null)
				ResetAppState(this, e);
		}

		public virtual void SetupControlsPerFocus()
		{
		}
	}
}
