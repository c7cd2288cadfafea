/*
 * Runs hot-folder printing: each call to HotPrintThread starts a thread that polls one folder for
 * PNG photos, hands each free one to a hidden per-thread PhotoPop form, and then moves the photo
 * with its template and parameter files into a time-stamped Processed subfolder. Start-up
 * arguments reach the new thread through the static *_Thread fields, guarded by _locker and the
 * volatile bLock handshake. That thread runs BatchProcess, whose loop alternates GoProcess, which
 * picks the next file or decides to stop, and CreateProductPhoto, which renders it. The stop and
 * pause flags are plain statics, so ProcessStop affects every running hot-folder thread at once.
 * The form and the template and parameter file names are ThreadStatic and stay separate per
 * thread.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Drawing.Printing;
using Procs;
using System.Drawing.Imaging;
using LORSARA;

namespace LORSARA
{
    class ThreadSafe
    {
        /// <summary>
        /// Batch method codes compared in BatchProcess and QtyOk: all photos, a fixed quantity, or
        /// only the files named in the selection list. Only the quantity code limits the count in
        /// QtyOk.
        /// </summary>
        public const string sBatchMethodAllPhotos = "A";
        public const string sBatchMethodByQuantity = "Q";
        public const string sBatchMethodSelection = "S";

        // Each hot-folder thread has its own hidden form and its own photo's file names.
        [ThreadStatic] private static PhotoPop.PhotoPop m_PhotoPop = null;
        /// <summary>
        /// Chooses how PhotoPopRun drives the form: true uses the hidden window and LoadPhoto,
        /// false calls Run. Nothing in this class assigns it.
        /// </summary>
        private static bool bWithForm = true;
        [ThreadStatic] private static string sTemplateFileName = "";
        /// <summary>
        /// PhotoPopParametersGetSet sets this to the photo folder's Parameters.ini, or to empty
        /// when that file names another photo. MoveToProcessedFolder moves it along with the photo.
        /// </summary>
        [ThreadStatic] private static string sParameterFileName = "";

        /// <summary>
        /// Handshake flag between HotPrintThread and the thread it starts. It is volatile so the
        /// spinning caller sees the new thread's write of false instead of a cached value.
        /// </summary>
        private static volatile bool bLock = false;
        private static readonly object _locker = new object();

        /// <summary>
        /// Hand-off slots that Screen_Print_Hot_Thread reads once on the new thread. They hold only
        /// the arguments of the latest HotPrintThread call.
        /// </summary>
        private static string sHotFolder_Thread = "";
        private static string sPath_Thread = "";
        private static string sPrinter_Thread = "";
        private static string sPrintSize_Thread = "";
        private static bool bOrientationVertical_Thread = false;
        private static string sRotateType_Thread = "";
        private static string sPrinterSettings_Thread = "";
        private static string sDefaultPageSettings_Thread = "";
        private static string sDir3DPrint_Thread = "";
        private static string sDir3DTV_Thread = "";
        private static string sDirGif_Thread = "";

        /// <summary>
        /// Shared by every hot-folder thread. bProcessStop starts true, but BatchProcess clears it
        /// before its loop. bProcessOut becomes true once a BatchProcess loop has exited.
        /// bPendingPause, when set, makes the next polling pass pause as if auto-pause were on.
        /// </summary>
        private static bool bProcessStop = true;
        private static bool bProcessPause = false;
        private static bool bProcessOut = false;
        private static bool bOKtoPause = false;
        private static bool bPendingPause = false;

        /// <summary>
        /// Snapshot written by BatchProcessSetting when a loop ends in a pause. It holds the
        /// settings together with the count, the next file number and the current file name at that
        /// moment.
        /// </summary>
        private static string sBIncomingPhotosFolder = "";
        private static bool bBOutputToFile = false;
        private static string sBFileType = "";
        private static bool bBFileNameOriginal = true;
        private static bool bBFileNameNumbered = false;
        private static int iBFileNameNumberStart = 0;
        private static string sBFileNamePrefix = "";
        private static string sBFileNameSuffix = "";
        private static string sBSaveToFolder = "";
        private static bool bBOutputToPrinter = false;
        private static string sBPrinter = "";
        private static PrintDocument pdBPrintDoc = null;
        private static string sBBatchMethod = "";
        private static int iBBatchMethodQty = 1;
        private static string sBFiles = "";
        private static int iBFileCount = -1;
        private static string sBFileName = "";
        private static bool bBAutoPause = false;

        /// <summary>
        /// Runs one PhotoPop pass on the calling thread, using a fixed relative sample image with
        /// no segmentation file and empty output folders.
        /// </summary>
        public static void Do3D()
        {      
            string sFileName = ".\\Pictures\\cap face copy.png";
            string sSegmentedFile = "";
            string sDir3DPrint = "";
            string sDir3DTV = "";
            string sDirGif = "";
            
            OpenPhotoPop(sFileName, sSegmentedFile, sDir3DPrint, sDir3DTV, sDirGif);
        }

        #region Photo pop templates & segmentations

        /// <summary>
        /// Reuses this thread's form when it still exists: only the parameters are replaced and
        /// LoadPhoto is called. A form that was never created, or has been disposed, is replaced by
        /// a new one, which goes through the first-show path instead. bAutoOutput is always true
        /// here.
        /// </summary>
        private static void OpenPhotoPop(string sPhotoFile, string sSegmentedFile, string sDir3DPrint, string sDir3DTV, string sDirGif)
        {
            bool bAutoOutput = true;

            if (m_PhotoPop == null)
            {
                NewPhotoPop(sPhotoFile, sSegmentedFile, bAutoOutput, sDir3DPrint, sDir3DTV, sDirGif);
            }
            else
            {
                if (!m_PhotoPop.IsDisposed)
                {
                    PhotoPopParametersSet(sPhotoFile, sSegmentedFile, bAutoOutput, sDir3DPrint, sDir3DTV, sDirGif);
                    PhotoPopRun(true);
                }
                else
                {
                    NewPhotoPop(sPhotoFile, sSegmentedFile, bAutoOutput, sDir3DPrint, sDir3DTV, sDirGif);
                }
            }
        }

        /// <summary>
        /// Creates the form first because PhotoPopParametersSet writes straight into m_PhotoPop. In
        /// the other order a fresh thread would dereference null.
        /// </summary>
        private static void NewPhotoPop(string sPhotoFile, string sSegmentedFile, bool bAutoOutput, string sDir3DPrint, string sDir3DTV, string sDirGif)
        {
            m_PhotoPop = new PhotoPop.PhotoPop();

            PhotoPopParametersSet(sPhotoFile, sSegmentedFile, bAutoOutput, sDir3DPrint, sDir3DTV, sDirGif);

            PhotoPopRun(false);
        }

        /// <summary>
        /// Copies the caller's values onto the form, then looks up the template and commands for
        /// this photo from its own folder.
        /// </summary>
        private static void PhotoPopParametersSet(string sPhotoFile, string sSegmentedFile, bool bAutoOutput,
                string sDir3DPrint, string sDir3DTV, string sDirGif)
        {
            m_PhotoPop.sPhotoFile = sPhotoFile;
            m_PhotoPop.sSegmentedFile = sSegmentedFile;
            m_PhotoPop.bAutoOutput = bAutoOutput;

            m_PhotoPop.sDir3DPrint = sDir3DPrint;
            m_PhotoPop.sDir3DTV = sDir3DTV;
            m_PhotoPop.sDirGif = sDirGif;

            PhotoPopParametersGetSet(sPhotoFile);
        }

        /// <summary>
        /// Reads the INI only to confirm it belongs to this photo: its Photo/Filename must equal
        /// the bare file name exactly, so case matters. For example, photo a.png with
        /// Filename=a.png yields the template and the three commands. With Filename=b.png, every
        /// out value is cleared, and so is sINIFile, so the caller then holds an empty parameter
        /// path.
        /// </summary>
        private static void ParametersLoad(string sPhotoFileName, ref string sINIFile,
            ref string sTemplateFileName, ref string sCommand1, ref string sCommand2, ref string sCommand3)
        {
            Ini.clsINI iniPhoto = ParameterIniFile(sINIFile);

            string sFN = iniPhoto.IniReadValue("Photo", "Filename");
            bool bSameFileName = sFN == sPhotoFileName;

            if (bSameFileName)
            {
                sTemplateFileName = iniPhoto.IniReadValue("Template", "Filename");
                sCommand1 = iniPhoto.IniReadValue("Action", "Command1");
                sCommand2 = iniPhoto.IniReadValue("Action", "Command2");
                sCommand3 = iniPhoto.IniReadValue("Action", "Command3");
            }
            else
            {
                sINIFile = "";

                sTemplateFileName = "";
                sCommand1 = "";
                sCommand2 = "";
                sCommand3 = "";
            }

            iniPhoto = null;
        }

        private static Ini.clsINI ParameterIniFile(string sINIFile)
        {
            return new Ini.clsINI(sINIFile);
        }

        /// <summary>
        /// Builds the parameter path by joining the photo's folder and Parameters.ini with a
        /// forward slash. It turns a template name read from that file into a path in the same
        /// folder: for a photo in folder X with Template/Filename=t.png, the template becomes
        /// X/t.png. An empty template name stays empty, so MoveToProcessedFolder skips it.
        /// </summary>
        private static void PhotoPopParametersGetSet(string sPhotoFN)
        {
            string sCommand1 = "";
            string sCommand2 = "";
            string sCommand3 = "";

            // A bare file name gives an empty folder here, so the path becomes /Parameters.ini.
            string sPhotoFolder = Path.GetDirectoryName(sPhotoFN);
            sParameterFileName = sPhotoFolder + "/Parameters.ini";

            string sPhotoFileName = Path.GetFileName(sPhotoFN);

            ParametersLoad(sPhotoFileName, ref sParameterFileName, ref sTemplateFileName, ref sCommand1, ref sCommand2, ref sCommand3);

            if (sTemplateFileName != "")
            {
                sTemplateFileName = sPhotoFolder + "/" + sTemplateFileName;
            }

            m_PhotoPop.sTemplateFileName = sTemplateFileName;
            m_PhotoPop.sCommand1 = sCommand1;
            m_PhotoPop.sCommand2 = sCommand2;
            m_PhotoPop.sCommand3 = sCommand3;
        }

        /// <summary>
        /// bShown tells whether the form has already had its first show. On first use the form is
        /// shown, hidden straight away and shrunk to 10 by 10, which creates its window without
        /// leaving it visible. Later photos only call LoadPhoto on it.
        /// </summary>
        private static void PhotoPopRun(bool bShown)
        {
            if (bWithForm)
            {
                if (bShown)
                {
                    m_PhotoPop.LoadPhoto();
                }
                else
                {
                    m_PhotoPop.Show();
                    m_PhotoPop.Hide();
                    m_PhotoPop.Height = 10;
                    m_PhotoPop.Width = 10;
                }
            }
            else
            {
                m_PhotoPop.Run();
            }
        }

        #endregion

        #region Hot Printing
        public static void HotPrintThread(ref System.Threading.Thread thread,
            string sHotFolder, string sPath, string sPrinter, string sPrintSize, bool bOrientationVertical, string sRotateType,
                       string sPrinterSettings, string sDefaultPageSettings, string sDir3DPrint, string sDir3DTV, string sDirGif)
        {
            // Spins until the thread started by the previous call has copied the *_Thread fields
            // into its own arguments; Screen_Print_Hot clears bLock as its first step. Without
            // this wait, a second call could overwrite those shared fields before the first thread
            // reads them. The wait and the set run under the lock, so two callers cannot both pass.
            lock (_locker)
            {
                do { } while (bLock);
                bLock = true;
                // ThreadSet takes _locker again. Monitor locks are reentrant, so the nested lock
                // on this thread does not block.
                ThreadSet(sHotFolder, sPath, sPrinter, sPrintSize, bOrientationVertical, sRotateType,
                       sPrinterSettings, sDefaultPageSettings, sDir3DPrint, sDir3DTV, sDirGif);
                
                thread = new System.Threading.Thread(new System.Threading.ThreadStart(Screen_Print_Hot_Thread));
                // The thread is left as a foreground thread, so it keeps the process alive until
                // its loop ends.
                thread.Name = sHotFolder;
                thread.Start();
            }
        }

        /// <summary>
        /// Writes the eleven hand-off fields in one block under _locker.
        /// </summary>
        public static void ThreadSet(string sHotFolder, string sPath, string sPrinter, string sPrintSize, bool bOrientationVertical, string sRotateType,
                       string sPrinterSettings, string sDefaultPageSettings, string sDir3DPrint, string sDir3DTV, string sDirGif)
        {
            lock (_locker)
            {
                sHotFolder_Thread = sHotFolder;
                sPath_Thread = sPath;
                sPrinter_Thread = sPrinter;
                sPrintSize_Thread = sPrintSize;
                sRotateType_Thread = sRotateType;
                bOrientationVertical_Thread = bOrientationVertical;
                sPrinterSettings_Thread = sPrinterSettings;
                sDefaultPageSettings_Thread = sDefaultPageSettings;
                sDir3DPrint_Thread = sDir3DPrint;
                sDir3DTV_Thread = sDir3DTV;
                sDirGif_Thread = sDirGif;
            }
        }

        /// <summary>
        /// Entry point of each hot-folder thread. All eleven fields are read while the arguments
        /// are evaluated, before Screen_Print_Hot runs and clears bLock. The next caller can
        /// therefore overwrite them only after this read.
        /// </summary>
        public static void Screen_Print_Hot_Thread()
        {
            Screen_Print_Hot(sHotFolder_Thread, sPath_Thread, sPrinter_Thread, sPrintSize_Thread, bOrientationVertical_Thread, sRotateType_Thread,
                       sPrinterSettings_Thread, sDefaultPageSettings_Thread, sDir3DPrint_Thread, sDir3DTV_Thread, sDirGif_Thread);
        }

        private static void Screen_Print_Hot(string sHotFolder, string sPath, string sPrinter, string sPrintSize, bool bOrientationVertical, string sRotateType, 
            string sPrinterSettings, string sDefaultPageSettings, string sDir3DPrint, string sDir3DTV, string sDirGif)
        {
            bLock = false;

            // Fixed hot-print settings: sPath is the incoming folder, only the printer path is
            // used, and every photo is taken. It passes iFileCount -1 and an empty sFileName2,
            // which BatchProcess copies into its count and current name.
            string sFileName = sPath;
            bool bOutputToFile = false;
            string sFileType = "";
            bool bFileNameOriginal = true;
            bool bFileNameNumbered = false;
            int iFileNameNumberStart = 0;
            string sFileNamePrefix = "";
            string sFileNameSuffix = "";
            string sSaveToFolder = "";
            bool bOutputToPrinter = true;
            string sBatchMethod = sBatchMethodAllPhotos;
            int iBatchMethodQty;
            string sFiles = "";
            
            iBatchMethodQty = 0;
            int iFileCount = -1;
            string sFileName2 = "";
            bool bAutoPause = false;

            BatchProcess(sFileName, bOutputToFile, sFileType, bFileNameOriginal, bFileNameNumbered, iFileNameNumberStart, sFileNamePrefix, sFileNameSuffix, sSaveToFolder,
               bOutputToPrinter, sPrinter, sPrintSize, bOrientationVertical, sRotateType,
                       sPrinterSettings, sDefaultPageSettings, sBatchMethod, iBatchMethodQty, sFiles, iFileCount, sFileName2, bAutoPause,
                       sDir3DPrint, sDir3DTV, sDirGif);
        }
        #endregion

        #region Batch Processing
        /// <summary>
        /// Runs the polling loop for one folder on the current thread until a stop or pause is
        /// requested, or the quantity limit is reached. Each pass asks GoProcess for a file and
        /// hands it to CreateProductPhoto. On success it advances the count and file number and
        /// moves the photo away. On exit, a pause stores the current state through
        /// BatchProcessSetting; otherwise bProcessStop is reset to false.
        /// </summary>
        private static void BatchProcess(string sIncomingPhotosFolder, bool bOutputToFile,
            string sFileType, bool bFileNameOriginal, bool bFileNameNumbered, int iFileNameNumberStart,
            string sFileNamePrefix, string sFileNameSuffix, string sSaveToFolder,
            bool bOutputToPrinter, string sPrinter, string sPrintSize, bool bOrientationVertical, string sRotateType,
                       string sPrinterSettings, string sDefaultPageSettings,
            string sBatchMethod, int iBatchMethodQty, string sFiles, int iFileCount,
            string sFileName2, bool bAutoPause, string sDir3DPrint, string sDir3DTV, string sDirGif)
        {
            // Reset here and set true after the loop, so other code reading it sees false while
            // this loop runs.
            bProcessOut = false;

            string sFileName = "";
            int iCount = 0;
            // bMustBeInSelected is forced true because bContinue is always true here, so the first
            // pass runs in the first-time branch of GoProcess, whatever iFileCount is.
            bool bMustBeInSelected = (iFileCount > -1);
            bool bContinue = true;
            if (bContinue)
            {
                bMustBeInSelected = true;
            }

            if (bMustBeInSelected)
            {
                // With the hot-print values this sets the count to -1 and the name to empty.
                iCount = iFileCount;
                sFileName = sFileName2;
            }

            int iFileNameNumber = iFileNameNumberStart;

            // True only for the selection method. It decides whether HasFile limits its pick to
            // sSelectedFiles.
            bool bSelected = (sBatchMethod == sBatchMethodSelection);

            string[] sSelectedFiles = Procs.FileClass
                .FileNameToFileNames(sIncomingPhotosFolder, sFiles);

            int iSelectedFilesLen = -1;

            // The length stays -1 when no list was produced.
            if (sSelectedFiles != null)
            {
                iSelectedFilesLen = sSelectedFiles.Length;
            }

            // Cleared before looping, so a stop requested before this point is discarded and the
            // later checks in GoProcess start from running.
            bProcessStop = false;

            int iTotalFiles = 0;
            // The argument order differs from GoProcess's parameter names: bSelected lands in its
            // bMustBeInSelected and bMustBeInSelected lands in its bContinue. That last value is
            // true on the first pass only, which counts the PNG files; later passes keep polling
            // the folder until bProcessStop or the quantity limit ends the loop.
            while (GoProcess(sBatchMethod, iBatchMethodQty, ref iCount, ref sIncomingPhotosFolder, ref sFileName, ref iTotalFiles,
                        ref bSelected, ref sSelectedFiles, bMustBeInSelected))
            {
                DoEvents();

                if (CreateProductPhoto(sFileName, bOutputToFile, sFileType, bFileNameOriginal, bFileNameNumbered, iFileNameNumber,
                    sFileNamePrefix, sFileNameSuffix, sSaveToFolder, bOutputToPrinter, sPrinter,
                        sPrintSize, bOrientationVertical, sRotateType, sPrinterSettings, sDefaultPageSettings,
                            bMustBeInSelected, bAutoPause, sDir3DPrint, sDir3DTV, sDirGif))
                {
                    // The count and file number grow only when CreateProductPhoto reports success.
                    // A pass with no file leaves them unchanged.
                    iCount++;

                    // The move is skipped when the photo is no longer at its path.
                    if (System.IO.File.Exists(sFileName))
                    {
                        MoveToProcessedFolder(sFileName, false);
                    }
                    
                    iFileNameNumber++;
                }

                // From here on, every pass takes the polling branch of GoProcess and the pause
                // check in CreateProductPhoto.
                if (bMustBeInSelected && bContinue)
                {
                    bMustBeInSelected = false;
                }

                DoEvents();
                
                // Forces a full collection and waits for finalizers after every pass. Any
                // exception from the wait is swallowed.
                System.GC.Collect();

                try
                {
                    System.GC.WaitForPendingFinalizers();
                }
                catch
                {
                }
            }

            bProcessOut = true;

            // A pause leaves bProcessStop true and records where the loop stood. A plain stop
            // resets bProcessStop to false, so the next BatchProcess call does not end at once.
            if (bProcessPause)
            {
                BatchProcessSetting(sIncomingPhotosFolder, bOutputToFile,
            sFileType, bFileNameOriginal, bFileNameNumbered, iFileNameNumber,
            sFileNamePrefix, sFileNameSuffix, sSaveToFolder, bOutputToPrinter,
            sBatchMethod, iBatchMethodQty, sFiles, iCount, sFileName, bAutoPause);
            }
            else
            {
                bProcessStop = false;
            }
        }

        /// <summary>
        /// Decides whether the loop runs another pass and, if so, which file it handles. The first
        /// pass (bContinue true) always returns true, even for an empty or missing folder, and then
        /// leaves an empty name that CreateProductPhoto skips. Later passes return false once
        /// bProcessStop is set or QtyOk fails. While running they return true even when no file is
        /// ready.
        /// </summary>
        private static bool GoProcess(string sBatchMethod, int iBatchMethodQty, ref int iCount, 
            ref string sIncomingPhotosFolder, ref string sFileName, ref int iTotalFiles,
            ref bool bMustBeInSelected, ref string[] sSelectedFiles, bool bContinue)
        {
            bool bOK = false;

            if (bContinue)
            {
                if (sIncomingPhotosFolder == null)
                {
                    iTotalFiles = 0;
                }
                else
                {
                    // Used only as a count. The file itself is picked by ContinueProcessFile,
                    // which lists the folder again.
                    iTotalFiles = GetFiles(sIncomingPhotosFolder).Length;
                }

                bOK = true;

                if (iTotalFiles > 0)
                {
                    ContinueProcessFile(sIncomingPhotosFolder, ref sFileName, ref iTotalFiles,
                        bMustBeInSelected, sSelectedFiles);
                }
                else
                {
                    sFileName = "";
                }
            }
            else
            {
                bOK = IsProcessContinue();

                if (bOK)
                {
                    DoEvents();

                    bOK = QtyOk(sBatchMethod, iBatchMethodQty, iCount);

                    if (bOK)
                    {
                        DoEvents();

                        // With no photo left, the name of the one just moved must not come back.
                        if (!ContinueProcessFile(sIncomingPhotosFolder, ref sFileName, ref iTotalFiles,
                            bMustBeInSelected, sSelectedFiles))
                        {
                            sFileName = "";
                        }
                    }
                }
            }

            return bOK;
        }

        /// <summary>
        /// Returns the inverse of the shared stop flag, so a ProcessStop call from any thread
        /// changes the answer for all of them.
        /// </summary>
        public static bool IsProcessContinue()
        {
            bool bContinue = false;

            if (!bProcessStop)
            {
                bContinue = true;
            }
            else
            {
                bContinue = false;
            }

            return bContinue;
        }
        
        /// <summary>
        /// Processes the messages waiting in the calling thread's queue, which is where the hidden
        /// form created on this thread receives its messages.
        /// </summary>
        private static void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }

        /// <summary>
        /// Caps the count only for the quantity method: with a quantity of 3 it passes for counts
        /// 0, 1 and 2 and fails at 3. Every other code, including an unknown one, always passes.
        /// </summary>
        private static bool QtyOk(string sBatchMethod, int iQty, int iCount)
        {
            bool bOK = false;

            if (sBatchMethod != sBatchMethodByQuantity)
            {
                bOK = true;
            }
            else
            {
                if ((sBatchMethod == sBatchMethodByQuantity)
                    && (iCount < iQty))
                {
                    bOK = true;
                }
            }

            return bOK;
        }

        /// <summary>
        /// Renders one photo. Unless this is the first pass, it first applies any requested pause.
        /// It then opens the photo in this thread's PhotoPop when the loop is running, a name is
        /// set and printer output is on. It returns true only when OpenPhotoPop was reached.
        /// </summary>
        private static bool CreateProductPhoto(string sFileName, bool bOutputToFile,
            string sFileType, bool bFileNameOriginal, bool bFileNameNumbered, int iFileNameNumber,
            string sFileNamePrefix, string sFileNameSuffix, string sSaveToFolder,
            bool bOutputToPrinter, string sPrinter, string sPrintSize, bool bOrientationVertical, string sRotateType,
                       string sPrinterSettings, string sDefaultPageSettings, bool bContinue, bool bAutoPause, string sDir3DPrint,
                       string sDir3DTV, string sDirGif)
        {
            bool bSuccess = false;
            bOKtoPause = false;

            if (!bContinue)
            {
                bOKtoPause = true;
                // Either auto-pause or a pending request sets both stop and pause.
                // IsProcessContinue then fails just below, so this pass renders nothing, and the
                // next GoProcess call ends the loop through the pause branch.
                if (bAutoPause || bPendingPause)
                {
                    ProcessStop(true, true);
                    bPendingPause = false;
                }
            }

            bOKtoPause = true;

            bool bGo = true;

            // On the first pass, bContinue bypasses the stop check.
            if (bContinue || IsProcessContinue())
            {
                if (bGo)
                {
                    // An empty name means no free or matching PNG was found on this pass.
                    if (sFileName != "")
                    {
                        if (bOutputToPrinter)
                        {
                            DoEvents();

                            // Template and settings are resolved from the photo's own folder
                            // inside OpenPhotoPop, which sets sTemplateFileName and
                            // sParameterFileName. MoveToProcessedFolder depends on those
                            // per-thread values staying as set for this photo.
                            OpenPhotoPop(sFileName, "", sDir3DPrint, sDir3DTV, sDirGif);

                            bSuccess = true;
                            DoEvents();
                        }
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Moves the template, its FG companion, the parameter file and finally the photo into one
        /// Processed/&lt;timestamp&gt; folder, passing true as the last MoveToFolder argument each
        /// time. The template and parameter paths come from this thread's last OpenPhotoPop, so the
        /// call must follow that photo's processing on the same thread. The result reflects only
        /// the photo's move.
        /// </summary>
        public static bool MoveToProcessedFolder(string sFullFileName, bool bReverse)
        {
            string sProcessedFolder = "Processed";
            // A 24-hour clock; moves made within the same second share one folder.
            string sFormat = "yyyy.MM.dd-HH.mm.ss";

            string sDateTime = System.DateTime.Now.ToString(sFormat);

            sProcessedFolder = sProcessedFolder + "/" + sDateTime;

            if (sTemplateFileName != "")
            {
                if (File.Exists(sTemplateFileName))
                {
                    Procs.FileClass.MoveToFolder(sTemplateFileName, bReverse, sProcessedFolder, true);
                }

                // The FG name is looked up, and moved when it exists, even if the template itself
                // was missing.
                string sTemplateFileNameFG = PhotoPop.PhotoPop.GetFGFilename(sTemplateFileName);
                if (File.Exists(sTemplateFileNameFG))
                {
                    Procs.FileClass.MoveToFolder(sTemplateFileNameFG, bReverse, sProcessedFolder, true);
                }
            }

            // The parameter file is moved without an existence check.
            Procs.FileClass.MoveToFolder(sParameterFileName, bReverse, sProcessedFolder, true);

            return Procs.FileClass.MoveToFolder(sFullFileName, bReverse, sProcessedFolder, true);
        }

        /// <summary>
        /// Only stores values; nothing resumes here. iFileNameNumberStart receives the next unused
        /// number and iCount the photos done. For example, starting at 1 with two successes stores
        /// 3.
        /// </summary>
        private static void BatchProcessSetting(string sIncomingPhotosFolder, bool bOutputToFile,
            string sFileType, bool bFileNameOriginal, bool bFileNameNumbered, int iFileNameNumberStart,
            string sFileNamePrefix, string sFileNameSuffix, string sSaveToFolder, bool bOutputToPrinter,
            string sBatchMethod, int iBatchMethodQty, string sFiles,
            int iCount, string sFileName, bool bAutoPause)
        {
            sBIncomingPhotosFolder = sIncomingPhotosFolder;
            bBOutputToFile = bOutputToFile;
            sBFileType = sFileType;
            bBFileNameOriginal = bFileNameOriginal;
            bBFileNameNumbered = bFileNameNumbered;
            iBFileNameNumberStart = iFileNameNumberStart;

            sBFileNamePrefix = sFileNamePrefix;
            sBFileNameSuffix = sFileNameSuffix;
            sBSaveToFolder = sSaveToFolder;
            bBOutputToPrinter = bOutputToPrinter;
            sBBatchMethod = sBatchMethod;
            iBBatchMethodQty = iBatchMethodQty;
            sBFiles = sFiles;
            iBFileCount = iCount;
            sBFileName = sFileName;
            bBAutoPause = bAutoPause;
        }
        #endregion

        /// <summary>
        /// Lists PNG files in the folder itself, not in subfolders, in no guaranteed order. Any
        /// failure, such as a missing folder or a null path, yields an empty array instead of an
        /// exception.
        /// </summary>
        public static string[] GetFiles(string sFolder)
        {
            string[] sFilesEmpty = new string[0];

            try
            {
                string[] files = Directory.GetFiles(sFolder, "*.png");
                return files.ToArray();
            }
            catch (Exception)
            {
            }

            return sFilesEmpty;
        }

        /// <summary>
        /// Thin wrapper whose result tells GoProcess whether sFileName was set on this pass. In
        /// free-file mode it is true even when every file was locked and the name is empty.
        /// </summary>
        private static bool ContinueProcessFile(string sFolder, ref string sFileName,
            ref int iTotalFiles, bool bMustBeInSelected, string[] sSelectedFiles)
        {
            bool bContinue = false;

            bContinue = HasFile(sFolder, ref sFileName, ref iTotalFiles, bMustBeInSelected, sSelectedFiles);

            return bContinue;
        }

        /// <summary>
        /// Sets both shared flags: ProcessStop(true, true) pauses and ProcessStop(true, false)
        /// stops. Because the flags are static, this reaches every hot-folder thread.
        /// </summary>
        public static void ProcessStop(bool bStop, bool bPause)
        {
            bProcessStop = bStop;
            bProcessPause = bPause;
        }

        /// <summary>
        /// Refreshes iTotalFiles from a new listing and picks a name. In selection mode it takes
        /// the first listed file whose full path appears exactly in sSelectedFiles, and returns
        /// false when none does, leaving sFileName unchanged. Otherwise it takes the first unlocked
        /// file and returns true even if that name is empty. A missing folder returns false without
        /// touching iTotalFiles.
        /// </summary>
        private static bool HasFile(string sFolder, ref string sFileName, ref int iTotalFiles,
            bool bMustBeInSelected, string[] sSelectedFiles)
        {
            bool bContinue = false;

            if (Directory.Exists(sFolder))
            {
                string[] sFiles = GetFiles(sFolder);

                iTotalFiles = sFiles.Length;

                if (sFiles.Length > 0)
                {
                    if (bMustBeInSelected)
                    {
                        foreach (string sFile in sFiles)
                        {
                            bContinue = Array.IndexOf(sSelectedFiles, sFile) >= 0;
                            if (bContinue)
                            {
                                sFileName = sFile;
                                break;
                            }
                        }
                    }
                    else
                    {
                        sFileName = GetFreeFile(sFiles);
                        bContinue = true;
                    }
                }
            }

            return bContinue;
        }

        /// <summary>
        /// Returns the first listed file that can be opened exclusively, or an empty string when
        /// every file is in use.
        /// </summary>
        private static string GetFreeFile(string[] sFiles)
        {
            string sFileName = "";
            
            foreach (string sFile in sFiles)
            {
                FileInfo file = new FileInfo(sFile);
                bool bLocked = IsFileLocked(file);
                if (bLocked == false)
                {
                    sFileName = sFile;
                    break;
                }
            }

            return sFileName;
        }

        /// <summary>
        /// A file removed after the listing raises FileNotFoundException, which is an IOException,
        /// so it also counts as locked. The probe handle is closed in finally before the caller
        /// opens the file.
        /// </summary>
        private static bool IsFileLocked(FileInfo file)
        {
            FileStream stream = null;

            try
            {
                // Opening with FileShare.None fails with an IOException while any other handle is
                // open; a file this process may not write to is skipped the same way.
                stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            }
            catch (IOException)
            {
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                stream.Close();
            }

            return false;
        }
    }
}
