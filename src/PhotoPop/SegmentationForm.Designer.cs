namespace PhotoPop
{
	partial class SegmentationForm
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

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SegmentationForm));
			this.editPanel = new System.Windows.Forms.Panel();
			this.SegmentButton = new System.Windows.Forms.Button();
			this.DoneButton = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.label2 = new System.Windows.Forms.Label();
			this.ForePanel = new System.Windows.Forms.Panel();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.label3 = new System.Windows.Forms.Label();
			this.BackPanel = new System.Windows.Forms.Panel();
			this.tabControl.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// editPanel
			// 
			this.editPanel.Location = new System.Drawing.Point(6, 3);
			this.editPanel.Name = "editPanel";
			this.editPanel.Size = new System.Drawing.Size(755, 481);
			this.editPanel.TabIndex = 0;
			this.editPanel.MouseLeave += new System.EventHandler(this.editPanel_MouseLeave);
			this.editPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.editPanel_Paint);
			this.editPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseMove);
			this.editPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseDown);
			this.editPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseUp);
			this.editPanel.MouseEnter += new System.EventHandler(this.editPanel_MouseEnter);
			// 
			// SegmentButton
			// 
			this.SegmentButton.Enabled = false;
			this.SegmentButton.Location = new System.Drawing.Point(696, 490);
			this.SegmentButton.Name = "SegmentButton";
			this.SegmentButton.Size = new System.Drawing.Size(62, 25);
			this.SegmentButton.TabIndex = 1;
			this.SegmentButton.Text = "Segment";
			this.SegmentButton.UseVisualStyleBackColor = true;
			this.SegmentButton.Click += new System.EventHandler(this.SegmentButton_Click);
			// 
			// DoneButton
			// 
			this.DoneButton.Location = new System.Drawing.Point(349, 565);
			this.DoneButton.Name = "DoneButton";
			this.DoneButton.Size = new System.Drawing.Size(91, 28);
			this.DoneButton.TabIndex = 2;
			this.DoneButton.Text = "Done";
			this.DoneButton.UseVisualStyleBackColor = true;
			this.DoneButton.Click += new System.EventHandler(this.DoneButton_Click);
			// 
			// tabControl
			// 
			this.tabControl.Controls.Add(this.tabPage1);
			this.tabControl.Controls.Add(this.tabPage2);
			this.tabControl.Controls.Add(this.tabPage3);
			this.tabControl.Location = new System.Drawing.Point(12, 12);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(782, 547);
			this.tabControl.TabIndex = 4;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.SegmentButton);
			this.tabPage1.Controls.Add(this.editPanel);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(774, 521);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Mark Fg/Bg";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 491);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(587, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "LEFT drag = Mark FOREGROUND         RIGHT drag = Mark BACKGROUND       Mouse Wheel = Change marking brush   ";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.label2);
			this.tabPage2.Controls.Add(this.ForePanel);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(774, 521);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Foreground";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 491);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(667, 13);
			this.label2.TabIndex = 3;
			this.label2.Text = "LEFT drag = bring pixels to FOREGROUND         RIGHT drag = send pixels to BACKGROUND       Mouse Wheel = Change marking brush   ";
			// 
			// ForePanel
			// 
			this.ForePanel.BackColor = System.Drawing.Color.Silver;
			this.ForePanel.Location = new System.Drawing.Point(136, 20);
			this.ForePanel.Name = "ForePanel";
			this.ForePanel.Size = new System.Drawing.Size(629, 416);
			this.ForePanel.TabIndex = 1;
			this.ForePanel.MouseLeave += new System.EventHandler(this.editPanel_MouseLeave);
			this.ForePanel.Paint += new System.Windows.Forms.PaintEventHandler(this.editPanel_Paint);
			this.ForePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseMove);
			this.ForePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseDown);
			this.ForePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseUp);
			this.ForePanel.MouseEnter += new System.EventHandler(this.editPanel_MouseEnter);
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.label3);
			this.tabPage3.Controls.Add(this.BackPanel);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(774, 521);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Background";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(9, 491);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(667, 26);
			this.label3.TabIndex = 4;
			this.label3.Text = "LEFT drag = send pixels to FOREGROUND         RIGHT drag = bring pixels to BACKGROUND       Mouse Wheel = Change marking brush   \r\n ";
			// 
			// BackPanel
			// 
			this.BackPanel.BackColor = System.Drawing.Color.Silver;
			this.BackPanel.Location = new System.Drawing.Point(16, 20);
			this.BackPanel.Name = "BackPanel";
			this.BackPanel.Size = new System.Drawing.Size(704, 444);
			this.BackPanel.TabIndex = 1;
			this.BackPanel.MouseLeave += new System.EventHandler(this.editPanel_MouseLeave);
			this.BackPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.editPanel_Paint);
			this.BackPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseMove);
			this.BackPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseDown);
			this.BackPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.editPanel_MouseUp);
			this.BackPanel.MouseEnter += new System.EventHandler(this.editPanel_MouseEnter);
			// 
			// SegmentationForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(806, 608);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.DoneButton);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SegmentationForm";
			this.Text = "Segmentation";
			this.tabControl.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPage3.ResumeLayout(false);
			this.tabPage3.PerformLayout();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.Panel editPanel;
		private System.Windows.Forms.Button SegmentButton;
		private System.Windows.Forms.Button DoneButton;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel ForePanel;
		private System.Windows.Forms.Panel BackPanel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
	}
}
