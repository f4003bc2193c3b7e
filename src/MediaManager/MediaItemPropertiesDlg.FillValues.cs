/*
 * Shows a media item's properties in a skinned dialog, with one table panel per media type. The
 * constructor sets colours and calls SetTitle and then FillValueControls. FillValueControls hides
 * every sub-panel, fills the panel that matches the item's media type through reflection-driven
 * FillGeneralValues, and can also build a thumbnail with a status badge. The thumbnail is also a
 * drop target and a click target for music items. A dropped or downloaded picture is written as
 * folder.jpg next to the source file, and the thumbnail is then rebuilt. All methods share the
 * m_mediaItem set in the constructor.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Web;

using log4net;

using MediaManager.GUI;
using MediaManager.Utils;
using MediaManager.Properties;

using Sony.MediaSoftware.Tools;

namespace MediaManager
{
    public partial class MediaItemPropertiesDlg : SNForm
    {
        /// <summary>
        /// Class-wide logger. Every catch block in this dialog checks IsErrorEnabled before it
        /// writes a message.
        /// </summary>
        private static readonly ILog m_log = LogManager.GetLogger(typeof(MediaItemPropertiesDlg));

        #region Constructors

        /// <summary>
        /// The item is required. With a null item, or in the designer, only InitializeComponent
        /// runs, so the title and value controls are left as designed.
        /// </summary>
        public MediaItemPropertiesDlg(MediaItem mediaItem)
        {
            InitializeComponent();

            if (null != mediaItem && !this.DesignMode)
            {
                m_mediaItem = mediaItem;

                // Skin colours come from the resources, so the dialog matches the rest of the
                // application's theme.
                this.BackColor = Properties.Resources.Skin_Dialog_BackColor;
                this.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
                buttonExtender.TextColors[(int)SNButtonExtender.eButtonState.Normal] =
                    Properties.Resources.Skin_Button_TextColor1;

                // The caption button's colours matter only when the form paints its own title bar,
                // so they are set only in that case.
                if (NonClientAreaPaint)
                {
                    m_captionButton.ForeColor = Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[(int)SNButton.eButtonState.Normal] =
                        Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[(int)SNButton.eButtonState.MouseDown] =
                        Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[(int)SNButton.eButtonState.MouseOver] =
                        Properties.Resources.Skin_TitleBar_TextColor;
                    m_captionButton.TextColors[(int)SNButton.eButtonState.Disabled] =
                        Properties.Resources.Skin_Titlebar_InactiveTextColor;
                }

                this.DoubleBuffered = true;

                // SetTitle runs before FillValueControls. Both read m_mediaItem, so it must be
                // assigned first.
                SetTitle();
                FillValueControls();
            }
        }
        #endregion


        /// <summary>
        /// Maps null or empty text to "-". IsEmptyDisplayString tests for the same marker, so these
        /// two methods must agree on it.
        /// </summary>
        private string DisplayString(string strVal)
        {
            // Turn an empty string into something displayable
            if (String.IsNullOrEmpty(strVal) || String.IsNullOrEmpty(strVal))
            {
                return "-";
            }

            return strVal;
        }

        /// <summary>
        /// A value control that shows "-" either had no value or its property lookup failed in
        /// FillGeneralValues.
        /// </summary>
        private bool IsEmptyDisplayString(string strVal)
        {
            // Returns true if the string is equivalent to an empty string from DisplayString()
            return String.Equals(strVal, "-");
        }

        /// <summary>
        /// Overwrites the control's Tag with HiddenPropertyString. FillGeneralValues reads the Tag
        /// of value controls as a property name, so any control marked here no longer names a
        /// property.
        /// </summary>
        private void MarkHidden(Control control)
        {
            control.Tag = HiddenPropertyString;
        }

        private bool IsMarkedHidden(Control control)
        {
            return String.Equals((string)control.Tag, HiddenPropertyString);
        }

        /// <summary>
        /// Builds the thumbnail image for thumbButton and sets its tooltip. Returns false when any
        /// step throws, and FillValueControls then hides the button. Later checks override earlier
        /// ones: a DRM badge is set first, and the transfer check can replace it.
        /// </summary>
        private bool InitThumbnailImage(SNButton thumbButton)
        {
            bool retVal = true;
            try
            {
                Image bugImage = null;

                // The tooltip is cleared first, so an unprotected item that can be transferred
                // ends with no tooltip, even when the method is called again after a drop.
                toolTip.SetToolTip(thumbButton, String.Empty);
                float bugImageAlpha = 1.0f;

                if (m_mediaItem.LicenseInfo.IsDRMProtected)
                {
                    // A protected item gets the OK badge when its licence is acquired or its
                    // source file is missing. Otherwise it gets the alert badge, drawn at 0.3
                    // alpha.
                    if (m_mediaItem.LicenseInfo.IsAcquired || !File.Exists(m_mediaItem.SrcFilePath))
                    {
                        bugImage = Properties.Resources.Status_ProtectedOk;
                        toolTip.SetToolTip(thumbButton, ResourceMgr.Main.Localized("DRM_ValidLicense"));
                    }
                    else
                    {
                        // license not acquired
                        bugImage = Properties.Resources.Status_ProtectedAlert;
                        toolTip.SetToolTip(thumbButton, ResourceMgr.Main.Localized("DRM_InvalidLicense"));
                        bugImageAlpha = 0.3f;
                    }
                }

                // Video transcoding is only available for Plus and Silver builds, music for Plus, Silver or Lite
                if ((m_mediaItem.RequiresTranscode && AppState.State.IsLiteFeatureSet) ||
                    ((m_mediaItem is MediaItemVideo) && !AppState.State.VideoFeaturesEnabled) ||
                    ((m_mediaItem is MediaItemMusic) && !AppState.State.MusicFeaturesEnabled) ||
                    (m_mediaItem.LicenseInfo.IsDRMProtected &&
                        m_mediaItem.LicenseInfo.IsAcquired &&
                        (!m_mediaItem.LicenseInfo.CopyToDeviceAllowed ||
                        !MainForm.CurrentDevice.SupportsWMDRM())))
                {
                    // Note: The above does not check for if a partner device supports the vc1 transcode video
                    // type since this is only done to determine if the item can transfer by the left check mark
                    // column in the interface.

                    // Not supported
                    bugImage = Resources.Status_CannotXferToDevice;
                    // Any of the four conditions above marks the item as not transferable,
                    // whatever badge the DRM block chose. The tooltip says why: the device lacks
                    // DRM support, the licence forbids copying, or the file is otherwise
                    // incompatible.
                    bugImageAlpha = 0.3f;

                    if (m_mediaItem.LicenseInfo.IsDRMProtected)
                    {
                        if (!MainForm.CurrentDevice.SupportsWMDRM())
                        {
                            toolTip.SetToolTip(thumbButton, ResourceMgr.Main.Localized("ErrorDeviceDoesNotSupportProtectedFile"));
                        }
                        else if (!m_mediaItem.LicenseInfo.CopyToDeviceAllowed)
                        {
                            toolTip.SetToolTip(thumbButton, ResourceMgr.Main.Localized("ErrorCannotCopyProtectedFileToDevice"));
                        }
                    }
                    else
                    {
                        toolTip.SetToolTip(thumbButton, ResourceMgr.Main.Localized("ErrorFileIncompatibleWithDevice"));
                    }
                }

                // The base image is the item's large thumbnail if it has one. Otherwise a music or
                // a generic placeholder is used.
                if (m_mediaItem.ThumbImageLarge != null)
                {
                    thumbButton.Image = m_mediaItem.ThumbImageLarge;
                }
                else if (m_mediaItem is MediaItemMusic)
                {
                    thumbButton.Image = Resources.ThumbnailMusicPlaceholder;
                }
                else
                {
                    thumbButton.Image = Resources.ThumbnailPlaceholder;
                }

                if (bugImage != null)
                {
                    // The badge is drawn onto the base image at its full size, in the bottom-right
                    // corner. The base image is made translucent by bugImageAlpha: 1.0 for the OK
                    // or alert badge alone, and 0.3 for the alert or cannot-transfer cases.
                    thumbButton.Image =
                        ImageTools.CreateTranslucentImageWithBugIcon(
                            thumbButton.Image, // original image
                            thumbButton.Image.Width, // original image width
                            thumbButton.Image.Height, // original image height
                            bugImageAlpha, // setting alpha to the same as on the Device UI
                            bugImage, // overlapping an image
                            ContentAlignment.BottomRight);
                }

                // The button is sized to the composited image width so the picture is not clipped.
                thumbButton.Width = thumbButton.Image.Width;

            }
            catch (Exception err)
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error("InitThumbnailImage " + err.Message);
                }
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Fills column 1 of each panel row. The value control's Tag holds the name of a public
        /// property on the item, and that property is read through reflection and shown with
        /// DisplayString. For example, a Tag of "Album" with a value of "" displays "-".
        /// </summary>
        private void FillGeneralValues(MediaItem item, TableLayoutPanel panel)
        {
            // note that rows of hidden controls should remain visible or the RowCount will not be correct.
            panel.Visible = true;
            // The panel is made visible before the loop, because FillValueControls hides every
            // panel first.
            if (null != item)
            {
                System.Type statusType = item.GetType();

                for (int i = 0; i < panel.RowCount; ++i)
                {
                    Control control = panel.GetControlFromPosition(1, i);
                    if (null != control)
                    {
                        // The default is written before the lookup. If GetProperty finds no match
                        // it returns null, and the following GetValue call throws. The catch then
                        // logs the error and the "-" stays.
                        control.Text = "-";     // default value if property info not found

                        // A control with a null Tag is left showing "-".
                        string strProperty = (string)control.Tag;
                        if (null != strProperty)
                        {
                            try
                            {
                                object objVal = statusType.GetProperty(strProperty).GetValue(item, null);
                                // A property that returns null also keeps "-", while any other
                                // value goes through ToString.
                                if (null != objVal)
                                {
                                    control.Text = DisplayString(objVal.ToString());
                                }
                            }
                            catch (Exception err)
                            {
                                if (m_log.IsErrorEnabled)
                                {
                                    m_log.Error("FillGeneralValues " + err.Message);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the generic fill first, because the year and date decisions below read the text
        /// that the fill wrote.
        /// </summary>
        private void FillMusicValues(MediaItem mediaItem)
        {
            FillGeneralValues(mediaItem, musicLayoutPanel);

            // The year counts as present when the fill wrote anything other than "-". Exactly one
            // pair is shown: either the year label and value, or the date label and value.
            bool yearHasValue = !IsEmptyDisplayString(musicYearValue.Text);

            // only show one of the year label/value
            musicYearLabel.Visible = yearHasValue;
            musicYearValue.Visible = yearHasValue;

            // and the inverse of the date label/value
            musicDateLabel.Visible = !yearHasValue;
            musicDateValue.Visible = !yearHasValue;

            // the TableLayoutPanel will move hidden rows to the and of the table so we should try to keep
            // non-shown rows at the very end so it's less noticeable when it scrolls.
            if (!yearHasValue)
            {
                // The label of whichever row is hidden is marked, so its rows can be told apart
                // from ones that hold data.
                MarkHidden(musicYearLabel);
            }
            else
            {
                MarkHidden(musicDateLabel);
            }

            // The update-licence link is shown only for a protected item whose licence is not yet
            // acquired. Its click handler refreshes the licence and fills the dialog again.
            if (mediaItem.IsDRMProtected && !mediaItem.IsDRMAcquired)
            {
                musicUpdateLicense.Visible = true;
            }
            else
            {
                musicUpdateLicense.Visible = false;
            }
        }

        /// <summary>
        /// Same pattern as the music fill. When a series title is present, the three series and
        /// episode rows are shown and the plain title row is hidden. When it is absent, the reverse
        /// happens.
        /// </summary>
        private void FillVideoValues(MediaItem mediaItem)
        {
            FillGeneralValues(mediaItem, videoLayoutPanel);

            bool subTitleHasValue = !IsEmptyDisplayString(videoSeriesTitleValue.Text);

            // only show one of the year label/value
            videoSeriesTitleLabel.Visible = subTitleHasValue;
            videoSeriesTitleValue.Visible = subTitleHasValue;
            videoEpisodeTitleLabel.Visible = subTitleHasValue;
            videoEpisodeTitleValue.Visible = subTitleHasValue;
            videoEpisodeNumberLabel.Visible = subTitleHasValue;
            videoEpisodeNumberValue.Visible = subTitleHasValue;

            // and the inverse of the date label/value
            videoTitleLabel.Visible = !subTitleHasValue;
            videoTitleValue.Visible = !subTitleHasValue;

            // the TableLayoutPanel will move hidden rows to the and of the table so we should try to keep
            // non-shown rows at the very end so it's less noticeable when it scrolls.
            if (subTitleHasValue)
            {
                MarkHidden(videoTitleLabel);
            }
            else
            {
                MarkHidden(videoSeriesTitleLabel);
                MarkHidden(videoEpisodeTitleLabel);
                MarkHidden(videoEpisodeNumberLabel);
            }

            // The description row is shown only when the description has text, and it is marked
            // hidden when empty.
            bool descriptionHasValue = !IsEmptyDisplayString(videoDescriptionValue.Text);

            videoDescriptionLabel.Visible = descriptionHasValue;
            videoDescriptionValue.Visible = descriptionHasValue;

            if (!descriptionHasValue)
            {
                MarkHidden(videoDescriptionLabel);
            }
        }

        /// <summary>
        /// Rebuilds the whole dialog for m_mediaItem and is safe to call more than once, as the
        /// update-licence handler does. Layout is suspended on the form and on every Panel child
        /// while values change, and resumed at the end. Any exception is logged, so a failure
        /// leaves the dialog partly filled rather than crashing.
        /// </summary>
        private void FillValueControls()
        {
            try
            {
                SuspendLayout();

                // SuspendLayout the rows
                foreach (Control subControl in propertiesPanel.Controls)
                {
                    if (subControl is Panel)
                    {
                        Panel panel = subControl as Panel;

                        panel.SuspendLayout();

                        // Every Panel child starts hidden. Only the panel chosen below is shown
                        // again, by FillGeneralValues.
                        panel.Visible = false;
                    }
                }

                bool bDisplayedThumb = false; ;
                TableLayoutPanel panelToDisplay = null;
                // Game, game save, music, photo and video items request a thumbnail. Bookmark,
                // text and unknown types do not, so the thumbnail button is hidden for them.
                switch (m_mediaItem.MediaType)
                {
                    case EMediaType.EMediaType_Bookmark:
                        panelToDisplay = bookmarkLayoutPanel;
                        FillGeneralValues(m_mediaItem, panelToDisplay);
                        break;
                    case EMediaType.EMediaType_Game:
                        panelToDisplay = gameLayoutPanel;
                        FillGeneralValues(m_mediaItem, panelToDisplay);
                        bDisplayedThumb = true;
                        break;
                    case EMediaType.EMediaType_GameSave:
                        panelToDisplay = gameSaveLayoutPanel;
                        FillGeneralValues(m_mediaItem, panelToDisplay);
                        bDisplayedThumb = true;
                        break;
                    case EMediaType.EMediaType_Music:
                        panelToDisplay = musicLayoutPanel;
                        FillMusicValues(m_mediaItem);
                        bDisplayedThumb = true;
                        break;
                    case EMediaType.EMediaType_Photo:
                        panelToDisplay = photoLayoutPanel;
                        FillGeneralValues(m_mediaItem, panelToDisplay);
                        bDisplayedThumb = true;
                        break;
                    case EMediaType.EMediaType_Text:
                        panelToDisplay = textLayoutPanel;
                        FillGeneralValues(m_mediaItem, panelToDisplay);
                        break;
                    case EMediaType.EMediaType_Video:
                        panelToDisplay = videoLayoutPanel;
                        FillVideoValues(m_mediaItem);
                        bDisplayedThumb = true;
                        break;
                    default:
                        panelToDisplay = unknownLayoutPanel;
                        FillGeneralValues(m_mediaItem, panelToDisplay);
                        break;
                }

                // The thumbnail stays visible only if it was requested and InitThumbnailImage
                // succeeded.
                if (bDisplayedThumb)
                {
                    bDisplayedThumb = InitThumbnailImage(thumbnailButton);
                }

                thumbnailButton.Visible = bDisplayedThumb;

                // ResumeLayout the rows
                foreach (Control subControl in propertiesPanel.Controls)
                {
                    if (subControl is Panel)
                    {
                        Panel panel = subControl as Panel;

                        panel.ResumeLayout();
                    }
                }

                // resumes and performs the layout
                this.ResumeLayout(true);

                // at this point the dialog has not been shown and will layout
                // to the upper left corner overlapping the app. To get it to show
                // in the center of the app we need to set the size and then let
                // followup code show the dialog which will center it (and respect the user's
                // prior sizing.
                Size newSize = this.Size;
                // The measured size is kept, auto-sizing is turned off, and the size is applied
                // again, so the form keeps that size and can then be resized down to no less than
                // 500 by 175.
                this.AutoSize = false;
                this.Size = newSize;

                this.MinimumSize = new Size(500, 175);
            }
            catch (Exception err)
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error("FillValueControls " + err.Message);
                }
            }
        }

        /// <summary>
        /// The title is a localized string whose key is the enum member name followed by
        /// "Properties". For example, EMediaType_Music gives the key "EMediaType_MusicProperties".
        /// A lookup that throws is logged, and the title is left unchanged.
        /// </summary>
        private void SetTitle()
        {
            try
            {
                Text = ResourceMgr.Main.Localized(m_mediaItem.MediaType.ToString() + "Properties");
            }
            catch (Exception err)
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error("SetTitle " + err.Message);
                }
            }
        }

        #region Event Handlers
        /// <summary>
        /// Accepts drops only on music items whose source folder exists, since a drop writes
        /// folder.jpg into that folder. A URL gets Link. A file list or a string array gets Copy if
        /// any entry is a photo file. Anything else gets None.
        /// </summary>
        void thumbnailButton_DragEnter(object sender, DragEventArgs e)
        {
            // The effect starts at None, so every early return refuses the drop.
            e.Effect = DragDropEffects.None;

            if ((m_mediaItem.MediaType != EMediaType.EMediaType_Music) ||
                !Directory.Exists(Path.GetDirectoryName(m_mediaItem.SrcFilePath)))
            {
                return;
            }

            // A URL is offered Link before the file formats are checked. DragDrop checks the
            // formats in the same order.
            if (e.Data.GetDataPresent("UniformResourceLocator"))
            {
                e.Effect = DragDropEffects.Link;
                return;
            }

            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] s = (string[])e.Data.GetData(DataFormats.FileDrop);

                foreach (string filePath in s)
                {
                    if (MediaFile.IsPhotoFile(filePath))
                    {
                        e.Effect = DragDropEffects.Copy;
                        return;
                    }
                }
            }
            else if (e.Data.GetDataPresent(typeof(System.String[])))
            {
                string[] s = (System.String[])e.Data.GetData(typeof(System.String[]));

                foreach (string filePath in s)
                {
                    if (MediaFile.IsPhotoFile(filePath))
                    {
                        e.Effect = DragDropEffects.Copy;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// No drag state is kept, so there is nothing to undo when the drag leaves.
        /// </summary>
        void thumbnailButton_DragLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs the DragEnter check again on every move, then narrows the effect by the
        /// modifier-key bits in KeyState: 4 is Shift, 8 is Ctrl and 32 is Alt. The narrowing
        /// applies only when the source allows that effect.
        /// </summary>
        void thumbnailButton_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            thumbnailButton_DragEnter(sender, e);

            // A drop refused by DragEnter stays refused whatever keys are held.
            if ((int)e.Effect == (int)DragDropEffects.None)
            {
                return;
            }
            // ctrl+alt link
            else if (((e.KeyState & 8 + 32) == (8 + 32)) &&
                ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
            {
                e.Effect &= DragDropEffects.Link;
            }
            // alt link
            else if (((e.KeyState & 32) == 32) &&
                ((e.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link))
            {
                e.Effect &= DragDropEffects.Link;
            }
            // shift move
            else if (((e.KeyState & 4) == 4) &&
                ((e.AllowedEffect & DragDropEffects.Move) == DragDropEffects.Move))
            {
                e.Effect &= DragDropEffects.Move;
            }
            // ctrl copy
            else if (((e.KeyState & 8) == 8) &&
                ((e.AllowedEffect & DragDropEffects.Copy) == DragDropEffects.Copy))
            {
                e.Effect &= DragDropEffects.Copy;
            }
        }

        /// <summary>
        /// Turns the dropped picture into folder.jpg in the music item's source folder, drops the
        /// cached thumbnails, and rebuilds the button image. The wait cursor is set for the
        /// duration and restored at the end.
        /// </summary>
        void thumbnailButton_DragDrop(object sender, DragEventArgs e)
        {
            if (m_mediaItem.MediaType != EMediaType.EMediaType_Music)
            {
                return;
            }

            Cursor currentCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // The list starts empty, so after a URL drop the loop below does nothing.
            string[] fileNames = { };
            // For a URL drop, only the first piece is used when splitting the text on backslash or
            // newline yields more than one piece.
            if (e.Data.GetDataPresent("UniformResourceLocator"))
            {
                string url = e.Data.GetData(typeof(System.String)) as string;
                string[] sourceURIs = url.Split('\\', '\n');
                if (null != sourceURIs && sourceURIs.Length > 1)
                {
                    url = sourceURIs[0];
                }

                try
                {
                    // Revalidate asks any cache to check with the server, so a stale copy is not
                    // reused.
                    using (WebClient wc = new WebClient())
                    {
                        wc.CachePolicy = new System.Net.Cache.RequestCachePolicy(
                            System.Net.Cache.RequestCacheLevel.Revalidate);

                        // The picture is downloaded to a temp file, decoded, and saved as JPEG
                        // over any existing folder.jpg. The temp file is then deleted.
                        string tempFile = Path.GetTempFileName();
                        wc.DownloadFile(url, tempFile);

                        string filePath = Path.Combine(Path.GetDirectoryName(m_mediaItem.SrcFilePath), "folder.jpg");
                        using (System.Drawing.Image netImage = Image.FromFile(tempFile))
                        {
                            netImage.Save(filePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        File.Delete(tempFile);

                        // After the thumbnails are disposed, a separate thumbnail file is deleted
                        // unless it is folder.jpg itself, which was just written. This lets the
                        // new picture take its place.
                        m_mediaItem.DisposeOfThumbs();

                        if (m_mediaItem.ThumbFile != null &&
                            !Path.GetFileName(m_mediaItem.ThumbFile).Equals("folder.jpg") && 
                            File.Exists(m_mediaItem.ThumbFile))
                        {
                            File.Delete(m_mediaItem.ThumbFile);
                        }
                    }
                }
                catch
                {
                }
            }
            else if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                fileNames = (string[])e.Data.GetData(DataFormats.FileDrop);
            }
            else if (e.Data.GetDataPresent(typeof(System.String[])))
            {
                fileNames = (System.String[])e.Data.GetData(typeof(System.String[]));
            }

            // Only the first photo in the dropped list is used, saved as JPEG folder.jpg.
            // Non-photo entries are skipped.
            foreach (string filePath in fileNames)
            {
                if (MediaFile.IsPhotoFile(filePath))
                {
                    string destFile = Path.Combine(Path.GetDirectoryName(m_mediaItem.SrcFilePath), "folder.jpg");

                    Image image = Image.FromFile(filePath);
                    image.Save(destFile, System.Drawing.Imaging.ImageFormat.Jpeg);
                    m_mediaItem.DisposeOfThumbs();
                    if (m_mediaItem.ThumbFile != null &&
                        !Path.GetFileName(m_mediaItem.ThumbFile).Equals("folder.jpg") &&
                        File.Exists(m_mediaItem.ThumbFile))
                    {
                        File.Delete(m_mediaItem.ThumbFile);
                    }

                    break;
                }
            }

            // The image is rebuilt from the item's current thumbnail state, and the return value
            // is not used here.
            InitThumbnailImage(thumbnailButton);

            Cursor.Current = currentCursor;
        }

        /// <summary>
        /// For a music item with an existing source folder and no thumbnail file or large image,
        /// this opens a web image search in the default browser.
        /// </summary>
        void thumbnailButton_Click(object sender, EventArgs e)
        {
            if ((m_mediaItem.MediaType != EMediaType.EMediaType_Music) ||
                !Directory.Exists(Path.GetDirectoryName(m_mediaItem.SrcFilePath)))
            {
                return;
            }

            if ((String.IsNullOrEmpty(m_mediaItem.ThumbFile) || !File.Exists(m_mediaItem.ThumbFile)) &&
                null == m_mediaItem.ThumbImageLarge)
            {
                // Artist and album are each wrapped in double quotes and joined by a space. For
                // example, artist A B and album C give "A B" "C", which UrlEncode turns into
                // %22A+B%22+%22C%22.
                string query = @"""" + m_mediaItem.Artist + @"""" + " " + @"""" + m_mediaItem.Album + @"""";
                query = HttpUtility.UrlEncode(query);

                ShellHelper.ShellExecute(IntPtr.Zero, ShellHelper.ShellVerb.Open,
                    "http://images.google.com/images?q=" + query, "", "");
            }
        }

        /// <summary>
        /// Before closing, a protected item with no licence has its licence info refreshed. If a
        /// licence is now present, the main form is told to update its state.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            if (m_mediaItem.LicenseInfo.IsDRMProtected && !m_mediaItem.LicenseInfo.IsAcquired)
            {
                m_mediaItem.LicenseInfo.UpdateLicenseInfo();
                if (m_mediaItem.LicenseInfo.IsAcquired)
                {
                    MainForm.Current.UpdateState(true);
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Selects the source file in Explorer only when it exists on disk. Shell errors are
        /// logged, not raised.
        /// </summary>
        private void openFolderButton_Click(object sender, EventArgs e)
        {
            try
            {
                if ((null != m_mediaItem) && File.Exists(m_mediaItem.SrcFilePath))
                {
                    ShellHelper.SelectFileInExplorer(m_mediaItem.SrcFilePath);
                }
            }
            catch (Exception err)
            {
                if (m_log.IsErrorEnabled)
                {
                    m_log.Error(err.Message);
                }
            }
        }

        /// <summary>
        /// Tries to update the licence, then calls FillValueControls again, so the link, the badges
        /// and the values reflect the new licence state.
        /// </summary>
        private void musicUpdateLicense_Click(object sender, EventArgs e)
        {
            m_mediaItem.LicenseInfo.TryToUpdateLicense();
            FillValueControls();
        }
        #endregion
    }
}
