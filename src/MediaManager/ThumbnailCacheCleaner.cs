using System;
using System.IO;

namespace MediaManager
{
	/// <summary>
	/// ThumbnailCacheCleaner
	/// </summary>
	public class ThumbnailCacheCleaner
	{
		/// <summary>
		/// Whole days are compared with "&gt;", so a file 90 days and 23 hours old is kept and is
		/// purged only once it reaches 91 full days.
		/// </summary>
		public const int MaxThumbnailAge = 90;		// if a thumbnail hasn't been written in 90 days, purge it
		/// <summary>
		/// This is 100 * 1024 * 1024 = 104,857,600 bytes.
		/// </summary>
		public const long MaxCacheSize = 100 * 1024 * 1024;	// if our cache gets bigger than this, start purging oldest files

		/// <summary>
		/// Deletes the oldest thumbnail bitmaps in a cached thumbnail scan directory.
		/// </summary>
		/// <param name="cacheDir">Full path to the directory in which thumbnails are cached</param>
		/// <remarks><para>Removes the oldest files in a thumbnail cache directory until either
		/// the cache is "small enough" (which is currently about 100 MBytes) or we run out of
		/// files. </para>
		/// <para>The definition of "small enough" is the result of an arbitrary decision that
		/// seemed to make some sense.</para></remarks>
		public static void CleanCacheDirectory(string cacheDir)
		{
			// our cache is stored below a single folder, consequently, we don't need a
			// lot of sophisticated directory / folder stuff, just look at the files

			m_log.Info("Cleaning thumbnail cache directory");
			// Every failure is logged and swallowed, so cleaning never throws to the caller.
			try
			{
				if (Directory.Exists(cacheDir))
				{
					// get the list of files, and quit if we don't have any
					System.IO.DirectoryInfo dir = new DirectoryInfo(cacheDir);
					FileInfo[] fileInfoArray = dir.GetFiles();
					// With an empty folder there is nothing to sort or delete.
					if (fileInfoArray.Length == 0)
					{
						return;
					}

					// okay, we have some files, grab their total size and sort by date
					long totalSize = MobileDevice.TotalSizeOfAllFilesInFolder(cacheDir, 1024);
					// Sorting ascends by last write time, so the loop meets the oldest files first
					// and the size limit is reached by removing those. The loop runs over every
					// file even after the size drops below the limit, so stale files are still
					// removed by age.
					System.Array.Sort(fileInfoArray, new FileDateTimeComparer());

					// now delete the oldest files until we get to our limit
					// (or we run out of files!)
					for (int index = 0; index < fileInfoArray.Length; index += 1)
					{
						// grab the file
						FileInfo aFile = fileInfoArray[index];

						// if the cache file is too large, or this file is to old...
						if (totalSize > MaxCacheSize
							|| fileIsTooOld(aFile) )
						{
							// subtract from the total size
							totalSize -= aFile.Length;

							// delete the file
							try
							{
								// The size is reduced before the delete, so a file that fails to
								// delete still counts as freed and the loop may stop deleting
								// early.
								aFile.Delete();
							}
							catch (Exception e)
							{
								if (m_log.IsWarnEnabled)
								{
									m_log.Warn("Could not delete thumbnail cache file " + aFile.Name, e);
								}
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				if (m_log.IsWarnEnabled)
				{
					m_log.Warn("Cleanup of thumbnail cache failed", e);
				}
			}
		}

		/// <summary>
		/// determine if a file is too old
		/// </summary>
		/// <param name="fileInfo"></param>
		/// <returns></returns>
		private static bool fileIsTooOld(FileInfo fileInfo)
		{
			// Local time on both sides, so the age is measured in the same clock as LastWriteTime.
			return ((DateTime.Now - fileInfo.LastWriteTime).Days > MaxThumbnailAge);
		}

		/// <summary>log4net logger</summary>
		private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(ThumbnailCacheCleaner));

		/// <summary>
		/// comparer for FileInfo objects, sorts them by date.
		/// </summary>
		private class FileDateTimeComparer : System.Collections.IComparer
		{	
			/// <summary>
			/// </summary>
			/// <param name="lhs">object derived from System.IO.FileInfo</param>
			/// <param name="rhs">object derived from System.IO.FileInfo</param>
			/// <returns></returns>
			public int Compare(object lhs, object rhs)
			{
				System.IO.FileInfo lhsFile = lhs as System.IO.FileInfo;
				System.IO.FileInfo rhsFile = rhs as System.IO.FileInfo;

				// Anything that is not a FileInfo compares as equal, leaving its place in the sort
				// unspecified.
				if (lhsFile != null && rhsFile != null)
				{
					return lhsFile.LastWriteTime.CompareTo(rhsFile.LastWriteTime);
				}

				return 0;
			}
		}
	}
}
