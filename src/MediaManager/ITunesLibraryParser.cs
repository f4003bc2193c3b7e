/*
 * Loads an iTunes library XML property list once, in the constructor, and keeps three results: the
 * music folder as a local path, the playlists with their tracks resolved, and an index of tracks
 * by lowercased local path. ReadDict turns each plist dict into a map from key to value element,
 * Text pulls out an element's text, and UrlToPath turns the file URLs stored in the library into
 * paths. Tracks are read first into a map by track id, because playlist items refer to tracks only
 * by that id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace MediaManager
{
    /// <summary>
    /// One track entry of an iTunes library; Location is a local file path.
    /// </summary>
    public class ITunesTrack
    {
        public string Name;
        public string Artist;
        public string Album;
        public string Genre;
        public int TrackNumber;
        public string Location;
    }

    /// <summary>
    /// One playlist of an iTunes library, its tracks in playlist order.
    /// </summary>
    public class ITunesPlaylist
    {
        public string Name;
        public ITunesTrack[] Tracks;
    }

    /// <summary>
    /// Reads an iTunes library XML file (a property list): the music folder, the tracks and the
    /// playlists.
    /// </summary>
    public class ITunesLibraryParser
    {
        /// <summary>
        /// Null when the library has no Music Folder entry.
        /// </summary>
        private string m_musicFolder;
        private ITunesPlaylist[] m_playlists;
        /// <summary>
        /// Keyed by ToLowerInvariant of the track path, so a lookup matches only when the caller
        /// lowercases its path too. A later track with the same path replaces an earlier one.
        /// </summary>
        private Dictionary<string, ITunesTrack> m_tracksByLocation = new Dictionary<string, ITunesTrack>();

        public ITunesLibraryParser(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // The plist DOCTYPE is ignored and no resolver is set, so loading never fetches the
            // external DTD that the document names.
            using (XmlReader reader = XmlReader.Create(filePath, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                doc.Load(reader);
            }
            XmlElement root = (XmlElement)doc.SelectSingleNode("/plist/dict");
            Dictionary<string, XmlElement> library = ReadDict(root);

            if (library.ContainsKey("Music Folder"))
            {
                m_musicFolder = UrlToPath(library["Music Folder"].InnerText);
            }

            // Keys are the keys of the Tracks dict, which are the ids that Playlist Items refer to
            // through Track ID. The map lives only for this constructor.
            Dictionary<string, ITunesTrack> tracksById = new Dictionary<string, ITunesTrack>();
            if (library.ContainsKey("Tracks"))
            {
                foreach (KeyValuePair<string, XmlElement> entry in ReadDict(library["Tracks"]))
                {
                    Dictionary<string, XmlElement> t = ReadDict(entry.Value);
                    ITunesTrack track = new ITunesTrack();
                    track.Name = Text(t, "Name");
                    track.Artist = Text(t, "Artist");
                    track.Album = Text(t, "Album");
                    track.Genre = Text(t, "Genre");
                    int number;
                    // A missing or non-numeric Track Number leaves number at 0, so a TrackNumber
                    // of 0 means the entry gave no usable number.
                    int.TryParse(Text(t, "Track Number"), out number);
                    track.TrackNumber = number;
                    string location = Text(t, "Location");
                    track.Location = location == null ? null : UrlToPath(location);
                    tracksById[entry.Key] = track;
                    if (track.Location != null)
                    {
                        m_tracksByLocation[track.Location.ToLowerInvariant()] = track;
                    }
                }
            }

            List<ITunesPlaylist> playlists = new List<ITunesPlaylist>();
            if (library.ContainsKey("Playlists"))
            {
                foreach (XmlNode node in library["Playlists"].ChildNodes)
                {
                    // Playlists is an array of dict elements, and any other nodes between them are
                    // skipped.
                    if (node.Name != "dict")
                    {
                        continue;
                    }
                    Dictionary<string, XmlElement> p = ReadDict((XmlElement)node);
                    ITunesPlaylist playlist = new ITunesPlaylist();
                    playlist.Name = Text(p, "Name");
                    List<ITunesTrack> tracks = new List<ITunesTrack>();
                    if (p.ContainsKey("Playlist Items"))
                    {
                        foreach (XmlNode item in p["Playlist Items"].ChildNodes)
                        {
                            if (item.Name != "dict")
                            {
                                continue;
                            }
                            string id = Text(ReadDict((XmlElement)item), "Track ID");
                            ITunesTrack track;
                            // Items are dropped when their id is missing or unknown, or when it
                            // names a track without a Location. Every playlist track therefore has
                            // a path, and a playlist may end up empty.
                            if (id != null && tracksById.TryGetValue(id, out track) && track.Location != null)
                            {
                                tracks.Add(track);
                            }
                        }
                    }
                    playlist.Tracks = tracks.ToArray();
                    playlists.Add(playlist);
                }
            }
            m_playlists = playlists.ToArray();
        }

        /// <summary>
        /// Where iTunes keeps its library for this user.
        /// </summary>
        public static string DefaultLibraryLocation()
        {
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyMusic), "iTunes"), "iTunes Music Library.xml");
        }

        public string MusicFolder
        {
            get { return m_musicFolder; }
        }

        public ITunesPlaylist[] Playlists
        {
            get { return m_playlists; }
        }

        /// <summary>
        /// The track whose lowercased location is the given path, or null.
        /// </summary>
        public ITunesTrack FindTrackByLocation(string location)
        {
            ITunesTrack track;
            // The argument is matched exactly as given against lowercased keys: C:\Music\A.mp3
            // finds nothing, while c:\music\a.mp3 finds the track.
            m_tracksByLocation.TryGetValue(location, out track);
            return track;
        }

        /// <summary>
        /// A plist dict holds alternating key and value elements, and each value is stored under
        /// the key just before it. A key with no value is replaced by the next key, a value with no
        /// key before it is skipped, and a repeated key keeps its last value.
        /// </summary>
        private static Dictionary<string, XmlElement> ReadDict(XmlElement dict)
        {
            Dictionary<string, XmlElement> result = new Dictionary<string, XmlElement>();
            string key = null;
            foreach (XmlNode node in dict.ChildNodes)
            {
                if (!(node is XmlElement))
                {
                    continue;
                }
                if (node.Name == "key")
                {
                    key = node.InnerText;
                }
                else if (key != null)
                {
                    result[key] = (XmlElement)node;
                    key = null;
                }
            }
            return result;
        }

        private static string Text(Dictionary<string, XmlElement> dict, string key)
        {
            XmlElement e;
            // Returns null rather than empty text for a missing key, which lets callers tell an
            // absent field from an empty one.
            return dict.TryGetValue(key, out e) ? e.InnerText : null;
        }

        /// <summary>
        /// file://localhost/C:/Music/a%20b.mp3 gives C:\Music\a b.mp3 (on Unix /music/a b.mp3 for
        /// file://localhost/music/a%20b.mp3).
        /// </summary>
        private static string UrlToPath(string url)
        {
            // Unescaping comes first, so %20 and similar escapes are already plain characters when
            // the prefix checks run.
            string path = Uri.UnescapeDataString(url);
            if (path.StartsWith("file://localhost", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring("file://localhost".Length);
            }
            else if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring("file://".Length);
            }
            if (path.Length > 2 && path[0] == '/' && path[2] == ':')
            {
                path = path.Substring(1);
            }
            return path.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
