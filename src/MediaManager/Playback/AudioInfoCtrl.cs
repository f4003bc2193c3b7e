/*
 * Displays an audio item's title, artist and album in labels, with a thumbnail on a button, all
 * inside a skinned backdrop panel. Setting Thumbnail keeps the full-size image and puts a scaled
 * copy on the button. Every size change of the control rescales again from that stored image
 * rather than from the button's current picture. The text properties pass straight through to the
 * labels.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using MediaManager.GUI;
using MediaManager.Utils;

namespace MediaManager.Playback
{
	/// <summary>
	/// Shows the title, artist, album and thumbnail of an audio item.
	/// </summary>
	public class AudioInfoCtrl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Unscaled source image; the button only ever receives copies scaled from it.
        /// </summary>
        private System.Drawing.Image m_currImage;

        private MediaManager.GUI.SNTabPanel backdropPanel;
		private MediaManager.GUI.SNButton thumbButton;
        private MediaManager.GUI.SNLabel labelArtist;
        private MediaManager.GUI.SNLabel labelAlbum;
        private MediaManager.GUI.SNLabel labelTitle;

		private System.ComponentModel.Container components = null;

		public AudioInfoCtrl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			if (!DesignMode)
			{
				// Runs after InitializeComponent, so these skin colours replace the designer's
				// gray back colour and fore colour.
				this.ForeColor = Properties.Resources.Skin_Dialog_TextColor;
				this.BackColor = Properties.Resources.Skin_Dialog_BackColor;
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

 		#region Properties

		[Description("Thumbnail image")]
		[Browsable(true)]
		public System.Drawing.Image Thumbnail
		{
			set 
			{ 
                m_currImage = value;
                // Rescales at once so a new image fits the button's current size.
                this.ResizeThumbImage();
			}

			get { return m_currImage;}
		}

		[Browsable(true)]
		[Description("Song Title")] 
		public string SongTitle
		{
			set { labelTitle.Text = value;}
			get { return labelTitle.Text;}
   		}

		[Browsable(true)]
		[Description("Artist")] 
		public string Artist
		{
			set 
            { 
                this.labelArtist.Text = value;
                // Whatever text the label reports back, an empty result is stored as an empty
                // string.
                if (this.labelArtist.Text == null || this.labelArtist.Text.Length<1)
                    this.labelArtist.Text = "";
            
            }
			get { return labelArtist.Text;}
		}

		[Description("Album")]
		[Browsable(true)]
        public string Album
        {
            set
            {
                this.labelAlbum.Text = value;
                if (this.labelAlbum.Text == null || this.labelAlbum.Text.Length < 1)
                    this.labelAlbum.Text = "";
            }
			get { return labelAlbum.Text;}
		}

		#endregion Properties

		#region Private Functions

        private void ResizeThumbImage()
        {
            if (this.m_currImage != null)
            {
                // Math.Min caps each side at the image's own size, so images are never enlarged:
                // 300x200 on a 96x96 button asks for 96x96, while 64x48 stays 64x48.
                this.thumbButton.Image = MediaManager.Utils.ImageTools.ScaleToSize(this.m_currImage, Math.Min(this.m_currImage.Width, this.thumbButton.Width), Math.Min(this.m_currImage.Height, this.thumbButton.Height), true, System.Drawing.Drawing2D.InterpolationMode.High);
            }
            else
            {
                // Clears the button when no thumbnail is set.
                this.thumbButton.Image = null;
            }
        }
		#endregion Private Functions


		#region Designer generated code

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AudioInfoCtrl));
            this.backdropPanel = new MediaManager.GUI.SNTabPanel();
            this.labelTitle = new MediaManager.GUI.SNLabel();
            this.labelAlbum = new MediaManager.GUI.SNLabel();
            this.labelArtist = new MediaManager.GUI.SNLabel();
            this.thumbButton = new MediaManager.GUI.SNButton();
            this.backdropPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // backdropPanel
            // 
            resources.ApplyResources(this.backdropPanel, "backdropPanel");
            this.backdropPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.backdropPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.backdropPanel.Controls.Add(this.labelTitle);
            this.backdropPanel.Controls.Add(this.labelAlbum);
            this.backdropPanel.Controls.Add(this.labelArtist);
            this.backdropPanel.Controls.Add(this.thumbButton);
            this.backdropPanel.EdgeBottom = 8;
            this.backdropPanel.EdgeLeft = 8;
            this.backdropPanel.EdgeRight = 8;
            this.backdropPanel.EdgeTop = 8;
            this.backdropPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.backdropPanel.Name = "backdropPanel";
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.labelTitle.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelTitle.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("labelTitle.TextColors")))};
            this.labelTitle.WordWrap = false;
            // 
            // labelAlbum
            // 
            resources.ApplyResources(this.labelAlbum, "labelAlbum");
            this.labelAlbum.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.labelAlbum.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelAlbum.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.labelAlbum.Name = "labelAlbum";
            this.labelAlbum.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("labelAlbum.TextColors")))};
            this.labelAlbum.WordWrap = false;
            // 
            // labelArtist
            // 
            resources.ApplyResources(this.labelArtist, "labelArtist");
            this.labelArtist.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.labelArtist.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.labelArtist.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.labelArtist.Name = "labelArtist";
            this.labelArtist.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("labelArtist.TextColors")))};
            this.labelArtist.WordWrap = false;
            // 
            // thumbButton
            // 
            resources.ApplyResources(this.thumbButton, "thumbButton");
            this.thumbButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            this.thumbButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
            this.thumbButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            this.thumbButton.Name = "thumbButton";
            this.thumbButton.StretchBackdrop = false;
            this.thumbButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("thumbButton.TextColors")))};
            this.thumbButton.UseVisualStyleBackColor = false;
            // 
            // AudioInfoCtrl
            // 
            this.BackColor = System.Drawing.Color.Gray;
            this.Controls.Add(this.backdropPanel);
            resources.ApplyResources(this, "$this");
            this.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(50)))), ((int)(((byte)(50)))));
            this.Name = "AudioInfoCtrl";
            this.SizeChanged += new System.EventHandler(this.AudioInfoCtrl_SizeChanged);
            this.backdropPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}
        #endregion

        private void AudioInfoCtrl_SizeChanged(object sender, EventArgs e)
        {
            // Reads the button's dimensions again so the thumbnail follows the new layout.
            ResizeThumbImage();
        }
	}
}
