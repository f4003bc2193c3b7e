using System;
using System.ComponentModel;

namespace MediaManager
{
    /// <summary>
    /// Called with the job whose progress changed.
    /// </summary>
    public delegate void JobProgressHandler(IJob job);

    /// <summary>
    /// Called with the job once it has finished, failed or been aborted.
    /// </summary>
    public delegate void JobCompleteHandler(IJob job);

    /// <summary>
    /// A background job as the job managers queue it (JobBase implements it).
    /// </summary>
    public interface IJob : IDisposable
    {
        string ID { get; set; }
        string Name { get; set; }
        EJobStatus Status { get; }
        float ProgressPercentage { get; set; }
        TimeSpan ProgressTime { get; set; }
        string ProgressMessage { get; }
        TimeSpan ElapsedTime { get; }
        string ErrorMessage { get; set; }
        System.Threading.ThreadPriority Priority { get; set; }
        bool UseThreadPool { get; set; }
        JobProgressHandler ProgressHandler { get; set; }
        JobCompleteHandler CompleteHandler { get; set; }

        bool Start();
        void Pause();
        void Abort();
        void RequestHalt();
        void WaitForCompletion();
    }

    /// <summary>
    /// A file copy job (TransferBase, TransferPortableDevice).
    /// </summary>
    public interface ITransfer : IJob
    {
        string SourceFilePath { get; set; }
        string DestinationFilePath { get; set; }
        long TotalSizeInBytes { get; set; }
        long BytesProcessed { get; set; }
        bool MoveFile { get; set; }

        bool Create(string uniqueID, string srcPath, string destPath, ISynchronizeInvoke guiContext);
    }

    /// <summary>
    /// A conversion job (TranscodeBase and its subclasses); TranscodeMgr picks one by CanProcess.
    /// </summary>
    public interface ITranscode : IJob
    {
        string SourceFilePath { get; set; }
        string DestinationFilePath { get; set; }
        long TotalSizeInBytes { get; set; }
        long BytesProcessed { get; set; }
        bool IsEnabled { get; }
        int TemplateCount { get; }
        string TemplateID { get; set; }
        string TargetFileExt { get; set; }

        bool CanProcess(string srcPath, string dstPath);
        string GetTemplateID(int idx);
        string GetTemplateName(int idx);
        bool IsTemplateEnabled(int idx);
        int GetTemplateBitrate(int idx);
        int GetTemplate();
        int GetBitrate();
        bool SetTemplate(int idx);
        bool SetTemplate(string uniqueID);
        bool Create(string uniqueID, string srcPath, string destPath, ISynchronizeInvoke delegateContext);
    }

    /// <summary>
    /// A download job (DownloadWeb, DownloadBITS).
    /// </summary>
    public interface IDownload : IJob
    {
        long TotalSizeInBytes { get; set; }
        long BytesProcessed { get; }
        long StartingBytes { get; }
        string LocalFilePath { get; }
        string DownloadURL { get; }

        void Create(string uniqueID, string localPath, string downloadUrl, ISynchronizeInvoke guiContext);
    }
}
