/*
 * Declares the controls and the teardown for a dialog form that shows the properties of one media
 * item. Its fields hold one TableLayoutPanel for each kind of item: bookmark, text, game save,
 * game, photo, music, unknown and video. Each panel is followed by its pairs of caption and value
 * labels, and after those come the buttons, the thumbnail and the surrounding panels. Nothing in
 * this declaration assigns the fields, so each stays null until it is set. Dispose frees the
 * components container and then hands off to the base form.
 */
using System.ComponentModel;
using System.Windows.Forms;

using MediaManager.GUI;


namespace MediaManager {
	public partial class MediaItemPropertiesDlg : SNForm {

		private const string EmptyValueString = "-";
		private const string HiddenPropertyString = "_H_";

		/// <summary>
		/// Container for non-visual components such as the tool tip. It is only set if such
		/// components are created, which is why Dispose checks it for null.
		/// </summary>
		private IContainer components;
		private SNPanel propertiesPanel;
		private SNButtonExtender buttonExtender;
		/// <summary>
		/// Tool tip that can attach hover text to any of the controls below.
		/// </summary>
		private ToolTip toolTip;
		/// <summary>
		/// Bookmark group: this panel plus three caption labels and three value labels for URL,
		/// date and title.
		/// </summary>
		private TableLayoutPanel bookmarkLayoutPanel;
		private SNLabel bookmarkURLValue;
		private SNLabel bookmarkDateValue;
		private SNLabel bookmarkTitleValue;
		private SNLabel bookmarkTitleLabel;
		private SNLabel bookmarkDateLabel;
		private SNLabel bookmarkURLLabel;
		/// <summary>
		/// Text group: folder, file name, date, title, file type and size. Its date value label is
		/// declared further down, at 153.
		/// </summary>
		private TableLayoutPanel textLayoutPanel;
		private SNLabel textFolderValue;
		private SNLabel textFileNameValue;
		private SNLabel textFileSizeValue;
		private SNLabel textFileTypeValue;
		private SNLabel textTitleValue;
		private SNLabel textFolderLabel;
		private SNLabel textFileNameLabel;
		private SNLabel textDateLabel;
		private SNLabel textTitleLabel;
		private SNLabel textFileTypeLabel;
		private SNLabel textFileSizeLabel;
		/// <summary>
		/// Game save group: game, parental control, saved data, details and updated. The size pair
		/// is declared further down, at 159 and 160.
		/// </summary>
		private TableLayoutPanel gameSaveLayoutPanel;
		private SNLabel gameSaveUpdatedValue;
		private SNLabel gameSaveDetailsValue;
		private SNLabel gameSaveSavedDataValue;
		private SNLabel gameSaveParentalControlValue;
		private SNLabel gameSaveGameValue;
		private SNLabel gameSaveUpdatedLabel;
		private SNLabel gameSaveDetailsLabel;
		private SNLabel gameSaveGameLabel;
		private SNLabel gameSaveParentalControlLabel;
		private SNLabel gameSaveSavedDataLabel;
		/// <summary>
		/// Game group: title, parental control, updated and size.
		/// </summary>
		private TableLayoutPanel gameLayoutPanel;
		private SNLabel gameUpdatedValue;
		private SNLabel gameTitleValue;
		private SNLabel gameTitleLabel;
		private SNLabel gameParentalControlLabel;
		private SNLabel gameUpdatedLabel;
		private SNLabel gameSizeValue;
		private SNLabel gameSizeLabel;
		private SNLabel gameParentalControlValue;
		/// <summary>
		/// Photo group, the largest after music. It covers file and folder fields, dimensions,
		/// dates and camera settings such as F-number, ISO, exposure time, exposure mode, flash and
		/// exposure compensation.
		/// </summary>
		private TableLayoutPanel photoLayoutPanel;
		private SNLabel photoFolderValue;
		private SNLabel photoFileNameValue;
		private SNLabel photoExposureCompensationValue;
		private SNLabel photoFlashModeValue;
		private SNLabel photoExposureModeValue;
		private SNLabel photoExposureTimeValue;
		private SNLabel photoISOValueValue;
		private SNLabel photoFNumberValue;
		private SNLabel photoDateTakenValue;
		private SNLabel photoDateValue;
		private SNLabel photoFileSizeValue;
		private SNLabel photoFileTypeValue;
		private SNLabel photoDimensionsValue;
		private SNLabel photoFolderLabel;
		private SNLabel photoFileNameLabel;
		private SNLabel photoExposureCompensationLabel;
		private SNLabel photoFlashModeLabel;
		private SNLabel photoExposureModeLabel;
		private SNLabel photoExposureTimeLabel;
		private SNLabel photoISOValueLabel;
		private SNLabel photoFNumberLabel;
		private SNLabel photoDateTakenLabel;
		private SNLabel photoDateLabel;
		private SNLabel photoDimensionsLabel;
		private SNLabel photoFileTypeLabel;
		private SNLabel photoFileSizeLabel;
		/// <summary>
		/// Music group: track metadata, file details, bit rate and length. The folder, protected,
		/// transfer, empty, update-license and SensMe labels are declared further down, from 161
		/// on.
		/// </summary>
		private TableLayoutPanel musicLayoutPanel;
		private SNLabel musicFileNameValue;
		private SNLabel musicParentalRatingValue;
		private SNLabel musicGenreValue;
		private SNLabel musicArtistValue;
		private SNLabel musicAlbumValue;
		private SNLabel musicTitleValue;
		private SNLabel musicTrackValue;
		private SNLabel musicYearValue;
		private SNLabel musicDateValue;
		private SNLabel musicFileSizeValue;
		private SNLabel musicFileTypeValue;
		private SNLabel musicBitRateValue;
		private SNLabel musicLengthValue;
		private SNLabel musicFileNameLabel;
		private SNLabel musicParentalRatingLabel;
		private SNLabel musicGenreLabel;
		private SNLabel musicArtistLabel;
		private SNLabel musicAlbumLabel;
		private SNLabel musicTitleLabel;
		private SNLabel musicTrackLabel;
		private SNLabel musicYearLabel;
		private SNLabel musicDateLabel;
		private SNLabel musicFileSizeLabel;
		private SNLabel musicLengthLabel;
		private SNLabel musicBitRateLabel;
		private SNLabel musicFileTypeLabel;
		/// <summary>
		/// Unknown group: folder, file name, title, date, file size and type. Its date value label
		/// is declared at 152.
		/// </summary>
		private TableLayoutPanel unknownLayoutPanel;
		private SNLabel unknownFolderValue;
		private SNLabel unknownFileNameValue;
		private SNLabel unknownTitleValue;
		private SNLabel unknownFileSizeValue;
		private SNLabel unknownFileTypeValue;
		private SNLabel unknownFolderLabel;
		private SNLabel unknownFileNameLabel;
		private SNLabel unknownTitleLabel;
		private SNLabel unknownDateLabel;
		private SNLabel unknownFileSizeLabel;
		private SNLabel unknownFileTypeLabel;
		/// <summary>
		/// Video group: file details plus series title, episode number, episode title and
		/// description.
		/// </summary>
		private TableLayoutPanel videoLayoutPanel;
		private SNLabel videoFolderValue;
		private SNLabel videoFileNameValue;
		private SNLabel videoParentalRatingValue;
		private SNLabel videoDimensionsValue;
		private SNLabel videoTitleValue;
		private SNLabel videoDateValue;
		private SNLabel videoFileSizeValue;
		private SNLabel videoFileTypeValue;
		private SNLabel videoBitRateValue;
		private SNLabel videoLengthValue;
		private SNLabel videoFolderLabel;
		private SNLabel videoFileNameLabel;
		private SNLabel videoParentalRatingLabel;
		private SNLabel videoTitleLabel;
		private SNLabel videoDimensionsLabel;
		private SNLabel videoDateLabel;
		private SNLabel videoFileSizeLabel;
		private SNLabel videoLengthLabel;
		private SNLabel videoBitRateLabel;
		private SNLabel videoFileTypeLabel;
		private SNLabel videoSeriesTitleLabel;
		private SNLabel videoDescriptionLabel;
		private SNLabel videoEpisodeNumberLabel;
		private SNLabel videoEpisodeTitleLabel;
		private SNLabel videoSeriesTitleValue;
		private SNLabel videoEpisodeNumberValue;
		private SNLabel videoEpisodeTitleValue;
		private SNLabel videoDescriptionValue;
		private SNLabel unknownDateValue;
		private SNLabel textDateValue;
		/// <summary>
		/// Buttons and panels outside the per-kind groups, plus labels added later to the game save
		/// and music groups.
		/// </summary>
		private SNButton thumbnailButton;
		private SNPanel buttonPanel;
		private SNButton openFolderButton;
		private SNPanel thumbnailPanel;
		private SNButton okButton;
		private SNLabel gameSaveSizeValue;
		private SNLabel gameSaveSizeLabel;
		private SNLabel musicFolderLabel;
		private SNLabel musicFolderValue;
		private SNPanel upperPanel;
		private SNPanel gradientPanel;
		private SNLabel musicProtectedLabel;
		private SNLabel musicProtectedValue;
		private SNLabel musicTransferLabel;
		private SNLabel musicTransferValue;
		private SNLabel musicEmptyLabel;
		private SNLabel musicUpdateLicense;
		private SNLabel musicSensMeLabel;
		private SNLabel musicSensMeValue;

		/// <summary>
		/// The media item this dialog describes. It is not assigned here and stays null until set.
		/// </summary>
		private MediaItem m_mediaItem;

		#region dispose

		/// <summary>
		/// disposing is true for an explicit Dispose call and false when called from a finalizer.
		/// Managed children such as components are released only in the first case, because during
		/// finalization they may already have been collected.
		/// </summary>
		protected override void Dispose(bool disposing) {

			if (disposing && (components != null)) {
				components.Dispose();
			}

			// Runs in both cases, so the base form still releases its own resources, including its
			// window handle, even when components is null.
			base.Dispose(disposing);
		}

		#endregion
	}
}
