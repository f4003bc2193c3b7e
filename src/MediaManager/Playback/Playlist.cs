using System;
using System.IO;
using System.Collections;
using System.Xml.Serialization;
using MediaManager.Utils;

namespace MediaManager.Playback
{
	/// <summary>
	/// Playlist is a list of playlistitems
	/// </summary>
	[Serializable]
	public sealed class Playlist : CollectionBase
	{
		#region Data
		/// <summary>
		/// Maps each non-null item ID to its current list position and must be rebuilt whenever
		/// items shift.
		/// </summary>
		private Hashtable uniqueIDToIndex;
		private string title;
		#endregion

		#region Constructor
		public Playlist()
		{
			uniqueIDToIndex = new Hashtable();
		}
		#endregion

		#region Properties
		/// <summary>
		/// whole list has one sync object
		/// </summary>
		[XmlIgnore]
		public object SyncRoot
		{
			get
			{
				return this.List.SyncRoot;
			}
		}
		[XmlIgnore]
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// finds a given id
		/// </summary>
		/// <param name="id"></param>
		/// <returns>-1 if not found</returns>
		public int FindByID( string id)
		{
			// Returns -1 for a null ID or an unknown ID, so callers can test for absence without
			// catching.
			int idx = -1;

			if ( id != null) 
			{
				try
				{
					if (uniqueIDToIndex.Contains(id))
					{
						idx = (int)uniqueIDToIndex[id];
					}
				}
				catch
				{
					throw new Exception( String.Format("Playlist - cannot find id '{0}'.",id));
				}
			}
			return idx;
		}

		private void UpdateIDToIndex( int idx)
		{
			int lpCnt;
			PlaylistItem it;
			for ( lpCnt=idx; lpCnt<this.List.Count; lpCnt++)
			{
				it = this[lpCnt];
				if ( it.ID != null)
				{
					// Items with a null ID are never mapped and cannot be found by FindByID or the
					// string indexer.
					this.uniqueIDToIndex[it.ID] = lpCnt;
				}
			}
		}

		/// <summary>
		/// indexer for external access
		/// </summary>
		public PlaylistItem this [ int idx]
		{
			get
			{
				if ( idx < 0)
				{
					throw new IndexOutOfRangeException( "Playlist - index out of range.");
				}
				return this.List[idx] as PlaylistItem;
			}
			set
			{
				if ( idx < 0)
				{
					throw new IndexOutOfRangeException( "Playlist - index out of range.");
				}
				PlaylistItem old = this.List[idx] as PlaylistItem;
				if ( old != null && old.ID != null)
				{
					this.uniqueIDToIndex.Remove( old.ID);
				}
				this.List[idx] = value;
				if ( value != null && value.ID != null)
				{
					this.uniqueIDToIndex[value.ID] = idx;
				}
			}
		}

		/// <summary>
		/// indexer for external access
		/// </summary>
		[XmlIgnore]
		public	PlaylistItem this [ string id]
		{
			get
			{
				int idx = FindByID( id);
				if ( idx < 0)
				{
					return null;
				}
				return this.List[ idx ] as PlaylistItem;
			}
			set
			{
				int idx = FindByID( id);
				if ( idx < 0)
				{
					throw new IndexOutOfRangeException( "Playlist - index out of range.");
				}
				this[ idx ] = value;
			}
		}

		public int IndexOf( PlaylistItem it)
		{
			return this.List.IndexOf( it);
		}

		/// <summary>
		/// Add an item
		/// </summary>
		/// <param name="it"></param>
		public int Add( PlaylistItem it)
		{
			// check against double add
			int idx =  FindByID( it.ID);
			// An item whose ID is already present is not added again; the index of the existing
			// entry is returned instead.
			if ( idx != -1)
			{
				return idx;
			}
			idx = this.List.Add(it);
			if ( it.ID != null)
			{
				// Hashtable.Add throws on a duplicate key, which the check above keeps from
				// happening.
				this.uniqueIDToIndex.Add( it.ID, idx);
			}
			return idx;
		}

		public int Insert( int idx, PlaylistItem it)
		{
			// check against double insert
			int newIndex =  FindByID( it.ID);
			if ( newIndex != -1)
			{
				return newIndex;
			}
			// An index at or past the end appends instead of inserting, and the appended position
			// is what gets returned.
			if ( idx <= this.List.Count-1)
			{
				this.List.Insert(idx, it);
			}
			else
			{
				idx = this.List.Add(it);
			}
			// Items from idx onward moved up by one, so their stored positions are rewritten. When
			// the item was appended, idx is its new position, so its ID is mapped too.
			UpdateIDToIndex( idx);

			return idx;
		}

		public void Remove( string uniqueID)
		{
			int idx = FindByID( uniqueID);
			if ( idx != -1)
			{
				this.RemoveAt( idx);
			}
		}

		public void Remove( PlaylistItem it)
		{
			if ( this.List.Contains( it))
			{
				int idx = this.List.IndexOf( it);
				if ( it.ID != null)
				{
				this.uniqueIDToIndex.Remove( it.ID);
				}
				this.List.Remove( it);
				UpdateIDToIndex( idx);
			}
		}

		/// <summary>
		/// The ID is read before the item leaves the list; by OnRemoveComplete it is gone, so the
		/// map entry could not be found again.
		/// </summary>
		protected override void OnRemove(int idx, object v)
		{
			string uniqueId = this[idx].ID;
			if ( uniqueId != null)
			{
				this.uniqueIDToIndex.Remove( uniqueId);
			}
		}

		protected override void OnRemoveComplete(int idx, object v)
		{
			// Every item after the removed one shifts down by one, so all stored positions are
			// rewritten from the start to keep the ID map matching the list.
			UpdateIDToIndex( 0);
		}

		public System.Boolean Contains(PlaylistItem value)
		{
			return this.List.Contains( value );
		}

		protected override void OnClear()
		{
			this.uniqueIDToIndex.Clear();
		}

		/// <summary>
		/// Save a playlistitem using XML
		/// </summary>
		/// <param name="s"></param>
		/// <param name="it"></param>
		public static void SaveXML( Stream s, PlaylistItem it)
		{
			PlaylistItem.SaveXML( s, it);
		}

		/// <summary>
		/// Load a playlist item using XML
		/// </summary>
		/// <param name="s"></param>
		/// <param name="it"></param>
		public static void LoadXML( Stream s, ref PlaylistItem it)
		{
			PlaylistItem.LoadXML( s, ref it);
		}
		
		/// <summary>
		/// Save a playlist item using XML
		/// </summary>
		/// <param name="fileName">path and name of file</param>
		/// <param name="it"></param>
		public static void SaveXML( string fileName, PlaylistItem it)
		{
			FileStream fs = new FileStream( fileName, FileMode.Create);
			SaveXML( fs, it);
			fs.Close();
		}

		/// <summary>
		/// Load a playlist item using XML
		/// </summary>
		/// <param name="fileName">path and name of file</param>
		/// <param name="it"></param>
		public static void LoadXML( string fileName, ref PlaylistItem it)
		{
			FileStream fs = new FileStream( fileName, FileMode.Open);
			LoadXML( fs, ref it);
			fs.Close();
		}

		/// <summary>
		/// Save playlist using XML
		/// </summary>
		/// <param name="s"></param>
		/// <param name="pl"></param>
		public static void SaveXML( Stream s, Playlist pl)
		{
			XmlSerializer ser = new XmlSerializer( typeof( Playlist));
			ser.Serialize( s, pl);
		}

		/// <summary>
		/// Load playlist using XML
		/// </summary>
		/// <param name="s"></param>
		/// <param name="pl"></param>
		public static void LoadXML( Stream s, ref Playlist pl)
		{
			XmlSerializer ser = new XmlSerializer( typeof( Playlist));
			// Deserialize builds a new Playlist and Add rebuilds the ID map for each item, because
			// the map itself is not serialized.
			pl = ser.Deserialize( s) as Playlist;
		}
		
		/// <summary>
		/// Save playlist using XML
		/// </summary>
		/// <param name="fileName">path and name of file</param>
		/// <param name="pl"></param>
		public static void SaveXML( string fileName, Playlist pl)
		{
			FileStream fs = new FileStream( fileName, FileMode.Create);
			SaveXML( fs, pl);
			fs.Close();
		}

		/// <summary>
		/// Load playlist using XML
		/// </summary>
		/// <param name="fileName">path and name of file</param>
		/// <param name="pl"></param>
		public static void LoadXML( string fileName, ref Playlist pl)
		{
			// The title is set on the passed instance before loading, but the deserialized
			// playlist then replaces pl, so the title is not kept on the result.
			pl.Title = Path.GetFileNameWithoutExtension( fileName);
			FileStream fs = new FileStream( fileName, FileMode.Open);
			LoadXML( fs, ref pl);
			fs.Close();
		}

		/// <summary>
		/// Save playlist using M3U
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="pl"></param>
		public static void ExportM3U(string fileName, Playlist pl)
		{
			using (StreamWriter fs = new StreamWriter(fileName))
			{
				fs.WriteLine("#EXTM3U");	
				foreach (PlaylistItem it in pl)
				{
					// M3U uses -1 as the length when the duration is unknown.
					string tim = "-1";	// default for unknown length

					MediaItem mi = it.MediaItem;
					if (mi != null)
					 {
						 tim = mi.Runtime.ToString();
					 }
					 
					fs.WriteLine("#EXTINF:{0},{1}", tim, it.Name);
					fs.WriteLine(it.FilePath);
				}
			}
		}

		/// <summary>
		/// Save playlist using simple M3U
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="pl"></param>
		public static void ExportSimpleM3U(string fileName, Playlist pl)
		{
			using (StreamWriter fs = new StreamWriter(fileName))
			{
				foreach (PlaylistItem it in pl)
				{
					fs.WriteLine(it.FilePath);
				}
			}
		}

		/// <summary>
		/// Load playlist using M3U
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="pl"></param>
		public static void ImportM3U(string fileName, ref Playlist pl)
		{
			string list_dir = Path.GetDirectoryName( fileName);
			using (StreamReader fs = new StreamReader(fileName))
			{
				string line1 = fs.ReadLine();
				pl.Title = Path.GetFileNameWithoutExtension( fileName);
				// skip header
				if (line1.StartsWith("#EXTM3U", StringComparison.OrdinalIgnoreCase))
				{
					line1 = fs.ReadLine();
				}

				// Clearing happens after the header read, so a file that cannot be opened leaves
				// the old content unchanged.
				pl.Clear();

				// add only complete entries
				do
				{
					if ( line1 != null)
					{
						PlaylistItem it = new PlaylistItem();
						if (line1.ToUpper().StartsWith("#EXTINF"))
						{
							// Everything after the first comma of an EXTINF line is the display
							// name; the next line holds the file path.
							line1 = line1.Substring( line1.IndexOf(",", 0) + 1);
							it.Name = line1;
							line1 = fs.ReadLine();
							it.FilePath = line1;
						}
						else
						{
							// Other comment or directive lines are skipped without creating an
							// entry.
							if ( line1.StartsWith( "#"))
							{
								line1 = fs.ReadLine();
								continue;
							}
							it.FilePath = line1;
						}
						string path = it.FilePath;

						// some playlists have blank lines in them, so just skip them
						if (!string.IsNullOrEmpty(path))
						{
							// if relative path make absolute
							if (!Path.IsPathRooted(path))
							{
								// Relative entries are resolved against the folder of the playlist
								// file, e.g. "a.mp3" in "C:\lists\x.m3u" becomes "C:\lists\a.mp3".
								it.FilePath = Path.GetFullPath(Path.Combine(list_dir, path));
							}
							pl.Add(it);
						}
					}
					line1 = fs.ReadLine();
				}
				while (line1 != null);

			}
		}

		/// <summary>
		/// Save playlist using WPL
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="pl"></param>
		public static void ExportWPL( string fileName, Playlist pl)
		{
			Smil sm = new Smil();
			sm.head.title = Path.GetFileNameWithoutExtension( fileName);
			sm.body.seq.media = new Media[ pl.Count];
			for ( int lpX=0; lpX<pl.Count; lpX++)
			{
				sm.body.seq.media[lpX] = new Media();
				sm.body.seq.media[lpX].src = pl[lpX].FilePath;
			}

			// Create an XmlSerializer for the Smil type.
			FileStream f = new FileStream(fileName, System.IO.FileMode.Create);
			XmlSerializer s = new XmlSerializer(typeof(Smil));
			s.Serialize(f, sm);
			f.Close();
		}

		public static void ImportWPL( string fileName, ref Playlist pl)
		{
			// Create an XmlSerializer for the Smil type.
			// Read and deserialize a Smil.

			FileStream f = new FileStream(fileName, System.IO.FileMode.Open);
			XmlSerializer s = new XmlSerializer(typeof(Smil));
			Smil sm = (Smil)s.Deserialize(f);
			f.Close();
			// Read the Smil.
			pl.Title = sm.head.title;
			pl.Clear();

			// A playlist with no media elements deserializes to a null array and yields an empty
			// playlist.
			if ( sm.body.seq.media == null )
			{
				return;
			}

			string list_dir = Path.GetDirectoryName( fileName);
			for ( int lpX=0; lpX<sm.body.seq.media.Length; lpX++)
			{
				string path = sm.body.seq.media[lpX].src;

				if (Path.IsPathRooted(path))
				{
					pl.Add(new PlaylistItem( path));
				}
				else
				{
					pl.Add(new PlaylistItem( Path.GetFullPath(Path.Combine(list_dir, path))));
				}
			}
		}

		/// <summary>
		/// Load playlist using iTunes
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="pl"></param>
		public static void ImportITunes( string fileName, ref Playlist pl)
		{
			ITunesLibraryParser itlp = new ITunesLibraryParser( fileName);
			// Only the first playlist in the library is imported, and nothing changes if there is
			// none or no music folder.
			if ( itlp.Playlists.Length<1 || itlp.MusicFolder==null)
			{
				return;
			}
			
			pl.Title = itlp.Playlists[0].Name;
			pl.Clear();
			ITunesTrack[] itl = itlp.Playlists[0].Tracks;

			for ( int lpX=0; lpX<itl.Length; lpX++)
			{
				// Track locations are combined with the library's music folder; a rooted location
				// replaces the folder in Path.Combine.
				pl.Add(new PlaylistItem( Path.GetFullPath(Path.Combine( itlp.MusicFolder, itl[lpX].Location))));
			}
		}

		public void CopyTo( Array array, int index)
		{
			List.CopyTo( array, index);
		}

		/// <summary>
		/// checks, if the file defined by the file path is a playlist
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public static Playlist IsFilePathAPlaylist( string filePath)
		{
			// Returns a loaded playlist for recognised extensions and null for anything else or
			// when loading throws.
			string ext = Path.GetExtension(filePath);
			if (ext.Equals(".m3u", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					Playlist plOut = new Playlist();
					ImportM3U(filePath, ref plOut);
					return plOut;
				}
				catch
				{
					return null;
				}
			}
			else if ( ext.Equals( ".wpl", StringComparison.OrdinalIgnoreCase))
			{
				try
				{
					Playlist plOut = new Playlist();
					ImportWPL( filePath, ref plOut);
					return plOut;
				}
				catch
				{
					return null;
				}
			}
			else if ( ext.Equals( ".xml", StringComparison.OrdinalIgnoreCase) && !Path.GetFileName(filePath).Equals("iTunes Music Library.xml", StringComparison.InvariantCultureIgnoreCase))
			{
				try
				{
					Playlist plOut = new Playlist();
					ImportITunes( filePath, ref plOut);
					return plOut;
				}
				catch
				{
					return null;
				}
			}
	return null;
}
		#endregion //methods
		// --- Log4NET Logger instance
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(Playlist));
	}

	/// <summary>
	/// for WPL Archive
	/// </summary>
	public class Head
	{
		public string author;
		public string title;
	}
	/// <summary>
	/// for WPL Archive
	/// </summary>
	public class Media
	{
		[XmlAttributeAttribute("src")]
		public string src;
	}
	
	/// <summary>
	/// for WPL Archive
	/// </summary>
	public class Seq
	{
		[XmlElementAttribute("media")]
		public Media[] media;
	}

	/// <summary>
	/// for WPL Archive
	/// </summary>
	public class Body
	{
		[XmlElementAttribute("seq")]
		public Seq seq = new Seq();
	}

	/// <summary>
	/// for WPL Archive
	/// </summary>
	[XmlRootAttribute("smil")]
	public class Smil
	{
		[XmlElementAttribute("head")]
		public Head head = new Head();
		[XmlElementAttribute("body")]
		public Body body = new Body();
	}

	/// <summary>
	/// This dialog holds a playerctrl so it can be shown fullscreen on its own monitor
	/// </summary>
	public class PlayerFullscreenDlg : System.Windows.Forms.Form
	{
		PlayerCtrl m_playerCtrl;
		System.Windows.Forms.Control	m_prevParent;
		System.Drawing.Rectangle		m_prevBounds;
		System.Windows.Forms.AnchorStyles m_prevAnchor;
		System.Windows.Forms.DockStyle	m_prevDock;
		System.Drawing.Color		m_prevBackColor;

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructor
		/// </summary>
		public PlayerFullscreenDlg()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
			this.TopMost = true;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
		}

		/// <summary>
		/// Attach a playerctrl to the fullscreen dialog or detach it
		/// </summary>
		[System.ComponentModel.Browsable(false),System.ComponentModel.Description("attach or detach the playerctrl.")]
		public PlayerCtrl Player
		{
			get
			{
				return m_playerCtrl;
			}
			set
			{
				System.Windows.Forms.Cursor currentCursore = System.Windows.Forms.Cursor.Current;
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				// Position and state are captured before the control is moved, because it is
				// stopped and re-parented and playback then has to be resumed from there.
				float playbackPosition = Playback.PlaybackMgr.Playback.Position;
				Playback.EPlayerState playerState = Playback.PlaybackMgr.Playback.PlayerState;
				if (value != null)
				{
					m_playerCtrl = value;
					// The control is stopped before leaving its old parent; the switch below
					// restarts it at the saved position.
					m_playerCtrl.Stop();

					m_prevParent = m_playerCtrl.Parent;
					m_prevBounds = m_playerCtrl.Bounds;
					m_prevAnchor = m_playerCtrl.Anchor;
					m_prevDock = m_playerCtrl.Dock;
					m_prevBackColor = m_playerCtrl.BackColor;

					m_prevParent.Controls.Remove(m_playerCtrl);
					this.Controls.Add(m_playerCtrl);
					m_playerCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
					m_playerCtrl.BackColor = System.Drawing.Color.Black;
					m_playerCtrl.FullscreenChange += new System.EventHandler(FullscreenChange);
					m_playerCtrl.toolTip.ShowAlways = true;
					this.Activate();

					switch (playerState)
					{
						case Playback.EPlayerState.Playing:
							m_playerCtrl.Play();
							Playback.PlaybackMgr.Playback.Position = playbackPosition;
							break;
						// Paused playback is restarted, moved to the saved position and paused
						// again so the paused frame shows at the same point.
						case Playback.EPlayerState.Paused:
							m_playerCtrl.Play();
							Playback.PlaybackMgr.Playback.Position = playbackPosition;
							m_playerCtrl.Pause();
							break;
						default:
							break;
					}
				}
				else
				{
					// Detaching while nothing is attached does nothing.
					if (m_playerCtrl != null)
					{
						m_playerCtrl.Stop();
						m_playerCtrl.FullscreenChange -= new System.EventHandler(FullscreenChange);
						// The saved layout is put back on the control in its original parent,
						// undoing the Fill dock and black background.
						m_playerCtrl.Anchor = m_prevAnchor;
						this.Controls.Remove(m_playerCtrl);
						m_prevParent.Controls.Add(m_playerCtrl);
						m_playerCtrl.Dock = m_prevDock;
						m_playerCtrl.Bounds = m_prevBounds;
						m_playerCtrl.BackColor = m_prevBackColor;

						switch (playerState)
						{
							case Playback.EPlayerState.Playing:
								m_playerCtrl.Play();
								Playback.PlaybackMgr.Playback.Position = playbackPosition;
								break;
							case Playback.EPlayerState.Paused:
								m_playerCtrl.Play();
								Playback.PlaybackMgr.Playback.Position = playbackPosition;
								m_playerCtrl.Pause();
								break;
							default:
								break;
						}
						// value is null here, so the dialog no longer holds the control after it
						// has been returned.
						m_playerCtrl = value;
					}
				}
				System.Windows.Forms.Cursor.Current = currentCursore;
			}
		}

		private void FullscreenChange(object sender, System.EventArgs e)
		{
			if (m_playerCtrl.Fullscreen == false)
			{
				// Leaving full screen from the control closes the modal dialog.
				this.DialogResult = System.Windows.Forms.DialogResult.OK;
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PlayerFullscreenDlg));
			this.SuspendLayout();
			//
			// PlayerFullscreenDlg
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.ControlBox = false;
			this.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PlayerFullscreenDlg";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PlayerFullscreen";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PlayerFullscreenDlg_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PlayerFullscreenDlg_KeyDown);
			this.Deactivate += new System.EventHandler(this.PlayerFullscreenDlg_Deactivate);
			this.ResumeLayout(false);
		}
		#endregion

		private void PlayerFullscreenDlg_Deactivate(object sender, System.EventArgs e)
		{
			// Losing focus, for example by switching windows, closes the full-screen dialog.
			this.DialogResult = System.Windows.Forms.DialogResult.OK;
		}

		private void PlayerFullscreenDlg_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Escape:
					System.Windows.Forms.Cursor.Show();
					if (m_playerCtrl != null)
					{
						m_playerCtrl.ShowPlaybackButtons = true;
						// Clearing Fullscreen raises FullscreenChange, which ends the dialog.
						m_playerCtrl.Fullscreen = false;
					}
					break;
				case System.Windows.Forms.Keys.Return:
					System.Windows.Forms.Cursor.Show();
					if (m_playerCtrl != null)
					{
						m_playerCtrl.ShowPlaybackButtons = true;
					}
					break;
				default:
					break;
			}
		}

		private void PlayerFullscreenDlg_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// Closing always hands the control back to its former parent with its playback state.
			Player = null;
		}
	}
}
