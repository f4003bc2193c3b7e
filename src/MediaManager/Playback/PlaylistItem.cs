/*
 * Represents one playlist entry that can start from a file path, a display name or a library media
 * item, and fills in the rest lazily on first read. FilePath, Name and MediaItem each fall back on
 * the others: the path comes from the media item's files or the library, the media item from a
 * library lookup or an import of the file, and the name from the media item or the file name.
 * XmlSerializer writes FilePath, Name and ID, and the media item is rebuilt from ID or the path.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing;
using log4net;
using MediaManager.GUI;
using MediaManager;
using MediaManager.Properties;

namespace MediaManager.Playback
{
  [Serializable]
  [XmlRoot("PlaylistItem")]
  public class PlaylistItem
  {
    private string m_filePath;
    private string m_name;

    [NonSerialized]
    private MediaItem m_mediaItem;

    #region constructors

    public PlaylistItem()
    {
    }

    public PlaylistItem(string path)
    {
      this.FilePath = path;
    }

    public PlaylistItem(MediaItem mi)
    {
      this.MediaItem = mi;
    }

    #endregion

    #region public methods
    
    public string FilePath
    {
      get
      {
        if (m_filePath == null)
        {
          if (m_mediaItem != null && m_mediaItem.MediaFiles.Count > 0)
          {
            // Takes the first media file that has a SrcFilePath, or failing that a URL; the loop
            // stops as soon as either gives a value.
            for (int i = 0; i < m_mediaItem.MediaFiles.Count && m_filePath == null; i++)
            {
              m_filePath = m_mediaItem.MediaFiles[i].SrcFilePath;
              if (m_filePath == null)
              {
                m_filePath = m_mediaItem.MediaFiles[i].URL;
              }
            }
          }
          else if (m_name != null)
          {
            // With no media item yet, a library lookup is tried before the same first-file scan;
            // the loop condition also covers a lookup that finds nothing.
            LookupMediaItem();
            for (int i = 0; m_mediaItem != null && i < m_mediaItem.MediaFiles.Count && m_filePath == null; i++)
            {
              m_filePath = m_mediaItem.MediaFiles[i].SrcFilePath;
              if (m_filePath == null)
              {
                m_filePath = m_mediaItem.MediaFiles[i].URL;
              }
            }
          }
        }

        if (m_filePath == null)
        {
          // Callers get an exception rather than null when no path can be found, and that includes
          // XML serialization and Name when there is no media item.
          throw new Exception(string.Format("PlaylistItem - null FilePath.")); 
        }

        return m_filePath;
      }
      
      set
      { 
        m_filePath = value; 
      }
    }

    public string Name
    {
      get
      {
        if (string.IsNullOrEmpty(m_name))
        {
          if (this.MediaItem != null)
          {
            m_name = this.MediaItem.Name;
          }
          else if (!string.IsNullOrEmpty(this.FilePath))
          {
            // For example, a path ending in song.mp3 gives the name song.
            m_name = Path.GetFileNameWithoutExtension(this.FilePath);
          }
        }
        return m_name;
      }
      set { m_name = value; }
    }

    public Image Thumbnail
    {
      get 
      {
        Image thumbnail = null;

        if (this.MediaItem == null) 
        {
          return thumbnail;
        }

        // A thumbnail file on disk is preferred over the image held in the media item, and a
        // placeholder chosen by media kind fills any gap, so the result is null only when there is
        // no media item.
        if (this.MediaItem.ThumbFile != null && File.Exists(this.MediaItem.ThumbFile))
        { 
          thumbnail = Image.FromFile(this.MediaItem.ThumbFile);
        }
        else
        {
          thumbnail = this.MediaItem.ThumbImageLarge;
        }

        if (null == thumbnail)
        {
          if (this.MediaItem is MediaItemMusic)
          {
            thumbnail = Resources.ThumbnailMusicPlaceholder; 
          }
          else
          {
            thumbnail = Resources.ThumbnailPlaceholder; 
          }
        }

        return thumbnail;
      }
    }
    
    [XmlIgnore]
    public MediaItem MediaItem 
    {
      get 
      {
        if ((m_mediaItem == null) && (m_filePath != null))
        {
          LookupMediaItem();
        }
        // When the path is not in the library but the file exists, the file is imported; any
        // import failure is swallowed and the property returns null.
        if ((m_mediaItem == null) && File.Exists(m_filePath))
        {
          // try to import file
          try
          {
            m_mediaItem = MediaItem.Import(m_filePath);
          }
          catch
          {
          }
        }

        return m_mediaItem; 
      }
      
      set 
      { 
        m_mediaItem = value;
      }
    }

    public string ID
    {
      get
      {
        if (this.MediaItem != null)
        {
          return this.MediaItem.ID;
        }
        return null;
      }

      set
      {
        // Setting ID replaces the media item with the library entry of that ID, and this also runs
        // during XML deserialization.
        this.m_mediaItem = MediaItem.Library.FindByID(value);
      }
    }

    public static void SaveXML(Stream s, PlaylistItem it)
    {
      XmlSerializer xmlser = new XmlSerializer(typeof(PlaylistItem));
      xmlser.Serialize(s, it);
    }

    public static void LoadXML(Stream s, ref PlaylistItem it)
    {
      XmlSerializer xmlser = new XmlSerializer(typeof(PlaylistItem));
      it = (PlaylistItem)xmlser.Deserialize(s);
    }


    #endregion

    #region private methods

    private void LookupMediaItem()
    {
      m_mediaItem = MediaItem.Library.FindBySrcFilePath(m_filePath);
    }

    #endregion

  }

}
