/*
 * Converts an .xls workbook into an .htm file by driving an installed Excel through late-bound COM
 * automation, and offers the transcoding framework a single fixed "HTML" template. DoProcess
 * checks IsEnabled, which rests on the cached registry lookup in ExcelVersion, deletes any
 * existing destination and then picks one of two nearly identical save routines by major version.
 * Each routine starts Excel, opens the source and saves it as HTML, then closes and quits in a
 * finally block, reporting progress in seven steps through ReportProgress. The version and install
 * language are static, so all instances share one lookup once it succeeds.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;
using Microsoft.Win32;
using MediaManager.GUI;

namespace MediaManager
{
	/// <summary>
	/// xls -> htm
	/// </summary>
	public sealed class TranscodeExcelToHtml : TranscodeBase
	{
		#region Member Functions

		/// <summary>
		///    Gets a value indicating whether [is enabled].
		/// </summary>
		/// <value><c>true</c> if [is enabled]; otherwise, <c>false</c>.</value>
		public override bool IsEnabled {
			get {
				// ExcelVersion yields major 11 or 10 when an Excel key was found and 0.0
				// otherwise, so this is true exactly when one of those keys exists; while nothing
				// is cached, each read searches the registry again.
				bool retval = false;
				System.Version version = ExcelVersion;
				if (11 == version.Major || 10 == version.Major) {
					retval = true;
				}
				return retval;
			}
		}

		/// <summary>
		/// Gets the template count.
		/// </summary>
		/// <value>The template count.</value>
		public override int TemplateCount {
			// There is one template, and the index-based methods below accept only index 0.
			get { return 1; }
		}


		/// <summary>
		/// Gets the template ID.
		/// </summary>
		/// <value></value>
		public override string TemplateID {
			get {
				return "HTML";
			}
			// The setter never changes state, because the getter always returns "HTML"; any other
			// value, compared without regard to case, only logs a warning.
			set {
				if (!value.Equals("HTML", StringComparison.OrdinalIgnoreCase)) {
					if (m_log.IsWarnEnabled) m_log.Warn("Unable to set TemplateID to " + value);
				}
			}
		}

		/// <summary>
		/// Gets the template ID.
		/// </summary>
		/// <param name="idx">The index.</param>
		/// <returns></returns>
		public override string GetTemplateID(int idx) {
			// Index 0 is the only valid template; any other index, negatives included, gets an
			// empty string rather than an exception.
			if (idx != 0) return string.Empty;
			return "HTML";
		}

		/// <summary>
		/// Gets the name of the template.
		/// </summary>
		/// <param name="idx">The index.</param>
		/// <returns></returns>
		public override string GetTemplateName(int idx) {
			if (idx != 0) return string.Empty;
			return "HTML";
		}

		/// <summary>
		/// Gets the bitrate for the template.
		/// </summary>
		/// <param name="idx">The index.</param>
		/// <returns></returns>
		public override int GetTemplateBitrate(int idx) {
			// HTML output has no bitrate, so every index reports 0.
			return 0;
		}

		/// <summary>
		/// Gets the template idx.
		/// </summary>
		/// <value>The template idx.</value>
		public override int GetTemplate() {
			return 0;
		}

		/// <summary>
		/// Gets the bitrate.
		/// </summary>
		/// <value>The bitrate.</value>
		public override int GetBitrate() {
			return 0;
		}

		/// <summary>
		/// Sets the template.
		/// </summary>
		/// <param name="idx">The index.</param>
		/// <returns></returns>
		public override bool SetTemplate(int idx) {
			// Only index 0 succeeds, and nothing is stored because there is a single template.
			if (idx != 0) return false;
			return true;
		}

		/// <summary>
		/// Sets the template.
		/// </summary>
		/// <param name="uniqueID">The unique ID.</param>
		/// <returns></returns>
		public override bool SetTemplate(string uniqueID) {
			// This overload accepts the ID "HTML" returned by GetTemplateID.
			if (!(uniqueID == "HTML")) return false;
			return true;
		}

		/// <summary>
		/// Determines whether this instance can process the specified source path.
		/// </summary>
		/// <param name="srcPath">The source path.</param>
		/// <param name="dstPath">The Destination path.</param>
		/// <returns>
		/// 	<c>true</c> if this instance can process the specified source path; otherwise, <c>false</c>.
		/// </returns>
		public override bool CanProcess(string srcPath, string dstPath) {
			// Path.GetExtension returns the extension with its dot, or null or empty when there is
			// none, hence the guards; "a.XLS" to "b.htm" passes, while "b.html" fails because only
			// ".htm" matches.
			string ext1 = Path.GetExtension(srcPath);
			string ext2 = Path.GetExtension(dstPath);
			if (!string.IsNullOrEmpty(ext1) &&
			    !string.IsNullOrEmpty(ext2) &&
			    ext1.Equals(".xls", StringComparison.OrdinalIgnoreCase) &&
			    ext2.Equals(".htm", StringComparison.OrdinalIgnoreCase)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Does the process.
		/// </summary>
		public override void DoProcess() {
			// The save routines catch their own COM errors, so this catch handles failures such as
			// DeleteFile throwing or the version 11 routine failing to build a CultureInfo from
			// the stored language ID.
			try {
				if (m_log.IsInfoEnabled) m_log.Info("Starting Transform");
				if (IsEnabled) {
					// An existing destination is removed first, so SaveAs writes a fresh file
					// rather than meeting one that is already there.
					if (File.Exists(DestinationFilePath)) {
						DeleteFile(DestinationFilePath);
					}
					SaveExcelFileAsHtml();
				} else {
					// Without Excel 10 or 11 nothing is attempted and only ErrorMessage records
					// the failure; "Transform Complete" is still logged.
					ErrorMessage = String.Format(ResourceMgr.Main.Localized("CannotConvertFile_0"), SourceFilePath);
				}
				if (m_log.IsInfoEnabled) m_log.Info("Transform Complete");
			} catch (Exception e) {
				ErrorMessage = String.Format(ResourceMgr.Main.Localized("CannotConvertFile_0"), SourceFilePath);
				if (m_log.IsErrorEnabled) m_log.Error("DoProcess " + e.Message);
			}
		}

		/// <summary>
		/// Saves the document as HTML.
		/// Excel.xlHTML = 44
		/// </summary>
		private void SaveExcelFileAsHtml() {
			// Any other major version, 0 included, matches no case and does nothing; DoProcess
			// calls this only after IsEnabled has confirmed 10 or 11.
			switch (ExcelVersion.Major) {
				case 11:
					SaveExcel11AsHtml();
					break;
				case 10:
					SaveExcel10AsHtml();
					break;
			}
		}



		private void SaveExcel11AsHtml() {
			// Creating Excel, getting Workbooks, Open and SaveAs each add one unit, and Close and
			// Quit add one each in the finally block, so a full run counts six of seven and the
			// last assignment lifts it to 7; after Open the bar shows 3/7, about 42.9 percent.
			TotalSizeInBytes = 7;
			BytesProcessed = 0;
			ReportProgress();

			object oXlApp = null;
			object oWorkbooks = null;
			object oWorkbook = null;
			object oMissing = System.Reflection.Missing.Value;
			// The culture comes from the InstallLanguage value read with the version; when that
			// value was never read, m_langID stays 0 and the invariant culture is used instead.
			CultureInfo ci = (m_langID == 0) ? CultureInfo.InvariantCulture : new CultureInfo(m_langID);
			try {
				// Excel is found by its COM ProgID and every member is reached by late binding
				// through InvokeMember with culture ci, so no Excel interop types are needed.
				Type excel = Type.GetTypeFromProgID("Excel.Application");
				oXlApp = Activator.CreateInstance(excel);
				BytesProcessed++;
				ReportProgress();
				oWorkbooks = oXlApp.GetType().InvokeMember("Workbooks",
				                                           BindingFlags.GetProperty,
				                                           null,
				                                           oXlApp,
				                                           null,
				                                           ci);
				BytesProcessed++;
				ReportProgress();
				// Arguments follow Workbooks.Open in order: the source opens read-only with links
				// not updated, empty passwords, the read-only recommendation ignored and no
				// recent-list entry; Missing.Value leaves an argument at Excel's default.
				oWorkbook = oWorkbooks.GetType().InvokeMember("Open",
				                                              BindingFlags.InvokeMethod,
				                                              null,
				                                              oWorkbooks,
				                                              new object[] {
				                                              	SourceFilePath, false,
				                                              	true, oMissing,
				                                              	string.Empty,
				                                              	string.Empty,
				                                              	true, oMissing, oMissing,
				                                              	false, false, oMissing, false, oMissing, false
				                                              },
				                                              ci);
				BytesProcessed++;
				ReportProgress();
				// SaveAs writes to the destination in HTML format, with no passwords, no read-only
				// recommendation, no backup and no recent-list entry.
				oWorkbook.GetType().InvokeMember("SaveAs",
				                                 BindingFlags.InvokeMethod,
				                                 null,
				                                 oWorkbook,
				                                 new object[] {
				                                 	DestinationFilePath,
				                                 	44, // xlHtml
				                                 	string.Empty,
				                                 	string.Empty,
				                                 	false,
				                                 	false,
				                                 	1, // xlNoChange
				                                 	1,
				                                 	false,
				                                 	string.Empty,
				                                 	string.Empty,
				                                 	oMissing
				                                 },
				                                 ci);
				BytesProcessed++;
				ReportProgress();
			} catch (Exception e) {
				if (m_log.IsErrorEnabled) m_log.Error(e.Message);
				// InvokeMember wraps errors raised inside Excel in a TargetInvocationException, so
				// the inner exception carries Excel's own message when present.
				ErrorMessage = (e.InnerException ?? e).Message;
			} finally {
				// Cleanup runs after success or failure, in reverse order of creation: close the
				// workbook without saving changes and release it, release the Workbooks
				// collection, then quit and release Excel.
				if (oWorkbook != null)
				{
					// Errors from Close are swallowed so the release below still runs; the
					// progress step is counted either way.
					try {
						oWorkbook.GetType().InvokeMember("Close",
						                                 BindingFlags.InvokeMethod, null, oWorkbook,
						                                 new object[] { false, oMissing, oMissing },
						                                 ci);
					} catch {}
					BytesProcessed++;
					ReportProgress();
					// FinalReleaseComObject drops the wrapper's reference count to zero at once,
					// so Excel need not wait for garbage collection before it can exit.
					Marshal.FinalReleaseComObject(oWorkbook);
				}
				if (oWorkbooks != null) 
				{
					Marshal.FinalReleaseComObject(oWorkbooks);
				}
				if (oXlApp != null)
				{
					// Quit failures are swallowed for the same reason, so the application object
					// is always released once it was created.
					try {
						oXlApp.GetType().InvokeMember("Quit",
						                              BindingFlags.InvokeMethod, null, oXlApp, null,
						                              ci);
					} catch {}
					BytesProcessed++;
					ReportProgress();
					Marshal.FinalReleaseComObject(oXlApp);
				}
			}
			// Unless the job status shows a user or error abort, progress is set to 7 of 7, though
			// this final value is not reported again here.
			if (m_status != EJobStatus.UserAbort && m_status != EJobStatus.ErrorAbort) BytesProcessed = TotalSizeInBytes;
		}


		/// <summary>
		/// Follows the same seven steps as the version 11 routine, but no culture argument is given
		/// to InvokeMember and the install language is not used.
		/// </summary>
		private void SaveExcel10AsHtml() {
			TotalSizeInBytes = 7;
			BytesProcessed = 0;
			ReportProgress();

			object oXlApp = null;
			object oWorkbooks = null;
			object oWorkbook = null;
			object oMissing = System.Reflection.Missing.Value;
			try {
				Type excel = Type.GetTypeFromProgID("Excel.Application");
				oXlApp = Activator.CreateInstance(excel);
				BytesProcessed++;
				ReportProgress();
				oWorkbooks = oXlApp.GetType().InvokeMember("Workbooks",
				                                           BindingFlags.GetProperty, null, oXlApp, null);
				BytesProcessed++;
				ReportProgress();
				oWorkbook = oWorkbooks.GetType().InvokeMember("Open",
				                                              BindingFlags.InvokeMethod,
				                                              null,
				                                              oWorkbooks,
				                                              new object[] {
				                                              	SourceFilePath, false,
				                                              	true, oMissing,
				                                              	string.Empty,
				                                              	string.Empty,
				                                              	true, oMissing, oMissing,
				                                              	false, false, oMissing, false, oMissing, false
				                                              });
				BytesProcessed++;
				ReportProgress();
				oWorkbook.GetType().InvokeMember("SaveAs",
				                                 BindingFlags.InvokeMethod,
				                                 null,
				                                 oWorkbook,
				                                 new object[] {
				                                 	DestinationFilePath,
				                                 	44, // xlHtml
				                                 	string.Empty,
				                                 	string.Empty,
				                                 	false,
				                                 	false,
				                                 	1, // xlNoChange
				                                 	1,
				                                 	false,
				                                 	string.Empty,
				                                 	string.Empty,
				                                 	oMissing
				                                 });
				BytesProcessed++;
				ReportProgress();
			} catch (Exception e) {
				if (m_log.IsErrorEnabled)  m_log.Error(e.Message);
				ErrorMessage = (e.InnerException ?? e).Message;
			} finally {
				if (oWorkbook != null)
				{
					try {
						oWorkbook.GetType().InvokeMember("Close",
						                                 BindingFlags.InvokeMethod, null, oWorkbook,
						                                 new object[] { false, oMissing, oMissing });
					} catch {}
					BytesProcessed++;
					ReportProgress();
					Marshal.FinalReleaseComObject(oWorkbook);
				}
				if (oWorkbooks != null) 
				{
					Marshal.FinalReleaseComObject(oWorkbooks);
				}
				if (oXlApp != null)
				{
					try {
						oXlApp.GetType().InvokeMember("Quit",
						                              BindingFlags.InvokeMethod, null, oXlApp, null);
					} catch {}
					BytesProcessed++;
					ReportProgress();
					Marshal.FinalReleaseComObject(oXlApp);
				}
			}
			if (m_status != EJobStatus.UserAbort && m_status != EJobStatus.ErrorAbort) BytesProcessed = TotalSizeInBytes;
		}


		/// <summary>
		/// Outputs the progress.
		/// </summary>
		private void ReportProgress() {
			if (m_log.IsInfoEnabled) m_log.Info(BytesProcessed.ToString() + "/" + TotalSizeInBytes.ToString());
			// Float arithmetic keeps fractions: 5 of 7 units gives 100 * 5 / 7, about 71.4
			// percent; both callers set TotalSizeInBytes to 7 before calling, so the divisor is
			// never zero.
			ProgressPercentage = 100.0f * BytesProcessed / TotalSizeInBytes;
			ProgressUpdate();
		}

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public TranscodeExcelToHtml() {}

		#region Private Members
		private static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodeExcelToHtml));
		/// <summary>
		/// Static and shared by all instances; major 0 marks that no Excel version has been found
		/// yet.
		/// </summary>
		private static System.Version m_version = new System.Version();
		/// <summary>
		/// Written only after a version has been found and its LanguageResources key exists.
		/// </summary>
		private static int m_langID = 0;
		#endregion

		/// <summary>
		/// Gets the excel version, and is cached.
		/// </summary>
		/// <value>The Excel version.</value>
		private static System.Version ExcelVersion {
			get {
				// Only a found version is cached: when neither key exists or the lookup throws,
				// major stays 0 and the registry is searched again on the next read.
				if (m_version.Major == 0) {
					try {
						// to determine the Excel version, get its "Language Resource" version
						RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\11.0\Excel");
						if (key != null) {
							key.Close();
							m_version = new System.Version("11.0");
							key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\11.0\Common\LanguageResources");
							if (key != null) {
								// The unboxing cast throws if InstallLanguage is missing or not a
								// DWORD; the catch then resets the version to 0.0 although the
								// Excel key was found, and IsEnabled reports false.
								m_langID = (int) key.GetValue("InstallLanguage");
								key.Close();
							}
						} else {
							key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\10.0\Excel");
							if (key != null) {
								key.Close();
								m_version = new System.Version("10.0");
								key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\10.0\Common\LanguageResources");
								if (key != null) {
									m_langID = (int) key.GetValue("InstallLanguage");
									key.Close();
								}
							}
						}
					} catch {
						m_version = new System.Version();
					}
				}
				return m_version;
			}
		}
	}
}
