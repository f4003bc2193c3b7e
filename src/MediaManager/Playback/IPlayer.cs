using System;
using System.Windows.Forms;

namespace MediaManager.Playback
{
    /// <summary>
    /// This is the common contract for all player types, so callers can switch players without type
    /// checks.
    /// </summary>
    public interface IPlayer
    {
        // Player Property: Rate in percent
        float Rate
        {
            set;
            get;
        }

        // Player Property: Volume in percent
        float Volume
        {
            set;
            get;
        }

        // Player Property: Mute in boolean
        bool Mute
        {
            set;
            get;
        }

        // Get-only properties

        // Player Property of Duration in seconds
        float Duration
        {
            get;
        }

        //! If the playback position can changed
        bool IsSetPositionAllowed
        {
            get;
        }

        // Player Property: Position in seconds
        float Position
        {
            set;
            get;
        }

        int ChapterMarkerCount
        {
            get;
        }

        int ChapterMarker
        {
            get;
            set;
        }

        int AudioLanguageCount
        {
            get;
        }

        /// <summary>
        /// Valid indices run from 0 to AudioLanguageCount minus 1.
        /// </summary>
        int AudioLanguageIndex
        {
            get;
            set;
        }

        string GetAudioLanguageDescription(int idx);

        // Player Property: Balance between speakers
        int Balance
        {
            set;
            get;
        }

        /// <summary>
        /// Implementations raise PlayStateChange when this value changes.
        /// </summary>
        EPlayerState PlayerState
        {
            get;
        }
        /// <summary>
        /// This is the Windows Forms control for the player, for hosting in the UI.
        /// </summary>
        Control Control
        {
            get;
        }
        // Status Event on state change
        event System.EventHandler PlayStateChange;

        // Status Event on progress change
        event System.EventHandler ProgressChange;

        bool Open(string filePath);

        void Close();
        /// <summary>
        /// This overload takes a playlist entry instead of a file path.
        /// </summary>
        bool Open(PlaylistItem pitem);
        // playback methods
        void Play();
        void Stop();
        void Pause();
        void FastForward();
        void FastReverse();
        void SeekToBeginning();
        void SeekToEnd();
    }
}
