/*
 * Shows a topmost popup, kept out of the taskbar, that slides up from below the primary screen to
 * the lower right of the work area, rests there, then slides back down. Show works out step sizes
 * and timer intervals, places the window and starts one WinForms timer. OnTimer then moves the
 * state from Appearing to Visible to Disappearing and ends with Hide. Mouse handlers on the form,
 * the panel and both buttons share one hover flag, which OnTimer reads to hold the popup or bring
 * it back up. Clicking a button raises its event and hides the popup.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace MediaManager.GUI
{
	public class TaskbarPopup : SNForm
	{
		#region Enums

		/// <summary>
		/// Animation phase shared by Show, OnTimer and Hide; Hidden is both the starting state and
		/// the one Hide returns to.
		/// </summary>
		public enum ETaskbarStates : int
		{
			Hidden = 0,
			Appearing = 1,
			Visible = 2,
			Disappearing = 3,
		}


		#endregion 

		#region Events

		public event EventHandler ActionClick;
		public event EventHandler MessageClick;

		#endregion 

		#region Protected Member Variables

		protected ETaskbarStates taskbarState = ETaskbarStates.Hidden;
		protected Rectangle workAreaRectangle;
		protected Rectangle screenBounds;
		protected Size originalSize;
		/// <summary>
		/// Timer intervals in milliseconds: per-step ticks for sliding in and out, and the resting
		/// time before hiding starts.
		/// </summary>
		protected int nShowEvents, nHideEvents, nVisibleEvents;
		/// <summary>
		/// Pixels moved per tick while sliding, from 1 to 5.
		/// </summary>
		protected int nIncrementShow, nIncrementHide;

		protected bool bKeepVisibleOnMouseOver = true;
		protected bool bReShowOnMouseOver = true;
		/// <summary>
		/// Set by the MouseEnter and MouseLeave handlers on the form, the panel and both buttons.
		/// </summary>
		protected bool bIsMouseOverPopup = false;
		private System.Windows.Forms.Timer timer;
		#endregion 

		#region Designer Created Methods

		#region Private Member Variables

		private System.ComponentModel.IContainer components;
		private MediaManager.GUI.SNPanel backdropPanel;
		private MediaManager.GUI.SNButton messageButton;
		private MediaManager.GUI.SNButtonExtender buttonExtender;
		private MediaManager.GUI.SNButton actionButton;

		#endregion 

		public TaskbarPopup()
		{
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Taken after InitializeComponent, so it holds the designer size that every later
			// SetBounds restores.
			originalSize = Size;

			//20080127 - moved from designer
			this.messageButton.Visible = false;
			this.messageButton.Visible = false;
			this.actionButton.Visible = false;

			if (!DesignMode)
			{
				//default colours
				this.BackColor = Properties.Resources.Skin_Dialog_BackColor;
				this.ForeColor = Properties.Resources.Skin_Dialog_TextColor;

				//Panel gradient

				backdropPanel.GradientBackgroundColor1 = Properties.Resources.Skin_InfoPanel_BackColor;
				backdropPanel.GradientBackgroundColor2 = Properties.Resources.Skin_ListView_BackColor;

				buttonExtender.TextColors[0] = Properties.Resources.Skin_Button_TextColor1; //regularColor
				buttonExtender.TextColors[1] = Properties.Resources.Skin_Button_TextColor2; //hoverColor
				buttonExtender.TextColors[2] = Properties.Resources.Skin_Button_TextColor3; //pressColor
				buttonExtender.TextColors[3] = Properties.Resources.Skin_Button_TextColor4; //disableColor  
				buttonExtender.TextColors[4] = Properties.Resources.Skin_Button_TextColor5; //checkedColor
				buttonExtender.TextColors[5] = Properties.Resources.Skin_Button_TextColor6; //checkHoverColor
				buttonExtender.TextColors[6] = Properties.Resources.Skin_Button_TextColor7; //checkPressColor
				buttonExtender.TextColors[7] = Properties.Resources.Skin_Button_TextColor8; //checkDisableColor
			}

			SetStyle(	ControlStyles.UserPaint | 
						ControlStyles.AllPaintingInWmPaint | 
						ControlStyles.OptimizedDoubleBuffer, true);

			UpdateStyles();

			// Calls the Form's own Hide, not the state-machine Hide below, so the window starts
			// invisible while the state is still Hidden.
			base.Hide();
			WindowState = FormWindowState.Normal;		
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TaskbarPopup));
			this.backdropPanel = new MediaManager.GUI.SNPanel();
			this.actionButton = new MediaManager.GUI.SNButton();
			this.messageButton = new MediaManager.GUI.SNButton();
			this.buttonExtender = new MediaManager.GUI.SNButtonExtender();
			this.timer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).BeginInit();
			this.m_titlePanel.SuspendLayout();
			this.backdropPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).BeginInit();
			this.SuspendLayout();
			// 
			// m_buttonExtender
			// 
			this.m_buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_buttonExtender.TextColors3")))};
			// 
			// m_titlePanel
			// 
			resources.ApplyResources(this.m_titlePanel, "m_titlePanel");
			// 
			// m_captionButton
			// 
			resources.ApplyResources(this.m_captionButton, "m_captionButton");
			this.buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_captionButton, false);
			this.m_captionButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("m_captionButton.TextColors3")))};
			// 
			// m_gripperButton
			// 
			resources.ApplyResources(this.m_gripperButton, "m_gripperButton");
			this.m_gripperButton.BackdropImageStrip = Properties.Resources.TitleBarGripper;
			this.buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_gripperButton, false);
			this.m_gripperButton.EdgeLeft = 6;
			this.m_gripperButton.EdgeRight = 6;
			this.m_gripperButton.StretchBackdrop = false;
			this.m_gripperButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_gripperButton.TextColors")))};
			// 
			// m_borderPanel
			// 
			resources.ApplyResources(this.m_borderPanel, "m_borderPanel");
			this.m_borderPanel.BackdropImage = Properties.Resources.App_WindowFrame;
			this.m_borderPanel.EdgeBottom = 2;
			this.m_borderPanel.EdgeLeft = 2;
			this.m_borderPanel.EdgeRight = 2;
			this.m_borderPanel.EdgeTop = 2;
			// 
			// m_borderPanelInactive
			// 
			resources.ApplyResources(this.m_borderPanelInactive, "m_borderPanelInactive");
			this.m_borderPanelInactive.BackdropImage = Properties.Resources.App_WindowFrame_Inactive;
			this.m_borderPanelInactive.EdgeBottom = 2;
			this.m_borderPanelInactive.EdgeLeft = 2;
			this.m_borderPanelInactive.EdgeRight = 2;
			this.m_borderPanelInactive.EdgeTop = 2;
			// 
			// m_closeButton
			// 
			resources.ApplyResources(this.m_closeButton, "m_closeButton");
			this.buttonExtender.SetDefaultBackdrop(this.m_closeButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_closeButton, true);
			this.m_closeButton.ForegroundImageStrip = Properties.Resources.TitleBar_Close;
			this.m_closeButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_closeButton.TextColors")))};
			// 
			// m_minButton
			// 
			this.buttonExtender.SetDefaultBackdrop(this.m_minButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_minButton, true);
			resources.ApplyResources(this.m_minButton, "m_minButton");
			this.m_minButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_minButton.TextColors")))};
			// 
			// m_maxButton
			// 
			resources.ApplyResources(this.m_maxButton, "m_maxButton");
			this.buttonExtender.SetDefaultBackdrop(this.m_maxButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_maxButton, true);
			this.m_maxButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_maxButton.TextColors")))};
			// 
			// m_restoreButton
			// 
			this.buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_restoreButton, false);
			resources.ApplyResources(this.m_restoreButton, "m_restoreButton");
			this.m_restoreButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_restoreButton.TextColors")))};
			// 
			// m_helpButton
			// 
			resources.ApplyResources(this.m_helpButton, "m_helpButton");
			this.buttonExtender.SetDefaultBackdrop(this.m_helpButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_helpButton, true);
			this.m_helpButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_helpButton.TextColors")))};
			// 
			// m_iconButton
			// 
			this.buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.m_iconButton, false);
			resources.ApplyResources(this.m_iconButton, "m_iconButton");
			this.m_iconButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("m_iconButton.TextColors")))};
			// 
			// timer
			// 
			this.timer.Tick += new System.EventHandler(this.OnTimer);
			// 
			// backdropPanel
			// 
			this.backdropPanel.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.backdropPanel.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.backdropPanel.Controls.Add(this.actionButton);
			this.backdropPanel.Controls.Add(this.messageButton);
			resources.ApplyResources(this.backdropPanel, "backdropPanel");
			this.backdropPanel.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.backdropPanel.Name = "backdropPanel";
			this.backdropPanel.MouseLeave += new System.EventHandler(this.TaskbarPopup_MouseLeave);
			this.backdropPanel.MouseEnter += new System.EventHandler(this.TaskbarPopup_MouseEnter);
			// 
			// actionButton
			// 
			resources.ApplyResources(this.actionButton, "actionButton");
			this.actionButton.BackdropImageStrip = Properties.Resources.Button_Backgrounds;
			this.actionButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.actionButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.buttonExtender.SetDefaultBackdrop(this.actionButton, true);
			this.m_buttonExtender.SetDefaultBackdrop(this.actionButton, false);
			this.actionButton.EdgeBottom = 12;
			this.actionButton.EdgeLeft = 6;
			this.actionButton.EdgeRight = 9;
			this.actionButton.EdgeTop = 8;
			this.actionButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.actionButton.Name = "actionButton";
			this.actionButton.PadBottom = 2;
			this.actionButton.PadRight = 2;
			this.actionButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("actionButton.TextColors7")))};
			this.actionButton.UseVisualStyleBackColor = false;
			this.actionButton.WordWrap = false;
			this.actionButton.MouseLeave += new System.EventHandler(this.TaskbarPopup_MouseLeave);
			this.actionButton.Click += new System.EventHandler(this.actionButton_Click);
			this.actionButton.MouseEnter += new System.EventHandler(this.TaskbarPopup_MouseEnter);
			// 
			// messageButton
			// 
			resources.ApplyResources(this.messageButton, "messageButton");
			this.messageButton.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
			this.messageButton.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.Default;
			this.buttonExtender.SetDefaultBackdrop(this.messageButton, false);
			this.m_buttonExtender.SetDefaultBackdrop(this.messageButton, false);
			this.messageButton.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			this.messageButton.Name = "messageButton";
			this.messageButton.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("messageButton.TextColors")))};
			this.messageButton.UseVisualStyleBackColor = false;
			this.messageButton.MouseLeave += new System.EventHandler(this.TaskbarPopup_MouseLeave);
			this.messageButton.Click += new System.EventHandler(this.messageButton_Click);
			this.messageButton.MouseEnter += new System.EventHandler(this.TaskbarPopup_MouseEnter);
			// 
			// buttonExtender
			// 
			this.buttonExtender.EdgeBottom = 12;
			this.buttonExtender.EdgeLeft = 6;
			this.buttonExtender.EdgeRight = 9;
			this.buttonExtender.EdgeTop = 8;
			this.buttonExtender.ImageStrip = Properties.Resources.Button_Backgrounds;
			this.buttonExtender.TextColors = new System.Drawing.Color[] {
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors1"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors2"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors3"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors4"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors5"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors6"))),
        ((System.Drawing.Color)(resources.GetObject("buttonExtender.TextColors7")))};
			// 
			// TaskbarPopup
			// 
			this.AcceptButton = this.actionButton;
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.backdropPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.HelpButton = false;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TaskbarPopup";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.MouseEnter += new System.EventHandler(this.TaskbarPopup_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.TaskbarPopup_MouseLeave);
			((System.ComponentModel.ISupportInitialize)(this.m_buttonExtender)).EndInit();
			this.m_titlePanel.ResumeLayout(false);
			this.backdropPanel.ResumeLayout(false);
			this.backdropPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.buttonExtender)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion 

		#region Public Properties

		public ETaskbarStates TaskbarState
		{
			get { return taskbarState; }
		}

		public string TitleText
		{
			get { return Text; }
			set { Text = value; }
		}
		public string MessageText
		{
			get { return messageButton.Text; }
			// Setting text is what makes the button appear, because the constructor hides both
			// buttons.
			set { messageButton.Text = value; messageButton.Visible = true; }
		}
		public string ActionText
		{
			get { return actionButton.Text; }
			set { actionButton.Text = value; actionButton.Visible = true;  }
		}
		public bool KeepVisibleOnMouseOver
		{
			get { return bKeepVisibleOnMouseOver; }
			set { bKeepVisibleOnMouseOver = value; }
		}
		public bool ReShowOnMouseOver
		{
			get { return bReShowOnMouseOver; }
			set { bReShowOnMouseOver = value; }
		}
		#endregion 
		#region DLL Imports

		[DllImport("user32.dll")]
		static extern bool ShowWindow( IntPtr hWnd, int nCmdShow );

		#endregion 

		#region Public Methods

		public void Show(int nTimeToShow, int nTimeToStay, int nTimeToHide)
		{
			//store the primary working rectangle
			workAreaRectangle = System.Windows.Forms.Screen.GetWorkingArea(workAreaRectangle);
			screenBounds = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
		
			//initialize events
			nVisibleEvents = nTimeToStay;

			//default increments of 1
			nIncrementShow = 0;

			//number of events required for a reasonable animation which doesn't kill the CPU.
			do
			{
				// Raises the step until a tick is at least 15 ms or the step reaches 5 pixels. For
				// a height of 100 and nTimeToShow of 500: step 1 gives 500/100=5 ms, step 2 gives
				// 10 ms, step 3 gives 500/33=15 ms and stops.
				nIncrementShow++;
				int nIncrement = originalSize.Height / nIncrementShow;
				nShowEvents = Math.Max(1, nTimeToShow / nIncrement);
			}
			while (nShowEvents < 15 && nIncrementShow < 5);				

			//default increments of 1
			nIncrementHide = 0;

			//number of events required for a reasonable animation which doesn't kill the CPU.
			do
			{
				nIncrementHide++;
				int nIncrement = originalSize.Height / nIncrementHide;
				nHideEvents = Math.Max(1, nTimeToShow / nIncrement);
			}
			while (nHideEvents < 15 && nIncrementHide < 5);				
			
 
			timer.Enabled = true;

			Visible =true;
			switch(taskbarState)
			{
				// Places the window just below the primary screen, 17 pixels left of the work
				// area's right edge. ShowWindow with SW_SHOWNOACTIVATE then shows it without
				// taking focus.
				case ETaskbarStates.Hidden:
					//start the animation
					taskbarState = ETaskbarStates.Appearing;

					//Move offscreen
					SetBounds(	workAreaRectangle.Right - originalSize.Width - 17, 
								screenBounds.Bottom, 
								originalSize.Width, 
								originalSize.Height);


					timer.Interval = nShowEvents;
					timer.Start ( );

					//show, no activate to keep focus
					ShowWindow(this.Handle, 4 /*SW_SHOWNOACTIVATE*/);

					break;
				// The slide-in that is already running carries on.
				case ETaskbarStates.Appearing:
					this.Refresh();
					break;
				// Restarting the rest timer extends how long the popup stays.
				case ETaskbarStates.Visible:
					timer.Stop();
					timer.Interval = nVisibleEvents;
					timer.Start();
					this.Refresh();
					break;
				// Snaps back to the resting position and starts a fresh rest period.
				case ETaskbarStates.Disappearing:
					timer.Stop();
					taskbarState = ETaskbarStates.Visible;
					SetBounds(	workAreaRectangle.Right - originalSize.Width - 17, 
						workAreaRectangle.Bottom - originalSize.Height, 
						originalSize.Width, 
						originalSize.Height);

					timer.Interval = nVisibleEvents;
					timer.Start();
					this.Refresh();
					break;
			}
		}

		/// <summary>
		/// Stops the timer and returns to Hidden, so the next Show starts again from below the
		/// screen; does nothing when already Hidden.
		/// </summary>
		public void Hide()
		{
			if (taskbarState != ETaskbarStates.Hidden)
			{
				timer.Stop();
				taskbarState = ETaskbarStates.Hidden;
				Visible = false;
				this.Refresh();
			}
		}
		#endregion 

		/// <summary>
		/// Handlers run while the popup is still showing; it is hidden after they return.
		/// </summary>
		private void actionButton_Click(object sender, EventArgs e)
		{
			EventHandler handler = ActionClick;
			if (handler != null)
				handler(this, new EventArgs());
			Hide();
		}

		private void messageButton_Click(object sender, EventArgs e)
		{
			EventHandler handler = MessageClick;
			if (handler != null)
				handler(this, new EventArgs());
			Hide();
		}

		private void TaskbarPopup_MouseEnter(object sender, EventArgs e)
		{
			bIsMouseOverPopup = true;
		}

		private void TaskbarPopup_MouseLeave(object sender, EventArgs e)
		{
			bIsMouseOverPopup = false;
		}

		protected void OnTimer(object obj, EventArgs ea)
		{
			switch(taskbarState)
			{
				case ETaskbarStates.Appearing:
					// Moves up nIncrementShow pixels per tick until the top reaches the resting
					// line; the last step can overshoot, hence the exact SetBounds below.
					if (Top > workAreaRectangle.Bottom - originalSize.Height) 
					{
						SetBounds ( this.Left, this.Top - this.nIncrementShow, this.Width, this.Height );
					}
					else
					{
						timer.Stop();

						//Set the bounds exactly, because the increment may nudge us out of place.
						SetBounds(	workAreaRectangle.Right - originalSize.Width - 17, 
							workAreaRectangle.Bottom - originalSize.Height, 
							originalSize.Width, 
							originalSize.Height);
						//set to the visible events
						timer.Interval = nVisibleEvents;
						taskbarState = ETaskbarStates.Visible;

						timer.Start();
					}
					this.Refresh();
					break;

				// Runs after the rest interval; the test reduces to "not keeping on hover, or
				// mouse not over". Otherwise the state stays Visible and the test repeats every
				// nHideEvents ms.
				case ETaskbarStates.Visible:

					timer.Stop();

					timer.Interval = nHideEvents;

					//std logic, hides after event
					if ((bKeepVisibleOnMouseOver && !bIsMouseOverPopup) || !bKeepVisibleOnMouseOver)
					{
						taskbarState = ETaskbarStates.Disappearing;
					}
					
					timer.Start();
					break;

				case ETaskbarStates.Disappearing:

					//For vista style, allow the hover to reset the show
					if (bReShowOnMouseOver && bIsMouseOverPopup)					
					{
						// Hovering during the slide-out reverses it from the current position,
						// still ticking at the hide interval.
						taskbarState = ETaskbarStates.Appearing;
					}
					else if (Top < screenBounds.Bottom) 
					{
						// Moves down until the top reaches the screen's bottom edge, then Hide
						// ends the cycle.
						SetBounds ( Left, Top + nIncrementHide, Width, Height );
						this.Refresh();
					}
					else
					{
						Hide();
					}
					break;
			}
		}
	}
}
