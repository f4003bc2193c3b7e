namespace Com.Garravik.MES.App
{
    partial class SelectedItems
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lstSource = new System.Windows.Forms.ListBox();
            this.lstDesc = new System.Windows.Forms.ListBox();
            this.cmdSelectAll = new System.Windows.Forms.Button();
            this.cmdSelectOne = new System.Windows.Forms.Button();
            this.cmdUnSelectOne = new System.Windows.Forms.Button();
            this.cmdUnSelectAll = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lstSource
            // 
            this.lstSource.FormattingEnabled = true;
            this.lstSource.Location = new System.Drawing.Point(12, 15);
            this.lstSource.Name = "lstSource";
            this.lstSource.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstSource.Size = new System.Drawing.Size(237, 394);
            this.lstSource.TabIndex = 0;
            // 
            // lstDesc
            // 
            this.lstDesc.FormattingEnabled = true;
            this.lstDesc.Location = new System.Drawing.Point(362, 15);
            this.lstDesc.Name = "lstDesc";
            this.lstDesc.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lstDesc.Size = new System.Drawing.Size(237, 394);
            this.lstDesc.TabIndex = 1;
            // 
            // cmdSelectAll
            // 
            this.cmdSelectAll.Location = new System.Drawing.Point(268, 126);
            this.cmdSelectAll.Name = "cmdSelectAll";
            this.cmdSelectAll.Size = new System.Drawing.Size(75, 23);
            this.cmdSelectAll.TabIndex = 2;
            this.cmdSelectAll.Text = ">>";
            this.cmdSelectAll.UseVisualStyleBackColor = true;
            // 
            // cmdSelectOne
            // 
            this.cmdSelectOne.Location = new System.Drawing.Point(268, 155);
            this.cmdSelectOne.Name = "cmdSelectOne";
            this.cmdSelectOne.Size = new System.Drawing.Size(75, 23);
            this.cmdSelectOne.TabIndex = 3;
            this.cmdSelectOne.Text = ">";
            this.cmdSelectOne.UseVisualStyleBackColor = true;
            // 
            // cmdUnSelectOne
            // 
            this.cmdUnSelectOne.Location = new System.Drawing.Point(268, 203);
            this.cmdUnSelectOne.Name = "cmdUnSelectOne";
            this.cmdUnSelectOne.Size = new System.Drawing.Size(75, 23);
            this.cmdUnSelectOne.TabIndex = 4;
            this.cmdUnSelectOne.Text = "<";
            this.cmdUnSelectOne.UseVisualStyleBackColor = true;
            // 
            // cmdUnSelectAll
            // 
            this.cmdUnSelectAll.Location = new System.Drawing.Point(268, 232);
            this.cmdUnSelectAll.Name = "cmdUnSelectAll";
            this.cmdUnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.cmdUnSelectAll.TabIndex = 5;
            this.cmdUnSelectAll.Text = "<<";
            this.cmdUnSelectAll.UseVisualStyleBackColor = true;
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(268, 293);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 6;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            // 
            // SelectedItems
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(611, 421);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdUnSelectAll);
            this.Controls.Add(this.cmdUnSelectOne);
            this.Controls.Add(this.cmdSelectOne);
            this.Controls.Add(this.cmdSelectAll);
            this.Controls.Add(this.lstDesc);
            this.Controls.Add(this.lstSource);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SelectedItems";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "SelectedItems";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListBox lstSource;
        private System.Windows.Forms.ListBox lstDesc;
        private System.Windows.Forms.Button cmdSelectAll;
        private System.Windows.Forms.Button cmdSelectOne;
        private System.Windows.Forms.Button cmdUnSelectOne;
        private System.Windows.Forms.Button cmdUnSelectAll;
        private System.Windows.Forms.Button cmdOK;
    }
}
