/*
 * Lets the user type a member name, downloads that member's album list as XML from the
 * ImageStation web service, shows the albums sorted in a drop-down menu, and on OK exposes the
 * chosen album's RSS feed URL and a display name. Control moves through the event handlers in
 * order. Editing the name sets m_userNameChanged and clears the list. Opening the drop-down
 * fetches albums only when that flag is set. Picking an item enables OK and Preview. OK builds
 * FeedUrl and FeedName from m_albumDropDown.ItemClicked, which callers read after ShowDialog
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaManager.GUI;
using System.Xml;
using log4net;
using System.Web;
using System.Diagnostics;
using Sony.MediaSoftware.Tools;

namespace MediaManager.Dialogs
{
    public partial class ImageStationRssFeedDlg : SNForm, ICustomFeedDialog
	{
		/// <summary>
		/// ImageStation Rss Feed Dialog Box constructor
		/// </summary>
		public ImageStationRssFeedDlg()
		{
			// InitializeComponent must run first because it creates the extenders and sizes their
			// TextColors arrays: eight entries for buttonExtender and four for labelExtender and
			// m_captionButton, which matches the indexes written below.
			InitializeComponent();		

			// There have been lots of problems in the designer making this look right - so just set the colors directly here
            if (!this.DesignMode)
            {
                BackColor = Properties.Resources.Skin_Dialog_BackColor;
                ForeColor = Properties.Resources.Skin_Dialog_TextColor;

                buttonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1;
                buttonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2;
                buttonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3;
                buttonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4;
                buttonExtender.TextColors[4] = Properties.Resources.Skin_Button_TextColor5;
                buttonExtender.TextColors[5] = Properties.Resources.Skin_Button_TextColor6;
                buttonExtender.TextColors[6] = Properties.Resources.Skin_Button_TextColor7;
                buttonExtender.TextColors[7] = Properties.Resources.Skin_Button_TextColor8;

                labelExtender.TextColors[0] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[1] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[2] = Properties.Resources.Skin_Dialog_TextColor;
                labelExtender.TextColors[3] = Properties.Resources.Skin_Dialog_TextColor;

                m_txtImageStationUserName.BackColor = Properties.Resources.Skin_Edit_BackColor;
                m_txtImageStationUserName.ForeColor = Properties.Resources.Skin_Edit_TextColor;

                m_albumDropDown.MenuStrip.ForeColor = Properties.Resources.Skin_ListView_TextColor;
                m_albumDropDown.MenuStrip.BackColor = Properties.Resources.Skin_ListView_BackColor;

                // Set the TitleBar caption colors
                if (NonClientAreaPaint == true)
                {
                    // Index 3 of the caption's four colours takes the inactive title-bar colour,
                    // and indexes 0 to 2 take the active one.
                    m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[0] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[1] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[2] = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[3] = Properties.Resources.Skin_Titlebar_InactiveTextColor;
                }

                // These controls start disabled. TextChanged enables the drop-down once the
                // trimmed name is non-empty, and albumMenuItemClicked enables OK and Preview once
                // an album is picked.
                m_albumDropDown.Enabled = false;
                m_btnPreview.Enabled = false;
                okButton.Enabled = false;
            }
		}
		#region Public Properties		
		/// <summary>
		/// Stays empty until okButton_Click runs, and is empty afterwards if no album was selected.
		/// </summary>
		public string FeedUrl
		{
			get { return m_theFeedUrl; }
		}
		public string FeedName
		{
			get { return m_feedName; }
		}
		#endregion

		#region Private Members
		private String m_theFeedUrl = String.Empty;
		private String m_feedName = String.Empty;
		/// <summary>
		/// True once the name has been edited since the last fetch. The finally block of
		/// fillImageStationAlbumIds clears it even when the fetch fails, so the same name is not
		/// fetched again until it is edited.
		/// </summary>
		private bool m_userNameChanged;
		/// <summary>
		/// Albums are collected here while the XML is parsed, sorted, and then copied into the
		/// menu. clearAlbumList empties it together with the menu.
		/// </summary>
		private List<ImageStationAlbumItem> m_sortedAlbums = new List<ImageStationAlbumItem>();
		private static readonly ILog m_log = LogManager.GetLogger(typeof(ImageStationRssFeedDlg));		
		#endregion

		/// <summary>
		/// Container for a single ImageStation Type
		/// </summary>
		private class ImageStationAlbumItem : ToolStripMenuItem, IComparable
		{
			/// <summary>
			/// Constructor for a single Album Item which will appear in the DropDow
			/// </summary>
			/// <param name="id">the Album ID</param>
			/// <param name="name">hte Album Name</param>
			public ImageStationAlbumItem( String id, String name )
			{
				m_id = id;
				m_name = name;
				// Assigning Text goes through the override below, which also stores the value in
				// m_name. AlbumName, ToString and sorting therefore follow any later rename.
				Text = name;
			}

			#region Public Properties
			public string Id
			{
				get { return m_id; }
			}

			public string AlbumName
			{
				get { return m_name; }
			}
			#endregion

			#region Public Overrides
			public override string Text
			{
				get
				{
					return base.Text;
				}
				set
				{
					m_name = value;
					base.Text = value;
				}
			}
			public override string ToString()
			{
				return m_name;
			}
			#endregion

			#region IComparable Members
			/// <summary>
			/// Compares album names without regard to case, so "beach" sorts after "Autumn". Any
			/// object that is not an album item compares as equal (0).
			/// </summary>
			public int CompareTo( object obj )
			{
				ImageStationAlbumItem item = obj as ImageStationAlbumItem ;
				if( item != null )
				{
					return String.Compare( m_name, item.AlbumName, true );
				}
				return 0;
			}
			#endregion

			#region Private Members
			private string m_id;
			private string m_name;
			#endregion
		}

		#region Private Helpers

        private void okButton_Click(object sender, EventArgs e)
        {
            // Store the URL of the selected album, or an empty string if none is selected.
            m_txtImageStationUserName.Text = m_txtImageStationUserName.Text.Trim();
            // The name is trimmed before it goes into the friendly feed name.
            m_theFeedUrl = getImageStationUrl(); 
            if( m_log.IsDebugEnabled )
            {
                m_log.Debug("The Feed URL: " + m_theFeedUrl);
            }

            // Store the friendly feed name
            m_feedName = getImageStationFriendlyFeedName();
            if( m_log.IsDebugEnabled )
            {
                m_log.Debug("The Feed Name: " + m_feedName);
            }
        }

        private String getImageStationFriendlyFeedName()
        {
            // ItemClicked holds the last menu item picked, and clearAlbumList resets it to null.
            // For name "bob" and album "Trip", the ImageStation_0_1 format gets {0}=bob and
            // {1}=Trip. With no album, the one-argument format is used instead.
            ImageStationAlbumItem selectedAlbum = m_albumDropDown.ItemClicked as ImageStationAlbumItem;

            String friendlyFeedName;
            if( selectedAlbum != null )
            {
                friendlyFeedName = String.Format(ResourceMgr.Main.Localized("ImageStation_0_1"), m_txtImageStationUserName.Text, selectedAlbum.AlbumName);

            }
            else
            {
                friendlyFeedName = String.Format( ResourceMgr.Main.Localized("ImageStation_0"), m_txtImageStationUserName.Text);
            }

            return friendlyFeedName;
        }

        private String getImageStationUrl()
        {
            ImageStationAlbumItem selectedAlbum = m_albumDropDown.ItemClicked as ImageStationAlbumItem;

            if( selectedAlbum != null )
            {
                return String.Format( "http://www.imagestation.com/services/rss/images.xml?album_id={0}", selectedAlbum.Id );
            }
            else
            {
                return String.Empty;
            }
        }

        private void albumDropDown_Clicked(object sender, EventArgs e)
        {
            m_txtImageStationUserName.Text = m_txtImageStationUserName.Text.Trim();
            // An empty name, or one that has not changed since the last fetch, keeps the existing
            // menu items and makes no request.
            if (m_txtImageStationUserName.Text.Length > 0 && m_userNameChanged == true)
            {
                fillImageStationAlbumIds();
            }
        }

        private void fillImageStationAlbumIds()
        {
            // Clearing first also disables OK and Preview and drops the selection, so an album
            // from a previous name cannot stay selected.
            clearAlbumList();
            bool resultGood = true;
            String username = m_txtImageStationUserName.Text;

            if (username.Length > 0)
            {
                String wsUrl = String.Format(
                    "http://www.imagestation.com/services/rest/member/getAlbums.xml?username={0}&app_key={1}",
                    username,
                    "YOUR_APP_KEY");

                Cursor original = Cursor.Current;
                XmlReader reader = null;
                try
                {
                    // The download and parse run synchronously on the UI thread. The wait cursor
                    // covers that time, and the finally block restores the original cursor.
                    Cursor = Cursors.WaitCursor;

                    using (reader = XmlReader.Create(wsUrl))
                    {
                        String albumId = null;
                        String albumName = null;

                        // album success, error_message, error_code
                        String result = null;
                        String errMessage = null;

                        //<response result="0" error_message="@user does not have any public albums"/>

                        reader.Read();
                        // This is a streaming parse. An album is added only once both its id
                        // attribute and its name element text have been seen.
                        // ReadElementContentAsString already advances the reader, so Read is
                        // called only when nothing was consumed. For <album
                        // id="7"><name>Trip</name></album>, the album element sets id 7, Read
                        // moves on to name, "Trip" is read and HTML-decoded, and then item (7,
                        // Trip) is added.
                        while (false == reader.EOF)
                        {
                            // Look for nodes
                            if (XmlNodeType.Element == reader.NodeType)
                            {
                                // Find out what type of element it is and store the data
                                switch (reader.Name)
                                {
                                    case "response":
                                        result = reader.GetAttribute( "result" );
                                        break;

                                    case "error_message" :
                                        errMessage = reader.ReadElementContentAsString();
                                        break;

                                    case "album":
                                        albumId = reader.GetAttribute("id");
                                        break;

                                    case "name" :
                                        albumName = reader.ReadElementContentAsString();
                                        albumName = HttpUtility.HtmlDecode(albumName);
                                        break;
                                }
                            }

                            // Parsing stops as failure only when an error_message element has been
                            // read and result is not "0". A null result also counts as not "0". An
                            // error given only as an attribute, as in the sample above, sets
                            // nothing here, so it ends as an empty list.
                            if (result != "0" && errMessage != null)
                            {
                                if (m_log.IsInfoEnabled)
                                {
                                    m_log.InfoFormat("Failed to get an album list.  Error_Message = {0} [{1}]", errMessage, result);
                                }

                                resultGood = false;
                                break;
                            }
                            else if (albumId != null && albumName != null)
                            {
                                // Add the album
                                m_sortedAlbums.Add(new ImageStationAlbumItem(albumId, albumName));

                                albumId = null;
                                albumName = null;

                                reader.Skip();
                            }
                            else
                            {
                                reader.Read();
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Any exception, such as a network failure or malformed XML, is logged. The
                    // user then sees the same message as for an unknown user.
                    resultGood = false;

                    if (m_log.IsWarnEnabled)
                    {
                        m_log.Warn("Unable to get albums", exc);
                    }
                }
                finally
                {
                    m_userNameChanged = false;
                    Cursor = original;

                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }

            // There are three outcomes. Success with albums fills the menu in sorted order.
            // Success with none shows the no-public-albums information box. Failure shows the
            // user-not-found error box.
            if (resultGood == true)
            {
                if ( m_sortedAlbums.Count > 0 )
                {
                    m_sortedAlbums.Sort();

                    foreach ( ImageStationAlbumItem tempAlbum in m_sortedAlbums)
                    {
                        m_albumDropDown.MenuStrip.Items.Add(tempAlbum);
                    }
                }
                else
                {
                    String message = String.Format( ResourceMgr.Main.Localized("DoesNotHaveAnyPublicAlbums_0"), username );
                    SNMessageBox.Show(this, message, Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Information);
                    return;                    
                }
            }
            else
            {
                String message = String.Format( ResourceMgr.Main.Localized("UnableToFindAUserWithName_0"), username ); 
                
                SNMessageBox.Show(this, message, Application.ProductName, SNMessageBoxButtons.OK, SNMessageBoxIcon.Error);
            }
        }

        private void clearAlbumList()
        {
            m_albumDropDown.MenuStrip.Items.Clear();
            m_sortedAlbums.Clear();
            // With ItemClicked null, getImageStationUrl returns an empty string and the friendly
            // name falls back to the name-only form.
            m_albumDropDown.ItemClicked = null;
            m_btnPreview.Enabled = false;
            okButton.Enabled = false;
        }

        private void m_txtImageStationUserName_TextChanged(object sender, EventArgs e)
        {
            // Only the first edit after a fetch resets the list. Typing "bob" resets on the first
            // "b", and the following keystrokes only update the drop-down's enabled state.
            if (m_userNameChanged == false)
            {
                resetAlbumListControl();
                m_userNameChanged = true;
            }

            // A name made only of spaces keeps the drop-down disabled.
            m_albumDropDown.Enabled = m_txtImageStationUserName.Text.Trim().Length > 0;
        }

        private void resetAlbumListControl()
        {
            clearAlbumList();
            // This restores the prompt text, because albumMenuItemClicked replaces the button text
            // with the chosen album's name.
            m_albumDropDown.Text = ResourceMgr.Main.Localized("ImageStationSelectAnAlbum");
        }

        private void m_btnPreview_Click(object sender, EventArgs e)
        {
            // Preview passes the same URL that OK would store to the shell's open verb. Nothing
            // happens when no album is selected, and failures are logged but not shown to the
            // user.
            String url = getImageStationUrl();
            if (url.Length > 0)
            {
                try
                {
                    ShellHelper.ShellExecute(System.IntPtr.Zero, ShellHelper.ShellVerb.OPEN, url, "", "");
                }
                catch (Exception exc)
                {
                    if (m_log.IsWarnEnabled)
                    {
                        m_log.Warn("Unable to preview feed", exc);
                    }
                }
            }
        }

        /// <summary>
        /// Widens every label in labelPanel to the widest one, so the labels line up in a single
        /// column. For widths 80 and 120, both end up 120. Labels are never made narrower.
        /// </summary>
        private void labelPanel_Layout(object sender, LayoutEventArgs e)
        {
            int width = 0;
            foreach (Control component in labelPanel.Controls)
            {
                if (component.Width > width)
                {
                    width = component.Width;
                }
            }
            foreach (Control component in labelPanel.Controls)
            {
                if (component.Width < width)
                {
                    component.Width = width;
                }
            }
        }

        private void albumMenuItemClicked(object sender, EventArgs e)
        {
            ImageStationAlbumItem selectedAlbum = m_albumDropDown.ItemClicked as ImageStationAlbumItem;
            Boolean enable = selectedAlbum != null;
            okButton.Enabled = enable;
            m_btnPreview.Enabled = enable;
            if (selectedAlbum != null)
            {
                m_albumDropDown.Text = selectedAlbum.AlbumName;
                // Only the chosen item gets a check mark, and every other item is unchecked. The
                // loop casts each menu item to ImageStationAlbumItem, which is the type
                // fillImageStationAlbumIds adds.
                foreach (ImageStationAlbumItem istem in m_albumDropDown.MenuStrip.Items)
                {
                    istem.Checked = istem == selectedAlbum;
                }
            }
        }

        private void imageStationHomePage_Click(object sender, EventArgs e)
        {
            // The URL comes from the clicked control's Tag, which the designer sets on the
            // home-page label. A Tag that is not a string gives null, and nothing is opened.
            Control control = sender as Control;

            string url = String.Empty;
            if (control != null)
            {
                url = control.Tag as String;
            }

            if (url != null)
            {
                Sony.MediaSoftware.Tools.ShellHelper.ShellExecute(IntPtr.Zero, Sony.MediaSoftware.Tools.ShellHelper.ShellVerb.OPEN, url, string.Empty, string.Empty);
            }
        }
		#endregion 

		#region ICustomFeedDialog Members
		/// <summary>
		/// Both overloads forward to the form's modal ShowDialog. Because okButton has
		/// DialogResult.OK, the caller receives OK only after okButton_Click has stored FeedUrl and
		/// FeedName.
		/// </summary>
		DialogResult ICustomFeedDialog.ShowDialog()
		{
			return base.ShowDialog();
		}
		DialogResult ICustomFeedDialog.ShowDialog( IWin32Window owner )
		{
			return base.ShowDialog( owner );
		}
		#endregion
	}
}
