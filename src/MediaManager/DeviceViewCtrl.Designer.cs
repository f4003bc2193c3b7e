namespace MediaManager {
    using MediaManager;
    using MediaManager.GUI;
    using MediaManager.Properties;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class DeviceViewCtrl : ViewCtrl
    {
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DeviceViewCtrl));
            this.newBookmarkButton = new SNTabButton();
            this.deviceConnected = new SNButton();
            this.syncButton = new SNAnimButton();
            this.backupAllButton = new SNTabButton();
            this.restoreAllButton = new SNTabButton();
            ((Control)this.treeListPanel).SuspendLayout();
            ((Control)this.listPanel).SuspendLayout();
            ((Control)this.listGradientPanel).SuspendLayout();
            ((Control)this.listviewButtonPanel).SuspendLayout();
            ((Control)this.treePanel).SuspendLayout();
            ((ISupportInitialize)this.treeViewScrollPanel.ScrollButtonExtender).BeginInit();
            ((Control)this.treeViewScrollPanel).SuspendLayout();
            ((Control)this.treeGradientPanel).SuspendLayout();
            ((Control)this.treeviewButtonPanel).SuspendLayout();
            ((ISupportInitialize)this.actionButtonExtender).BeginInit();
            ((Control)this.infoPanel).SuspendLayout();
            ((ISupportInitialize)this.extrasButtonExtender).BeginInit();
            base.SuspendLayout();
            this.imageList.ImageStream = ((ImageListStreamer)resources.GetObject("imageList.ImageStream"));
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            ((Control)this.listviewButtonPanel).Controls.Add((Control)this.newBookmarkButton);
            resources.ApplyResources(this.listviewButtonPanel, "listviewButtonPanel");
            ((Control)this.listviewButtonPanel).Controls.SetChildIndex((Control)this.newBookmarkButton, 0);
            ((Control)this.listviewButtonPanel).Controls.SetChildIndex((Control)this.previewButton, 0);
            ((Control)this.listviewButtonPanel).Controls.SetChildIndex((Control)this.deleteItemButton, 0);
            ((Control)this.listviewButtonPanel).Controls.SetChildIndex((Control)this.transferButton, 0);
            ((Control)this.listviewButtonPanel).Controls.SetChildIndex((Control)this.forwardButton, 0);
            ((Control)this.listviewButtonPanel).Controls.SetChildIndex((Control)this.backButton, 0);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.transferButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.transferButton, false);
            this.transferButton.TextColors = new Color[0];
            ((Control)this.transferButton).KeyDown += new KeyEventHandler(this.ViewCtrl_KeyDown);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.deleteItemButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.deleteItemButton, false);
            this.deleteItemButton.TextColors = new Color[0];
            this.toolTip.SetToolTip((Control)this.deleteItemButton, resources.GetString("deleteItemButton.ToolTip"));
            ((Control)this.deleteItemButton).KeyDown += new KeyEventHandler(this.ViewCtrl_KeyDown);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.previewButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.previewButton, false);
            this.previewButton.TextColors = new Color[0];
            ((Control)this.previewButton).KeyDown += new KeyEventHandler(this.ViewCtrl_KeyDown);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.modeLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.modeLabel, false);
            resources.ApplyResources(this.modeLabel, "modeLabel");
            this.modeLabel.TextColors = new Color[0];
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.infoKeyLabel2, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.infoKeyLabel2, false);
            this.infoKeyLabel2.TextColors = new Color[0];
            resources.ApplyResources(this.infoKeyLabel2, "infoKeyLabel2");
            ((Control)this.treeView).AllowDrop = true;
            ((Control)this.treeViewScrollPanel).AllowDrop = true;
            this.treeView.BeforeSelect += new TreeViewCancelEventHandler(this.treeView_BeforeSelect);
            ((Control)this.treeGradientPanel).Controls.Add((Control)this.deviceConnected);
            ((Control)this.treeGradientPanel).Controls.SetChildIndex((Control)this.nameLabel, 0);
            ((Control)this.treeGradientPanel).Controls.SetChildIndex((Control)this.deviceConnected, 0);
            ((Control)this.treeGradientPanel).Controls.SetChildIndex((Control)this.treeviewButtonPanel, 0);
            ((Control)this.treeGradientPanel).Controls.SetChildIndex((Control)this.nameIconLabel, 0);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.nameLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.nameLabel, false);
            resources.ApplyResources(this.nameLabel, "nameLabel");
            this.nameLabel.TextColors = new Color[0];
            ((Control)this.treeviewButtonPanel).Controls.Add((Control)this.syncButton);
            ((Control)this.treeviewButtonPanel).Controls.Add((Control)this.backupAllButton);
            ((Control)this.treeviewButtonPanel).Controls.Add((Control)this.restoreAllButton);
            resources.ApplyResources(this.treeviewButtonPanel, "treeviewButtonPanel");
            ((Control)this.treeviewButtonPanel).Controls.SetChildIndex((Control)this.restoreAllButton, 0);
            ((Control)this.treeviewButtonPanel).Controls.SetChildIndex((Control)this.backupAllButton, 0);
            ((Control)this.treeviewButtonPanel).Controls.SetChildIndex((Control)this.shuffleButton, 0);
            ((Control)this.treeviewButtonPanel).Controls.SetChildIndex((Control)this.deleteFolderButton, 0);
            ((Control)this.treeviewButtonPanel).Controls.SetChildIndex((Control)this.createFolderButton, 0);
            ((Control)this.treeviewButtonPanel).Controls.SetChildIndex((Control)this.syncButton, 0);
            this.actionButtonExtender.TextColors = new Color[0];
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.deleteFolderButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.deleteFolderButton, false);
            resources.ApplyResources(this.deleteFolderButton, "deleteFolderButton");
            this.deleteFolderButton.TextColors = new Color[] {
                ((Color)(resources.GetObject("deleteFolderButton.TextColors"))),
                ((Color)(resources.GetObject("deleteFolderButton.TextColors1"))),
                ((Color)(resources.GetObject("deleteFolderButton.TextColors2"))),
                ((Color)(resources.GetObject("deleteFolderButton.TextColors3"))),
                ((Color)(resources.GetObject("deleteFolderButton.TextColors4"))),
                ((Color)(resources.GetObject("deleteFolderButton.TextColors5"))),
                ((Color)(resources.GetObject("deleteFolderButton.TextColors6"))),
                ((Color)(resources.GetObject("deleteFolderButton.TextColors7")))};
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.createFolderButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.createFolderButton, false);
            resources.ApplyResources(this.createFolderButton, "createFolderButton");
            this.createFolderButton.TextColors = new Color[] {
                ((Color)(resources.GetObject("createFolderButton.TextColors"))),
                ((Color)(resources.GetObject("createFolderButton.TextColors1"))),
                ((Color)(resources.GetObject("createFolderButton.TextColors2"))),
                ((Color)(resources.GetObject("createFolderButton.TextColors3"))),
                ((Color)(resources.GetObject("createFolderButton.TextColors4"))),
                ((Color)(resources.GetObject("createFolderButton.TextColors5"))),
                ((Color)(resources.GetObject("createFolderButton.TextColors6"))),
                ((Color)(resources.GetObject("createFolderButton.TextColors7")))};
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.nameIconLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.nameIconLabel, false);
            this.nameIconLabel.Image = Resources.TB_Device_NotConnected;
            this.nameIconLabel.TextColors = new Color[] { ((Color)(resources.GetObject("nameIconLabel.TextColors"))) };
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.selectedItemsInfoLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.selectedItemsInfoLabel, false);
            resources.ApplyResources(this.selectedItemsInfoLabel, "selectedItemsInfoLabel");
            this.selectedItemsInfoLabel.TextColors = new Color[] { ((Color)(resources.GetObject("selectedItemsInfoLabel.TextColors"))) };
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.thumbImage, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.thumbImage, false);
            this.thumbImage.TextColors = new Color[] { ((Color)(resources.GetObject("thumbImage.TextColors"))) };
            resources.ApplyResources(this.thumbImage, "thumbImage");
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.infoKeyLabel1, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.infoKeyLabel1, false);
            this.infoKeyLabel1.TextColors = new Color[] { ((Color)(resources.GetObject("infoKeyLabel1.TextColors"))) };
            resources.ApplyResources(this.infoKeyLabel1, "infoKeyLabel1");
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.infoKeyLabel3, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.infoKeyLabel3, false);
            this.infoKeyLabel3.TextColors = new Color[] { ((Color)(resources.GetObject("infoKeyLabel3.TextColors"))) };
            resources.ApplyResources(this.infoKeyLabel3, "infoKeyLabel3");
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.infoValueLabel3, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.infoValueLabel3, false);
            this.infoValueLabel3.TextColors = new Color[] { ((Color)(resources.GetObject("infoValueLabel3.TextColors"))) };
            resources.ApplyResources(this.infoValueLabel3, "infoValueLabel3");
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.infoValueLabel1, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.infoValueLabel1, false);
            this.infoValueLabel1.TextColors = new Color[] { ((Color)(resources.GetObject("infoValueLabel1.TextColors"))) };
            resources.ApplyResources(this.infoValueLabel1, "infoValueLabel1");
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.infoValueLabel2, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.infoValueLabel2, false);
            this.infoValueLabel2.TextColors = new Color[] { ((Color)(resources.GetObject("infoValueLabel2.TextColors"))) };
            resources.ApplyResources(this.infoValueLabel2, "infoValueLabel2");
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.mediaItemInfoLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.mediaItemInfoLabel, false);
            this.mediaItemInfoLabel.TextColors = new Color[] { ((Color)(resources.GetObject("mediaItemInfoLabel.TextColors"))) };
            resources.ApplyResources(this.mediaItemInfoLabel, "mediaItemInfoLabel");
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.searchLabel, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.searchLabel, false);
            resources.ApplyResources(this.searchLabel, "searchLabel");
            this.searchLabel.TextColors = new Color[] { ((Color)(resources.GetObject("searchLabel.TextColors"))) };
            resources.ApplyResources(this.searchTextBox, "searchTextBox");
            this.toolTip.SetToolTip((Control)this.searchTextBox, resources.GetString("searchTextBox.ToolTip"));
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.shuffleButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.shuffleButton, false);
            this.shuffleButton.TextColors = new Color[] {
                ((Color)(resources.GetObject("shuffleButton.TextColors"))),
                ((Color)(resources.GetObject("shuffleButton.TextColors1"))),
                ((Color)(resources.GetObject("shuffleButton.TextColors2"))),
                ((Color)(resources.GetObject("shuffleButton.TextColors3"))),
                ((Color)(resources.GetObject("shuffleButton.TextColors4"))),
                ((Color)(resources.GetObject("shuffleButton.TextColors5"))),
                ((Color)(resources.GetObject("shuffleButton.TextColors6"))),
                ((Color)(resources.GetObject("shuffleButton.TextColors7")))};
            this.extrasButtonExtender.TextColors = new Color[] {
                ((Color)(resources.GetObject("extrasButtonExtender.TextColors"))),
                ((Color)(resources.GetObject("extrasButtonExtender.TextColors1"))),
                ((Color)(resources.GetObject("extrasButtonExtender.TextColors2"))),
                ((Color)(resources.GetObject("extrasButtonExtender.TextColors3")))};
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.templateButton, true);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.templateButton, false);
            this.templateButton.MenuStrip.Name = "";
            this.templateButton.TextColors = new Color[] {
                ((Color)(resources.GetObject("templateButton.TextColors"))),
                ((Color)(resources.GetObject("templateButton.TextColors1"))),
                ((Color)(resources.GetObject("templateButton.TextColors2"))),
                ((Color)(resources.GetObject("templateButton.TextColors3")))};
            resources.ApplyResources(this.templateButton, "templateButton");
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.forwardButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.forwardButton, false);
            this.forwardButton.TextColors = new Color[] {
                ((Color)(resources.GetObject("forwardButton.TextColors"))),
                ((Color)(resources.GetObject("forwardButton.TextColors1"))),
                ((Color)(resources.GetObject("forwardButton.TextColors2"))),
                ((Color)(resources.GetObject("forwardButton.TextColors3"))),
                ((Color)(resources.GetObject("forwardButton.TextColors4"))),
                ((Color)(resources.GetObject("forwardButton.TextColors5"))),
                ((Color)(resources.GetObject("forwardButton.TextColors6"))),
                ((Color)(resources.GetObject("forwardButton.TextColors7")))};
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.backButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.backButton, false);
            this.backButton.TextColors = new Color[] {
                ((Color)(resources.GetObject("backButton.TextColors"))),
                ((Color)(resources.GetObject("backButton.TextColors1"))),
                ((Color)(resources.GetObject("backButton.TextColors2"))),
                ((Color)(resources.GetObject("backButton.TextColors3"))),
                ((Color)(resources.GetObject("backButton.TextColors4"))),
                ((Color)(resources.GetObject("backButton.TextColors5"))),
                ((Color)(resources.GetObject("backButton.TextColors6"))),
                ((Color)(resources.GetObject("backButton.TextColors7")))};
            this.newBookmarkButton.AutoCheck = false;
            this.newBookmarkButton.CompositingMode = CompositingMode.SourceOver;
            this.newBookmarkButton.CompositingQuality = CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.newBookmarkButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.newBookmarkButton, false);
            resources.ApplyResources(this.newBookmarkButton, "newBookmarkButton");
            this.newBookmarkButton.ForegroundImageStrip = Resources.Action_Button_Subscribe;
            this.newBookmarkButton.InterpolationMode = InterpolationMode.Default;
            this.newBookmarkButton.Name = "newBookmarkButton";
            this.newBookmarkButton.TabPanel = null;
            this.newBookmarkButton.TextColors = new Color[] { ((Color)(resources.GetObject("newBookmarkButton.TextColors"))) };
            this.toolTip.SetToolTip((Control)this.newBookmarkButton, resources.GetString("newBookmarkButton.ToolTip"));
            this.newBookmarkButton.Click += new EventHandler(this.newBookmarkButton_Click);
            resources.ApplyResources(this.deviceConnected, "deviceConnected");
            this.deviceConnected.CompositingMode = CompositingMode.SourceOver;
            this.deviceConnected.CompositingQuality = CompositingQuality.Default;
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.deviceConnected, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.deviceConnected, false);
            this.deviceConnected.Image = Resources.TB_Device;
            this.deviceConnected.InterpolationMode = InterpolationMode.Default;
            this.deviceConnected.Name = "deviceConnected";
            this.deviceConnected.TextColors = new Color[] { ((Color)(resources.GetObject("deviceConnected.TextColors"))) };
            this.toolTip.SetToolTip((Control)this.deviceConnected, resources.GetString("deviceConnected.ToolTip"));
            this.deviceConnected.UseVisualStyleBackColor = false;
            resources.ApplyResources(this.syncButton, "syncButton");
            this.syncButton.CompositingMode = CompositingMode.SourceOver;
            this.syncButton.CompositingQuality = CompositingQuality.Default;
            this.syncButton.CurrentFrame = 0;
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.syncButton, false);
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.syncButton, false);
            this.syncButton.FrameCount = 8;
            this.syncButton.FrameRate = 6f;
            this.syncButton.Image = Resources.Action_Button_Sync02Anim;
            this.syncButton.InterpolationMode = InterpolationMode.Default;
            this.syncButton.Looping = true;
            this.syncButton.Name = "syncButton";
            this.syncButton.PingPong = true;
            this.syncButton.Playing = false;
            this.syncButton.Reverse = false;
            this.syncButton.TextColors = new Color[] { ((Color)(resources.GetObject("syncButton.TextColors"))) };
            this.toolTip.SetToolTip((Control)this.syncButton, resources.GetString("syncButton.ToolTip"));
            this.syncButton.UseVisualStyleBackColor = false;
            this.syncButton.Click += new EventHandler(this.syncButton_Click);
            this.backupAllButton.AutoCheck = false;
            this.backupAllButton.CompositingMode = CompositingMode.SourceOver;
            this.backupAllButton.CompositingQuality = CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.backupAllButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.backupAllButton, false);
            resources.ApplyResources(this.backupAllButton, "backupAllButton");
            this.backupAllButton.ForegroundImageStrip = Resources.Action_Button_Backup;
            this.backupAllButton.InterpolationMode = InterpolationMode.Default;
            this.backupAllButton.Name = "newBookmarkButton";
            this.backupAllButton.TabPanel = null;
            this.backupAllButton.TextColors = new Color[] { ((Color)(resources.GetObject("backupAllButton.TextColors"))) };
            this.toolTip.SetToolTip((Control)this.backupAllButton, resources.GetString("backupAllButton.ToolTip"));
            this.backupAllButton.Click += new EventHandler(this.backupAllButton_Click);
            this.restoreAllButton.AutoCheck = false;
            this.restoreAllButton.CompositingMode = CompositingMode.SourceOver;
            this.restoreAllButton.CompositingQuality = CompositingQuality.Default;
            this.actionButtonExtender.SetDefaultBackdrop((Control)this.restoreAllButton, false);
            this.extrasButtonExtender.SetDefaultBackdrop((Control)this.restoreAllButton, false);
            resources.ApplyResources(this.restoreAllButton, "restoreAllButton");
            this.restoreAllButton.ForegroundImageStrip = Resources.Action_Button_Restore;
            this.restoreAllButton.InterpolationMode = InterpolationMode.Default;
            this.restoreAllButton.Name = "newBookmarkButton";
            this.restoreAllButton.TabPanel = null;
            this.restoreAllButton.TextColors = new Color[] { ((Color)(resources.GetObject("restoreAllButton.TextColors"))) };
            this.toolTip.SetToolTip((Control)this.restoreAllButton, resources.GetString("restoreAllButton.ToolTip"));
            this.restoreAllButton.Click += new EventHandler(this.restoreAllButton_Click);
            this.BackColor = Color.FromArgb(7, 0x67, 0xcb);
            base.Name = "DeviceViewCtrl";
            base.Load += new EventHandler(this.DeviceViewCtrl_Load);
            base.Controls.SetChildIndex((Control)this.treeListPanel, 0);
            ((Control)this.treeListPanel).ResumeLayout(false);
            ((Control)this.listPanel).ResumeLayout(false);
            ((Control)this.listGradientPanel).ResumeLayout(false);
            ((Control)this.listGradientPanel).PerformLayout();
            ((Control)this.listviewButtonPanel).ResumeLayout(false);
            ((Control)this.treePanel).ResumeLayout(false);
            ((ISupportInitialize)this.treeViewScrollPanel.ScrollButtonExtender).EndInit();
            ((Control)this.treeViewScrollPanel).ResumeLayout(false);
            ((Control)this.treeGradientPanel).ResumeLayout(false);
            ((Control)this.treeviewButtonPanel).ResumeLayout(false);
            ((ISupportInitialize)this.actionButtonExtender).EndInit();
            ((Control)this.infoPanel).ResumeLayout(false);
            ((ISupportInitialize)this.extrasButtonExtender).EndInit();
            base.ResumeLayout(false);
        }
        protected override string WatcherFilePath(string fullPath)
        {
            if (!this.BackupMode && MainForm.CurrentDevice.IsDevicePath(fullPath))
            {
                string shadowPath = MainForm.CurrentDevice.ConvertDevicePathToShadowPath(fullPath);
                return shadowPath;
            }
            return fullPath;
        }
    }
}
