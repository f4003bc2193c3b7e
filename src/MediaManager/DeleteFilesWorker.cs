using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using MediaManager.Configuration;
using MediaManager.Cache;
using MediaManager.Dialogs;
using MediaManager.Library;
using MediaManager.GUI;

using static Sony.MediaSoftware.Tools.ShellHelper;

namespace MediaManager
{
	/// <summary>
	/// Sends files and folders to the recycle bin, falling back to a permanent delete, and asks the
	/// user to abort, retry or ignore on each failure.
	/// </summary>
	public class DeleteFilesWorker : JobBase
	{
		#region Enums
		private delegate DialogResult QueryUserOnErrorDelegate(string msgStr);		
		#endregion // Enums

		#region Fields
		private string[] m_filePaths=null;
		private IntPtr m_MainFormHwnd=IntPtr.Zero;
		#endregion // Fields

		#region Constructors
		public DeleteFilesWorker(string id, ISynchronizeInvoke delegateInvokeContext, 
								string[] filePaths, IntPtr hwnd):base(id, delegateInvokeContext)
		{
			m_filePaths=filePaths;
			ProgressTime=TimeSpan.FromSeconds(0.25);
			m_MainFormHwnd=hwnd;
			Priority=ThreadPriority.Normal;
		}
		#endregion // Constructors

		#region Methods
		private DialogResult QueryUserOnError(string msgStr)
		{
			// DelegateContext is cast to Control as the dialog owner; this runs on the UI thread
			// through DoUIInvoke.
			SNMessageBoxResult result=SNMessageBox.Show((Control)DelegateContext, msgStr, Application.ProductName, SNMessageBoxButtons.AbortRetryIgnore, SNMessageBoxIcon.Exclamation);
			return SNMessageBox.DialogResultFromSNMessageBoxResult(result);
		}

		public override void DoProcess()
		{
			for (int idx=0; idx<m_filePaths.Length; ++idx)
			{
				if (m_status!=EJobStatus.Inprogress)
			{
					return;
				}
				// Progress counts the current item, e.g. item 0 of 4 shows 25%.
				ProgressPercentage=(idx+1)*100.0f/m_filePaths.Length;
				ProgressUpdate();
				string file=m_filePaths[idx] as string;
				if (!String.IsNullOrEmpty(file))
				{
					try
					{
						bool recycled=false;
						if (File.Exists(file))
						{
							recycled=Recycle.RecycleFile(file, m_MainFormHwnd);
							if (!recycled)
							{
								if (File.Exists(file))
								{
									// Recycle fails for a few files that can't be recycled so just delete them
									File.Delete(file);
								}
							}
						}
						else if (Directory.Exists(file))
						{
							recycled=Recycle.RecycleFolder(file, m_MainFormHwnd);
							if (!recycled)
							{
								// Recycle fails to recycle a folder if it is Read Only so first delete any files
								// Also can't recycle top level folder so need to delete
								recycled=Recycle.RecycleFile(file+"\\*.*");
								if (Directory.Exists(file))
								{
									Directory.Delete(file, true);
								}
							}
						}
						// Delete sync results (if any) for this deleted file/folder
						// this is necessary to prevent future attempt to Sync this possibly missing file
						ViewCtrl.DeviceSyncQueueDelete(file);
						// Update library for removed files
						MediaItem mediaItem=MediaItem.Library.FindBySrcFilePath(file);
						if (mediaItem!=null)
						{
							MediaItem.Library.Remove(mediaItem);
						}
					}
					catch(Exception ex)
					{
						string msgStr=String.Format(ResourceMgr.Main.Localized("CannotDelete_0_1"), file, ex.Message);
						// The dialog is marshalled to the UI thread and blocks this worker until
						// the user answers.
						DialogResult result=(DialogResult)DoUIInvoke(new QueryUserOnErrorDelegate(QueryUserOnError), new Object[]{msgStr});
						if (result==DialogResult.Abort)
						{
							// Setting the status ends the loop at the next check.
							m_status=EJobStatus.UserAbort;
						}
						else if (result==DialogResult.Retry)
						{
							// Stepping back makes the loop retry the same path; retrying can
							// repeat as long as the user keeps choosing Retry.
							idx-=1;
						}
					}
				}
			}
		}
		#endregion // Methods
	}
} // MediaManager
