using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;

using log4net;
using log4net.Config;

using static Sony.MediaSoftware.Audio.Wave;


namespace MediaManager
{
	public class MusicAnalysisJob : JobBase
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(MusicAnalysisJob));

		public const int S_FALSE = 1;
		public const int S_OK = 0;

		// Array of full paths to the folders to import
		private string[] m_folderPaths;

		// Array of full paths to the files to import
		private string[] m_filePaths;

		// Acceptable file extensions
		protected string[] m_fileExts;

		// The current file being processed
		private string m_currentFile = "";

		private int m_totalFilesFound;
		private int m_totalFilesAnalyzed;
		private float m_percentPerFile = 100f;

		// List of files that could not be parsed
		private List<string> m_filesWithErrors = new List<string>();

		// Flag to tell us if we should re-analyze a file if it already has analysis data
		private bool m_forceAnalysis;

		public MusicAnalysisJob(String id, ISynchronizeInvoke delegateInvokeContext,
							string[] folderPaths, string[] filePaths, string[] fileExts, bool forceAnalysis)
			: base(id, delegateInvokeContext)
		{
			m_folderPaths = folderPaths;
			m_filePaths = filePaths;

			m_fileExts = fileExts;
			// A missing or empty filter list falls back to ".*", so every file with an extension
			// is counted and analysed.
			if (m_fileExts == null || m_fileExts.Length < 1)
				m_fileExts = new string[] { ".*" };

			m_forceAnalysis = forceAnalysis;
		}

		public override string ProgressMessage
		{
			get { return m_currentFile; }
		}

		public int TotalFilesAnalyzed
		{
			get { return m_totalFilesAnalyzed; }
			set { m_totalFilesAnalyzed = value; }
		}

		/// <summary>
		/// Counts files recursively using the same extension filters as the analysis pass, so the
		/// per-file share matches the work done. Errors only stop the count for this folder.
		/// </summary>
		protected void CountAllFilesInFolder(String folderPath, ref int count)
		{
			try	// don't let exceptions kill our processing
			{
				foreach (string extn in m_fileExts)
				{
					string[] files = Directory.GetFiles(folderPath, "*" + extn);
					count += files.Length;
				}

				string[] folders = Directory.GetDirectories(folderPath);
				foreach (string subFolderPath in folders)
				{
					if (m_status != EJobStatus.Inprogress)
						break;

					CountAllFilesInFolder(subFolderPath, ref count);
				}
			}
			catch (Exception exc)
			{
				if (m_log.IsWarnEnabled)
					m_log.Warn(exc.Message);
			}
		}


		/// <summary>
		/// Decodes the whole file block by block, feeding each block to the analyser. Returns the
		/// analysis bytes, or null on any failure or cancellation. progressPercent is the share of
		/// the job's bar that this file may use.
		/// </summary>
		public static byte[] PerformMusicAnalysis(string filePath, JobBase job, float progressPercent)
		{
			byte[] analysisData = null;

			WaveFormat format = new WaveFormat(0, 0, 0);
			UInt64 decoderId = 0;
			UInt64 analysisId = 0;
			uint dataSize = 0;
			UInt64 lengthInBytes = 0;
			uint bytesRead = 0;
			float startPercent = 0;

			if (job != null)
				startPercent = job.ProgressPercentage;

			int ret = PmmkKernel.AudioDecodeOpen(filePath, format, out decoderId, out dataSize, out lengthInBytes);

			if (ret == 0 && decoderId != 0)
			{
				// The extra 128 bytes give slack beyond the block size the decoder reported, so a
				// block that runs slightly over still fits in the buffer.
				byte[] buffer = new byte[dataSize + 128];

				// Create a analysis object using the audio media format.
				ret = PmmkKernel.MusicAnalysisOpen(format, out analysisId);
				if (ret == 0 && analysisId != 0)
				{
					uint totalBytesRead = 0;
					do 
					{
						// update Job progress
						if (job != null)
						{
							if (job.Status != EJobStatus.Inprogress)
								break;

							// Progress advances within this file's share: startPercent plus the
							// fraction of decoded bytes times progressPercent. With start 40,
							// share 10 and half the bytes read, it gives 45.
							job.ProgressPercentage = startPercent + ((float)totalBytesRead * progressPercent / (float)lengthInBytes);
							job.ProgressUpdate();
						}

						// Get the next unit of wave data.
						ret = PmmkKernel.AudioDecodeBlock(decoderId, buffer, dataSize, ref bytesRead);
						if (ret >= 0)
						{
							// Analyze it.
							ret = PmmkKernel.MusicAnalysisAnalyseBuffer(analysisId, buffer, bytesRead);
						}

						totalBytesRead += bytesRead;
					}
					while (bytesRead != 0 && ret >= 0);

					// A zero-byte read means the decoder reached the end. Any other exit from the
					// loop, whether a negative return or a cancelled job, leaves analysisData
					// null.
					if (bytesRead == 0 && (job == null || job.Status == EJobStatus.Inprogress))
					{
						// The end of the file was reached, so get the analysis data
						if (analysisId != 0)
						{
							// The first call passes a null buffer so that bytesRead receives the
							// result size, and the second call fills a buffer of that size.
							ret = PmmkKernel.MusicAnalysisGetAnalysisResultSMFMF(analysisId, null, ref bytesRead);

							if (ret == 0)
							{
								analysisData = new byte[bytesRead];
								ret = PmmkKernel.MusicAnalysisGetAnalysisResultSMFMF(analysisId, analysisData, ref bytesRead);
							}
						}
					}
					else
						m_log.WarnFormat("Cannot open music analysis {0}", filePath);

					// Handles are closed on every path after opening, so the native analyser and
					// decoder are released even when analysis fails.
					if (analysisId != 0)
						PmmkKernel.MusicAnalysisClose(analysisId);
				}
				else
				{
					if (analysisId != 0)
						PmmkKernel.MusicAnalysisClose(analysisId);

					m_log.WarnFormat("Cannot open file for decode during music analysis {0}", filePath);
				}

				if (decoderId != 0)
					PmmkKernel.AudioDecodeClose(decoderId);

			} // if open okay...

			return analysisData;
		}



		protected void AnalyzeAllFilesInFolder(String folderPath)
		{
			try	// don't let exceptions kill our processing
			{
				// Get all the media items in this folder.
				foreach (string extn in m_fileExts)
				{
					string[] files = Directory.GetFiles(folderPath, "*" + extn);
					AnalyzeAllFilesInList(files);
				}

				// Go through the sub folders
				string[] folders = Directory.GetDirectories(folderPath);
				foreach (string subFolderPath in folders)
				{
					if (m_status != EJobStatus.Inprogress)
						break;

					AnalyzeAllFilesInFolder(subFolderPath);
				}
			}
			catch
			{ }
		}


		protected void AnalyzeAllFilesInList(string[] filePaths)
		{
			try	// don't let exceptions kill our processing
			{
				foreach (string filePath in filePaths)
				{
					if (m_status != EJobStatus.Inprogress)
						break;

					float startPercent = this.ProgressPercentage;
					ProgressUpdate();

					if (System.IO.File.Exists(filePath) == false)
					{
						m_filesWithErrors.Add(Path.GetFileName(filePath));
						continue;
					}

					try
					{
						MediaItem mediaItem = MediaItem.Import(filePath, true);
						MediaItemMusic mediaItemMusic = mediaItem as MediaItemMusic;

						// Check if this media item should have analysis data
						if (mediaItemMusic != null && (mediaItemMusic.SMFMF == null || m_forceAnalysis))
						{
							// Attempt to perform the music analysis
							if (m_log.IsInfoEnabled)
								m_log.InfoFormat("Running Music Analysis on '{0}'", filePath);

							// Shown as the progress message while this file is being analysed.
							m_currentFile = String.Format("{0} - {1}", mediaItemMusic.Artist, mediaItemMusic.Title);

							mediaItemMusic.SMFMF = PerformMusicAnalysis(filePath, this, m_percentPerFile);

							if (mediaItemMusic.SMFMF != null)
							{
								// Writes back to the file only for the listed extensions. For
								// other files the analysis data is kept on the media item only.
								if (Array.IndexOf(AppConsts.SensingMusicExtensions, Path.GetExtension(filePath)) >= 0)
									mediaItemMusic.ExportMetadataToFile(filePath);
							}
							else
							{
								m_filesWithErrors.Add(Path.GetFileName(filePath));
								if (m_log.IsWarnEnabled)
									m_log.WarnFormat("Failure in Sensing mmlib cannot process this file '{0}'", filePath);
							}
						}
						else
						{
							if (m_log.IsInfoEnabled)
								m_log.InfoFormat("File already has SMFMF data block on '{0}'", filePath);
						}

						// Files that already had data also count as analysed, because only a
						// successful import is required.
						if (mediaItem != null)
							m_totalFilesAnalyzed++;

					}
					catch (Exception exc)
					{
						m_filesWithErrors.Add(Path.GetFileName(filePath));
						if (m_log.IsWarnEnabled)
							m_log.Warn(exc.Message);
					}
					
					// The percentage is reset to start plus one file's share, so the bar ends at
					// the same place whether the file was analysed, skipped or failed.
					this.ProgressPercentage = startPercent + m_percentPerFile;
				}
			}
			catch
			{ }
		}

		public override void DoProcess()
		{
			if (m_folderPaths == null && m_filePaths == null)
				return;

			m_totalFilesFound = 0;

			// Count up the total number of media items we have to process, so the ProgressBar
			// makes sense.
			if (m_folderPaths != null)
			{
				foreach (string folderPath in m_folderPaths)
				{
					if (m_status != EJobStatus.Inprogress)
						break;

					CountAllFilesInFolder(folderPath, ref m_totalFilesFound);
				}
			}
			if (m_filePaths != null)
			{
				m_totalFilesFound += m_filePaths.Length;
			}

			// With zero files found this divides by zero, which for floats gives Infinity instead
			// of throwing. The value is only used inside the per-file loops, and those then never
			// run.
			m_percentPerFile = 100f / m_totalFilesFound;
			ProgressUpdate();

			// Process all the selected folders and their subfolders for any altered files.
			if (m_folderPaths != null)
			{
				foreach (string folderPath in m_folderPaths)
				{
					if (m_status != EJobStatus.Inprogress)
						break;

					if (Directory.Exists(folderPath))
						AnalyzeAllFilesInFolder(folderPath);
				}
			}

			// process any selected files
			if (m_filePaths != null)
			{
				AnalyzeAllFilesInList(m_filePaths);
			}

			// Failed file names are joined one per line, with a leading newline, into
			// ErrorMessage.
			if (m_filesWithErrors.Count > 0)
			{
				string message = System.Environment.NewLine;
				foreach (string file in m_filesWithErrors)
				{
					message += file + System.Environment.NewLine;
				}

				ErrorMessage = message;
			}
		}
	}


}
