using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using log4net;
using System.Reflection;
using Microsoft.Win32;

namespace MediaManager
{
    /// <summary>
    /// Converts word-processor files to HTML by driving an installed Word 2002 or 2003 through
    /// late-bound COM calls. It exposes one fixed template, "HTML", at index 0, and reports
    /// progress in steps rather than bytes.
    /// </summary>
    public sealed class TranscodeWordToHtml : TranscodeBase
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodeWordToHtml));

        /// <summary>
        /// Retrieves the version of Microsoft Word installed on this computer.
        /// </summary>
        private static Version WordVersion
        {
            get
            {
                // Major 0 means Word has not been found yet. A hit is cached for good. When
                // neither key exists, or the lookup throws, the value stays 0.0 and the registry
                // is read again on the next access.
                if (m_version.Major == 0)
                {
                    try
                    {
                        // 11.0 is tried first, so Word 2003 wins when both keys exist for the
                        // current user. Only the key's presence counts; none of its values are
                        // read.
                        RegistryKey Key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\11.0\Word");
                        if (null != Key)
                        {
                            Key.Close();
                            m_version = new Version("11.0");
                        }
                        else
                        {
                            Key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office\10.0\Word");
                            if (null != Key)
                            {
                                Key.Close();
                                m_version = new Version("10.0");
                            }
                        }
                    }

                    catch
                    {
                        // Any registry failure is treated as no usable Word installed.
                        m_version = new Version();
                    }
                }

                return m_version;
            }
        }

        /// <summary>
        /// 0.0 is the "not found" marker tested by WordVersion, and IsEnabled treats it as
        /// disabled.
        /// </summary>
        private static Version m_version = new Version();       // the version of Microsoft Word installed on this computer

#region TranscodeBase Override Properties
        /// <summary>
        /// Retrieves whether or not this plugin is enabled.  The plugin is enabled only when Microsoft Word 2002 or 2003 is installed.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                bool bIsEnabled = false;
                // Only majors 10 and 11 have a conversion path in SaveDocFileAsHtml, so any other
                // version keeps the plugin off.
                if ((11 == WordVersion.Major) || (10 == WordVersion.Major))
                    bIsEnabled = true;
                return bIsEnabled;
            }
        }
        
        /// <summary>
        /// Retrieves the number of convert templates this plugin has.
        /// </summary>
        public override int TemplateCount
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Retrieves/sets the active convert template ID for this plugin.
        /// </summary>
        public override string TemplateID
        {
            get
            {
                return "HTML";
            }
            set
            {
                // "HTML" is the only template, so nothing is stored. A matching value in any case
                // does nothing, and any other value is only logged. A null value throws.
                if (false == value.Equals("HTML", StringComparison.OrdinalIgnoreCase))
                {
                    if (m_log.IsWarnEnabled)
                    m_log.Warn("Unable to set TemplateID to " + value);
                }
            }
        }
#endregion

        /// <summary>
        /// Determines whether or not this plugin can process a source file into a destination file using the given transcode template.
        /// </summary>
        /// <param name="srcPath">The source file path.</param>
        /// <param name="dstPath">The destination file path.</param>
        /// <returns>True if this plugin can process the file using the given transcode template.</returns>
        public override bool CanProcess(string srcPath, string dstPath)
        {
            string srcExt = Path.GetExtension(srcPath).ToLowerInvariant();
            string dstExt = Path.GetExtension(dstPath).ToLowerInvariant();

            bool bCanProcess = false;

            // Both ends must match: a supported source extension and an .htm or .html target.
            // Anything else, including a path with no extension, yields false.
            if (srcExt.Equals(".doc", StringComparison.OrdinalIgnoreCase) ||
                srcExt.Equals(".rtf", StringComparison.OrdinalIgnoreCase) ||
                srcExt.Equals(".wri", StringComparison.OrdinalIgnoreCase) ||
                srcExt.Equals(".wps", StringComparison.OrdinalIgnoreCase) ||
                srcExt.Equals(".wpd", StringComparison.OrdinalIgnoreCase))
            {

                if (dstExt.Equals(".htm", StringComparison.OrdinalIgnoreCase) ||
                    dstExt.Equals(".html", StringComparison.OrdinalIgnoreCase))
                {
                    bCanProcess = true;
                }
            }

            return bCanProcess;
        }

        /// <summary>
        /// Processes the given source file into the destination file using the active convert template.
        /// </summary>
        public override void DoProcess()
        {
            try
            {
                if (m_log.IsInfoEnabled)
                    m_log.Info("Starting Transform");

                // IsEnabled is evaluated again here, so the registry is probed once more if no
                // Word was found earlier.
                if (IsEnabled)
                {
                    // deletion required prior to invocation of SaveAs method if file exists
                    if (File.Exists(DestinationFilePath))
                        DeleteFile(DestinationFilePath);
                    
                    SaveDocFileAsHtml();
                }
                else
                {
                    // Nothing is converted without Word 2002 or 2003, and the caller learns of it
                    // only through ErrorMessage.
                    this.ErrorMessage = string.Format(GUI.ResourceMgr.Main.Localized("CannotConvertFile_0"), SourceFilePath);
                }

                if (m_log.IsInfoEnabled)
                    m_log.Info("Transform Complete");
            }
            catch (Exception e)
            {
                // This handler catches failures outside the save methods' own try blocks, such as
                // deleting the old destination. Failures in the Word calls inside those try blocks
                // are caught there and set their own message instead.
                this.ErrorMessage = string.Format(GUI.ResourceMgr.Main.Localized("CannotConvertFile_0"), SourceFilePath);

                if (m_log.IsErrorEnabled)
                    m_log.Error("TranscodeWordToHtml " + e.Message);
            }
        }

        /// <summary>
        /// Retrieves the template at the given zero-based index/position.
        /// </summary>
        /// <param name="idx">The zero-based index.</param>
        /// <returns>The template unique ID.</returns>
        public override string GetTemplateID(int idx)
        {
            // Only index 0 exists; any other index yields an empty string rather than throwing.
            if (0 != idx)
                return string.Empty;

            return "HTML";
        }

        /// <summary>
        /// Retrieves the template name at the given zero-based index/position.
        /// </summary>
        /// <param name="idx">The zero-based index.</param>
        /// <returns>The localized template name.</returns>
        public override string GetTemplateName(int idx)
        {
            if (0 != idx)
                return string.Empty;

            return "HTML";
        }

        /// <summary>
        /// Retrieves the template bitrate at the given zero-based index/position.
        /// </summary>
        /// <param name="idx">The zero-based index.</param>
        /// <returns>The template bitrate.  This is specific to the calling plugin.</returns>
        public override int GetTemplateBitrate(int idx)
        {
            return 0;
        }

        /// <summary>
        /// Retrieves the index/position of the active template.
        /// </summary>
        /// <returns>The zero-based index/position of the active template.</returns>
        public override int GetTemplate()
        {
            return 0;
        }

        /// <summary>
        /// Retrieves the active bitrate.  This is specific to the calling plugin.
        /// </summary>
        /// <returns>The active bitrate.</returns>
        public override int GetBitrate()
        {
            return 0;
        }

        /// <summary>
        /// Sets the active template by the given zero-based index/position.
        /// </summary>
        /// <param name="idx">The zero-based index/position for the template to activate.</param>
        /// <returns>True on success, False on failure.</returns>
        public override bool SetTemplate(int idx)
        {
            // Index 0 is the only template, so selecting it changes nothing.
            if (0 != idx)
                return false;

            return true;
        }

        /// <summary>
        /// Sets the active template by the given template unique ID.
        /// </summary>
        /// <param name="uniqueID">The template unique ID to be set.</param>
        /// <returns>True on success, False on failure.</returns>
        public override bool SetTemplate(string uniqueID)
        {
            // Only the exact string "HTML" is accepted, compared case-sensitively. Any other string,
            // or null, returns false.
            if ("HTML" != uniqueID)
                return false;

            return true;                    // all we need to know is which template to use
        }

		/// <summary>
		/// Saves the source file as an HTML file.
		/// </summary>
        private void SaveDocFileAsHtml()
		{
            // DoProcess calls this only after IsEnabled has returned true, and a found version is
            // never re-read, so the major is 10 or 11 here. The default branch does nothing and
            // sets no error.
            switch (WordVersion.Major)
            {
                case 11:                // Word 2003
                    this.SaveWord11AsHtml();
                    break;

                case 10:                // Word 2002
                    this.SaveWord10AsHtml();
                    break;

                default:                // can't help you
                    break;
            }
        }

        /// <summary>
        /// Converts through Word 2003 using reflection calls. Progress counts steps: application
        /// created, Documents fetched, Open, SaveAs, Close, Quit, then a final jump to the total.
        /// </summary>
        private void SaveWord11AsHtml()
        {
            // At most six increments follow, and the seventh unit comes from the jump at the end.
            // On success the percentages run 1/7 ≈ 14%, 2/7 ≈ 29% … 6/7 ≈ 86%, then 100%.
            this.TotalSizeInBytes = 7;          // initial steps taken below
            this.BytesProcessed = 0;
            ReportProgress();

            // These start at null so the finally block closes and releases only the objects
            // obtained before a failure.
            object objWordApplication = null;
            object objDocuments = null;
            object objDocument = null;

            try
            {
                // Create a type for the Microsoft Word Application.
                Type wordAppType = Type.GetTypeFromProgID("Word.Application");

                // Create an instance of Microsoft Word and get the application object.
                objWordApplication = Activator.CreateInstance(wordAppType);
                this.BytesProcessed += 1;
                ReportProgress();
                
                // Retrieve the Documents collection object from the application object.
                objDocuments = objWordApplication.GetType().InvokeMember(
                    "Documents",								// the member/property name to retrieve
                    BindingFlags.GetProperty,					// get the application object
                    null,                                       // Binder - specifies which method to invoke; null is the default binder
                    objWordApplication,							// the target object from which the property will be retrieved
                    null);										// arguments to the member/property

                this.BytesProcessed += 1;
                ReportProgress();
                
                // Open document and get the document object
                objDocument = objDocuments.GetType().InvokeMember(
                    "Open",									// the member/property name to retrieve
                    BindingFlags.InvokeMethod,				// get the application object
                    null,                                   // Binder - specifies which method to invoke; null is the default binder
                    objDocuments,                           // the target on which to invoke the member
                    new object[]
                    {
                        this.SourceFilePath,						// optional file name
                        Missing.Value,					// ConfirmConversion - if document doesn't match standard format
                        true,						    // ReadOnly - read-only or edit mode
                        false,						    // AddToRecentFiles - add to MRU list
                        Missing.Value,					// PasswordDocument - password for opening the document
                        Missing.Value,					// PasswordTemplate - password for opening the template
                        Missing.Value,					// Revert - keep changes when opening a document already open
                        Missing.Value,					// WritePasswordDocument - password for saving the document
                        Missing.Value,					// WritePasswordTemplate - password for saving the template
                        Missing.Value,					// Encoding
                        Missing.Value,					// InPreDialog
                        false,						    // OpenAndRepair
                        false,						    // OpenBackup
                        Missing.Value,	                // VisibleMode
                        true,                           // NoEncodingDialog
                        Missing.Value			        // Converter
                    });

                this.BytesProcessed += 1;
                ReportProgress();
                
                // Save document into its destination file path name
                objDocument.GetType().InvokeMember(
                    "SaveAs",								// the member/property name to retrieve
                    BindingFlags.InvokeMethod,				// get the application object
                    null,                                   // Binder - specifies which method to invoke; null is the default binder
                    objDocument,							// the target on which to invoke the member
                    new object[]							// arguments to the member/property
                    { 
						this.DestinationFilePath,				// FileName - file to save the document as
						10,									    // FileFormat - wdFormatHTML; 8 = doc, 10 = html, 6 = txt
						false,								    // LockComments    (no options on original form)
						Missing.Value,							// (default)
						false,								    // AddToRecentFiles
						Missing.Value,						    // (default)
						false,								    // WritePassword
						false,				                    // ReadOnlyRecommended
						false,						            // EmbedTrueTypeFonts
						false,						            // SaveNativePictureFormat
						false,								    // SaveFormsData
						Missing.Value,						    // SaveAsAOCELetter
						false,								    // Encoding
						true,								    // InsertLineBreaks
						Missing.Value,						    // AllowSubstitutions
						false                                   // LineEnding
					});

                this.BytesProcessed += 1;
                ReportProgress();
            }
            catch (Exception e)
            {
                if (m_log.IsErrorEnabled)
                {
                    // InvokeMember wraps an error raised inside Word in a
                    // TargetInvocationException, so the inner message is the one that names the
                    // cause.
                    m_log.Error(null != e.InnerException ? e.InnerException.Message : e.Message);
                }

                // The exception is not rethrown. DoProcess still logs completion, and the caller
                // sees only this wrapper text.
                this.ErrorMessage = e.Message;
            }

            finally
            {
                // One array serves both Close and Quit. The leading false is SaveChanges, so
                // nothing is written back to the source and Word shows no save prompt.
                object[] saveOptions = new object[3] { false, Missing.Value, false };


                // Close the Microsoft Word document.
                if (objDocument != null)
                {
                    // Close must run before the final release because the call needs a live
                    // reference to the document.
                    objDocument.GetType().InvokeMember(
                       "Close",									// the member/property name to retrieve
                       BindingFlags.InvokeMethod,				// invoke the method
                       null,                                    // Binder - specifies which method to invoke; null is the default binder
                       objDocument,									// the target on which to invoke the method
                       saveOptions);                            // options to control closing

                    this.BytesProcessed += 1;
                    ReportProgress();

                    // FinalReleaseComObject drops every runtime reference at once, so this
                    // variable must not be used again.
                    Marshal.FinalReleaseComObject(objDocument);
                }

                if (objDocuments != null)
                {
                    Marshal.FinalReleaseComObject(objDocuments);
                }

                if (objWordApplication != null)
                {
                    // Close the Microsoft Word application.
                    try
                    {
                        // A failing Quit is ignored so that the step is still counted and the
                        // application reference is still released.
                        objWordApplication.GetType().InvokeMember(
                           "Quit",									// the member/property name to retrieve
                           BindingFlags.InvokeMethod,				// get the application object
                           null,                                    // Binder - specifies which method to invoke; null is the default binder
                           objWordApplication,						// the target on which to invoke the method
                           saveOptions);                            // options to control closing if not already closed
                    }
                    catch { }

                    this.BytesProcessed += 1;
                    ReportProgress();

                    Marshal.FinalReleaseComObject(objWordApplication);
                }
            }

            // After a user or error abort, progress stays at the steps actually counted instead of
            // jumping to 100%.
            if ((this.m_status != EJobStatus.UserAbort) && (this.m_status != EJobStatus.ErrorAbort))
            {
                this.BytesProcessed = this.TotalSizeInBytes;
            }
            // This report is always sent, so listeners get a final value even after a failure.
            ReportProgress();
        }

        /// <summary>
        /// Same sequence and step count as SaveWord11AsHtml. Open receives one argument fewer, with
        /// no trailing Converter entry.
        /// </summary>
        private void SaveWord10AsHtml()
        {
            this.TotalSizeInBytes = 7;          // initial steps taken below
            this.BytesProcessed = 0;
            ReportProgress();

            object objWordApplication = null;
            object objDocuments = null;
            object objDocument = null;

            try
            {
                // Create a type for the Microsoft Word Application.
                Type wordAppType = Type.GetTypeFromProgID("Word.Application");

                // Create an instance of Microsoft Word and get the application object.
                objWordApplication = Activator.CreateInstance(wordAppType);
                this.BytesProcessed += 1;
                ReportProgress();

                // Retrieve the Documents collection object from the application object.
                objDocuments = objWordApplication.GetType().InvokeMember(
                    "Documents",								// the member/property name to retrieve
                    BindingFlags.GetProperty,					// get the application object
                    null,                                       // Binder - specifies which method to invoke; null is the default binder
                    objWordApplication,							// the target object from which the property will be retrieved
                    null);										// arguments to the member/property

                this.BytesProcessed += 1;
                ReportProgress();

                // Open document and get the document object
                objDocument = objDocuments.GetType().InvokeMember(
                    "Open",									// the member/property name to retrieve
                    BindingFlags.InvokeMethod,				// get the application object
                    null,                                   // Binder - specifies which method to invoke; null is the default binder
                    objDocuments,                           // the target on which to invoke the member
                    new object[]
                    {
                        this.SourceFilePath,						// optional file name
                        Missing.Value,					// ConfirmConversion - if document doesn't match standard format
                        true,						    // ReadOnly - read-only or edit mode
                        false,						    // AddToRecentFiles - add to MRU list
                        Missing.Value,					// PasswordDocument - password for opening the document
                        Missing.Value,					// PasswordTemplate - password for opening the template
                        Missing.Value,					// Revert - keep changes when opening a document already open
                        Missing.Value,					// WritePasswordDocument - password for saving the document
                        Missing.Value,					// WritePasswordTemplate - password for saving the template
                        Missing.Value,					// Encoding
                        Missing.Value,					// InPreDialog
                        false,						    // OpenAndRepair
                        false,						    // OpenBackup
                        Missing.Value,	                // VisibleMode
                        true                            // NoEncodingDialog
                    });

                this.BytesProcessed += 1;
                ReportProgress();

                // Save document into its destination file path name
                objDocument.GetType().InvokeMember(
                    "SaveAs",								// the member/property name to retrieve
                    BindingFlags.InvokeMethod,				// get the application object
                    null,                                   // Binder - specifies which method to invoke; null is the default binder
                    objDocument,							// the target on which to invoke the member
                    new object[]							// arguments to the member/property
                    { 
						this.DestinationFilePath,				// FileName - file to save the document as
						10,									    // FileFormat - wdFormatHTML; 8 = doc, 10 = html, 6 = txt
						false,								    // LockComments    (no options on original form)
						Missing.Value,							// (default)
						false,								    // AddToRecentFiles
						Missing.Value,						    // (default)
						false,								    // WritePassword
						false,				                    // ReadOnlyRecommended
						false,						            // EmbedTrueTypeFonts
						false,						            // SaveNativePictureFormat
						false,								    // SaveFormsData
						Missing.Value,						    // SaveAsAOCELetter
						false,								    // Encoding
						true,								    // InsertLineBreaks
						Missing.Value,						    // AllowSubstitutions
						false                                   // LineEnding
					});

                this.BytesProcessed += 1;
                ReportProgress();
            }
            catch (Exception e)
            {
                if (m_log.IsErrorEnabled)
                {
                    // Logs the wrapper and then up to two nested causes. The deepest cause is
                    // written only when its message is non-empty.
                    m_log.Error(e.Message);
                    if (null != e.InnerException)
                    {
                        m_log.Error(e.InnerException.Message);

                        if ((null != e.InnerException.InnerException) && !String.IsNullOrEmpty(e.InnerException.InnerException.Message))
                            m_log.Error(e.InnerException.InnerException.Message);
                    }
                }

                this.ErrorMessage = e.Message;
            }

            finally
            {
                object[] saveOptions = new object[3] { false, Missing.Value, false };


                // Close the Microsoft Word document.
                if (objDocument != null)
                {
                    objDocument.GetType().InvokeMember(
                       "Close",									// the member/property name to retrieve
                       BindingFlags.InvokeMethod,				// invoke the method
                       null,                                    // Binder - specifies which method to invoke; null is the default binder
                       objDocument,									// the target on which to invoke the method
                       saveOptions);                            // options to control closing 

                    this.BytesProcessed += 1;
                    ReportProgress();

                    Marshal.FinalReleaseComObject(objDocument);
                }

                if (objDocuments != null)
                {
                    Marshal.FinalReleaseComObject(objDocuments);
                }

                if (objWordApplication != null)
                {
                    // Close the Microsoft Word application.
                    try
                    {
                        objWordApplication.GetType().InvokeMember(
                           "Quit",									// the member/property name to retrieve
                           BindingFlags.InvokeMethod,				// get the application object
                           null,                                    // Binder - specifies which method to invoke; null is the default binder
                           objWordApplication,						// the target on which to invoke the method
                           saveOptions);                            // options to control closing if not already closed
                    }
                    catch { }

                    this.BytesProcessed += 1;
                    ReportProgress();

                    Marshal.FinalReleaseComObject(objWordApplication);
                }
            }

            if ((this.m_status != EJobStatus.UserAbort) && (this.m_status != EJobStatus.ErrorAbort))
            {
                this.BytesProcessed = this.TotalSizeInBytes;
            }
            ReportProgress();
        }
        
        /// <summary>
        /// Helper function for reporting progress.
        /// </summary>
        private void ReportProgress()
        {
            // Logged as done/total, for example "3/7".
            if (m_log.IsInfoEnabled)
                m_log.Info(BytesProcessed.ToString() + "/" + TotalSizeInBytes.ToString());

            // Multiplying by 100f first makes the division floating point, so 3 of 7 gives about
            // 42.86 instead of truncating. Both save methods set TotalSizeInBytes to 7 before the
            // first call; with 0, float division yields infinity or NaN and does not throw.
            this.ProgressPercentage = (100f * this.BytesProcessed) / this.TotalSizeInBytes;
            this.ProgressUpdate();
        }
	}
}
