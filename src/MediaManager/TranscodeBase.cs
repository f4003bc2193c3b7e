/*
 * Runs a file-to-file job that, by default, copies the source bytes unchanged to the destination;
 * subclasses override the template, bitrate, capability and processing members. Either Create
 * overload sets up the job from a pair of paths or a pair of streams. A stream built from a path
 * is opened only when it is first accessed. PreProcess makes sure the destination folder exists,
 * DoProcess copies the data in chunks and reports progress, and PostProcess closes the streams.
 * PostProcess then either marks the job complete and copies the source timestamps, or marks it
 * failed and deletes the partial output. BytesProcessed, TotalSizeInBytes, ErrorMessage and the
 * job status tie these steps together.
 */
using System;
using System.IO;
using System.ComponentModel;

using log4net;

namespace MediaManager
{
	[Serializable]
    [DefaultProperty("Name")]
    public class TranscodeBase : JobBase, ITranscode
    {
        private static readonly ILog m_log = LogManager.GetLogger(typeof(TranscodeBase));

        /// <summary>
        /// Set from the source position on each DoProcess pass; PostProcess compares it with
        /// m_totalLength to decide whether the job succeeded.
        /// </summary>
        private long m_bytesProcessed;

        private string m_srcDataType;
        private string m_destDataType;

        protected string m_srcFilePath;
        private string m_destFilePath;

        /// <summary>
        /// Streams are not serialized, so after deserialization they are null and the property
        /// getters reopen them from the stored paths.
        /// </summary>
        [NonSerialized]
        private Stream m_srcStream;

        [NonSerialized]
        private Stream m_destStream;

        /// <summary>
        /// Stays at -1 until a length is learned, either from an existing, non-empty source file or
        /// from an assigned source stream.
        /// </summary>
        private long m_totalLength = (-1);

        /// <summary>
        /// Static, so the size is shared by every instance; DoProcess allocates a buffer of this
        /// many bytes, 102400, for each run.
        /// </summary>
        [NonSerialized]
        protected static int srcBufferSize = 1024 * 100;

        [NonSerialized]
        protected static int destBufferSize = 1024 * 100;

        public TranscodeBase()
            : base()
        {
        }

        public TranscodeBase(string id)
            : base(id)
        {
        }

        public TranscodeBase(string id, ISynchronizeInvoke delegateContext)
            : base(id, delegateContext)
        {
        }

        [Category("Info")]
        [ReadOnly(true)]
        [Browsable(false)]
        [Description("type of source file")]
        public string SourceDataType
        {
            get { return m_srcDataType; }
            set { m_srcDataType = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        [Description("type of destination file")]
        [Category("Info")]
        public string DestinationDataType
        {
            get { return m_destDataType; }
            set { m_destDataType = value; }
        }

        public virtual string TargetFileExt
        {
            get { return string.Empty; }
            set { }
        }

        /// <summary>
        /// The base class reports no templates, and its template getters return null, 0 or empty
        /// values; a transcoder with templates overrides this whole group.
        /// </summary>
        public virtual int TemplateCount
        {
            get { return 0; }
        }

        public virtual string TemplateID
        {
            get { return ""; }
            set { }
        }

        public virtual string GetTemplateID(int idx)
        {
            return null;
        }

        public virtual string GetTemplateName(int idx)
        {
            return null;
        }

        public virtual bool IsTemplateEnabled(int idx)
        {
            return true;
        }

        public virtual int GetTemplateBitrate(int idx)
        {
            return 0;
        }

        public virtual int GetTemplate()
        {
            return 0;
        }

        public virtual int GetBitrate()
        {
            return 0;
        }

        public virtual bool SetTemplate(int idx)
        {
            return false;
        }

        public virtual bool SetTemplate(string uniqueID)
        {
            return false;
        }

        [Browsable(false)]
        protected Stream SourceStream
        {
            get
            {
                // Opens the file only when no stream was assigned and a path is known. On failure
                // it sets ErrorMessage and returns null, so DoProcess's read throws inside its try
                // block and is reported as a read error.
                if (m_srcStream == null && m_srcFilePath != null)
                {
                    try
                    {
                        m_srcStream = new FileStream(m_srcFilePath, FileMode.Open,
                            FileAccess.Read, FileShare.Read);
                    }
                    catch
                    {
                        ErrorMessage = string.Format(GUI.ResourceMgr.Main.Localized("UnableToOpenSourceFile"),
                            m_srcFilePath);
                        if (m_log.IsErrorEnabled)
                        {
                            m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                        }
                    }
                }

                return m_srcStream;
            }
            set
            {
                // Length is read right away so that progress can be computed. Stream.Length throws
                // NotSupportedException on a stream that cannot seek.
                m_srcStream = value;
                if (m_srcStream != null)
                    m_totalLength = m_srcStream.Length;
            }
        }

        [Browsable(false)]
        protected Stream DestinationStream
        {
            get
            {
                // The directory is created first because FileStream cannot create missing folders.
                // FileMode.Create also truncates any existing file at that path.
                if (m_destStream == null && m_destFilePath != null)
                {
                    try
                    {
                        // make sure destination directory exist
                        string destDir = Path.GetDirectoryName(m_destFilePath);
                        if (destDir != null && !Directory.Exists(destDir))
                        {
                            Directory.CreateDirectory(destDir);
                        }

                        m_destStream = new FileStream(m_destFilePath, FileMode.Create,
                            FileAccess.ReadWrite, FileShare.Read);
                    }
                    catch
                    {
                        ErrorMessage = string.Format(GUI.ResourceMgr.Main.Localized("UnableToOpenDestinationFile_0"),
                            m_destFilePath);
                        if (m_log.IsErrorEnabled)
                        {
                            m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                        }
                    }
                }

                return m_destStream;
            }
            set { m_destStream = value; }
        }

        [Browsable(false)]
        [Description("Source file path.")]
        [Category("Info")]
        [ReadOnly(true)]
        public virtual string SourceFilePath
        {
            get { return m_srcFilePath; }
            set
            {
                // The path is stored even when the file is missing or empty, so a later open still
                // uses it; only the length and the data type depend on the check.
                m_srcFilePath = value;
                FileInfo fpath = new FileInfo(m_srcFilePath);

                // A zero-length file counts as an error, the same as a missing one: ErrorMessage
                // is set and TotalSizeInBytes keeps its previous value.
                if (fpath.Exists && fpath.Length > 0)
                {
                    m_srcFilePath = value;
                    m_totalLength = fpath.Length;
                    // Path.GetExtension keeps the dot, so "clip.avi" gives ".avi".
                    SourceDataType = Path.GetExtension(m_srcFilePath);
                }
                else
                {
                    ErrorMessage = string.Format(GUI.ResourceMgr.Main.Localized("SourceFileDoesntExistOrIsEmpty_0"),
                        m_srcFilePath);
                    if (m_log.IsErrorEnabled)
                    {
                        m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                    }
                }
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        [Description("Destination file path.")]
        [Category("Info")]
        public string DestinationFilePath
        {
            get { return m_destFilePath; }
            set
            {
                // No existence check is made here, because the destination is created later by
                // DestinationStream.
                m_destFilePath = value;
                DestinationDataType = Path.GetExtension(m_destFilePath);
            }
        }

        [Browsable(false)]
        public long TotalSizeInBytes
        {
            get { return m_totalLength; }
            set { m_totalLength = value; }
        }

        [Browsable(false)]
        public long BytesProcessed
        {
            get { return m_bytesProcessed; }
            set { m_bytesProcessed = value; }
        }

        [Browsable(false)]
        public virtual bool IsEnabled
        {
            get { return true; }
        }

        [Browsable(false)]
        public virtual bool CanProcess(string srcPath, string dstPath)
        {
            return false;
        }

        [Browsable(false)]
        public bool CanProcess()
        {
            return CanProcess(SourceFilePath, DestinationFilePath);
        }

        public virtual bool Create(string uniqueID, string srcPath, string destPath,
            ISynchronizeInvoke delegateContext)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(
                    string.Format("Create id='{0}' src='{1}' dest='{2}'", uniqueID, srcPath, destPath));
            }

            // The paths are assigned before the base Create, so the source length and the data
            // types are already known when CanProcess runs.
            SourceFilePath = srcPath;
            DestinationFilePath = destPath;

            // Without an ID, the two paths joined by a space serve as one, for example "a.wav
            // b.mp3".
            if (uniqueID == null || uniqueID.Length < 1)
            {
                string s = srcPath + " " + destPath;
                uniqueID = s;
            }
            Create(uniqueID, delegateContext);

            // A job with no name takes the source file name, so "C:\in\a.wav" becomes "a.wav".
            if (Name == null || Name.Length < 1)
                Name = Path.GetFileName(srcPath);

            return CanProcess();
        }

        public virtual bool Create(string uniqueID, Stream sStream, Stream dStream,
            ISynchronizeInvoke delegateContext)
        {
            if (m_log.IsInfoEnabled)
            {
                m_log.Info(string.Format("Create id='{0}'", uniqueID));
            }

            // A missing stream rejects the job before the base Create is called.
            if (sStream == null || dStream == null)
                return false;

            // Assigning through the property records the source length, which the progress
            // calculation needs.
            SourceStream = sStream;
            DestinationStream = dStream;

            Create(uniqueID, delegateContext);

            return CanProcess();
        }

        /// <summary>
        /// For stream-only jobs m_destFilePath is null, so GetDirectoryName returns null and no
        /// folder is created.
        /// </summary>
        public override void PreProcess()
        {
            // make sure destination directory exist
            string destDir = Path.GetDirectoryName(m_destFilePath);
            if (destDir != null && !Directory.Exists(destDir))
            {
                Directory.CreateDirectory(destDir);
            }
        }

        public override void DoProcess()
        {
            byte[] buffer = new byte[srcBufferSize];

            // Each pass reads a chunk, writes the bytes just read, then reports progress. The
            // final read of 0 bytes still writes nothing and reports progress before the loop
            // exits, so the last update shows the end position.
            while (Processing)
            {
                int bytesRead;
                try
                {
                    bytesRead = SourceStream.Read(buffer, 0, srcBufferSize);
                }
                catch
                {
                    ErrorMessage = string.Format(GUI.ResourceMgr.Main.Localized("ErrorReadingFromFile_0"),
                        m_srcFilePath);
                    if (m_log.IsErrorEnabled)
                    {
                        m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                    }
                    break;
                }

                try
                {
                    DestinationStream.Write(buffer, 0, bytesRead);
                }
                catch
                {
                    ErrorMessage = string.Format(GUI.ResourceMgr.Main.Localized("ErrorWritingToFile_0"),
                        m_destFilePath);
                    if (m_log.IsErrorEnabled)
                    {
                        m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                    }
                    break;
                }

                // The source position is used instead of a running count of bytes read, so it also
                // reflects any data read before this loop.
                BytesProcessed = SourceStream.Position;
                // For example, 512000 of 1024000 bytes gives 50.
                ProgressPercentage = 100f * BytesProcessed / TotalSizeInBytes;
                ProgressUpdate();

                if (bytesRead == 0)
                {
                    // done...
                    break;
                }
            }

            // Unless the run was aborted, the job is treated as fully processed, so PostProcess's
            // size check passes.
            if (m_status != EJobStatus.UserAbort && m_status != EJobStatus.ErrorAbort)
            {
                BytesProcessed = TotalSizeInBytes;
            }
        }

        public override void PostProcess()
        {
            // close streams, if necessary
            try
            {
                // The fields are used instead of the properties, so closing never opens a file
                // just to close it again.
                if (m_srcStream != null)
                    m_srcStream.Close();

                if (m_destStream != null)
                    m_destStream.Close();
            }
            catch (Exception ex)
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ex.Message));
                }
            }

            // Success needs every byte counted and no error abort; anything else falls through to
            // the cleanup branch.
            if (BytesProcessed >= TotalSizeInBytes && Status != EJobStatus.ErrorAbort)
            {
                // all is ok
                m_status = EJobStatus.Completed;
                m_progressPercentage = 100.0f;

                // a minor thing - assign same attributes as original file for the created file
                if (m_srcFilePath != null && File.Exists(m_destFilePath))
                {
                    try
                    {
                        // Creation time
                        File.SetCreationTimeUtc(m_destFilePath, File.GetCreationTimeUtc(m_srcFilePath));
                        // last write (modified) time
                        File.SetLastWriteTimeUtc(m_destFilePath, File.GetLastWriteTimeUtc(m_srcFilePath));
                    }
                    catch (Exception err)
                    {
                        // A failure here is only logged as a warning, because the output itself is
                        // already complete.
                        m_log.Warn(err.Message, err);
                    }
                }
            }
            else
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ErrorMessage));
                }

                // an error during transocding
                // delete destination file since it's corrupted
                if (m_status != EJobStatus.UserAbort)
                {
                    m_status = EJobStatus.ErrorAbort;
                }

                try
                {
                    if (m_destFilePath != null && File.Exists(m_destFilePath))
                    {
                        File.Delete(m_destFilePath);
                    }
                }
                catch (Exception ex)
                {
                    if (m_log.IsErrorEnabled)
                    {
                        m_log.Error(string.Format("{0}-{1} {2}", ID, Name, ex.Message));
                    }
                }
            }
        }

        ~TranscodeBase()
        {
            // The finalizer passes false to Dispose, which marks this call as coming from the
            // finalizer.
            Dispose(false);
        }

        protected void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                // Setting only the Archive attribute clears flags such as ReadOnly, which would
                // otherwise make File.Delete throw.
                File.SetAttributes(path, FileAttributes.Archive);
                File.Delete(path);
            }
        }
    }
}
