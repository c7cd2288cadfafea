namespace PhotoPop
{
    partial class PhotoPop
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
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.buttonExport3D = new System.Windows.Forms.Button();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.box2 = new System.Windows.Forms.PictureBox();
            this.panelSegment = new System.Windows.Forms.Panel();
            this.panelSegmentB = new System.Windows.Forms.Panel();
            this.pictureBoxSegment = new System.Windows.Forms.PictureBox();
            this.panelSegmentA = new System.Windows.Forms.Panel();
            this.buttonSegment = new System.Windows.Forms.Button();
            this.panelPhoto = new System.Windows.Forms.Panel();
            this.panelPhotoB = new System.Windows.Forms.Panel();
            this.pictureBoxPhoto = new System.Windows.Forms.PictureBox();
            this.panelPhotoA = new System.Windows.Forms.Panel();
            this.buttonPhoto = new System.Windows.Forms.Button();
            this.AnimateCtrl = new System.Windows.Forms.CheckBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panel2 = new System.Windows.Forms.Panel();
            this.dxCtrl = new RendererControl();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.box2)).BeginInit();
            this.panelSegment.SuspendLayout();
            this.panelSegmentB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSegment)).BeginInit();
            this.panelSegmentA.SuspendLayout();
            this.panelPhoto.SuspendLayout();
            this.panelPhotoB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPhoto)).BeginInit();
            this.panelPhotoA.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.box2);
            this.panel1.Controls.Add(this.panelSegment);
            this.panel1.Controls.Add(this.panelPhoto);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 641);
            this.panel1.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.buttonExport3D);
            this.panel3.Controls.Add(this.buttonSettings);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 430);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(200, 211);
            this.panel3.TabIndex = 5;
            // 
            // buttonExport3D
            // 
            this.buttonExport3D.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonExport3D.Location = new System.Drawing.Point(0, 23);
            this.buttonExport3D.Name = "buttonExport3D";
            this.buttonExport3D.Size = new System.Drawing.Size(200, 23);
            this.buttonExport3D.TabIndex = 1;
            this.buttonExport3D.Text = "Export 3D";
            this.buttonExport3D.UseVisualStyleBackColor = true;
            this.buttonExport3D.Click += new System.EventHandler(this.buttonExport3D_Click);
            // 
            // buttonSettings
            // 
            this.buttonSettings.Dock = System.Windows.Forms.DockStyle.Top;
            this.buttonSettings.Location = new System.Drawing.Point(0, 0);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(200, 23);
            this.buttonSettings.TabIndex = 0;
            this.buttonSettings.Text = "Settings";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // box2
            // 
            this.box2.Location = new System.Drawing.Point(156, 448);
            this.box2.Name = "box2";
            this.box2.Size = new System.Drawing.Size(160, 160);
            this.box2.TabIndex = 4;
            this.box2.TabStop = false;
            this.box2.Visible = false;
            // 
            // panelSegment
            // 
            this.panelSegment.Controls.Add(this.panelSegmentB);
            this.panelSegment.Controls.Add(this.panelSegmentA);
            this.panelSegment.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSegment.Location = new System.Drawing.Point(0, 215);
            this.panelSegment.Name = "panelSegment";
            this.panelSegment.Size = new System.Drawing.Size(200, 215);
            this.panelSegment.TabIndex = 3;
            // 
            // panelSegmentB
            // 
            this.panelSegmentB.Controls.Add(this.pictureBoxSegment);
            this.panelSegmentB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelSegmentB.Location = new System.Drawing.Point(0, 50);
            this.panelSegmentB.Name = "panelSegmentB";
            this.panelSegmentB.Size = new System.Drawing.Size(200, 165);
            this.panelSegmentB.TabIndex = 2;
            // 
            // pictureBoxSegment
            // 
            this.pictureBoxSegment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxSegment.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxSegment.Name = "pictureBoxSegment";
            this.pictureBoxSegment.Size = new System.Drawing.Size(160, 160);
            this.pictureBoxSegment.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxSegment.TabIndex = 3;
            this.pictureBoxSegment.TabStop = false;
            // 
            // panelSegmentA
            // 
            this.panelSegmentA.Controls.Add(this.buttonSegment);
            this.panelSegmentA.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSegmentA.Location = new System.Drawing.Point(0, 0);
            this.panelSegmentA.Name = "panelSegmentA";
            this.panelSegmentA.Size = new System.Drawing.Size(200, 50);
            this.panelSegmentA.TabIndex = 1;
            // 
            // buttonSegment
            // 
            this.buttonSegment.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonSegment.Location = new System.Drawing.Point(0, 26);
            this.buttonSegment.Name = "buttonSegment";
            this.buttonSegment.Size = new System.Drawing.Size(200, 24);
            this.buttonSegment.TabIndex = 1;
            this.buttonSegment.Text = "Segment";
            this.buttonSegment.UseVisualStyleBackColor = true;
            this.buttonSegment.Click += new System.EventHandler(this.buttonSegment_Click);
            // 
            // panelPhoto
            // 
            this.panelPhoto.Controls.Add(this.panelPhotoB);
            this.panelPhoto.Controls.Add(this.panelPhotoA);
            this.panelPhoto.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPhoto.Location = new System.Drawing.Point(0, 0);
            this.panelPhoto.Name = "panelPhoto";
            this.panelPhoto.Size = new System.Drawing.Size(200, 215);
            this.panelPhoto.TabIndex = 2;
            // 
            // panelPhotoB
            // 
            this.panelPhotoB.Controls.Add(this.pictureBoxPhoto);
            this.panelPhotoB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelPhotoB.Location = new System.Drawing.Point(0, 50);
            this.panelPhotoB.Name = "panelPhotoB";
            this.panelPhotoB.Size = new System.Drawing.Size(200, 165);
            this.panelPhotoB.TabIndex = 1;
            // 
            // pictureBoxPhoto
            // 
            this.pictureBoxPhoto.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxPhoto.Location = new System.Drawing.Point(0, 0);
            this.pictureBoxPhoto.Name = "pictureBoxPhoto";
            this.pictureBoxPhoto.Size = new System.Drawing.Size(160, 160);
            this.pictureBoxPhoto.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBoxPhoto.TabIndex = 2;
            this.pictureBoxPhoto.TabStop = false;
            // 
            // panelPhotoA
            // 
            this.panelPhotoA.Controls.Add(this.buttonPhoto);
            this.panelPhotoA.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelPhotoA.Location = new System.Drawing.Point(0, 0);
            this.panelPhotoA.Name = "panelPhotoA";
            this.panelPhotoA.Size = new System.Drawing.Size(200, 50);
            this.panelPhotoA.TabIndex = 0;
            // 
            // buttonPhoto
            // 
            this.buttonPhoto.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonPhoto.Location = new System.Drawing.Point(0, 26);
            this.buttonPhoto.Name = "buttonPhoto";
            this.buttonPhoto.Size = new System.Drawing.Size(200, 24);
            this.buttonPhoto.TabIndex = 1;
            this.buttonPhoto.Text = "Pick a photo";
            this.buttonPhoto.UseVisualStyleBackColor = true;
            this.buttonPhoto.Click += new System.EventHandler(this.buttonPhoto_Click);
            // 
            // AnimateCtrl
            // 
            this.AnimateCtrl.AutoSize = true;
            this.AnimateCtrl.Location = new System.Drawing.Point(6, 621);
            this.AnimateCtrl.Name = "AnimateCtrl";
            this.AnimateCtrl.Size = new System.Drawing.Size(64, 17);
            this.AnimateCtrl.TabIndex = 1;
            this.AnimateCtrl.Text = "Animate";
            this.AnimateCtrl.UseVisualStyleBackColor = true;
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(200, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 641);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.AnimateCtrl);
            this.panel2.Controls.Add(this.dxCtrl);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(203, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(687, 641);
            this.panel2.TabIndex = 2;
            // 
            // dxCtrl
            // 
            this.dxCtrl.Location = new System.Drawing.Point(0, 0);
            this.dxCtrl.Name = "dxCtrl";
            this.dxCtrl.Size = new System.Drawing.Size(687, 641);
            this.dxCtrl.TabIndex = 0;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // PhotoPop
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(890, 641);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panel1);
            this.Name = "PhotoPop";
            this.Text = "PhotoPop";
            this.Load += new System.EventHandler(this.PhotoPop_Load);
            this.Shown += new System.EventHandler(this.PhotoPop_Shown);
            this.panel1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.box2)).EndInit();
            this.panelSegment.ResumeLayout(false);
            this.panelSegmentB.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxSegment)).EndInit();
            this.panelSegmentA.ResumeLayout(false);
            this.panelPhoto.ResumeLayout(false);
            this.panelPhotoB.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPhoto)).EndInit();
            this.panelPhotoA.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panel2;
        private RendererControl dxCtrl;
        private System.Windows.Forms.Panel panelPhoto;
        private System.Windows.Forms.Panel panelPhotoB;
        private System.Windows.Forms.PictureBox pictureBoxPhoto;
        private System.Windows.Forms.Panel panelPhotoA;
        private System.Windows.Forms.Button buttonPhoto;
        private System.Windows.Forms.Panel panelSegment;
        private System.Windows.Forms.Panel panelSegmentB;
        private System.Windows.Forms.PictureBox pictureBoxSegment;
        private System.Windows.Forms.Panel panelSegmentA;
        private System.Windows.Forms.Button buttonSegment;
        private System.Windows.Forms.PictureBox box2;
        private System.Windows.Forms.CheckBox AnimateCtrl;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.Button buttonExport3D;
    }
}
