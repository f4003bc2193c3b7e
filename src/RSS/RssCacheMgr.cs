using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net;
using MediaManager;
using MediaManager.GUI;

namespace RSS
{
	/// <summary>Manages the RSS feeds cache.</summary>
	/// 
	/// <summary>
	///		Manages the RSS feeds cache.
	/// 
	///		Single instance accessible by the static Instance property.
	///		Persists a index file in the 'rss_cache' folder.
	///		Saves the feed image to the cache as well.
	/// </summary>
	/// 
	/// <remarks>
	///		History:
	/// 
	///		2004-09-23 Created
	/// </remarks>
	[Serializable()]
	public class RssCacheMgr
		: IDisposable
	{
		/// <summary>log4net logger</summary>
		private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(RssCacheMgr));

		#region Constants
		private const string CacheFileName = "rss_cache.index";
		private const int MinimumTTLinMinutes = 10;
		private const int DefaultTTLinMinutes = 180;
		internal const int RedirectTTLinMinutes = 10080;
		/// <summary>
		/// 1440 * 7 = 10,080 minutes, i.e. a downloaded feed logo is fetched again after seven
		/// days.
		/// </summary>
		private const int TTLFeedImage = 1440*7;
		#endregion

		#region Static members
		private static RssCacheMgr m_instance = null;

		public static string RssCachePathRoot
		{
			get 
			{
				return Instance.m_cachePath;
			}
		}
		#endregion

		#region Internal data
		private RssCacheItem.RssCacheItemCollection m_items;
		private RedirectItem.RedirectItemCollection m_redirects;
		private string m_cachePath;
		private IWebProxy m_webProxy;
		#endregion

		#region Constructor
		private RssCacheMgr()
		{
			// The cache folder name comes from a resource string, so the location depends on the
			// active resource set.
			m_cachePath = Path.Combine(AppConsts.CacheFolder, ResourceMgr.String("RSS_Cache"));
			// The index is read once, when the single instance is first created.
			Load();
		}
		#endregion

		#region Public Properties
		/// <summary>Singleton instance pointer.</summary>
		public static RssCacheMgr Instance
		{
			get
			{
				// Created on first access; every later call returns the same instance.
				if (m_instance == null)
				{
					m_instance = new RssCacheMgr();
				}
				return m_instance;
			}
		}

		/// <summary>Default time to live in minutes for feeds without TTL element</summary>
		[ System.ComponentModel.Description("Default time to live in minutes for feeds without TTL element"),
		  System.ComponentModel.Category("CacheManager"),
		]
		public int DefaultTimeToLive
		{
			get
			{
				return RssCacheMgr.DefaultTTLinMinutes;
			}
		}

		/// <summary>Proxy server information to pass down to the WebRequest</summary>
		[
		  System.ComponentModel.Browsable(false),
		]
		public IWebProxy WebProxy
		{
			get
			{
				return m_webProxy;
			}
			set
			{
				m_webProxy = value;
			}
		}

		/// <summary>Root path of the RSS cache.</summary>
		[
		  System.ComponentModel.Browsable(false),
		]
		public string CachePath
		{
			get
			{
				return m_cachePath;
			}
		}
		#endregion

		#region Public Functions
		/// <summary> 
		/// Gets the local path of an url pointing to a download,
		/// or an item in the cache where the download has been stored.
		/// There might be redirects with an indication what the real filename is in the header.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="forceUpdate">force an update</param>
		/// <returns></returns>
		public string GetRedirectFilePath(string url, bool forceUpdate)
		{
			RedirectItem item;

			if (!m_redirects.Contains(url))
			{
				item = new RedirectItem(url);
				if (item != null)
				{
					m_redirects.Add(item);
				}
				else
				{
					return null;
				}
			}
			else
			{
				item = m_redirects[url];
			}

			if (forceUpdate)
			{
				// Setting the expiry to the current time makes FilePath treat the item as expired
				// and look it up again.
				item.ExpireDate = DateTime.UtcNow;
			}
			return item.FilePath;
		}

		/// <summary>
		/// Gets the url of a file, can be redirected
		/// or an item in the cache where the download has been stored.
		/// </summary>
		/// <param name="url"></param>
		/// <param name="forceUpdate">force an update</param>
		/// <returns></returns>
		public string GetRedirectUrl(string url, bool forceUpdate)
		{
			RedirectItem item;

			if (!m_redirects.Contains(url))
			{
				item = new RedirectItem(url);
				if (item != null)
				{
					m_redirects.Add(item);
				}
				else
				{
					return null;
				}
			}
			else
			{
				item = m_redirects[url];
			}

			if (forceUpdate)
			{
				// Same expiry reset as in GetRedirectFilePath; both methods share the item for a
				// given url.
				item.ExpireDate = DateTime.UtcNow;
			}
			return item.RedirectUrl;
		}

		/// <summary>Returns an instance of RssChannel interface matching the uri, either from cache or from web.</summary>
		/// <param name="uri"></param>
		/// <param name="forceDownload"></param>
		/// <param name="forceCache"></param>
		/// <returns></returns>
		public IRssChannel GetFeed(System.Uri uri, bool forceDownload, bool forceCache)
		{
			RssCacheItem item;

			if (!m_items.Contains(uri))
			{
				item = new RssCacheItem(uri);
				if (item != null)
				{
					m_items.Add(item);
				}
				else
				{
					return null;
				}
			}
			else
			{
				item = m_items[uri];
			}

			if (item == null)
			{
				return null;
			}

			DateTime expireDate = item.ExpireDate;

			// MaxValue makes RssChannel treat the item as never expired, so an existing cache file
			// is used instead of the web. The original expiry is restored afterwards so the
			// override lasts for this call only.
			if (forceCache)
			{
				item.ExpireDate = DateTime.MaxValue;
			}

			// Removing the cache file forces RssChannel to fetch from the web, because a missing
			// file counts like an expired one.
			if (forceDownload && File.Exists(item.Path))
			{
				try
				{
					// A failed delete is ignored, and the feed is then served from the existing
					// file if it has not expired.
					File.Delete(item.Path);
				}
				catch
				{
				}
			}

			IRssChannel result = item.RssChannel;

			if (forceCache)
			{
				item.ExpireDate = expireDate;
			}

			return result;
		}

		/// <summary>Persist data to files in the cache directory.</summary>
		public void Flush()
		{
			Save();
		}

		/// <summary>Delete the entire cache directory.</summary>
		public void Clear()
		{
			try
			{
				if (Directory.Exists(m_cachePath))
				{
					Directory.Delete(m_cachePath, true);
				}
			}
			catch
			{
			}
		}
		#endregion

		#region Internal Operations
		private void Load()
		{
			string indexFile = Path.Combine(m_cachePath, CacheFileName);
			if (!File.Exists(indexFile))
			{
				m_items = new RssCacheItem.RssCacheItemCollection();
				m_redirects = new RedirectItem.RedirectItemCollection();
				return;
			}

			Stream streamIn = null;
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			// The binder limits deserialization to the listed index types, and any other type
			// aborts the load.
			binaryFormatter.Binder = new CacheIndexBinder();
			try
			{
				streamIn = File.Open(indexFile, FileMode.Open);
				// The two collections are read in the same order Save writes them; changing one
				// order breaks the other.
				m_items = binaryFormatter.Deserialize(streamIn) as RssCacheItem.RssCacheItemCollection;
				m_redirects = binaryFormatter.Deserialize(streamIn) as RedirectItem.RedirectItemCollection;
			}
			catch (Exception)
			{
				// Any read failure, including a rejected type, starts with an empty cache rather
				// than failing construction.
				m_items = new RssCacheItem.RssCacheItemCollection();
				m_redirects = new RedirectItem.RedirectItemCollection();
			}
			finally
			{
				if (streamIn != null)
				{
					streamIn.Close();
				}
			}
		}

		private void Save()
		{
			string indexFile = Path.Combine(m_cachePath, CacheFileName);
			string indexDir = Path.GetDirectoryName(indexFile);
			if (!Directory.Exists(indexDir))
			{
				Directory.CreateDirectory(indexDir);
			}
			Stream streamOut = null;
			BinaryFormatter binaryFormatter = new BinaryFormatter();
			try
			{
				streamOut = File.Open(indexFile, FileMode.Create);
				binaryFormatter.Serialize(streamOut, m_items);
				// Must stay after m_items to match the read order in Load.
				binaryFormatter.Serialize(streamOut, m_redirects);
			}
			catch ( Exception ex )
			{
				m_log.Error(ex.Message, ex);
				// Unlike Load, a save failure is logged and passed on to the caller.
				throw ex;
			}
			finally
			{
				if (streamOut != null)
				{
					streamOut.Close();
				}
			}
		}

		/// <summary>Restricts the cache index to the types it is made of.</summary>
		private sealed class CacheIndexBinder : SerializationBinder
		{
			private static readonly Type[] AllowedTypes = new Type[]
			{
				typeof(RssCacheItem.RssCacheItemCollection),
				typeof(RssCacheItem),
				typeof(RedirectItem.RedirectItemCollection),
				typeof(RedirectItem),
				typeof(Hashtable),
				typeof(System.Uri),
			};

			public override Type BindToType(string assemblyName, string typeName)
			{
				foreach (Type allowed in AllowedTypes)
				{
					// Only the full type name is compared; the assembly name from the stream is
					// ignored.
					if (allowed.FullName == typeName)
					{
						return allowed;
					}
				}
				throw new SerializationException("Unexpected type in cache index: " + typeName);
			}
		}
		#endregion

		#region IDisposable Members
		public void Dispose()
		{
			// Disposing writes the index to disk and does not release other resources.
			Flush();
		}
		#endregion

		#region Serialized cache stuff
		[ Serializable() ]
		public class RssCacheItem
		{
			#region Constructor
			public RssCacheItem(System.Uri uri)
			{
				m_uri = uri;
			}
			#endregion

			#region Public properties
			public IRssChannel RssChannel
			{
				get
				{
					try
					{
						bool expired = (ExpireDate < DateTime.UtcNow);
						if (!File.Exists(Path) || expired)
						{
							m_log.Info("Load RSS from Web: " + m_uri.AbsoluteUri);
							FetchFeed();
							// A failed fetch leaves m_rssChannel null and returns before the logo
							// step.
							if (m_rssChannel == null)
							{
								return m_rssChannel;
							}
						}
						else
						{
							m_log.Info("Load RSS from Cache: " + m_uri.AbsoluteUri);
							if (m_rssChannel == null)
							{
								// An in-memory channel is reused while the cache is valid; the
								// file is parsed only once per item.
								m_rssChannel = new RssChannel(Path);
							}
						}
						//Hack
						if ((m_rssChannel != null) && 
							(m_rssChannel.Image != null) &&
							(m_rssChannel.Image.Url != null) &&
							(!string.IsNullOrEmpty(m_rssChannel.Image.ImageFilePath)) &&
							(m_rssChannel.Image.Image == null))
						{
							try
							{
								string destFile = m_rssChannel.Image.ImageFilePath;
								
								bool fileExists = File.Exists(destFile);
								DateTime dateCreated = DateTime.UtcNow;
								if (fileExists)
								{
									dateCreated = File.GetCreationTimeUtc(destFile);
								}

								// The logo file is downloaded when it is missing or when its
								// creation time is older than TTLFeedImage.
								if (!fileExists | dateCreated.AddMinutes(TTLFeedImage) < DateTime.UtcNow)
								{
									using (WebClient webClient = new System.Net.WebClient())
									{
										webClient.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Revalidate);
										webClient.DownloadFile(m_rssChannel.Image.Url, destFile);
									}
								}
								System.Drawing.Image img = System.Drawing.Image.FromFile(destFile);
								System.Drawing.Image scaledImage = new System.Drawing.Bitmap(img);
								// Logos larger than 116 by 88 pixels are scaled to fit that box;
								// smaller ones keep their size.
								if (img.Height > 88 || img.Width > 116)
								{
									scaledImage.Dispose();
									scaledImage = MediaManager.Utils.ImageTools.ScaleToSize(img, 116, 88, true, System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic);
								}
								// Drawing onto a white-cleared copy gives transparent areas of the
								// logo a white background.
								System.Drawing.Image tmpImage = new System.Drawing.Bitmap(scaledImage);
								System.Drawing.Graphics temp = System.Drawing.Graphics.FromImage(tmpImage);
								temp.Clear(System.Drawing.Color.White);
								temp.DrawImage(scaledImage, 0, 0);
								temp.Dispose();
								if (!object.ReferenceEquals(scaledImage, img))
								{
									scaledImage.Dispose();
								}
								img.Dispose();
								m_rssChannel.Image.Image = MediaManager.Utils.ImageTools.CreateThumbnail(tmpImage, tmpImage.Width, tmpImage.Height, 3);
								if (!object.ReferenceEquals(m_rssChannel.Image.Image, tmpImage))
								{
									tmpImage.Dispose();
								}
							}
							catch (Exception ex)
							{
								m_log.Error("Trying to download " + m_rssChannel.Image.Url, ex);
								// On failure the channel gets an empty image in place of the one
								// that failed.
								m_rssChannel.Image = new RssImage();
							}
						}
					}
					catch (Exception ex)
					{
						m_log.Error("Trying to get: " + m_uri, ex);
					}
					return m_rssChannel;
				}
			}

			public System.Uri Uri
			{
				get
				{
					return m_uri;
				}
				set
				{
					m_uri = value;
				}
			}

			public string Path
			{
				get
				{
					if (m_feedFilePath == null)
					{
						// The file name is the URI hash in hex plus ".xml", so two URIs with the
						// same hash share one cache file.
						m_feedFilePath = System.IO.Path.Combine(RssCacheMgr.RssCachePathRoot, m_uri.GetHashCode().ToString("X") + ".xml");
					}
					return m_feedFilePath;
				}
				set
				{
					m_feedFilePath = value;
				}
			}

			public DateTime ExpireDate
			{
				get
				{
					return m_expireDate;
				}
				set
				{
					m_expireDate = value;
				}
			}
			#endregion

			#region Private operations
			/// <summary>
			/// Fetch RSS from Feed
			/// </summary>
			private void FetchFeed()
			{
				// create feed directory if it doesn't exist yet
				if ( !Directory.Exists(RssCacheMgr.Instance.CachePath) )
				{
					Directory.CreateDirectory(RssCacheMgr.Instance.CachePath);
				}

				m_rssChannel = new RssChannel(m_uri, RssCacheMgr.Instance.WebProxy);

				// Failed to donwload/parse the feed
				if (m_rssChannel == null
					|| m_rssChannel.Title == null
					&& m_rssChannel.Description == null
					&& m_rssChannel.Items != null
					&& m_rssChannel.Items.Count < 1)
				{
					m_log.Error("Could not download feed " + m_uri);
					m_rssChannel = null;
					return;
				}
				else if (m_rssChannel.Title == null || m_rssChannel.Title.Length < 1)
				{
					// A feed without a title is named after the host of its URI.
					m_rssChannel.Title = m_uri.Host;
				}

				// Save to cache
				ExpireDate = DateTime.UtcNow;
				if (m_rssChannel.TTL > 0)
				{
					// Feed TTLs are raised to at least MinimumTTLinMinutes; a TTL of 5 gives an
					// expiry 10 minutes from now.
					ExpireDate = m_expireDate.AddMinutes(Math.Max(MinimumTTLinMinutes, m_rssChannel.TTL));
				}
				else
				{
					// A TTL of zero or less means no TTL, and the 180-minute default applies.
					ExpireDate = m_expireDate.AddMinutes(RssCacheMgr.Instance.DefaultTimeToLive);
				}
				((IRssExport)m_rssChannel).Save(Path);
			}
			#endregion

			#region Data
			private System.Uri m_uri;
			private string m_feedFilePath;
			private DateTime m_expireDate;
			#endregion
			#region External data
			[ NonSerialized() ]
			private IRssChannel m_rssChannel;
			#endregion

			#region Collection class
			[ Serializable() ]
			public class RssCacheItemCollection
				: System.Collections.DictionaryBase
			{
				#region Public operations
				public void Add(RssCacheItem value)
				{
					Dictionary.Add(value.Uri, value);
				}

				public void Remove(RssCacheItem value)
				{
					// The dictionary is keyed by Uri, but the item itself is passed here as the
					// key.
					Dictionary.Remove(value);
				}

				public bool Contains(System.Uri uri)
				{
					return Dictionary.Contains(uri);
				}

				public bool Contains(RssCacheItem value)
				{
					return Dictionary.Contains(value.Uri);
				}
				#endregion

				#region Indexer
				public RssCacheItem this[System.Uri uri] 
				{ 
					get
					{
						return Dictionary[ uri ] as RssCacheItem;
					}
				}
				#endregion
			}
			#endregion
		}
		#endregion

		#region Serialized redirect stuff
		[Serializable()]
		public class RedirectItem
		{
			#region Constructor
			public RedirectItem(string url)
			{
				m_url = url;
			}
			#endregion

			#region internal functions
			/// <summary>
			/// Tries to read the filename from the HTTP header, if none existent, take the hashcode.
			/// If a redirect is send back from the server, the filepath/filename are the ones of the redirected URL.
			/// </summary>
			private void LookupRedirect()
			{
				// The loop repeats only while UrlTools.UrlFix changes the url; an unchanged url or
				// a malformed URI ends it with both results null. An expiry set by a forced update asks
				// for one fresh lookup; an expiry never set keeps the stored result.
				if (m_expireDate != DateTime.MinValue)
				{
					m_redirectUrl = null;
					m_expireDate = DateTime.MinValue;
				}
				while (m_redirectUrl == null)
				{
					try
					{
						WebRequest webReq = WebRequest.Create(m_url);
						if (webReq is HttpWebRequest)
						{
							((HttpWebRequest)webReq).UserAgent = System.Windows.Forms.Application.ProductName;
						}
						// 15 seconds per attempt, so several fixed-up retries add up.
						webReq.Timeout = 15000;
						WebResponse webResponse = webReq.GetResponse();
						if (webResponse != null)
						{
							string hdr1 = null;
							// Get Filename from HTTP Header content-disposition if exists
							m_filepath = null;
							try
							{
								hdr1 = webResponse.Headers.Get("Content-Disposition");
							}
							catch (ArgumentOutOfRangeException)
							{
							}
							if (hdr1 != null)
							{
								char[] delimiter = { ' ', ';' };
								string[] hdr1params = hdr1.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
								foreach (string s in hdr1params)
								{
									if (s.StartsWith("filename=", StringComparison.OrdinalIgnoreCase))
									{
										// Only the text after the last '=' is taken, and quotes
										// are removed next.
										m_filepath = s.Substring(s.LastIndexOf('=') + 1);
										m_filepath = m_filepath.Replace("\"", "");

										// validate file path with suitable, hopefully correct charachters.
										m_filepath = Sony.MediaSoftware.Kernel.FileSystemUtils.ValidateFilePath(m_filepath);
										break;
									}
								}
							}
							else
							{ // Use the filename extracted from the redirected URL
								 // Without Content-Disposition the name comes from the path of the
								 // final URL, after any redirects.
								 m_filepath = webResponse.ResponseUri.LocalPath;
							}
							m_redirectUrl = webResponse.ResponseUri.ToString();
							if (string.IsNullOrEmpty(m_filepath))
							{
								// With no usable name, the hash of the final URL in hex serves as
								// the file name.
								m_filepath = m_redirectUrl.GetHashCode().ToString("X");
							}
							webResponse.Close();
							webResponse = null;
						}
					}
					catch (WebException webExc)
					{
						m_log.Warn(webExc.Message);
						// try to "fix" url and try again
						string fixedUrl = MediaManager.Utils.UrlTools.UrlFix(m_url);
						if (!fixedUrl.Equals(m_url))
						{
							m_url = fixedUrl;
						}
						else
						{ // we could not fix the url, stop trying
							m_filepath = null;
							m_redirectUrl = null;
							break;
						}
					}
					catch (UriFormatException uriFormatExp)
					{
						m_log.Warn(uriFormatExp.Message);
						m_filepath = null;
						m_redirectUrl = null;
						break;
					}
				}
			}
			#endregion

			#region Public properties
			public string FilePath
			{
				get
				{
					// The expiry is only ever set through ExpireDate, so an item whose expiry was
					// never set has an expiry earlier than now, and LookupRedirect keeps its result.
					if ( (m_expireDate <= DateTime.UtcNow) || (m_filepath == null) )
					{
						LookupRedirect();
					}
					return m_filepath;
				}
			}
			public string Url
			{
				get
				{
					return m_url;
				}
				set
				{
					m_url = value;
				}
			}

			public DateTime ExpireDate
			{
				get
				{
					return m_expireDate;
				}
				set
				{
					m_expireDate = value;
				}
			}
			public string RedirectUrl
			{
				get
				{
					if ( (m_expireDate <= DateTime.UtcNow) || (m_redirectUrl == null) )
					{
						LookupRedirect();
					}
					return m_redirectUrl;
				}
			}
			#endregion

			#region Data
			private string m_url;
			private string m_redirectUrl;
			private string m_filepath;
			private DateTime m_expireDate;
			#endregion

			#region Collection class
			[Serializable()]
			public class RedirectItemCollection : System.Collections.DictionaryBase
			{
				#region Public operations
				public void Add(RedirectItem value)
				{
					Dictionary.Add(value.Url, value);
				}

				public void Remove(RedirectItem value)
				{
					// The dictionary is keyed by url string, but the item itself is passed here as
					// the key.
					Dictionary.Remove(value);
				}

				public bool Contains(string url)
				{
					return Dictionary.Contains(url);
				}

				public bool Contains(RedirectItem value)
				{
					return Dictionary.Contains(value.Url);
				}
				#endregion

				#region Indexer
				public RedirectItem this[ string url ] 
				{ 
					get
					{
						return Dictionary[ url ] as RedirectItem;
					}
				}
				#endregion
			}
			#endregion 
		}
		#endregion
	}
}
