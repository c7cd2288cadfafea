/*
 * A WinForms settings dialog that edits a private copy of an AppConfig across Animation, Backdrop,
 * Scene Design, Output and About tabs. The constructor clones the given config, sets aside the
 * backdrop color and file as pending choices, and loads every value into the controls through
 * DisplayParameters. CB_ParameterChanged is wired to several controls and keeps enable states and
 * the preview box in step with the radio choices, while UpdateBox redraws the preview from the
 * pending color or file. Apply copies the controls back into the copy and invokes
 * m_SettingsChangedDelegate; closing the form invokes m_SettingsFormCloseDelegate, and neither
 * call checks for null, so both must be assigned first.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace PhotoPop
{
	/// <summary>
	/// Receives the form's working copy on Apply; every Apply passes the same instance, which the
	/// form keeps editing afterwards.
	/// </summary>
	public delegate void SettingsChangedDelegate_t(AppConfig newConf);
	public delegate void SettingsFormClosedDelegate_t();

	/// <summary>
	/// Summary description for SettingsForm.
	/// </summary>
	public class SettingsForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Working copy cloned in the constructor; the caller's config is not touched by this form.
        /// </summary>
        private AppConfig     m_Conf;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.CheckBox ctrlFrame;
		private System.Windows.Forms.Button buttonApply;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.NumericUpDown ctrlBdDepth;
		private System.Windows.Forms.ComboBox ctrlBevel;
		private System.Windows.Forms.ComboBox ctrlFileFormat;
		private System.Windows.Forms.NumericUpDown ctrlNbViews;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.CheckBox ctrlUnlimitedSweetSpot;
		private System.Windows.Forms.CheckBox ctrlAVI;
		private System.Windows.Forms.NumericUpDown ctrlSize;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.NumericUpDown ctrlCamAngle;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.ComboBox ctrlCamDistance;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.Button buttonReset;
		private System.Windows.Forms.TabControl tabCtrl;
		private System.Windows.Forms.TabPage AnimationPage;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.RadioButton ctrlRotation;
		private System.Windows.Forms.NumericUpDown ctrlXTo;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown ctrlXFrom;
		private System.Windows.Forms.RadioButton ctrlTranslation;
		private System.Windows.Forms.NumericUpDown ctrlAngleFrom;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown ctrlAngleTo;
		private System.Windows.Forms.TabPage BackdropPage;
		private System.Windows.Forms.TabPage ScenePage;
		private System.Windows.Forms.TabPage Output;
		private System.Windows.Forms.PictureBox box;
		private System.Windows.Forms.RadioButton rbPhoto;
		private System.Windows.Forms.Button buttonChooseColor;
		private System.Windows.Forms.RadioButton rbOtherImage;
		private System.Windows.Forms.Button buttonChoosePicture;
		private System.Windows.Forms.RadioButton rbColor;
		private System.Windows.Forms.CheckBox ctrlDim;
		private System.Windows.Forms.RadioButton rbTransparent;
		private System.Windows.Forms.TabPage About;
		private System.Windows.Forms.Label ctrlAboutText;
		private System.Windows.Forms.LinkLabel ctrlLink;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.RadioButton ctrlSameSize;
		private System.Windows.Forms.RadioButton ctrlSmallerSize;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.TextBox ctrlOutputFolder;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button ctrlPickFolder;
		/// <summary>
		/// Preview shown when "Original picture" is checked; nothing in this class assigns it.
		/// </summary>
		public Image m_Image;
		public string m_strAbout;
		public SettingsFormClosedDelegate_t	m_SettingsFormCloseDelegate;
		public SettingsChangedDelegate_t		m_SettingsChangedDelegate;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Pending backdrop color and file chosen in the pickers; they reach m_Conf only on Apply
		/// or are replaced on Reset.
		/// </summary>
		private Color tmpColor;
		private String tmpFile;

		/// <summary>
		/// Builds the controls only: m_Conf, tmpColor and tmpFile stay unset, so Apply, Reset and
		/// the pickers rely on the other constructor.
		/// </summary>
		public SettingsForm()
		{			
			InitializeComponent();
		}

		public SettingsForm(AppConfig theConf, string aboutStr)
		{
            string startDirectory = System.IO.Directory.GetCurrentDirectory();
            InitializeComponent();            
			// Cloning keeps edits away from the caller's config until Apply hands the copy over.
			m_Conf = theConf.Clone();
			tmpColor = m_Conf.Backdrop_Color;
			tmpFile = m_Conf.Backdrop_File;
            
			// set labels
			ctrlAboutText.Text = aboutStr;
			// A path whose second character is ':', or that starts with '/', is taken as absolute;
			// anything else is prefixed with the start directory. The index throws if the stored
			// file name is shorter than two characters.
			if (tmpFile[1] != ':' && tmpFile[0] != '/')
				tmpFile = startDirectory +"/"+tmpFile;
			// Runs after tmpFile is resolved, because it ends in UpdateBox, which loads tmpFile
			// for the "Other picture" preview.
			DisplayParameters();
			
		}

		/// <summary>
		/// Pushes each m_Conf value into its control. Setting Checked or Value raises the wired
		/// CheckedChanged or ValueChanged handlers, so CB_ParameterChanged may run several times
		/// mid-load.
		/// </summary>
		private void DisplayParameters()
		{
			// Animation
			ctrlAngleFrom.Value = (decimal)m_Conf.Animation_AngleFrom;
			// NumericUpDown.Value throws if the stored number is outside the control's range:
			// angle from is -20 to -5, angle to 5 to 20, X from -20 to 0, X to 0 to 20. For
			// example, an AngleFrom of -12 displays, but -30 throws.
			ctrlAngleTo.Value = (decimal)m_Conf.Animation_AngleTo;
			ctrlXFrom.Value = (decimal)m_Conf.Animation_XFrom;
			ctrlXTo.Value = (decimal)m_Conf.Animation_XTo;
			ctrlNbViews.Value = m_Conf.Output_NbViews;

			ctrlTranslation.Checked = m_Conf.Animation_Translation;
			// Both radios are set explicitly, so exactly one of the pair ends up checked.
			ctrlRotation.Checked = !m_Conf.Animation_Translation;

			// Backdrop
			// ...frame mode
			rbPhoto.Checked = (m_Conf.Backdrop_Mode == BgMode.SameIm);
			rbOtherImage.Checked = (m_Conf.Backdrop_Mode == BgMode.OtherIm);
			rbColor.Checked = (m_Conf.Backdrop_Mode == BgMode.Colored);
			rbTransparent.Checked = (m_Conf.Backdrop_Mode == BgMode.Transparent);
			// ...backdrop picture
			UpdateBox();
			// ...dimming
			ctrlDim.Checked = m_Conf.Backdrop_Dim;

			// Scene design
			ctrlBevel.SelectedIndex = m_Conf.Scene_Bevel;
			ctrlBdDepth.Value = (decimal)m_Conf.Scene_BdDepth;
			ctrlFrame.Checked = m_Conf.Scene_WmFrame;
			ctrlCamDistance.SelectedIndex = m_Conf.Scene_CameraDistance;
			ctrlCamAngle.Value = (decimal)m_Conf.Scene_CameraAngle;

			// Output
			ctrlFileFormat.Text = m_Conf.Output_FileFormat;
			ctrlUnlimitedSweetSpot.Checked = m_Conf.Output_UnlimitedSweetSpot;
			ctrlAVI.Checked = m_Conf.Output_AviExport;
			ctrlSameSize.Checked = m_Conf.Output_SameSize;
			ctrlSmallerSize.Checked = !m_Conf.Output_SameSize;
			ctrlSize.Enabled = ctrlSmallerSize.Checked;
			// Range is 64 to 65536 pixels.
			ctrlSize.Value = m_Conf.Output_Size;
            
            string folder = m_Conf.Output_Folder;
			// An empty folder is shown as Pictures/2D-3D; Apply later stores that displayed path
			// into the config.
			if (folder == "") {
				folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
				folder += "/2D-3D";
			}
			ctrlOutputFolder.Text = folder;			
		}

		private void buttonApply_Click(object sender, System.EventArgs e)
		{
			// Animation		
			m_Conf.Animation_AngleFrom = (double)ctrlAngleFrom.Value;
			m_Conf.Animation_AngleTo = (double)ctrlAngleTo.Value;
			m_Conf.Animation_XFrom = (double)ctrlXFrom.Value;
			m_Conf.Animation_XTo = (double)ctrlXTo.Value;
			m_Conf.Output_NbViews = (int)ctrlNbViews.Value;
			// Translation is derived from the Rotation radio rather than read from
			// ctrlTranslation.
			m_Conf.Animation_Translation = !ctrlRotation.Checked;

			// Backdrop
			// ...dimming
			m_Conf.Backdrop_Dim = ctrlDim.Checked;
			// ...Color
			m_Conf.Backdrop_Color = tmpColor;
			// Stores the path resolved in the constructor, or a later picker choice.
			m_Conf.Backdrop_File = tmpFile;
			// ...mode
			if (rbPhoto.Checked) m_Conf.Backdrop_Mode = BgMode.SameIm;
			if (rbOtherImage.Checked) m_Conf.Backdrop_Mode = BgMode.OtherIm;
			if (rbColor.Checked) m_Conf.Backdrop_Mode = BgMode.Colored;
			if (rbTransparent.Checked) m_Conf.Backdrop_Mode = BgMode.Transparent;

			// Scene Design
			m_Conf.Scene_Bevel = ctrlBevel.SelectedIndex;
			m_Conf.Scene_BdDepth = (double)ctrlBdDepth.Value;
			m_Conf.Scene_WmFrame = ctrlFrame.Checked;
			m_Conf.Scene_CameraDistance = ctrlCamDistance.SelectedIndex;
			m_Conf.Scene_CameraAngle = (double)ctrlCamAngle.Value;

			// Output
			m_Conf.Output_FileFormat = ctrlFileFormat.Text;
			m_Conf.Output_UnlimitedSweetSpot = ctrlUnlimitedSweetSpot.Checked;
			m_Conf.Output_AviExport = ctrlAVI.Checked;
			m_Conf.Output_SameSize = ctrlSameSize.Checked;
			m_Conf.Output_Size = (int)ctrlSize.Value;
			m_Conf.Output_Folder = ctrlOutputFolder.Text;			

			m_SettingsChangedDelegate(m_Conf);
		}

		private void ConfigForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			m_SettingsFormCloseDelegate();			
		}

		private void buttonReset_Click(object sender, System.EventArgs e)
		{
			string msg = "This operation will reset the settings on all tabs. \r\n";
			DialogResult dr = MessageBox.Show(msg, "2D-3D Photo (tm)", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
			if (dr == DialogResult.OK)
			{				
				// Reloads defaults into the working copy and the pending picker choices; the caller
				// sees them after Apply.
				m_Conf.Load(true);
				tmpColor = m_Conf.Backdrop_Color;
				tmpFile = m_Conf.Backdrop_File;
				DisplayParameters();
				// Called explicitly because rbTransparent and ctrlTranslation have no handler
				// wired, so their state would not otherwise refresh the dependent controls.
				CB_ParameterChanged(null, null);
			}
		}

		/// <summary>
		/// Recomputes which controls are editable from the current radio states, then redraws the
		/// preview.
		/// </summary>
		private void CB_ParameterChanged(object sender, System.EventArgs e)
		{		
			// Transparent output requires PNG, so the format is forced and its box locked.
			if (rbTransparent.Checked)
				ctrlFileFormat.Text = "PNG";
			ctrlFileFormat.Enabled = !rbTransparent.Checked;

			ctrlAngleFrom.Enabled = !ctrlTranslation.Checked;
			ctrlAngleTo.Enabled = !ctrlTranslation.Checked;

			ctrlXFrom.Enabled = ctrlTranslation.Checked;
			ctrlXTo.Enabled = ctrlTranslation.Checked;

			ctrlSize.Enabled = !ctrlSameSize.Checked;
			ctrlBevel.Enabled = !ctrlTranslation.Checked;

			buttonChooseColor.Enabled = rbColor.Checked;
			buttonChoosePicture.Enabled = rbOtherImage.Checked;

			ctrlBdDepth.Enabled = !ctrlTranslation.Checked;

			// Overrides the assignment a few lines above; the two agree whenever one size radio is
			// checked.
			ctrlSize.Enabled = ctrlSmallerSize.Checked;
			UpdateBox();
		}

		private void buttonChoosePicture_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog d = new OpenFileDialog();
			// Starts from the applied file, not the pending tmpFile, so a second pick before Apply
			// opens at the old file.
			d.FileName = m_Conf.Backdrop_File;
			d.RestoreDirectory = true;
			d.Filter =	"JPG files|*.jpg|BMP files|*.bmp|PNG files|*.png"+
				"| all graphic files|*.jpg;*.bmp;*.png| all files|*.*";
			DialogResult dr = d.ShowDialog();
			if (dr == DialogResult.OK)
			{
				// Only the pending value changes; m_Conf is updated on Apply.
				tmpFile = d.FileName;
				UpdateBox();
			}					
		}

		private void buttonChooseColor_Click(object sender, System.EventArgs e)
		{
			ColorDialog d = new ColorDialog();
			// Starts from the applied color, not the pending tmpColor.
			d.Color = m_Conf.Backdrop_Color;			
			DialogResult dr = d.ShowDialog();
			if (dr == DialogResult.OK)
			{
				tmpColor = d.Color;
				UpdateBox();
			}			
		}

		/// <summary>
		/// Clears both background and image first, so a previous mode's picture or color never
		/// lingers.
		/// </summary>
		private void UpdateBox()
		{
			box.BackColor = Color.FromKnownColor(KnownColor.Control);
			box.Image = null;

			if (rbPhoto.Checked)
				box.Image = m_Image;
			else if (rbOtherImage.Checked)
			{
				try
				{
					// Any load failure, such as a missing or unreadable file, is swallowed and
					// leaves the box blank.
					box.Load(tmpFile);
				}
				catch (Exception)
				{
				}
			}
			else if (rbColor.Checked)
				box.BackColor = tmpColor;
			else
				box.BackColor = Color.Magenta;
		}

		private void BackdropPage_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Redraws the preview on every repaint of the page, which reloads the file in "Other
			// picture" mode each time.
			UpdateBox();		
		}

		private void ctrlLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// update link color
				ctrlLink.LinkVisited = true;
				// Failures to start the shell handler are caught and shown in a message box.
				System.Diagnostics.Process.Start("http://stereo-pictures.example");
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, "Cannot open link.");
			}
		}

		private void ctrlPickFolder_Click(object sender, System.EventArgs e)
		{
            string folder = ctrlOutputFolder.Text;
            // A folder that does not exist falls back to Pictures/2D-3D as the dialog's starting
            // point.
            if (!Directory.Exists(folder))
            {
                folder = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                folder += "/2D-3D";
            }
            
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			dlg.Description = "Please select the folder into which 2D-3D photo will save 3D pictures";
			dlg.SelectedPath = folder;
			DialogResult dr = dlg.ShowDialog();

			// On cancel the text box keeps its previous path.
			if (DialogResult.OK == dr)
			{
				folder = dlg.SelectedPath;
				ctrlOutputFolder.Text = folder;
			}			
		}

		/// <summary>
		/// Right alignment while hovered brings the end of a long path into view in the narrow
		/// read-only box.
		/// </summary>
		private void ctrlOutputFolder_MouseEnter(object sender, System.EventArgs e)
		{
			((TextBox) sender).TextAlign = HorizontalAlignment.Right;
		}

		private void ctrlOutputFolder_MouseLeave(object sender, System.EventArgs e)
		{
			((TextBox) sender).TextAlign = HorizontalAlignment.Left;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are released when disposing is true; the base class handles
			// the rest.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsForm));
			this.label1 = new System.Windows.Forms.Label();
			this.ctrlNbViews = new System.Windows.Forms.NumericUpDown();
			this.label9 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.ctrlSize = new System.Windows.Forms.NumericUpDown();
			this.ctrlUnlimitedSweetSpot = new System.Windows.Forms.CheckBox();
			this.ctrlAVI = new System.Windows.Forms.CheckBox();
			this.ctrlFileFormat = new System.Windows.Forms.ComboBox();
			this.label6 = new System.Windows.Forms.Label();
			this.ctrlFrame = new System.Windows.Forms.CheckBox();
			this.ctrlCamDistance = new System.Windows.Forms.ComboBox();
			this.label14 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.ctrlCamAngle = new System.Windows.Forms.NumericUpDown();
			this.label11 = new System.Windows.Forms.Label();
			this.ctrlBevel = new System.Windows.Forms.ComboBox();
			this.label7 = new System.Windows.Forms.Label();
			this.label8 = new System.Windows.Forms.Label();
			this.ctrlBdDepth = new System.Windows.Forms.NumericUpDown();
			this.buttonApply = new System.Windows.Forms.Button();
			this.buttonReset = new System.Windows.Forms.Button();
			this.tabCtrl = new System.Windows.Forms.TabControl();
			this.AnimationPage = new System.Windows.Forms.TabPage();
			this.label20 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.ctrlRotation = new System.Windows.Forms.RadioButton();
			this.ctrlXTo = new System.Windows.Forms.NumericUpDown();
			this.label22 = new System.Windows.Forms.Label();
			this.label21 = new System.Windows.Forms.Label();
			this.label18 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.ctrlXFrom = new System.Windows.Forms.NumericUpDown();
			this.ctrlTranslation = new System.Windows.Forms.RadioButton();
			this.ctrlAngleFrom = new System.Windows.Forms.NumericUpDown();
			this.label19 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.ctrlAngleTo = new System.Windows.Forms.NumericUpDown();
			this.BackdropPage = new System.Windows.Forms.TabPage();
			this.rbTransparent = new System.Windows.Forms.RadioButton();
			this.ctrlDim = new System.Windows.Forms.CheckBox();
			this.box = new System.Windows.Forms.PictureBox();
			this.rbPhoto = new System.Windows.Forms.RadioButton();
			this.buttonChooseColor = new System.Windows.Forms.Button();
			this.rbOtherImage = new System.Windows.Forms.RadioButton();
			this.buttonChoosePicture = new System.Windows.Forms.Button();
			this.rbColor = new System.Windows.Forms.RadioButton();
			this.ScenePage = new System.Windows.Forms.TabPage();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.label16 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.Output = new System.Windows.Forms.TabPage();
			this.ctrlPickFolder = new System.Windows.Forms.Button();
			this.ctrlOutputFolder = new System.Windows.Forms.TextBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.ctrlSmallerSize = new System.Windows.Forms.RadioButton();
			this.ctrlSameSize = new System.Windows.Forms.RadioButton();
			this.label10 = new System.Windows.Forms.Label();
			this.label15 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.About = new System.Windows.Forms.TabPage();
			this.ctrlLink = new System.Windows.Forms.LinkLabel();
			this.ctrlAboutText = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.ctrlNbViews)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlCamAngle)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlBdDepth)).BeginInit();
			this.tabCtrl.SuspendLayout();
			this.AnimationPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctrlXTo)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlXFrom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlAngleFrom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlAngleTo)).BeginInit();
			this.BackdropPage.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.box)).BeginInit();
			this.ScenePage.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.Output.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.About.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(32, 30);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Backdrop depth";
			// 
			// ctrlNbViews
			// 
			this.ctrlNbViews.Location = new System.Drawing.Point(310, 41);
			this.ctrlNbViews.Maximum = new decimal(new int[] {
            40,
            0,
            0,
            0});
			this.ctrlNbViews.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
			this.ctrlNbViews.Name = "ctrlNbViews";
			this.ctrlNbViews.Size = new System.Drawing.Size(55, 20);
			this.ctrlNbViews.TabIndex = 7;
			this.ctrlNbViews.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(212, 43);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(86, 13);
			this.label9.TabIndex = 9;
			this.label9.Text = "Number of views";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label12.Location = new System.Drawing.Point(84, 21);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(222, 13);
			this.label12.TabIndex = 17;
			this.label12.Text = "Changing requires picture to be opened again";
			// 
			// ctrlSize
			// 
			this.ctrlSize.Location = new System.Drawing.Point(184, 69);
			this.ctrlSize.Maximum = new decimal(new int[] {
            65536,
            0,
            0,
            0});
			this.ctrlSize.Minimum = new decimal(new int[] {
            64,
            0,
            0,
            0});
			this.ctrlSize.Name = "ctrlSize";
			this.ctrlSize.Size = new System.Drawing.Size(55, 20);
			this.ctrlSize.TabIndex = 12;
			this.ctrlSize.Value = new decimal(new int[] {
            800,
            0,
            0,
            0});
			this.ctrlSize.ValueChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// ctrlUnlimitedSweetSpot
			// 
			this.ctrlUnlimitedSweetSpot.AutoSize = true;
			this.ctrlUnlimitedSweetSpot.Location = new System.Drawing.Point(27, 17);
			this.ctrlUnlimitedSweetSpot.Name = "ctrlUnlimitedSweetSpot";
			this.ctrlUnlimitedSweetSpot.Size = new System.Drawing.Size(143, 17);
			this.ctrlUnlimitedSweetSpot.TabIndex = 15;
			this.ctrlUnlimitedSweetSpot.Text = "Unlimited sweet spot (tm)";
			this.ctrlUnlimitedSweetSpot.UseVisualStyleBackColor = true;
			// 
			// ctrlAVI
			// 
			this.ctrlAVI.AutoSize = true;
			this.ctrlAVI.Location = new System.Drawing.Point(27, 43);
			this.ctrlAVI.Name = "ctrlAVI";
			this.ctrlAVI.Size = new System.Drawing.Size(88, 17);
			this.ctrlAVI.TabIndex = 14;
			this.ctrlAVI.Text = "Export to AVI";
			this.ctrlAVI.UseVisualStyleBackColor = true;
			// 
			// ctrlFileFormat
			// 
			this.ctrlFileFormat.FormattingEnabled = true;
			this.ctrlFileFormat.Items.AddRange(new object[] {
            "JPG",
            "PNG",
            "BMP"});
			this.ctrlFileFormat.Location = new System.Drawing.Point(310, 14);
			this.ctrlFileFormat.Name = "ctrlFileFormat";
			this.ctrlFileFormat.Size = new System.Drawing.Size(73, 21);
			this.ctrlFileFormat.TabIndex = 11;
			this.ctrlFileFormat.Text = "JPG";
			this.ctrlFileFormat.SelectedValueChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(212, 17);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(88, 13);
			this.label6.TabIndex = 1;
			this.label6.Text = "Picture file format";
			// 
			// ctrlFrame
			// 
			this.ctrlFrame.AutoSize = true;
			this.ctrlFrame.Location = new System.Drawing.Point(327, 62);
			this.ctrlFrame.Name = "ctrlFrame";
			this.ctrlFrame.Size = new System.Drawing.Size(52, 17);
			this.ctrlFrame.TabIndex = 10;
			this.ctrlFrame.Text = "frame";
			this.ctrlFrame.UseVisualStyleBackColor = true;
			this.ctrlFrame.Visible = false;
			// 
			// ctrlCamDistance
			// 
			this.ctrlCamDistance.FormattingEnabled = true;
			this.ctrlCamDistance.Items.AddRange(new object[] {
            "Normal",
            "Closer",
            "Much closer"});
			this.ctrlCamDistance.Location = new System.Drawing.Point(113, 81);
			this.ctrlCamDistance.Name = "ctrlCamDistance";
			this.ctrlCamDistance.Size = new System.Drawing.Size(86, 21);
			this.ctrlCamDistance.TabIndex = 14;
			this.ctrlCamDistance.Text = "Normal";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(11, 84);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(93, 13);
			this.label14.TabIndex = 15;
			this.label14.Text = "Distance to scene\r\n";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(169, 28);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(11, 13);
			this.label13.TabIndex = 10;
			this.label13.Text = "°";
			// 
			// ctrlCamAngle
			// 
			this.ctrlCamAngle.Location = new System.Drawing.Point(113, 22);
			this.ctrlCamAngle.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
			this.ctrlCamAngle.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
			this.ctrlCamAngle.Name = "ctrlCamAngle";
			this.ctrlCamAngle.Size = new System.Drawing.Size(55, 20);
			this.ctrlCamAngle.TabIndex = 13;
			this.ctrlCamAngle.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(11, 24);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(94, 13);
			this.label11.TabIndex = 12;
			this.label11.Text = "Camera lens angle";
			// 
			// ctrlBevel
			// 
			this.ctrlBevel.FormattingEnabled = true;
			this.ctrlBevel.Items.AddRange(new object[] {
            "No bevel",
            "Small",
            "Medium",
            "Large"});
			this.ctrlBevel.Location = new System.Drawing.Point(128, 58);
			this.ctrlBevel.Name = "ctrlBevel";
			this.ctrlBevel.Size = new System.Drawing.Size(73, 21);
			this.ctrlBevel.TabIndex = 9;
			this.ctrlBevel.Text = "Medium";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(200, 30);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(55, 13);
			this.label7.TabIndex = 9;
			this.label7.Text = "% of width";
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(32, 61);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(55, 13);
			this.label8.TabIndex = 11;
			this.label8.Text = "Bevel size";
			// 
			// ctrlBdDepth
			// 
			this.ctrlBdDepth.Location = new System.Drawing.Point(128, 28);
			this.ctrlBdDepth.Name = "ctrlBdDepth";
			this.ctrlBdDepth.Size = new System.Drawing.Size(55, 20);
			this.ctrlBdDepth.TabIndex = 8;
			this.ctrlBdDepth.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// buttonApply
			// 
			this.buttonApply.Location = new System.Drawing.Point(187, 304);
			this.buttonApply.Name = "buttonApply";
			this.buttonApply.Size = new System.Drawing.Size(75, 27);
			this.buttonApply.TabIndex = 16;
			this.buttonApply.Text = "Apply";
			this.buttonApply.UseVisualStyleBackColor = true;
			this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
			// 
			// buttonReset
			// 
			this.buttonReset.Location = new System.Drawing.Point(12, 279);
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Size = new System.Drawing.Size(50, 27);
			this.buttonReset.TabIndex = 17;
			this.buttonReset.Text = "Reset";
			this.buttonReset.UseVisualStyleBackColor = true;
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// tabCtrl
			// 
			this.tabCtrl.Controls.Add(this.AnimationPage);
			this.tabCtrl.Controls.Add(this.BackdropPage);
			this.tabCtrl.Controls.Add(this.ScenePage);
			this.tabCtrl.Controls.Add(this.Output);
			this.tabCtrl.Controls.Add(this.About);
			this.tabCtrl.Location = new System.Drawing.Point(12, 12);
			this.tabCtrl.Name = "tabCtrl";
			this.tabCtrl.SelectedIndex = 0;
			this.tabCtrl.Size = new System.Drawing.Size(414, 261);
			this.tabCtrl.TabIndex = 18;
			// 
			// AnimationPage
			// 
			this.AnimationPage.Controls.Add(this.label20);
			this.AnimationPage.Controls.Add(this.label4);
			this.AnimationPage.Controls.Add(this.ctrlRotation);
			this.AnimationPage.Controls.Add(this.ctrlXTo);
			this.AnimationPage.Controls.Add(this.label22);
			this.AnimationPage.Controls.Add(this.label21);
			this.AnimationPage.Controls.Add(this.label18);
			this.AnimationPage.Controls.Add(this.label2);
			this.AnimationPage.Controls.Add(this.ctrlXFrom);
			this.AnimationPage.Controls.Add(this.ctrlTranslation);
			this.AnimationPage.Controls.Add(this.ctrlAngleFrom);
			this.AnimationPage.Controls.Add(this.label19);
			this.AnimationPage.Controls.Add(this.label3);
			this.AnimationPage.Controls.Add(this.ctrlAngleTo);
			this.AnimationPage.Location = new System.Drawing.Point(4, 22);
			this.AnimationPage.Name = "AnimationPage";
			this.AnimationPage.Padding = new System.Windows.Forms.Padding(3);
			this.AnimationPage.Size = new System.Drawing.Size(406, 235);
			this.AnimationPage.TabIndex = 0;
			this.AnimationPage.Text = "Animation   ";
			this.AnimationPage.UseVisualStyleBackColor = true;
			// 
			// label20
			// 
			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(279, 127);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(55, 13);
			this.label20.TabIndex = 9;
			this.label20.Text = "% of width";
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(279, 153);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(55, 13);
			this.label4.TabIndex = 9;
			this.label4.Text = "% of width";
			// 
			// ctrlRotation
			// 
			this.ctrlRotation.AutoSize = true;
			this.ctrlRotation.Checked = true;
			this.ctrlRotation.Location = new System.Drawing.Point(36, 58);
			this.ctrlRotation.Name = "ctrlRotation";
			this.ctrlRotation.Size = new System.Drawing.Size(65, 17);
			this.ctrlRotation.TabIndex = 1;
			this.ctrlRotation.TabStop = true;
			this.ctrlRotation.Text = "Rotation";
			this.ctrlRotation.UseVisualStyleBackColor = true;
			this.ctrlRotation.CheckedChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// ctrlXTo
			// 
			this.ctrlXTo.Location = new System.Drawing.Point(206, 125);
			this.ctrlXTo.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.ctrlXTo.Name = "ctrlXTo";
			this.ctrlXTo.Size = new System.Drawing.Size(55, 20);
			this.ctrlXTo.TabIndex = 6;
			this.ctrlXTo.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
			// 
			// label22
			// 
			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(173, 127);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(27, 13);
			this.label22.TabIndex = 1;
			this.label22.Text = "from";
			// 
			// label21
			// 
			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(175, 153);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(16, 13);
			this.label21.TabIndex = 1;
			this.label21.Text = "to";
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(173, 57);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(27, 13);
			this.label18.TabIndex = 1;
			this.label18.Text = "from";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(175, 83);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(16, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "to";
			// 
			// ctrlXFrom
			// 
			this.ctrlXFrom.Location = new System.Drawing.Point(206, 151);
			this.ctrlXFrom.Maximum = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.ctrlXFrom.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147483648});
			this.ctrlXFrom.Name = "ctrlXFrom";
			this.ctrlXFrom.Size = new System.Drawing.Size(55, 20);
			this.ctrlXFrom.TabIndex = 5;
			this.ctrlXFrom.Value = new decimal(new int[] {
            12,
            0,
            0,
            -2147483648});
			// 
			// ctrlTranslation
			// 
			this.ctrlTranslation.AutoSize = true;
			this.ctrlTranslation.Location = new System.Drawing.Point(36, 125);
			this.ctrlTranslation.Name = "ctrlTranslation";
			this.ctrlTranslation.Size = new System.Drawing.Size(105, 17);
			this.ctrlTranslation.TabIndex = 2;
			this.ctrlTranslation.Text = "Linear translation";
			this.ctrlTranslation.UseVisualStyleBackColor = true;
			// 
			// ctrlAngleFrom
			// 
			this.ctrlAngleFrom.Location = new System.Drawing.Point(206, 81);
			this.ctrlAngleFrom.Maximum = new decimal(new int[] {
            5,
            0,
            0,
            -2147483648});
			this.ctrlAngleFrom.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            -2147483648});
			this.ctrlAngleFrom.Name = "ctrlAngleFrom";
			this.ctrlAngleFrom.Size = new System.Drawing.Size(55, 20);
			this.ctrlAngleFrom.TabIndex = 3;
			this.ctrlAngleFrom.Value = new decimal(new int[] {
            12,
            0,
            0,
            -2147483648});
			// 
			// label19
			// 
			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(279, 83);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(45, 13);
			this.label19.TabIndex = 5;
			this.label19.Text = "degrees";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(279, 60);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(45, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "degrees";
			// 
			// ctrlAngleTo
			// 
			this.ctrlAngleTo.Location = new System.Drawing.Point(206, 55);
			this.ctrlAngleTo.Maximum = new decimal(new int[] {
            20,
            0,
            0,
            0});
			this.ctrlAngleTo.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
			this.ctrlAngleTo.Name = "ctrlAngleTo";
			this.ctrlAngleTo.Size = new System.Drawing.Size(55, 20);
			this.ctrlAngleTo.TabIndex = 4;
			this.ctrlAngleTo.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
			// 
			// BackdropPage
			// 
			this.BackdropPage.Controls.Add(this.rbTransparent);
			this.BackdropPage.Controls.Add(this.ctrlDim);
			this.BackdropPage.Controls.Add(this.box);
			this.BackdropPage.Controls.Add(this.rbPhoto);
			this.BackdropPage.Controls.Add(this.buttonChooseColor);
			this.BackdropPage.Controls.Add(this.rbOtherImage);
			this.BackdropPage.Controls.Add(this.buttonChoosePicture);
			this.BackdropPage.Controls.Add(this.rbColor);
			this.BackdropPage.Location = new System.Drawing.Point(4, 22);
			this.BackdropPage.Name = "BackdropPage";
			this.BackdropPage.Padding = new System.Windows.Forms.Padding(3);
			this.BackdropPage.Size = new System.Drawing.Size(406, 235);
			this.BackdropPage.TabIndex = 1;
			this.BackdropPage.Text = "Backdrop   ";
			this.BackdropPage.UseVisualStyleBackColor = true;
			this.BackdropPage.Paint += new System.Windows.Forms.PaintEventHandler(this.BackdropPage_Paint);
			// 
			// rbTransparent
			// 
			this.rbTransparent.AutoSize = true;
			this.rbTransparent.Location = new System.Drawing.Point(18, 116);
			this.rbTransparent.Name = "rbTransparent";
			this.rbTransparent.Size = new System.Drawing.Size(114, 17);
			this.rbTransparent.TabIndex = 26;
			this.rbTransparent.TabStop = true;
			this.rbTransparent.Text = "Transparent (PNG)";
			this.rbTransparent.UseVisualStyleBackColor = true;
			// 
			// ctrlDim
			// 
			this.ctrlDim.AutoSize = true;
			this.ctrlDim.Location = new System.Drawing.Point(20, 184);
			this.ctrlDim.Name = "ctrlDim";
			this.ctrlDim.Size = new System.Drawing.Size(44, 17);
			this.ctrlDim.TabIndex = 25;
			this.ctrlDim.Text = "Dim";
			this.ctrlDim.UseVisualStyleBackColor = true;
			// 
			// box
			// 
			this.box.Location = new System.Drawing.Point(215, 15);
			this.box.Name = "box";
			this.box.Size = new System.Drawing.Size(176, 150);
			this.box.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.box.TabIndex = 24;
			this.box.TabStop = false;
			// 
			// rbPhoto
			// 
			this.rbPhoto.AutoSize = true;
			this.rbPhoto.Location = new System.Drawing.Point(18, 41);
			this.rbPhoto.Name = "rbPhoto";
			this.rbPhoto.Size = new System.Drawing.Size(95, 17);
			this.rbPhoto.TabIndex = 19;
			this.rbPhoto.TabStop = true;
			this.rbPhoto.Text = "Original picture";
			this.rbPhoto.UseVisualStyleBackColor = true;
			this.rbPhoto.CheckedChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// buttonChooseColor
			// 
			this.buttonChooseColor.Location = new System.Drawing.Point(146, 92);
			this.buttonChooseColor.Name = "buttonChooseColor";
			this.buttonChooseColor.Size = new System.Drawing.Size(36, 19);
			this.buttonChooseColor.TabIndex = 23;
			this.buttonChooseColor.Text = "...";
			this.buttonChooseColor.UseVisualStyleBackColor = true;
			this.buttonChooseColor.Click += new System.EventHandler(this.buttonChooseColor_Click);
			// 
			// rbOtherImage
			// 
			this.rbOtherImage.AutoSize = true;
			this.rbOtherImage.Location = new System.Drawing.Point(18, 66);
			this.rbOtherImage.Name = "rbOtherImage";
			this.rbOtherImage.Size = new System.Drawing.Size(86, 17);
			this.rbOtherImage.TabIndex = 20;
			this.rbOtherImage.TabStop = true;
			this.rbOtherImage.Text = "Other picture";
			this.rbOtherImage.UseVisualStyleBackColor = true;
			this.rbOtherImage.CheckedChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// buttonChoosePicture
			// 
			this.buttonChoosePicture.Location = new System.Drawing.Point(146, 66);
			this.buttonChoosePicture.Name = "buttonChoosePicture";
			this.buttonChoosePicture.Size = new System.Drawing.Size(36, 20);
			this.buttonChoosePicture.TabIndex = 22;
			this.buttonChoosePicture.Text = "...";
			this.buttonChoosePicture.UseVisualStyleBackColor = true;
			this.buttonChoosePicture.Click += new System.EventHandler(this.buttonChoosePicture_Click);
			// 
			// rbColor
			// 
			this.rbColor.AutoSize = true;
			this.rbColor.Location = new System.Drawing.Point(18, 91);
			this.rbColor.Name = "rbColor";
			this.rbColor.Size = new System.Drawing.Size(68, 17);
			this.rbColor.TabIndex = 21;
			this.rbColor.TabStop = true;
			this.rbColor.Text = "Flat color";
			this.rbColor.UseVisualStyleBackColor = true;
			this.rbColor.CheckedChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// ScenePage
			// 
			this.ScenePage.Controls.Add(this.groupBox2);
			this.ScenePage.Controls.Add(this.label1);
			this.ScenePage.Controls.Add(this.ctrlBdDepth);
			this.ScenePage.Controls.Add(this.label8);
			this.ScenePage.Controls.Add(this.ctrlFrame);
			this.ScenePage.Controls.Add(this.label7);
			this.ScenePage.Controls.Add(this.ctrlBevel);
			this.ScenePage.Location = new System.Drawing.Point(4, 22);
			this.ScenePage.Name = "ScenePage";
			this.ScenePage.Padding = new System.Windows.Forms.Padding(3);
			this.ScenePage.Size = new System.Drawing.Size(406, 235);
			this.ScenePage.TabIndex = 2;
			this.ScenePage.Text = "Scene Design  ";
			this.ScenePage.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.label16);
			this.groupBox2.Controls.Add(this.label17);
			this.groupBox2.Controls.Add(this.label14);
			this.groupBox2.Controls.Add(this.ctrlCamDistance);
			this.groupBox2.Controls.Add(this.label13);
			this.groupBox2.Controls.Add(this.ctrlCamAngle);
			this.groupBox2.Controls.Add(this.label11);
			this.groupBox2.Location = new System.Drawing.Point(15, 97);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(373, 120);
			this.groupBox2.TabIndex = 16;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Camera control";
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label16.Location = new System.Drawing.Point(213, 71);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(131, 26);
			this.label16.TabIndex = 16;
			this.label16.Text = "Closing in helps occlude \r\nshadow holes in backdrop";
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label17.Location = new System.Drawing.Point(183, 20);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(175, 26);
			this.label17.TabIndex = 16;
			this.label17.Text = "Wide angles improve the 3D feeling\r\nbut they cause distortion";
			// 
			// Output
			// 
			this.Output.Controls.Add(this.ctrlPickFolder);
			this.Output.Controls.Add(this.ctrlOutputFolder);
			this.Output.Controls.Add(this.groupBox1);
			this.Output.Controls.Add(this.ctrlNbViews);
			this.Output.Controls.Add(this.ctrlFileFormat);
			this.Output.Controls.Add(this.label6);
			this.Output.Controls.Add(this.label5);
			this.Output.Controls.Add(this.label9);
			this.Output.Controls.Add(this.ctrlAVI);
			this.Output.Controls.Add(this.ctrlUnlimitedSweetSpot);
			this.Output.Location = new System.Drawing.Point(4, 22);
			this.Output.Name = "Output";
			this.Output.Padding = new System.Windows.Forms.Padding(3);
			this.Output.Size = new System.Drawing.Size(406, 235);
			this.Output.TabIndex = 3;
			this.Output.Text = "Output      ";
			this.Output.UseVisualStyleBackColor = true;
			// 
			// ctrlPickFolder
			// 
			this.ctrlPickFolder.Location = new System.Drawing.Point(372, 91);
			this.ctrlPickFolder.Name = "ctrlPickFolder";
			this.ctrlPickFolder.Size = new System.Drawing.Size(28, 20);
			this.ctrlPickFolder.TabIndex = 22;
			this.ctrlPickFolder.Text = "...";
			this.ctrlPickFolder.UseVisualStyleBackColor = true;
			this.ctrlPickFolder.Click += new System.EventHandler(this.ctrlPickFolder_Click);
			// 
			// ctrlOutputFolder
			// 
			this.ctrlOutputFolder.Location = new System.Drawing.Point(6, 92);
			this.ctrlOutputFolder.Name = "ctrlOutputFolder";
			this.ctrlOutputFolder.ReadOnly = true;
			this.ctrlOutputFolder.Size = new System.Drawing.Size(359, 20);
			this.ctrlOutputFolder.TabIndex = 21;
			this.ctrlOutputFolder.MouseLeave += new System.EventHandler(this.ctrlOutputFolder_MouseLeave);
			this.ctrlOutputFolder.MouseEnter += new System.EventHandler(this.ctrlOutputFolder_MouseEnter);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ctrlSmallerSize);
			this.groupBox1.Controls.Add(this.ctrlSameSize);
			this.groupBox1.Controls.Add(this.label10);
			this.groupBox1.Controls.Add(this.label12);
			this.groupBox1.Controls.Add(this.label15);
			this.groupBox1.Controls.Add(this.ctrlSize);
			this.groupBox1.Location = new System.Drawing.Point(6, 123);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(394, 106);
			this.groupBox1.TabIndex = 20;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Picture size";
			// 
			// ctrlSmallerSize
			// 
			this.ctrlSmallerSize.AutoSize = true;
			this.ctrlSmallerSize.Location = new System.Drawing.Point(21, 69);
			this.ctrlSmallerSize.Name = "ctrlSmallerSize";
			this.ctrlSmallerSize.Size = new System.Drawing.Size(158, 17);
			this.ctrlSmallerSize.TabIndex = 19;
			this.ctrlSmallerSize.TabStop = true;
			this.ctrlSmallerSize.Text = "Longest dimension less than";
			this.ctrlSmallerSize.UseVisualStyleBackColor = true;
			this.ctrlSmallerSize.CheckedChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// ctrlSameSize
			// 
			this.ctrlSameSize.AutoSize = true;
			this.ctrlSameSize.Location = new System.Drawing.Point(21, 46);
			this.ctrlSameSize.Name = "ctrlSameSize";
			this.ctrlSameSize.Size = new System.Drawing.Size(113, 17);
			this.ctrlSameSize.TabIndex = 18;
			this.ctrlSameSize.TabStop = true;
			this.ctrlSameSize.Text = "Same size as input";
			this.ctrlSameSize.UseVisualStyleBackColor = true;
			this.ctrlSameSize.CheckedChanged += new System.EventHandler(this.CB_ParameterChanged);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(35, 22);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(0, 13);
			this.label10.TabIndex = 9;
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(245, 71);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(33, 13);
			this.label15.TabIndex = 9;
			this.label15.Text = "pixels";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 76);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(68, 13);
			this.label5.TabIndex = 9;
			this.label5.Text = "Output folder";
			// 
			// About
			// 
			this.About.BackColor = System.Drawing.SystemColors.ControlDark;
			this.About.Controls.Add(this.ctrlLink);
			this.About.Controls.Add(this.ctrlAboutText);
			this.About.Location = new System.Drawing.Point(4, 22);
			this.About.Name = "About";
			this.About.Size = new System.Drawing.Size(406, 235);
			this.About.TabIndex = 4;
			this.About.Text = "About      ";
			// 
			// ctrlLink
			// 
			this.ctrlLink.AutoSize = true;
			this.ctrlLink.Location = new System.Drawing.Point(262, 201);
			this.ctrlLink.Name = "ctrlLink";
			this.ctrlLink.Size = new System.Drawing.Size(115, 13);
			this.ctrlLink.TabIndex = 1;
			this.ctrlLink.TabStop = true;
			this.ctrlLink.Text = "www.stereo-pictures.example";
			this.ctrlLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ctrlLink_LinkClicked);
			// 
			// ctrlAboutText
			// 
			this.ctrlAboutText.AutoSize = true;
			this.ctrlAboutText.Font = new System.Drawing.Font("Courier New", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ctrlAboutText.Location = new System.Drawing.Point(51, 35);
			this.ctrlAboutText.Name = "ctrlAboutText";
			this.ctrlAboutText.Size = new System.Drawing.Size(89, 17);
			this.ctrlAboutText.TabIndex = 0;
			this.ctrlAboutText.Text = "AboutText";
			// 
			// SettingsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(449, 343);
			this.Controls.Add(this.tabCtrl);
			this.Controls.Add(this.buttonReset);
			this.Controls.Add(this.buttonApply);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SettingsForm";
			this.Text = "Settings";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ConfigForm_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.ctrlNbViews)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlCamAngle)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlBdDepth)).EndInit();
			this.tabCtrl.ResumeLayout(false);
			this.AnimationPage.ResumeLayout(false);
			this.AnimationPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.ctrlXTo)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlXFrom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlAngleFrom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ctrlAngleTo)).EndInit();
			this.BackdropPage.ResumeLayout(false);
			this.BackdropPage.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.box)).EndInit();
			this.ScenePage.ResumeLayout(false);
			this.ScenePage.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.Output.ResumeLayout(false);
			this.Output.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.About.ResumeLayout(false);
			this.About.PerformLayout();
			this.ResumeLayout(false);

		}



		#endregion
	}
}
