/*
 * Plays a shared playlist through whichever hooked player control can open each item. HookPlayers
 * must run first: it fills a player array indexed by EPlayerType from a form's controls and
 * subscribes to their state and progress events. Play tries the players in index order, makes the
 * first whose Open accepts the current item the active one, and pushes the stored rate, volume,
 * mute and balance onto it. When the active player reports Finished, the state handler moves to
 * the next item, and every player event is re-raised to this manager's subscribers. Only the
 * playlist and settings survive binary serialization.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using log4net;
using MediaManager;

namespace MediaManager.Playback
{
	/// <summary>
	/// Manages playlist playback across the available players.
	/// </summary>
	[Serializable()]
	public class PlaybackMgr : IDisposable
	{
		private static readonly ILog m_log = LogManager.GetLogger(typeof(PlaybackMgr));
		/// <summary>
		/// Relative name, so File.Create and File.OpenRead resolve it against the process's current
		/// directory; used by the parameterless Save and Load.
		/// </summary>
		public static readonly string m_saveStateFileName = "PlaybackMgr.state";

		// singleton
		private static PlaybackMgr instance = new PlaybackMgr();

		/// <summary>
		/// Controls are kept out of the serialized state, so an instance returned by Load has no
		/// array here until HookPlayers runs, and Player reads this array's Length.
		/// </summary>
		[NonSerialized]
		private IPlayer[] m_player;
		/// <summary>
		/// Index into m_player; Play sets it to EPlayerType.Count while searching, and because that
		/// equals the array length, Player then returns null.
		/// </summary>
		private EPlayerType m_currentPlayer;
		/// <summary>
		/// The manager's own view of playback, set by ReadyNextItem, by Play when no player opens
		/// an item, and by the state handler; it can differ from Player.PlayerState.
		/// </summary>
		private EPlayerState m_playerState;
		private EPlaybackMode m_playbackMode = EPlaybackMode.Normal;

		private Playlist m_playlist = new Playlist();
		/// <summary>
		/// -1 means no item is selected yet; Play and ReadyNextItem treat it as "start at item 0".
		/// </summary>
		private int m_currentPlaylistIndex = -1;
		
		/// <summary>
		/// Rate, volume, mute and balance are kept here even with no player, so SetupPlayer can
		/// reapply them to each newly opened player.
		/// </summary>
		private float m_rate 	 = (float)1.0;
		private float m_volume 	 = (float)100.0;
		private bool  m_mute 	 = false;
		private int   m_balance	 = 0;

		/// <summary>
		/// Singleton constructor.
		/// Private scope to prevent construction.
		/// </summary>
		private PlaybackMgr()
		{
		}

		/// <summary>
		/// Singleton instance.
		/// </summary>
		public static PlaybackMgr Playback
		{
			get
			{
				return instance;
			}
		}

		public void HookPlayers( Control.ControlCollection ctrls )
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Hookup players start.") );
			}

			// Each recognised control type goes to its fixed slot; controls of any other type are
			// ignored.
			m_player = new IPlayer[(int)EPlayerType.Count];
			foreach( Control c in ctrls ) 
			{
				if(c is InternalPlayer) 
				{
					m_player[(int)EPlayerType.Internal] = c as InternalPlayer;
					m_player[(int)EPlayerType.Internal].PlayStateChange += new EventHandler(PlaybackMgr_PlayStateChange);
					m_player[(int)EPlayerType.Internal].ProgressChange	+= new EventHandler(PlaybackMgr_ProgressChange);
				} 
				else if(c is WMPlayerCtrl) 
				{
					m_player[(int)EPlayerType.WMPlayer] = c as WMPlayerCtrl;
					m_player[(int)EPlayerType.WMPlayer].PlayStateChange += new EventHandler(PlaybackMgr_PlayStateChange);
					m_player[(int)EPlayerType.WMPlayer].ProgressChange	+= new EventHandler(PlaybackMgr_ProgressChange);
				} 
				else if(c is DShowPlayerCtrl) 
				{
					m_player[(int)EPlayerType.DShowPlayer] = c as DShowPlayerCtrl;
					m_player[(int)EPlayerType.DShowPlayer].PlayStateChange += new EventHandler(PlaybackMgr_PlayStateChange);
					m_player[(int)EPlayerType.DShowPlayer].ProgressChange	+= new EventHandler(PlaybackMgr_ProgressChange);
				} 
				else if(c is QTPlayerCtrl) 
				{
					m_player[(int)EPlayerType.QTControl] = c as QTPlayerCtrl;
					m_player[(int)EPlayerType.QTControl].PlayStateChange += new EventHandler(PlaybackMgr_PlayStateChange);
					m_player[(int)EPlayerType.QTControl].ProgressChange	+= new EventHandler(PlaybackMgr_ProgressChange);
				} 
				else if(c is PhotoPlayerCtrl) 
				{
					m_player[(int)EPlayerType.Photo] = c as PhotoPlayerCtrl;
					m_player[(int)EPlayerType.Photo].PlayStateChange += new EventHandler(PlaybackMgr_PlayStateChange);
					m_player[(int)EPlayerType.Photo].ProgressChange += new EventHandler(PlaybackMgr_ProgressChange);
				}
			}

			// A missing slot is only logged; Play skips null entries, so playback still works with
			// the players that were found.
			for(int idx=0; idx<(int)EPlayerType.Count; idx++) 
			{
				EPlayerType pt = (EPlayerType)idx;
				if(m_player[idx] == null) {
					m_log.ErrorFormat("Missing player! '{0}'", pt);
				}
			}
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Hookup players end.") );
			}
		}

		public void UnhookPlayers()
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Unhook players.") );
			}

			// Removing with fresh delegate instances works because delegate equality compares
			// target and method; Dispose swallows the exception raised here when HookPlayers never
			// ran.
			for(int idx=0; idx<m_player.Length; idx++) 
			{
				if(m_player[idx] != null) 
				{
					m_player[idx].PlayStateChange	-= new EventHandler(PlaybackMgr_PlayStateChange);
					m_player[idx].ProgressChange	-= new EventHandler(PlaybackMgr_ProgressChange);
					m_player[idx] = null;
				}
			}
		}

		/// <summary>
		/// Subscriber delegates are kept out of the serialized state along with the objects they
		/// point to.
		/// </summary>
		[field: NonSerialized]
		private event EventHandler playStateChange;
		public event EventHandler PlayStateChangeEvent 
		{
			add
			{
				playStateChange += value;
			}
			remove
			{
				playStateChange -= value;
			}
		}

		[field: NonSerialized]
		private event EventHandler progressChange;
		public event EventHandler ProgressChangeEvent 
		{
			add
			{
				progressChange += value;
			}
			remove
			{
				progressChange -= value;
			}
		}

		public EPlayerState PlayerState
		{
			get
			{
				return m_playerState;
			}
		}

		public EPlaybackMode PlaybackMode
		{
			get 
			{
				return m_playbackMode;
			}
			set 
			{
				m_playbackMode = value;
			}
		}

		/// <summary>
		/// Returns the active player.
		/// </summary>
		public IPlayer Player
		{
			get 
			{
				if((int)m_currentPlayer < m_player.Length) 
				{
					return m_player[(int)m_currentPlayer];
				}
				return (IPlayer)null;
			}
		}

		/// <summary>
		/// Determine if a player is ready.
		/// </summary>
		public bool PlayerReady
		{
			get
			{
				return Player != null;
			}
		}

		#region playlist access methods
		/// <summary>
		/// Playlist.
		/// </summary>
		public Playlist Playlist 
		{
			get 
			{
				return m_playlist;
			}
		}

		/// <summary>
		/// Returns the active playlist index.
		/// </summary>
		public int CurrentPlaylistIndex 
		{
			get 
			{
				return m_currentPlaylistIndex;
			}
			set 
			{
				// A different index stops the current player before switching, but does not start
				// the new item; the value is not range checked, and CurrentPlaylistItem returns
				// null for an index outside the list.
				if(value != m_currentPlaylistIndex) 
				{
					Stop();
					m_currentPlaylistIndex = value;
				}
			}
		}

		public PlaylistItem CurrentPlaylistItem 
		{
			get 
			{
				if(m_currentPlaylistIndex >= 0 && m_currentPlaylistIndex < m_playlist.Count) 
				{
					return m_playlist[m_currentPlaylistIndex];
				}
				return null;
			}
		}

		public void Clear()
		{
			// Stop runs before Close so the player is halted before its media is released; the
			// index goes back to -1 so the next Play starts from the first item.
			Stop();
			if(PlayerReady) 
			{
				Player.Close();
			}
			if(m_playlist != null) 
			{
				m_playlist.Clear();
			}
			m_currentPlaylistIndex = -1;
		}

		public int Add(PlaylistItem plit) 
		{
			return m_playlist.Add(plit);
		}

		public int Add(Playlist list) 
		{
			if(list == null || list.Count < 1) 
			{
				return -1;
			}
			// return the position of the first added item
			int idx = m_playlist.Count;
			foreach(PlaylistItem plit in list) 
			{
				m_playlist.Add(plit);
			}
			return idx;
		}

		public void Remove(PlaylistItem plit) 
		{
			m_playlist.Remove(plit);
		}

		public void Remove(Playlist list) 
		{
			if(list == null || list.Count < 1) 
			{
				return;
			}
			foreach(PlaylistItem plit in list) 
			{
				m_playlist.Remove(plit);
			}
		}

		/// <summary>
		/// Insert the playlist item at idx.
		/// </summary>
		/// <param name="idx">Playlist position.</param>
		/// <param name="plit">Item to insert.</param>
		public void Insert(int idx, PlaylistItem plit) 
		{
			m_playlist.Insert(idx, plit);
		}

		/// <summary>
		/// Insert the playlist at idx.
		/// </summary>
		/// <param name="idx">Playlist position.</param>
		/// <param name="list">Items to insert.</param>
		public void Insert(int idx, Playlist list) 
		{
			// Each insert at idx pushes the earlier inserted ones right, so inserting A, B, C at 2
			// inserts C, then B, then A, leaving A, B, C at 2 to 4.
			if(list == null || list.Count < 1) 
			{
				return;
			}
			// insert in reverse order to maintain order
			for(int n=list.Count-1; n>=0; n--)
			{
				m_playlist.Insert(idx, list[n]);
			}
		}
		#endregion

		public float Rate 
		{
			get 
			{
				return m_rate;
			}
			set 
			{
				// Stored first so that a player opened later gets the value from SetupPlayer.
				m_rate = value;
				if(PlayerReady) 
				{
					Player.Rate = m_rate;
				}
			}
		}

		public float Volume 
		{
			get 
			{
				return m_volume;
			}
			set 
			{
				m_volume = value;
				if(PlayerReady) 
				{
					Player.Volume = m_volume;
				}
			}
		}

		public bool Mute 
		{
			get 
			{
				return m_mute;
			}
			set 
			{
				m_mute = value;
				if(PlayerReady) 
				{
					Player.Mute = m_mute;
				}
			}
		}

		public int Balance {
			get {
				return m_balance;
			}
			set {
				m_balance = value;
				if(PlayerReady) {
					Player.Balance = m_balance;
				}
			}
		}

		/// <summary>
		/// Duration, Position, chapter and language members forward to the active player and fall
		/// back to 0 or an empty string when there is none.
		/// </summary>
		public float Duration 
		{
			get 
			{
				if(PlayerReady) 
				{
					return Player.Duration;
				}
				return (float)0.0;
			}
		}

		public bool IsSetPositionAllowed {
			get {
				return (PlayerReady) && Player.IsSetPositionAllowed;
			}
		}

		public float Position 
		{
			get 
			{
				if(PlayerReady) 
				{
					return Player.Position;
				}
				return (float)0.0;
			}
			set 
			{
				if(PlayerReady) 
				{
					Player.Position = value;
				}
			}
		}

		public int ChapterMarkerCount
		{
			get 
			{
				if(PlayerReady) 
				{
					return Player.ChapterMarkerCount;
				}
				return 0;
			}
		}

		public int ChapterMarker
		{
			get 
			{
				if(PlayerReady) 
				{
					return Player.ChapterMarker;
				}
				return 0;
			}
			set 
			{
				if(PlayerReady) 
				{
					Player.ChapterMarker = value;
				}
			}
		}

		private int AudioLanguageCount 
		{
			get 
			{
				if(PlayerReady) 
				{
					return Player.AudioLanguageCount;
				}
				return 0;
			}
		}

		private int AudioLanguageIndex 
		{
			get 
			{
				if(PlayerReady) 
				{
					return Player.AudioLanguageIndex;
				}
				return 0;
			}
			set 
			{
				if(PlayerReady) 
				{
					Player.AudioLanguageIndex = value;
				}
			}
		}

		private string GetAudioLanguageDescription(int idx)
		{
			if(PlayerReady) 
			{
				return Player.GetAudioLanguageDescription(idx);
			} 
			return "";
		}
		
		/// <summary>
		/// Play calls this after Player.Play, so each newly opened item starts with the manager's
		/// stored settings.
		/// </summary>
		private void SetupPlayer()
		{
			if(PlayerReady) 
			{
				Player.Rate			= m_rate;
				Player.Volume		= m_volume;
				Player.Mute			= m_mute;
				Player.Balance		= m_balance;
			}
		}

		private void SwitchPlayer(EPlayerType ptype)
		{
			// Other controls are hidden only when the type changes; the chosen player is made
			// visible either way.
			if(m_currentPlayer != ptype) 
			{
				// make sure only the active player is visible
				foreach(IPlayer p in m_player)
					if(p != null && p.Control != null)
						p.Control.Visible = false;
			}
			// make new one active
			m_currentPlayer = ptype;
			if(PlayerReady && Player.Control != null)
				Player.Control.Visible = true;
		}

		/// <summary>
		/// From -1 with items present this selects item 0 and sets Waiting. Otherwise the index
		/// advances, and past the end Normal mode sets Finished and leaves the index at Count,
		/// while any other mode wraps to 0 and sets Stopped. Example: with 3 items at index 2, the
		/// index becomes 3; Normal gives Finished, other modes give index 0. An index still in
		/// range leaves m_playerState unchanged.
		/// </summary>
		private void ReadyNextItem()
		{
			// start
			if(m_currentPlaylistIndex < 0 && m_playlist.Count > 0) 
			{
				m_currentPlaylistIndex = 0;
				m_playerState = EPlayerState.Waiting;
				return;
			}

			// next
			m_currentPlaylistIndex++;
			if(m_currentPlaylistIndex >= m_playlist.Count) 
			{
				switch(PlaybackMode) 
				{
					case EPlaybackMode.Normal:
						m_playerState = EPlayerState.Finished;
						break;

					default:
						m_currentPlaylistIndex = 0;
						m_playerState = EPlayerState.Stopped;
						break;
				}
			}
		}

		public void Play()
		{
			// start - attempt to play first item
			if(m_currentPlaylistIndex < 0 && m_playlist.Count > 0) 
			{
				m_currentPlaylistIndex = 0;
			}
			// no playlist
			if(m_currentPlaylistIndex < 0 || m_currentPlaylistIndex >= m_playlist.Count) 
			{
				return;
			}


			// start
			if(Player == null 
				|| Player.PlayerState == EPlayerState.Finished 
				|| Player.PlayerState == EPlayerState.Stopped 
				|| Player.PlayerState == EPlayerState.Undefined 
				)
			{
				// open the next item
				m_currentPlayer = EPlayerType.Count;
				// Array order sets priority: the first player whose Open accepts the item wins,
				// and later players are not tried.
				for(int idx=0; idx<(int)EPlayerType.Count; idx++) 
				{
					IPlayer ip = m_player[idx];
					if(ip != null && ip.Open(m_playlist[m_currentPlaylistIndex])) 
					{
						SwitchPlayer((EPlayerType)idx);
						Player.Play();
						SetupPlayer();
						break;
					}
				}
				// Finished here tells Next, Previous and the state handler that this item could
				// not be opened, so they move on. A lone photo in the playlist is paused at once
				// after it opens.
				if(m_currentPlayer == EPlayerType.Count) 
				{
					// no player found
					m_playerState = EPlayerState.Finished;
					return;
				}
				else if(m_currentPlayer == EPlayerType.Photo && m_playlist.Count == 1) 
				{
					// only one image to play, so just force it to pause
					Player.Pause();		
				}

			} 
			else 
			{
				// resume
				Player.Play();
			}
		}

		public void Pause()
		{
			// Skipped when already paused, so calling Pause twice does not reach the player twice.
			if(PlayerReady && Player.PlayerState != EPlayerState.Paused) 
			{
				Player.Pause();
			}
		}

		public void PlayPauseToggle()
		{
			if(PlayerReady) 
			{
				if(Player.PlayerState != EPlayerState.Paused) 
				{
					Player.Pause();
				} 
				else 
				{
					Player.Play();
				}
			}
		}

		public void Stop()
		{
			if(PlayerReady) 
			{
				Player.Stop();
			}
		}

		public void FastForward()
		{
			if(PlayerReady)
				Player.FastForward();
		}

		public void FastReverse()
		{
			if(PlayerReady)
				Player.FastReverse();
		}

		public void SeekToBeginning()
		{
			if(PlayerReady)
				Player.SeekToBeginning();
		}

		public void SeekToEnd()
		{
			if(PlayerReady)
				Player.SeekToEnd();
		}

		public void Previous()
		{
			// Captured before Stop changes the state, so a paused or stopped session stays paused
			// on the new item.
			bool wasPaused = (PlayerState == EPlayerState.Paused || PlayerState == EPlayerState.Stopped);
			Stop();
			// At the first item, Normal mode just stays stopped and Loop jumps to the last item;
			// any other mode only stops.
			if(m_currentPlaylistIndex == 0) 
			{
				// loop around back to last?
				switch(m_playbackMode) 
				{
					case EPlaybackMode.Normal:
						Stop();
						break;

					case EPlaybackMode.Loop:
						m_currentPlaylistIndex = m_playlist.Count-1;
						Play();
						if(wasPaused) {
							Pause();
						}
						break;
				}
			} 
			else 
			{
				// attempt to go backwards to find one that will play
				do 
				{
					// Steps back while Play leaves the manager state at Finished, meaning no
					// player opened the item, and stops at index 0.
					m_currentPlaylistIndex--;
					Play();
				} 
				while(PlayerState == EPlayerState.Finished && m_currentPlaylistIndex > 0);
				if(wasPaused) {
					Pause();
				}
			}
		}

		public void Next()
		{
			bool wasPaused = (PlayerState == EPlayerState.Paused || PlayerState == EPlayerState.Stopped);
			Stop();
			if(m_currentPlaylistIndex == m_playlist.Count-1) 
			{
				// loop around back to first?
				switch(m_playbackMode) 
				{
					case EPlaybackMode.Normal:
						Stop();
						break;

					case EPlaybackMode.Loop:
						// -1 makes Play start again from item 0.
						m_currentPlaylistIndex = -1;
						Play();
						if(wasPaused) {
							Pause();
						}
						break;
				}
			} 
			else 
			{
				// attempt to go forwards to find one that will play
				do 
				{
					// Steps forward past items no player opens; if it runs past the end, Play
					// returns at once because the index is out of range.
					m_currentPlaylistIndex++;
					Play();
				} 
				while(PlayerState == EPlayerState.Finished && m_currentPlaylistIndex < m_playlist.Count);
				if(wasPaused) {
					Pause();
				}
			}
		}

		/// <summary>
		/// Unhook all events.
		/// </summary>
		public void Dispose()
		{
			// Exceptions are swallowed, including the one from UnhookPlayers when players were
			// never hooked, so Dispose can also run from the finalizer.
			try {
				UnhookPlayers();
				GC.SuppressFinalize(this);
			} catch {
			}
		}

		/// <summary>
		/// Destructor - use Dispose()
		/// </summary>
		~PlaybackMgr()
		{
			Dispose();
		}

		private void OnPlayStateChange(EventArgs e )
		{
			if (playStateChange != null) 
				playStateChange(this, e);
		}

		/// <summary>
		/// Public so other code can make subscribers refresh without a player event.
		/// </summary>
		public void InvokePlayStateChange() {
			OnPlayStateChange(EventArgs.Empty);
		}

		private void PlaybackMgr_PlayStateChange(object sender, EventArgs e)
		{
			// Only events arriving with an active player change state; subscribers are notified in
			// every case.
			if(PlayerReady)
			{
				if(m_log.IsInfoEnabled) {
					m_log.Info( string.Format("Player state change: '{0}'", Player.PlayerState ));
				}

				if(Player.PlayerState ==  EPlayerState.Finished)
				{
					// ReadyNextItem leaves Finished only when Normal mode has run past the last
					// item; any other result is played.
					ReadyNextItem();
					// mark ready for playback
					if(m_playerState != EPlayerState.Finished)
					{
						Play();
						int attempts = 1;
						// Skips items no player opens, stopping after at most Count tries in all.
						// Example: with 3 items, attempts starts at 1 and the loop can run twice
						// (checks 1<3 and 2<3, then 3<3 fails), so a list nothing opens cannot
						// loop forever.
						while(m_playerState == EPlayerState.Finished && m_currentPlaylistIndex < m_playlist.Count && attempts++ < m_playlist.Count)
						{
							ReadyNextItem();
							Play();
						}
					}
				}
				else if(Player.PlayerState == EPlayerState.Ready) 
				{
					// A player reporting Ready is started at once; Play resumes it, since Ready
					// does not lead to a new Open.
					Play();
				}
				else
				{
					// Any other state is mirrored into the manager's own state.
					m_playerState = Player.PlayerState;
				}
			}
			InvokePlayStateChange();
		}

		private void OnProgressChange(EventArgs e )
		{
			if (progressChange != null) {
				progressChange(this, e);
			}
		}

		public void InvokeProgressChange() {
			OnProgressChange(EventArgs.Empty);
		}

		/// <summary>
		/// Progress events are passed straight through to this manager's subscribers.
		/// </summary>
		private void PlaybackMgr_ProgressChange(object sender, EventArgs e)
		{
			InvokeProgressChange();
		}

		#region persistence interface

		/// <summary>
		/// Failures are rethrown to the caller after the stream is closed; File.Create replaces an
		/// existing file.
		/// </summary>
		public static void Save(string fileName, PlaybackMgr pbMgr) 
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Save PlaybackMgr to '{0}'", fileName) );
			}

			FileStream fs = null;
			try 
			{
				fs = File.Create(fileName);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(fs, pbMgr);
			} 
			catch 
			{
				throw;
			} 
			finally 
			{
				if(fs != null) 
				{
					fs.Close();
				}
			}
		}

		/// <summary>
		/// Any failure, whether missing file, unreadable data or an object of another type, leaves
		/// a new empty instance in pbMgr and deletes the file. The result is not the static
		/// instance, and it needs HookPlayers before playback.
		/// </summary>
		public static void Load(string fileName, ref PlaybackMgr pbMgr) 
		{
			if(m_log.IsInfoEnabled) {
				m_log.Info( string.Format("Load PlaybackMgr from '{0}'", fileName) );
			}

			FileStream fs = null;
			pbMgr = null;
			try 
			{
				fs = File.OpenRead( fileName );
				BinaryFormatter bf = new BinaryFormatter();
				pbMgr = bf.Deserialize(fs) as PlaybackMgr;

			} 
			catch 
			{
			} 
			finally 
			{
				if(fs != null) 
				{
					fs.Close();
				}
				if(pbMgr == null) 
				{
					if(m_log.IsInfoEnabled) {
						m_log.Info( string.Format("Load PlaybackMgr from '{0}' failed. Creating new PlaybackMgr().", fileName) );
					}
					pbMgr = new PlaybackMgr();
					if(File.Exists(fileName)) {
						File.Delete(fileName);
					}
				}
			}
		}

		// load with default state file
		public static void Load(ref PlaybackMgr pbMgr)
		{
			PlaybackMgr.Load(m_saveStateFileName, ref pbMgr);
		}

		// save with default state file
		public static void Save(PlaybackMgr pbMgr)
		{
			PlaybackMgr.Save(m_saveStateFileName, pbMgr);
		}
		#endregion
	}
}
