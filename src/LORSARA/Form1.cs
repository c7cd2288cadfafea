/*
 * Runs a single processing pass when the form starts. Start checks the operating system, shows a
 * small "Processing..." window, and reads the input and output folders from EngineConfig.ini in
 * the startup folder. It then hands them to ThreadSafe.HotPrintThread, which runs one worker
 * thread whose slot is kept in PrintArray. Closing the form asks for confirmation; on Yes it
 * disposes the message window, interrupts and aborts the worker threads, and exits the
 * application. A separate group of methods creates a PhotoPop instance, or reuses a live one, and
 * either shows it as a window or runs it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using Ini;

namespace LORSARA
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Keeps the last PhotoPop built by NewPhotoPop; OpenPhotoPop reuses it for as long as it
		/// has not been disposed.
		/// </summary>
		PhotoPop.PhotoPop m_PhotoPop;
        /// <summary>
        /// Read by PhotoPopRun: true shows PhotoPop as a window, false calls its Run method; false
        /// is the field default.
        /// </summary>
        bool bWithForm;
        /// <summary>
        /// Set after the first successful Start, so that later clicks or calls do not launch a
        /// second processing pass.
        /// </summary>
        bool bPressed;

        /// <summary>
        /// One slot per work item; KillThread walks it on exit and stops every non-null thread
        /// found.
        /// </summary>
        Thread[] PrintArray;
        /// <summary>
        /// Only the most recent message window is tracked; MessageFormDispose disposes it and
        /// clears this field.
        /// </summary>
        Form MessageForm;

		public Form1()
		{
			InitializeComponent();
            bool bAUTOMATIC;
            bAUTOMATIC = false;
            // The flag ends up true, so Start runs inside the constructor before the form is ever
            // shown, and the button is disabled at once if processing begins.
            bAUTOMATIC = true;
            if(bAUTOMATIC)
            {
                Start();
            }
		}

		private void button1_Click(object sender, EventArgs e)
		{
            this.Start();
		}

        private void Start()
        {
            // The OS check repeats on every call and returns before bPressed is set, so a failed
            // check leaves the button enabled.
            if (!IsValidWindows7())
            {
                MessageBox.Show("This software needs Windows 7 Operating System! Thanks!", "Warning!", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (!bPressed)
            {
                Print_Click();
                bPressed = true;
                button1.Enabled = false;
            }
        }

		private bool IsValidWindows7()
		{
			bool RetVal = false;

			// Only an exact "7" string from the helper counts as valid; any other value makes
			// Start warn and stop.
			string S = Procs.OSClass.getOSInfo();                                                                
			if(S == "7")
			{
				RetVal = true;
			}
            return RetVal;
        }


		private void Do3D()                                                                           
		{
			string pathFile = @".\Pictures\cap face copy.png";
			string segmentedPathFile = "";                                                              
			OpenPhotoPop(pathFile, segmentedPathFile);
		}

		private void OpenPhotoPop(string sPhotoFile,string sSegmentedFile)                           
		{
            bool bAutoOutput = true;
			// Three cases: with no instance yet a new one is made; a live instance is run again,
			// and the file arguments are not applied to it; a disposed one is replaced.
			if(m_PhotoPop == null)
			{
				NewPhotoPop(sPhotoFile,sSegmentedFile,bAutoOutput);
				return;
			}
			if(!m_PhotoPop.IsDisposed)
			{
				PhotoPopRun();
				return;
			}
			NewPhotoPop(sPhotoFile,sSegmentedFile,bAutoOutput); 
		}

		private void NewPhotoPop(string sPhotoFile,string sSegmentedFile,bool bAutoOutput)           
		{
			m_PhotoPop = new PhotoPop.PhotoPop();
			m_PhotoPop.sPhotoFile = sPhotoFile;
			m_PhotoPop.sSegmentedFile = sSegmentedFile;
			m_PhotoPop.bAutoOutput = bAutoOutput;
			PhotoPopRun();                                                                          
		}

		private void PhotoPopRun()                                                                   
        {
            if (bWithForm)
            {
                m_PhotoPop.Show();
                return;
            }
            m_PhotoPop.Run();
        }

        public static string RotateTypeCode(string sRotateTypeDisplay)                              
		{
            return "";
        }

		public static string PrintSizeCode(string sPrintSizeDisplay)                                   
		{
            return "";
        }

        private void ShowMessage(string sMessage)                                                   
        {
            // The message is shown as the window title; the form is set only 10 pixels high and is
            // not modal, so Print_Click carries on straight away.
            MessageForm = new Form();
            MessageForm.Height = 10;
            MessageForm.Text = sMessage;
            // Lets a user-closed message window clear the MessageForm field, so exit_Click does
            // not dispose it a second time.
            MessageForm.FormClosing += new FormClosingEventHandler(MessageFormDispose);             
            MessageForm.Show();
        }

        private void MessageFormDispose(object sender, FormClosingEventArgs e)                       
        {
            MessageFormDispose();
        }

        private void MessageFormDispose()                                                            
        {
            if (MessageForm != null)                                                                
            {
                MessageForm.Dispose();
                MessageForm = null;
            }
        }

		private void Print_Click()
		{
            bool bMESSAGEBOX = false;
            // The flag ends up true, so the processing window always appears before the folders
            // are read.
            bMESSAGEBOX = true;
            if (bMESSAGEBOX)
            {
                ShowMessage("Processing...");                                                       
            }

            string dirInput = ".\\Input";
			string dir3DPrint = "";
            string dir3DTV = "";
            string dirGif = "";

            // The ".\\Input" default is overwritten with whatever the INI read returns, because
            // HotFolderLoad assigns every ref argument unconditionally.
            HotFolderLoad(ref dirInput, ref dir3DPrint, ref dir3DTV, ref dirGif);

			int nbWork = 1;
			// A fresh array replaces any earlier one, so KillThread only sees threads from the
			// latest call.
			PrintArray = new Thread[nbWork];
			for (int i = 0; i < nbWork; i++)
			{
				string sHotFolder = "";                                                              
				string sPrinter = "";                                                             
				string sFileToPrint = "";     
				string sPrintSizeDisplay = "";                                                      
				string sPrintSize = PrintSizeCode(sPrintSizeDisplay);                                    
				bool bOrientationVertical = false;                                                           
				string sRotateTypeDisplay = "";                                                     
				string sRotateType = RotateTypeCode(sRotateTypeDisplay);                                 
				string sPrinterSettings = "";                                                              
				string sDefaultPageSettings = "";                                                       

				// The input directory is passed where a file to print is expected; the hot folder,
				// printer, size, rotation and settings strings all stay empty.
				sFileToPrint = dirInput;                                                    
				// The array slot is passed by ref; KillThread later interrupts and aborts whatever
				// non-null thread ends up in each slot.
				ThreadSafe.HotPrintThread(ref PrintArray[i],
					sHotFolder, sFileToPrint, sPrinter,
					sPrintSize, bOrientationVertical, sRotateType,
					sPrinterSettings, sDefaultPageSettings,
					dir3DPrint, dir3DTV, dirGif);
			}
        }

		void HotFolderLoad(ref string sDirInput, ref string sDir3DPrint, ref string sDir3DTV,ref string sDirGif)
		{
			// Opens a new clsINI on the EngineConfig.ini file in the startup folder and reads four
			// keys from its HotFolders section.
			clsINI ini = IniFile();
			sDirInput = ini.IniReadValue("HotFolders", "Input");
			sDir3DPrint = ini.IniReadValue("HotFolders", "3DPrint");
			sDir3DTV = ini.IniReadValue("HotFolders", "3DTV");
			sDirGif = ini.IniReadValue("HotFolders", "Gif");
			ini = null;
		}

        clsINI IniFile()
		{
			// Built from Application.StartupPath, so the file is found next to the executable
			// whatever the current directory is.
			return new clsINI(Application.StartupPath + "/EngineConfig.ini");
		}


        private void Form1_FormClosing(object sender, FormClosingEventArgs e)                       
		{
            // Application.Exit, called once the user has said Yes, raises this event again.
            if (e.CloseReason != CloseReason.ApplicationExitCall)
                exit_Click(e);
		}

        private void exit_Click(FormClosingEventArgs e)                                             
        {
            DialogResult result = MessageBox.Show("Do you really want to close the " + this.Text + " Software?", "Exit Confirmation", MessageBoxButtons.YesNoCancel,
                                                                                                MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            // Only Yes closes the form; No and Cancel both set e.Cancel and keep it open.
            if (result == DialogResult.Yes)                                                        
            {
                MessageFormDispose();                                                               
                e.Cancel = false;
                // Workers are stopped before ExitThread and Exit so the application does not wait
                // on them.
                KillThread();                                                                       
                Application.ExitThread();                                                          
                Application.Exit();                                                                 
            }
            else
            {
                e.Cancel = true;                                                                    
            }
        }

        void KillThread()                                                                          
        {
            if (PrintArray != null)
            {
                int MAX;

                MAX = PrintArray.Count<Thread>();
                // The last slot is visited first; null slots, for threads never created, are
                // skipped.
                for (int i = MAX - 1; i >= 0; i--)
                {
                    if (PrintArray[i] != null)
                    {
                        PrintArray[i].Interrupt();
                        PrintArray[i].Abort();
                    }
                }
            }
        }
	}
}
