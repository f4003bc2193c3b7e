using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    using MediaManager.Interfaces;
    using MediaManager.Utilities;
    using static Sony.MediaSoftware.Audio.Wave;
    using Sony.MediaSoftware.Tools;
    using System;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;

    /// <summary>
    /// The Pmmk Kernel wrapper class.
    /// </summary>
    public sealed class PmmkKernel : IDisposable
    {
        #region Constants

        /// <summary>
        /// This logger is also handed to the device and licence wrappers, so their native log
        /// output appears under this type.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(PmmkKernel));

        /// <summary>
        /// Result returned when the supplied buffer is too small.
        /// </summary>
        private const int E_BUFFERTOOSMALL = -2147164100;

        #endregion

        #region Flags

        /// <summary>
        /// File compatibility types.
        /// </summary>
        [Flags]
        public enum EDeviceFileCompatibility
        {
            /// <summary>
            /// PSP_STRICT has the same bit as PSP, so the two cannot be told apart once passed to
            /// the engine. The other values are single bits and can be combined.
            /// </summary>
            UNKNOWN = 0x00000000, PSP_STRICT = PSP, PSP = 0x00000001, GARDETIX_LEGACY = 0x00000002, WALKMAN = 0x00000004, WALKMAN_STRICT = 0x00000008, GARDETIX = 0x00000010, GARDETIX_EMP = 0x00000020,
        }
        #endregion

        #region DLL Wrapper Methods
        /// <summary>
        /// Initializes the kernel.
        /// </summary>
        /// <param name="preLoadSlowFFPlugs">if set to <c>true</c> [pre load slow F FPLUGS].</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern void InitializeKernel(bool preLoadSlowFFPlugs);

        /// <summary>
        /// Terminates the kernel.
        /// </summary>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern void TerminateKernel();

        /// <summary>
        /// The single chars value is passed for all four buffers, so each StringBuilder needs at
        /// least that capacity.
        /// </summary>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern ESpikeResults GetProductSpikeInformation([MarshalAs(UnmanagedType.LPWStr)] StringBuilder username, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder company, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder spikeKey, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder machine, int chars);

        /// <summary>
        /// Initializes the spike.
        /// </summary>
        /// <param name="idSpikeFamily">The spike family.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="hinst">The HINST.</param>
        /// <param name="hwnd">The HWND.</param>
        /// <param name="overrideLANGID">The override LANGID.</param>
        /// <param name="extraRegServerParameters">Extra reg server parameters.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern bool InitializeSpike(ESpikeProduct idSpikeFamily, [MarshalAs(UnmanagedType.LPWStr)] string productName, IntPtr hinst, IntPtr hwnd, int overrideLANGID, [MarshalAs(UnmanagedType.LPWStr)] string extraRegServerParameters);

        /// <summary>
        /// Gets the name of the app.
        /// </summary>
        /// <param name="swzAppName">Name of the SWZ app.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern void GetAppName([MarshalAs(UnmanagedType.LPWStr)] StringBuilder swzAppName);

        /// <summary>
        /// Gets the name of the app short.
        /// </summary>
        /// <param name="swzAppName">Name of the SWZ app.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern void GetAppShortName([MarshalAs(UnmanagedType.LPWStr)] StringBuilder swzAppName);

        /// <summary>
        /// Spikes the enter serial.
        /// </summary>
        /// <param name="hinst">The HINST.</param>
        /// <param name="hwndParent">The hwnd parent.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern bool Spike_EnterSerial(IntPtr hinst, IntPtr hwndParent);

        /// <summary>
        /// Spikes the update user info.
        /// </summary>
        /// <param name="hinst">The HINST.</param>
        /// <param name="hwndParent">The hwnd parent.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern bool Spike_UpdateUserInfo(IntPtr hinst, IntPtr hwndParent);

        /// <summary>
        /// Spikes the security check.
        /// </summary>
        /// <param name="piDaysLeft">The pi days left.</param>
        /// <param name="pdwFeatureSet">The PDW feature set.</param>
        /// <param name="SpeedSwitch">The speed switch.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern ESpikeResults Spike_SecurityCheck(ref int piDaysLeft, ref int pdwFeatureSet, ESpikeRequest SpeedSwitch);

        /// <summary>
        /// Terminates the spike.
        /// </summary>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern void TerminateSpike();

        /// <summary>
        /// Opens the metadata for read.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="iMeta">The meta data interface.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int OpenMetadataForRead([MarshalAs(UnmanagedType.LPWStr)]string fileName, [In, Out] ref IMetadataRead iMeta);

        /// <summary>
        /// Writes the metadata for file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="itemList">The item list.</param>
        /// <param name="count">The count.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int WriteMetadataForFile([MarshalAs(UnmanagedType.LPWStr)]string fileName, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] MetadataItem[] itemList, int count);

        /// <summary>
        /// Writes the metadata for file ex.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="itemList">The item list.</param>
        /// <param name="metadataItemCount">The metadata item count.</param>
        /// <param name="pictureType">Type of the picture.</param>
        /// <param name="mimeType">Type of the MIME.</param>
        /// <param name="dwBufferSize">The bufferSize.</param>
        /// <param name="buffer">The buffer.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int WriteMetadataForFileEx([MarshalAs(UnmanagedType.LPWStr)]string fileName, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] MetadataItem[] itemList, int metadataItemCount, PictureTypeEnum pictureType, [MarshalAs(UnmanagedType.LPWStr)]string mimeType, uint dwBufferSize, [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] byte[] buffer);

        /// <summary>
        /// Writes the metadata for file ex2.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="itemList">The item list.</param>
        /// <param name="metadataItemCount">The metadata item count.</param>
        /// <param name="dwSmfmfBufferSize">Size of the SMFMF buffer.</param>
        /// <param name="pbSmfmfBuffer">The PB SMFMF buffer.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int WriteMetadataForFileEx2([MarshalAs(UnmanagedType.LPWStr)]string fileName, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] MetadataItem[] itemList, int metadataItemCount, uint dwSmfmfBufferSize, [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] pbSmfmfBuffer);

        /// <summary>
        /// Writes the metadata for file ex3.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="itemList">The item list.</param>
        /// <param name="metadataItemCount">The metadata item count.</param>
        /// <param name="pictureType">Type of the picture.</param>
        /// <param name="mimeType">Type of the MIME.</param>
        /// <param name="dwPictureBufferSize">Size of the picture buffer.</param>
        /// <param name="pictureBuffer">The picture buffer.</param>
        /// <param name="dwSmfmfBufferSize">Size of the SMFMF buffer.</param>
        /// <param name="pbSmfmfBuffer">The PB SMFMF buffer.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int WriteMetadataForFileEx3([MarshalAs(UnmanagedType.LPWStr)]string fileName, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] MetadataItem[] itemList, int metadataItemCount, PictureTypeEnum pictureType, [MarshalAs(UnmanagedType.LPWStr)]string mimeType, uint dwPictureBufferSize, [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 5)] byte[] pictureBuffer, uint dwSmfmfBufferSize, [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 7)] byte[] pbSmfmfBuffer);

        /// <summary>
        /// Saves the disk THM dib.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="make">The make.</param>
        /// <param name="model">The model.</param>
        /// <param name="software">The software.</param>
        /// <param name="datetimeOriginal">The datetime original.</param>
        /// <param name="datetimeDigitized">The datetime digitized.</param>
        /// <param name="pbih">The PBIH (Pointer to bitmap header).</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int SaveDiskTHMDib([MarshalAs(UnmanagedType.LPWStr)]string fileName, [MarshalAs(UnmanagedType.LPWStr)]string make, [MarshalAs(UnmanagedType.LPWStr)]string model, [MarshalAs(UnmanagedType.LPWStr)]string software, [MarshalAs(UnmanagedType.LPWStr)]string datetimeOriginal, [MarshalAs(UnmanagedType.LPWStr)]string datetimeDigitized, IntPtr pbih);

        /// <summary>
        /// Transcodes the audio.
        /// </summary>
        /// <param name="fileNameSrc">The file name source.</param>
        /// <param name="fileNameDst">The file name destination.</param>
        /// <param name="guidRenderer">The renderer GUID</param>
        /// <param name="guidTemplate">The template GUID</param>
        /// <param name="progress">The progress.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int TranscodeAudio([MarshalAs(UnmanagedType.LPWStr)]string fileNameSrc, [MarshalAs(UnmanagedType.LPWStr)]string fileNameDst, Guid guidRenderer, Guid guidTemplate, ITranscodeProgress progress);

        /// <summary>
        /// Gets the error report.
        /// </summary>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern bool GetErrorReport(int hr, [MarshalAs(UnmanagedType.Bool)] bool clearDetails, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder error, int chars);

        /// <summary>
        /// Registers the plugin for file.
        /// </summary>
        /// <param name="fileNameSrc">The file name source.</param>
        /// <param name="hwnd">The HWND.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int RegisterPluginForFile([MarshalAs(UnmanagedType.LPWStr)]string fileNameSrc, IntPtr hwnd);

        /// <summary>
        /// Transcodes the video.
        /// </summary>
        /// <param name="fileNameSrc">The file name source.</param>
        /// <param name="fileNameDst">The file name destination.</param>
        /// <param name="guidRenderer">The renderer GUID</param>
        /// <param name="guidTemplate">The template GUID</param>
        /// <param name="progress">The progress.</param>
        /// <param name="optimizeForDevice">if set to <c>true</c> [optimize for device].</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int TranscodeVideo([MarshalAs(UnmanagedType.LPWStr)]string fileNameSrc, [MarshalAs(UnmanagedType.LPWStr)]string fileNameDst, Guid guidRenderer, Guid guidTemplate, ITranscodeProgress progress, bool optimizeForDevice);

        /// <summary>
        /// Gets the file IO manager.
        /// </summary>
        /// <param name="fileIOManHandle">The file IO manager handle.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int GetFileIOManager(out UInt64 fileIOManHandle);

        /// <summary>
        /// News the file IO manager.
        /// </summary>
        /// <param name="fileIOManHandle">The file IO manager handle.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int NewFileIOManager(out UInt64 fileIOManHandle);

        /// <summary>
        /// Deletes the file IO manager.
        /// </summary>
        /// <param name="fileIOManHandle">The file IO manager handle.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int DeleteFileIOManager(UInt64 fileIOManHandle);

        /// <summary>
        /// Audios the encode open.
        /// </summary>
        /// <param name="fileNameDst">The file name destination.</param>
        /// <param name="guidRenderer">The renderer GUID</param>
        /// <param name="guidTemplate">The template GUID</param>
        /// <param name="inputWaveFormat">The input wave format.</param>
        /// <param name="audioEncodeHandle">The audio encode handle.</param>
        /// <param name="inputBufferSize">Size of the input buffer.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int AudioEncodeOpen([MarshalAs(UnmanagedType.LPWStr)]string fileNameDst, Guid guidRenderer, Guid guidTemplate, [MarshalAs(UnmanagedType.LPStruct)] WaveFormat inputWaveFormat, out UInt64 audioEncodeHandle, out uint inputBufferSize);

        /// <summary>
        /// Audios the encode block.
        /// </summary>
        /// <param name="audioEncodeHandle">The audio encode handle.</param>
        /// <param name="inputBuffer">The input buffer.</param>
        /// <param name="bytesInput">The bytes input.</param>
        /// <param name="bytesConsumed">The bytes consumed.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern uint AudioEncodeBlock(UInt64 audioEncodeHandle, [In] [Out] byte[] inputBuffer, uint bytesInput, ref uint bytesConsumed);

        /// <summary>
        /// Audios the encode metadata.
        /// </summary>
        /// <param name="audioEncodeHandle">The audio encode handle.</param>
        /// <param name="itemList">The item list.</param>
        /// <param name="count">The count.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int AudioEncodeMetadata(ulong audioEncodeHandle, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 0)] MetadataItem[] itemList, int count);

        /// <summary>
        /// Audios the encode close.
        /// </summary>
        /// <param name="audioEncodeHandle">The audio encode handle.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int AudioEncodeClose(UInt64 audioEncodeHandle);

        /// <summary>
        /// Audios the decode open.
        /// </summary>
        /// <param name="fileNameSrc">The file name source.</param>
        /// <param name="outputWaveFormat">The output wave format.</param>
        /// <param name="audioDecodeHandle">The audio decode handle.</param>
        /// <param name="outputBufferSize">Size of the output buffer.</param>
        /// <param name="fileSize">Size of the file.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int AudioDecodeOpen([MarshalAs(UnmanagedType.LPWStr)]string fileNameSrc, [MarshalAs(UnmanagedType.LPStruct)] WaveFormat outputWaveFormat, out UInt64 audioDecodeHandle, out uint outputBufferSize, out ulong fileSize);

        /// <summary>
        /// Audios the decode block.
        /// </summary>
        /// <param name="audioDecodeHandle">The audio decode handle.</param>
        /// <param name="outputBuffer">The output buffer.</param>
        /// <param name="bufferSize">Size of the buffer.</param>
        /// <param name="bytesDecoded">The bytes decoded.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int AudioDecodeBlock(UInt64 audioDecodeHandle, [In] [Out] byte[] outputBuffer, uint bufferSize, ref uint bytesDecoded);

        /// <summary>
        /// Audios the decode close.
        /// </summary>
        /// <param name="audioDecodeHandle">The audio decode handle.</param>
        [DllImport("pmmk.dll", SetLastError = true)]	// uses the C attribute extern "C"
        public static extern int AudioDecodeClose(UInt64 audioDecodeHandle);

        /// <summary>
        /// Musics the analysis open.
        /// </summary>
        /// <param name="inputWaveFormat">The input wave format.</param>
        /// <param name="musicAnalysisHandle">The music analysis handle.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern int MusicAnalysisOpen([MarshalAs(UnmanagedType.LPStruct)] WaveFormat inputWaveFormat, out UInt64 musicAnalysisHandle);

        /// <summary>
        /// Musics the analysis analyse buffer.
        /// </summary>
        /// <param name="musicAnalysisHandle">The music analysis handle.</param>
        /// <param name="inputBuffer">The input buffer.</param>
        /// <param name="bufferSize">Size of the buffer.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern int MusicAnalysisAnalyseBuffer(UInt64 musicAnalysisHandle, [In] [Out] byte[] inputBuffer, uint bufferSize);

        /// <summary>
        /// Musics the analysis get analysis result SMFMF.
        /// </summary>
        /// <param name="musicAnalysisHandle">The music analysis handle.</param>
        /// <param name="resultsBuffer">The results buffer.</param>
        /// <param name="bufferSize">Size of the buffer.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern int MusicAnalysisGetAnalysisResultSMFMF(UInt64 musicAnalysisHandle, [In] [Out] byte[] resultsBuffer, ref uint bufferSize);

        /// <summary>
        /// Musics the analysis close.
        /// </summary>
        /// <param name="musicAnalysisHandle">The music analysis handle.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern int MusicAnalysisClose(UInt64 musicAnalysisHandle);

        /// <summary>
        /// Checks the video file compatibility standard.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileCompatibilityFlag">The file compatibility flag.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern int CheckVideoFileCompatibilityStandard([MarshalAs(UnmanagedType.LPWStr)] string filePath, [MarshalAs(UnmanagedType.I4)] EDeviceFileCompatibility fileCompatibilityFlag);

        /// <summary>
        /// Checks the video file compatibility verbose.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="fileCompatibilityFlag">The file compatibility flag.</param>
        /// <param name="details">The details.</param>
        /// <param name="cchDetails">The char count of the details buffer.</param>
        [DllImport("pmmk.dll", SetLastError = true)]
        public static extern int CheckVideoFileCompatibilityVerbose([MarshalAs(UnmanagedType.LPWStr)] string filePath, [MarshalAs(UnmanagedType.I4)] EDeviceFileCompatibility fileCompatibilityFlag, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder details, int cchDetails);

        /// <summary>
        /// Queries the PSP firmware version.
        /// </summary>
        /// <param name="driveLetterWithColon">The drive letter with colon.</param>
        /// <param name="firmwareVersion">The firmware version.</param>
        /// <param name="cchFirmwareVersion">The char count of the firmware version buffer.</param>
        [DllImport("pmmk.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern int QueryPSPFirmwareVersion([MarshalAs(UnmanagedType.LPTStr)] string driveLetterWithColon, StringBuilder firmwareVersion, ref int cchFirmwareVersion);

        /// <summary>
        /// Queries the PSP firmware region.
        /// </summary>
        /// <param name="driveLetterWithColon">The drive letter with colon.</param>
        /// <param name="idFirmwareRegion">The id firmware region.</param>
        [DllImport("pmmk.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        static extern int QueryPSPFirmwareRegion([MarshalAs(UnmanagedType.LPTStr)] string driveLetterWithColon, ref EPSPRegion idFirmwareRegion);

        /// <summary>
        /// Dlls the create WMDM wrapper.
        /// </summary>
        /// <param name="pWMDMWrapper">The p WMDM wrapper.</param>
        [DllImport("pmmk.dll")]
        static extern IntPtr DllCreateWMDMWrapper(out IWMDMWrapper pWMDMWrapper);

        /// <summary>
        /// Dlls the create WM lic management.
        /// </summary>
        /// <param name="pWMWMLicManager">The p WM WML ic manager.</param>
        [DllImport("pmmk.dll")]
        static extern IntPtr DllCreateWMLicManagement(out IWMLicManagement pWMWMLicManager);

        /// <summary>
        /// Dlls the create portable device data stream helper.
        /// </summary>
        /// <param name="pPortableDeviceDataStreamHelper">The p portable device data stream helper.</param>
        [DllImport("pmmk.dll")]
        static extern IntPtr DllCreatePortableDeviceDataStreamHelper(out IPortableDeviceDataStreamHelper pPortableDeviceDataStreamHelper);

        /// <summary>
        /// Dlls the create gracenote music ID submit.
        /// </summary>
        /// <param name="pGracenoteMusicIDSubmit">The p gracenote music ID submit.</param>
        [DllImport("pmmk.dll")]
        static extern IntPtr DllCreateGracenoteMusicIDSubmit(out IGracenoteMusicIDSubmit pGracenoteMusicIDSubmit);
        #endregion

        #region Enums
        /// <summary>
        /// Firmware region of the device.
        /// </summary>
        public enum EPSPRegion
        {
            /// <summary>
            /// These values are exchanged with the engine as integers by reference, so each number
            /// must stay as it is. UNKNOWN is also the default used when a region query does not
            /// set a value.
            /// </summary>
            J1 = 0,
            UC2 = 1,
            CEL = 2,
            KR2 = 3,
            CEK = 4,
            MX2 = 5,
            AU3 = 6,
            E12 = 7,
            TW1 = 8,
            RU3 = 9,
            CN9 = 10,
            UNKNOWN = 65535,
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a value indicating whether the kernel has been initialized.
        /// </summary>
        /// <value><c>true</c> if initialized; otherwise, <c>false</c>.</value>
        public static bool Initialized
        {
            // The value reflects the shared static state, not this instance. It is false again
            // after any Dispose.
            get { return m_HasBeenInitialized; }
        }

        /// <summary>
        /// Gets the Windows Media Device Management (WMDM) wrapper.
        /// </summary>
        public static IWMDMWrapper WMDMWrapper
        {
            get { return m_wmdmWrapper; }
        }

        /// <summary>
        /// Gets the WM Licence Management wrapper.
        /// </summary>
        public static IWMLicManagement WMLicManager
        {
            get { return m_wmlicManager; }
        }

        /// <summary>
        /// Gets the portable device data stream helper.
        /// </summary>
        public static IPortableDeviceDataStreamHelper PortableDeviceDataStreamHelper
        {
            get { return m_portableDeviceDataStreamHelper; }
        }

        /// <summary>
        /// Gets the gracenote music ID submit wrapper.
        /// </summary>
        public static IGracenoteMusicIDSubmit GracenoteMusicIDSubmit
        {
            get { return m_gracenoteMusicIDSubmit; }
        }
        #endregion

        #region Wrapper methods
        /// <summary>
        /// Initializes the spike.
        /// </summary>
        /// <param name="idSpikeFamily">The spike family.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="hinst">The HINST.</param>
        /// <param name="hwnd">The HWND.</param>
        /// <param name="overrideLANGID">The override LANGID.</param>
        public static bool InitializeSpike(ESpikeProduct idSpikeFamily, string productName, IntPtr hinst, IntPtr hwnd, int overrideLANGID)
        {
            // Passing null sends a null pointer for the extra registration server parameters.
            return InitializeSpike(idSpikeFamily, productName, hinst, hwnd, overrideLANGID, null);
        }

        /// <summary>
        /// Queries the firmware version of the PSP connected at the specified location.
        /// </summary>
        /// <param name="driveLetterWithColon">The drive letter with colon.</param>
        /// <param name="version">The version.</param>
        public static int QueryPSPFirmwareVersion(string driveLetterWithColon, out string version)
        {
            // An out parameter must be assigned on every path, so it starts empty.
            version = String.Empty;

            // guess at the size, resize as necessary
            StringBuilder stringBuilder = new StringBuilder(10);

            // The call is repeated for as long as the engine answers with the buffer-too-small
            // result. Any other result, success or failure, ends the loop and is returned
            // unchanged.
            int hr = E_BUFFERTOOSMALL;
            while (hr == E_BUFFERTOOSMALL)
            {
                // The capacity is passed in characters. The engine writes the character count it
                // needs back into charCount, and that value becomes the new capacity for the next
                // try.
                int charCount = stringBuilder.Capacity;
                // This resolves to the private native import, not to this wrapper, because the
                // argument types differ (StringBuilder and ref int).
                hr = QueryPSPFirmwareVersion(driveLetterWithColon, stringBuilder, ref charCount);
                if (hr == 0)
                {
                    // The version is copied only on success. On any other result the caller gets
                    // the empty string set above, together with the non-zero code.
                    version = stringBuilder.ToString();
                }
                else if (hr == E_BUFFERTOOSMALL)
                {
                    // resize the buffer
                    stringBuilder.Capacity = charCount;
                }
            }

            return hr;
        }

        /// <summary>
        /// Queries the PSP firmware region.
        /// </summary>
        /// <param name="driveLetterWithColon">The drive letter with colon.</param>
        public static EPSPRegion QueryPSPFirmwareRegion(string driveLetterWithColon)
        {
            // This is the value the caller gets back if the engine does not write a region.
            EPSPRegion iRegion = EPSPRegion.UNKNOWN;

            // The native result code is not checked. A failed query is indistinguishable from a
            // device whose region the engine reports as UNKNOWN.
            QueryPSPFirmwareRegion(driveLetterWithColon, ref iRegion);

            return iRegion;
        }

        /// <summary>
        /// Creates the WMDM wrapper instance.
        /// </summary>
        public static IWMDMWrapper CreateWMDMWrapperInstance()
        {
            IWMDMWrapper pWMDMWrapper = null;
            // The native result is treated like an HRESULT, so zero and positive values count as
            // success. On failure the caller gets null rather than whatever the out parameter
            // received.
            if (DllCreateWMDMWrapper(out pWMDMWrapper).ToInt32() >= 0)
            {
                return pWMDMWrapper;
            }
            return null;
        }

        /// <summary>
        /// Creates the WMLIC management instance.
        /// </summary>
        public static IWMLicManagement CreateWMLicManagementInstance()
        {
            IWMLicManagement pWMWMLicManager = null;
            if (DllCreateWMLicManagement(out pWMWMLicManager).ToInt32() >= 0)
            {
                return pWMWMLicManager;
            }
            return null;
        }

        /// <summary>
        /// Creates the portable device data stream helper instance.
        /// </summary>
        public static IPortableDeviceDataStreamHelper CreatePortableDeviceDataStreamHelperInstance()
        {
            IPortableDeviceDataStreamHelper pPortableDeviceDataStreamHelper = null;
            if (DllCreatePortableDeviceDataStreamHelper(out pPortableDeviceDataStreamHelper).ToInt32() >= 0)
            {
                return pPortableDeviceDataStreamHelper;
            }
            return null;
        }

        /// <summary>
        /// Creates the gracenote music ID submit instance.
        /// </summary>
        public static IGracenoteMusicIDSubmit CreateGracenoteMusicIDSubmitInstance()
        {
            IGracenoteMusicIDSubmit pGracenoteMusicIDSubmit = null;
            if (DllCreateGracenoteMusicIDSubmit(out pGracenoteMusicIDSubmit).ToInt32() >= 0)
            {
                return pGracenoteMusicIDSubmit;
            }
            return null;
        }
        #endregion
       
        #region Constructor
        /// <summary>
        /// The construct.
        /// </summary>
        public PmmkKernel()
        {
            // Kernel state is held in static fields. Only the first construction, or the first one
            // after Dispose, starts the engine; later instances share that state. No locking is
            // done here, so concurrent first constructions can both run this block.
            if (!m_HasBeenInitialized)
            {
                bool preLoadSlowFFPlugs = false;
                // The kernel must be started before any other engine call below, because the file
                // IO manager, the player and the helpers all come from this DLL.
                InitializeKernel(preLoadSlowFFPlugs);

                // The flag is set before the remaining steps. If a later step throws, Dispose will
                // still tear down the kernel that was already started.
                m_HasBeenInitialized = true;

                // Get a file IO manager
                NewFileIOManager(out m_IntPlayerFileIOManHandle);
                
                // The player is bound to the handle created just above, so it can only be
                // initialized after NewFileIOManager. The return value of NewFileIOManager is not
                // checked; a failed call leaves the handle at whatever the engine wrote.
                PlaybackEngine.GCPlayer.Init(m_IntPlayerFileIOManHandle);

                m_log.Info("Attempting WMDM initialization.");
                m_wmdmWrapper = CreateWMDMWrapperInstance();
                // Creation returns null on a failed result, so the WMDMWrapper property can be
                // null after construction. Callers must check it.
                if (m_wmdmWrapper != null)
                {
                    // set up logging via a log4net wrapper
                    m_wmdmWrapper.Initialize(new Log4NetWrapper(m_log, typeof(PmmkKernel)));

                    // this will enable the native logging
                    m_wmdmWrapper.EnableLogging();
                }

                m_log.Info("Attempting WM Licence Manager initialization.");
                m_wmlicManager = CreateWMLicManagementInstance();
                // The licence manager may also be null; it is only initialized when creation
                // succeeded.
                if (m_wmlicManager != null)
                {
                    // set up logging via a log4net wrapper
                    m_wmlicManager.Initialize(new Log4NetWrapper(m_log, typeof(PmmkKernel)));
                }

                m_log.Info("Attempting WPD helper initialization.");
                // Both this helper and the music-recognition helper may be null after
                // construction. Neither gets a logging wrapper.
                m_portableDeviceDataStreamHelper = CreatePortableDeviceDataStreamHelperInstance();
            
                m_log.Info("Attempting GracenoteMusicIDSubmit initialization.");
                m_gracenoteMusicIDSubmit = CreateGracenoteMusicIDSubmitInstance();
            }
        }
        #endregion

        #region Privates
        /// <summary>
        /// These fields are shared by every instance. They are reset only by Dispose, and only
        /// while the flag is set.
        /// </summary>
        private static bool m_HasBeenInitialized = false;
        private static UInt64 m_IntPlayerFileIOManHandle = 0;
        private static IWMDMWrapper m_wmdmWrapper = null;
        private static IWMLicManagement m_wmlicManager = null;
        private static IPortableDeviceDataStreamHelper m_portableDeviceDataStreamHelper = null;
        private static IGracenoteMusicIDSubmit m_gracenoteMusicIDSubmit = null;
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Any instance's Dispose tears down the shared engine, including for other instances
            // that are still alive.
            if (m_HasBeenInitialized)
            {
                // Teardown runs in the reverse order of setup. The player stops before its file IO
                // handle is deleted, and the handle is deleted before the kernel terminates.
                PlaybackEngine.GCPlayer.Terminate();
                DeleteFileIOManager(m_IntPlayerFileIOManHandle);
                TerminateKernel();

                // Clearing the flag lets a later construction start the engine again. A second
                // Dispose does nothing.
                m_HasBeenInitialized = false;

                m_wmdmWrapper = null;
                m_wmlicManager = null;
                m_portableDeviceDataStreamHelper = null;
            }
        }

        #endregion
    }
}
