/*
 * Turns a photo and a foreground mask into a layered 3D scene and exports rendered views of it.
 * LoadImage scales the photo to W_ by H_. Calculate_3D derives the per-pixel Map from the mask's
 * alpha (patches, distance to the mask edge, elevation) and builds a backdrop with the foreground
 * painted out. Display_3D turns these into a curved backdrop strip and a raised foreground grid
 * for the renderer. W_, H_, Map, TheModel, tX and tY are shared by these steps, so PhotoPop_Load
 * must run before LoadImage. Export3D renders camera positions to numbered files, then may combine
 * them into an AVI, an interlaced print, a GIF or a copy set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Threading;

namespace PhotoPop
{
    /// <summary>
    /// One entry of Map per pixel of the segmented image, indexed [column, line]; CalculatePatchMap
    /// resets all four fields before the later passes fill them in.
    /// </summary>
    public struct MapPix
    {
        /// <summary>
        /// Label of the 4-connected region of pixels that share bFore with this one; -1 means not
        /// yet labelled.
        /// </summary>
        public int iPatch;
        /// <summary>
        /// Elevation from CalculateElevation: 0 for background, and from 1 up to the bevel depth
        /// for foreground; BuildForegroundModel negates it for the vertex z.
        /// </summary>
        public int z;
        /// <summary>
        /// Distance, in 4-neighbour steps, to the nearest mask-edge or image-border pixel, which
        /// hold 0; -1 until the innerness pass reaches the pixel.
        /// </summary>
        public int into;
        /// <summary>
        /// True when the segmented pixel's alpha byte is nonzero.
        /// </summary>
        public bool bFore;
    }

    public partial class PhotoPop : Form
        {
        /// <summary>
        /// Relative to the process working directory. The default photo, the default segmentation
        /// and the fallback backdrop are all read from here, which is why OpenFileDialogGraphic
        /// restores the directory.
        /// </summary>
        private const string FILE_DIR = "./Pictures";

        /// <summary>
        /// Loaded in PhotoPop_Load and replaced by a clone whenever the settings form reports a
        /// change; nearly every calculation reads it directly.
        /// </summary>
        private AppConfig Conf = new AppConfig();

        /// <summary>
        /// Photo loaded by LoadPhoto. Its base name also names the GIF and the interlaced print,
        /// even after another photo is picked with the button.
        /// </summary>
        public string sPhotoFile = "";
        /// <summary>
        /// Mask image, read only when the loaded photo path equals DefaultPhotoFile.
        /// </summary>
        public string sSegmentedFile = "";
        /// <summary>
        /// Output folders for the interlaced print, the 3DTV copies and the GIF. An empty value
        /// means the default pictures folder, and each save overwrites the field with the path
        /// VerifyOrCreateDirectory returned.
        /// </summary>
        public string sDir3DPrint = "";
        public string sDir3DTV = "";
        public string sDirGif = "";
        /// <summary>
        /// Used as the backdrop file when bIncTemplate is set. It is also the bottom layer of the
        /// interlaced print, whose top layer is read from the same name with ".fg" appended.
        /// </summary>
        public string sTemplateFileName = "";
        /// <summary>
        /// Export3D scans these three strings for the substrings JPG, GIF and 3DTV to decide which
        /// combined outputs to make; the first string containing a code also supplies that output's
        /// parameters.
        /// </summary>
        public string sCommand1 = "";
        public string sCommand2 = "";
        public string sCommand3 = "";

        /// <summary>
        /// Set in PhotoPop_Load to the output root and in Export3D to a subfolder named after the
        /// loaded file; the numbered view files and the AVI are written here.
        /// </summary>
        private string m_OutputDir = "";        
        private string DefaultPhotoFile;
        private string DefaultSegmentedFile;
        /// <summary>
        /// When true, LoadPhoto exports right after loading, with no button press.
        /// </summary>
        public bool bAutoOutput;
        /// <summary>
        /// Only with this set does a non-empty sTemplateFileName replace the configured backdrop in
        /// PhotoPop_Load.
        /// </summary>
        bool bIncTemplate;

        // Printer settings
        public const int DEF_PRINTER_RESOLUTION_X = 600;
        /// <summary>
        /// InterlacedBitmap divides the corrected printer resolution by these, so the enlarge
        /// factors stay 1 unless a resolution changes; SaveToJPGInterlaced stamps the print with
        /// one more than each.
        /// </summary>
        public const int DEF_PRINTER_RESOLUTION_Y = 600;


        // Screen printing image size (Order : Height x Width )
        // PixelsPerInch * iLengthInInche = (iWidth)
        // Where : PixelsPerInch = PrinterResolutionX * ScreenSize / ScreenMesh(LPI) 
        private const int DEF_SIZE_4RIPHONECASE_WIDTH = 1347;       // 4R iPhone Case landscape
        /// <summary>
        /// In this pair the width is smaller than the height, and GetScreenSize returns (WIDTH,
        /// HEIGHT) for portrait, the reverse of every other product.
        /// </summary>
        private const int DEF_SIZE_4RIPHONECASE_HEIGHT = 2692;      // 4R iPhone Case landscape
        private const int DEF_SIZE_4x3_WIDTH = 2400;                // 4x3
        private const int DEF_SIZE_4x3_HEIGHT = 1800;               // 4x3
        private const int DEF_SIZE_325x4_WIDTH = 2400;              // 3.25 x 4
        private const int DEF_SIZE_325x4_HEIGHT = 1950;             // 3.25 x 4
        private const int DEF_SIZE_3R_WIDTH = 3000;                 // 3R or 89mm High X 127mm Wide
        private const int DEF_SIZE_3R_HEIGHT = 1800;                // 3R or 89mm High X 127mm Wide
        private const int DEF_SIZE_4R_WIDTH = 3598;                 // 4R or 102mm High X 152mm Wide
        private const int DEF_SIZE_4R_HEIGHT = 2392;                // 4R or 102mm High X 152mm Wide
        private const int DEF_SIZE_5R_WIDTH = 4201;                 // 5R or 127mm High X 178mm Wide
        private const int DEF_SIZE_5R_HEIGHT = 2995;                // 5R or 127mm High X 178mm Wide
        private const int DEF_SIZE_6R_WIDTH = 4794;                 // 6R or 152mm High X 203mm Wide
        private const int DEF_SIZE_6R_HEIGHT = 3598;                // 6R or 152mm High X 203mm Wide
        private const int DEF_SIZE_6R2D_WIDTH = 2400;               // 6R-2D 8in x 6in / 8 x 6
        private const int DEF_SIZE_6R2D_HEIGHT = 1800;              // 6R-2D 8in x 6in / 8 x 6
        private const int DEF_SIZE_7R_WIDTH = 5400;                 // 7R
        private const int DEF_SIZE_7R_HEIGHT = 4200;                // 7R
        private const int DEF_SIZE_8RPC_WIDTH = 3000;               // 8R thin and propice for phone case
        private const int DEF_SIZE_8RPC_HEIGHT = 2400;              // 8R thin and propice for phone case
        private const int DEF_SIZE_8R_WIDTH = 5668;                 // 203mm High X 254 mm Wide
        private const int DEF_SIZE_8R_HEIGHT = 4539;                // 203mm High X 254 mm Wide

        private const int DEF_SIZE_5ROFF_WIDTH = 4050;              
        private const int DEF_SIZE_5ROFF_HEIGHT = 3000;           
        
        private const int DEF_SIZE_8ROFF_WIDTH = 5850;              
        private const int DEF_SIZE_8ROFF_HEIGHT = 4800;           
        
        private const int DEF_SIZE_8x12_WIDTH = 7200;                // 8in x 12in
        private const int DEF_SIZE_8x12_HEIGHT = 4800;               // 8in x 12in
        
        private const int DEF_SIZE_11x14_WIDTH = 8400;               // 11in x 14in
        private const int DEF_SIZE_11x14_HEIGHT = 6600;              // 11in x 14in

        private const int DEF_SIZE_85x11_WIDTH = 3508;               //  8.5in x 11in
        private const int DEF_SIZE_85x11_HEIGHT = 2480;              //  8.5in x 11in

        private const int DEF_SIZE_KC_SMALL_WIDTH = 1500;            // KC Small
        private const int DEF_SIZE_KC_SMALL_HEIGHT = 954;            // KC Small
        private const int DEF_SIZE_KC_MEDIUM_WIDTH = 1654;           // KC Medium
        private const int DEF_SIZE_KC_MEDIUM_HEIGHT = 1063;          // KC Medium
        private const int DEF_SIZE_KC_LARGE_WIDTH = 1728;            // KC Large
        private const int DEF_SIZE_KC_LARGE_HEIGHT = 1200;           // KC Large
        private const int DEF_SIZE_BT_SMALL_WIDTH = 1950;            // BT Small
        private const int DEF_SIZE_BT_SMALL_HEIGHT = 1200;           // BT Small
        private const int DEF_SIZE_BT_MEDIUM_WIDTH = 2100;          // BT Medium
        private const int DEF_SIZE_BT_MEDIUM_HEIGHT = 1200;         // BT Medium
        private const int DEF_SIZE_BT_LARGE_WIDTH = 2124;           // BT Large
        private const int DEF_SIZE_BT_LARGE_HEIGHT = 1284;          // BT Large
        private const int DEF_SIZE_8IN_WIDTH = 4800;                // 8in.(W) x 0.75in.(H)
        private const int DEF_SIZE_8IN_HEIGHT = 636;                // 8in.(W) x 0.75in.(H)
        private const int DEF_SIZE_12IN_WIDTH = 7350;               // 12in.(W) x 0.75in.(H)
        private const int DEF_SIZE_12IN_HEIGHT = 675;               // 12in.(W) x 0.75in.(H)

        private static string sDivider = "_";
        /// <summary>
        /// The first character of sDivider splits an interlace command string into its fields in
        /// GetParametersInterlace.
        /// </summary>
        private char sSeparator = sDivider[0];

        /// <summary>
        /// ImageNew stores every bitmap it creates here before returning it, so the last resized
        /// image also stays reachable through this static field.
        /// </summary>
        private static Bitmap bmNew = null;

        /// <summary>
        /// Only builds the controls. Nothing is loaded until the Load and Shown events fire or Run
        /// is called.
        /// </summary>
        public PhotoPop()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Working image size, set by LoadImage after the Output_Size limit. Map, the meshes, the
        /// watermark and the export sizes all follow these rather than the file's own size.
        /// </summary>
        int H_;
        int W_;
        /// <summary>
        /// The photo scaled to W_ by H_. It seeds the backdrop fill and is handed to the
        /// segmentation and settings forms.
        /// </summary>
        Image ResizedIm;
        /// <summary>
        /// Foreground mask image: pixels with nonzero alpha count as foreground in
        /// CalculatePatchMap.
        /// </summary>
        Image SegmentedIm;
        /// <summary>
        /// Texture of the backdrop mesh; null for the Colored and Transparent backdrop modes.
        /// </summary>
        Image BackdropIm;
        /// <summary>
        /// Export3D swaps SegmentedIm in as the texture while rendering views and puts this one
        /// back afterwards, so the exported views carry no watermark.
        /// </summary>
        Image SegmentedWmIm;    // Watermarked

        /// <summary>
        /// Original control sizes, captured in PhotoPop_Load before any photo shrinks the controls.
        /// LoadImage fits each image inside these, so they must be read first.
        /// </summary>
        Size FullSizePhoto;
        Size FullSizeSegment;
        Size FullSizeBackdrop;
        Size FullSizeView;

        /// <summary>
        /// True while BackdropIm holds a hole-filled copy for the current photo and mask, which
        /// lets CreateBackdrop skip the fill.
        /// </summary>
        bool m_ShadowHoleFilled;

        /// <summary>
        /// Indexed [column, line] and sized from SegmentedIm. HideObject_1 walks its storage
        /// linearly, so it must be exactly W_ by H_.
        /// </summary>
        MapPix [,] Map;
        /// <summary>
        /// Pixel count per patch label, allocated for the worst case of one patch per pixel.
        /// </summary>
        int[] PatchSize;
        int nbPatches;
        /// <summary>
        /// Distance the camera is moved toward the scene. It is set in BuildBackdropModel and
        /// subtracted again in Display_3D.
        /// </summary>
        double m_zCloser;

        Exception m_LoadException;

        /// <summary>
        /// A single mesh buffer reused for both meshes. Each Build...Model call clears it, so its
        /// contents must reach dxCtrl.BuildDXModel before the next build.
        /// </summary>
        CR.Model TheModel = new CR.Model();
        /// <summary>
        /// Non-null only while the modeless settings window is open.
        /// </summary>
        SettingsForm m_SettingsForm;
        /// <summary>
        /// Texture coordinates, one pair per vertex of TheModel.listPnt, rebuilt with each mesh.
        /// </summary>
        double[] tX;
        double[] tY;

        /// <summary>
        /// Animation position and per-tick step; the sign of vStep flips at each end of the
        /// configured range.
        /// </summary>
        double vStep = 0.25;
        double vCurr;

        /// <summary>
        /// CheckCommands sets these again on every export before they are read, so their initial
        /// values never decide an output.
        /// </summary>
        bool bInterlace = true;

        bool b3DTVCreate = false;
        bool bGifCreate = false;

        /// <summary>
        /// Order matters here. The control sizes must be captured before LoadImage shrinks the
        /// controls, and the configuration must be loaded before the template override and before
        /// the output folder is resolved from it.
        /// </summary>
        private void PhotoPop_Load()
        {
            FullSizePhoto = pictureBoxPhoto.Size;
            FullSizeSegment = pictureBoxSegment.Size;
            FullSizeBackdrop = box2.Size;
            FullSizeView = dxCtrl.Size;

            Conf.Load(false);

            if ((bIncTemplate) && (sTemplateFileName != ""))
            {
                Conf.Backdrop_Mode = BgMode.OtherIm;
                Conf.Backdrop_File = sTemplateFileName;
            }

            // LoadImage compares the loaded path with this string exactly, so the default mask is
            // used only when this same relative path is passed.
            DefaultPhotoFile = FILE_DIR + "/Def_Photo.jpg";
            DefaultSegmentedFile = FILE_DIR + "/Def_Segmented.png";

            dxCtrl.InitializeDXDevice();
            dxCtrl.m_bDragEnabled = true;
            // Called with an empty job name, so the result ends in a slash; Export3D resolves it
            // again with the loaded file's name.
            m_OutputDir = VerifyOrCreateDirectory(Conf.Output_Folder, "");
        }

        /// <summary>
        /// Loads sPhotoFile and, in auto-output mode, exports straight after. It is called from the
        /// Shown handler or from Run.
        /// </summary>
        public void LoadPhoto()
        {
            LoadImage(sPhotoFile);

            if (bAutoOutput)
            {
                Export3D();
            }
        }

        private void PhotoPop_Load(object sender, EventArgs e)
        {
            PhotoPop_Load();
        }

        /// <summary>
        /// The photo is loaded on Shown, after Load has captured the original control sizes.
        /// </summary>
        private void PhotoPop_Shown(object sender, EventArgs e)
        {
            LoadPhoto();
        }

        /// <summary>
        /// Performs the Load and Shown steps directly, in the same order, without waiting for those
        /// events.
        /// </summary>
        public void Run()
        {
            PhotoPop_Load();
            LoadPhoto();
        }

        /// <summary>
        /// Scales the photo so that neither side exceeds Conf.Output_Size while keeping the aspect
        /// ratio. It then sets up the mask, resizes the preview controls and runs the whole 3D
        /// pipeline.
        /// </summary>
        public void LoadImage(string fileName)
        {
            Image im0 = ImageFromFileNoLock(fileName);

            H_ = im0.Height;
            W_ = im0.Width;

            if (Conf.Output_SameSize == false)
            {
                // The ratio is taken from the original size, so the second clamp keeps the aspect.
                // For 3000x4000 and a limit of 1000, the width clamp gives 1000x1333 and the
                // height clamp then gives 750x1000. A 4000x3000 photo becomes 1000x750 after the
                // first clamp alone.
                float ratio = (float)W_ / H_;

                if (W_ > Conf.Output_Size)
                {
                    W_ = Conf.Output_Size;
                    H_ = (int)(Conf.Output_Size / ratio);
                }

                if (H_ > Conf.Output_Size)
                {
                    H_ = Conf.Output_Size;
                    W_ = (int)(Conf.Output_Size * ratio);
                }
            }

            ResizedIm = new Bitmap(im0, W_, H_);

            // Only the default photo comes with a ready mask file, which is resized to the working
            // size if it differs. Any other photo uses a copy of itself as the mask, so every
            // pixel with nonzero alpha counts as foreground until the user segments.
            if (fileName == DefaultPhotoFile)
            {
                SegmentedIm = ImageFromFileNoLock(sSegmentedFile);

                if ((SegmentedIm.Width != W_) || (SegmentedIm.Height != H_))
                {
                    SegmentedIm = SegmentationForm.ResizeImage(SegmentedIm, W_, H_);
                }
            }
            else
            {
                SegmentedIm = new Bitmap(im0, W_, H_);
            }

            // Each preview keeps the photo's aspect inside its original box; a 4000x3000 photo in
            // a 160x160 box becomes 160x120.
            pictureBoxPhoto.Size = ResizeAccordingToRatio(FullSizePhoto, im0.Size);
            pictureBoxSegment.Size = ResizeAccordingToRatio(FullSizeSegment, im0.Size);
            box2.Size = ResizeAccordingToRatio(FullSizeBackdrop, im0.Size);

            dxCtrl.Size = ResizeAccordingToRatio(FullSizeView, im0.Size);

            // Keeps the Animate checkbox at the bottom edge of the resized render view.
            AnimateCtrl.Top = dxCtrl.Top + dxCtrl.Height - AnimateCtrl.Height;

            // im0 is disposed only after its size has been read for the control sizes above.
            im0.Dispose();

            pictureBoxPhoto.Image = ResizedIm;
            pictureBoxPhoto.Refresh();

            pictureBoxSegment.Image = SegmentedIm;
            pictureBoxSegment.Refresh();

            // Forces CreateBackdrop to refill the backdrop from the new photo.
            m_ShadowHoleFilled = false;

            Calculate_3D();

            Display_3D(true);

            // Export3D names its output subfolder after this, so the subfolder follows the last
            // loaded file.
            m_LoadedFileBaseName = Path.GetFileNameWithoutExtension(fileName);
        }

        /// <summary>
        /// The steps are ordered by what they read. CalculatePatchMap creates Map and sets bFore,
        /// the innerness pass needs bFore, elevation needs the innerness, and the backdrop fill
        /// needs both innerness and bFore.
        /// </summary>
        private void Calculate_3D()
        {
            SegmentedWmIm = Watermark(ref SegmentedIm, Conf.Scene_WmFrame, Conf.Scene_WmLabel);

            CalculatePatchMap();

            GetRidOfSmallPatches();

            CalculateInnernessMapFast();

            CalculateElevation();

            CreateBackdrop(Conf.Backdrop_Mode, Conf.Backdrop_File);
        }

        /// <summary>
        /// Returns a new image and leaves the source untouched; the ref parameter is never
        /// reassigned. Optional frames and an optional 16-pixel grid are drawn over a copy. For any
        /// non-empty text, including "grid", the watermark image resource is drawn as well. The
        /// text itself is not drawn.
        /// </summary>
        private Image Watermark(ref Image image, bool bFrame, string text)
        {
            SolidBrush myBrush = new SolidBrush(Color.Crimson);
            Pen myPen = new Pen(myBrush);
            Font myFont = new Font("Arial", 16);
            Rectangle rect = new Rectangle(); 
            
            rect.Width = W_;
            rect.Height = H_;

            Image imageW = LORSARA.Properties.Resources.Watermark;

            Image imageNew = new Bitmap(image);

            Graphics formGraph = Graphics.FromImage(imageNew);

            formGraph.DrawImage(image, 0, 0, W_, H_);

            if (bFrame == true)
            {
                // Draws three nested frames inset by 0, 5 and 10 percent, each two pixels thick.
                // For 1000x750 the first frame starts at (0,0) and (1,1). The second starts at
                // (50,37) with size 900x676, and the third at (100,75) with size 800x600.
                for (int i = 0; i < 3; i++)
                {
                    double percent = 0.05 * i;
                    int horiz = (int)(W_ * percent);
                    int vert = (int)(H_ * percent);
                    for (int j = 0; j < 2; j++)
                    {
                        formGraph.DrawRectangle(myPen, horiz+j, vert+j, W_ - 2 * (horiz+j), H_ - 2 * (vert+j));
                    }
                }
            }

            if (text == "grid")
            {
                for (int i = 0; i < W_; i += 16)
                {
                    formGraph.DrawLine(myPen, i, 0, i, H_ - 1);
                }

                for (int i = 0; i < H_; i += 16)
                {
                    formGraph.DrawLine(myPen, 0, i, W_ - 1, i);
                }
            }

            if (text != "")
            {
                // The watermark spans 30 percent of the width with its own aspect ratio. It starts
                // 10 percent from the left, with its bottom edge at 90 percent of the height. For
                // 1000x750 it is 300 pixels wide at x = 100 and ends at y = 675.
                int sPicWidth = (int)(0.30 * imageNew.Width);
                int sPicHeight = ((sPicWidth * imageW.Height) / imageW.Width);

                int left = (int)(0.1 * imageNew.Width);
                int top = (int)(0.9 * imageNew.Height - sPicHeight);

                formGraph.DrawImage(imageW, new Rectangle(left, top, sPicWidth, sPicHeight));
            }

            formGraph.Dispose();
            myFont.Dispose();
            myPen.Dispose();
            myBrush.Dispose();
            return imageNew;
        }

        /// <summary>
        /// Labels 4-connected regions of equal bFore by flood fill. From each unlabelled pixel in
        /// raster order a frontier (the B arrays) grows. Its pixels are counted into PatchSize and
        /// copied to the A arrays, and every unlabelled same-kind neighbour of A becomes the next
        /// frontier. A neighbour is labelled when it is queued, so no pixel is queued twice and a
        /// frontier never holds more than W*H entries. A 3x1 row with alpha 0, 255, 0 gives three
        /// patches of size 1.
        /// </summary>
        private unsafe void CalculatePatchMap()
        {
            int W = SegmentedIm.Width;
            int H = SegmentedIm.Height;

            BitmapData bmpData = ((Bitmap)SegmentedIm).LockBits(
                new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            byte* pix = AddPix(0, 0, ref bmpData);
            Map = new MapPix[W, H];
            int iLine;
            int iCol;

            // Mark pixels as non patched
            for (iLine = 0; iLine < H; iLine++)
            {
                // The row start is recomputed from Stride on every line rather than assuming that
                // rows are contiguous.
                pix = AddPix(0, iLine, ref bmpData);

                for (iCol = 0; iCol < W; iCol++)
                {
                    Map[iCol, iLine].iPatch = -1;
                    Map[iCol, iLine].z = 0;
                    Map[iCol, iLine].into = -1;
                    // Byte 3 of a 32bpp ARGB pixel is alpha, since GDI+ stores the channels in B,
                    // G, R, A order.
                    Map[iCol, iLine].bFore = pix[3] == 0 ? false : true;
                    pix += 4;
                }
            }

            PatchSize = new int[W * H];
            nbPatches = 0;

            // Detect one patch from left-up corner
            int[] iLineA = new int[W * H];
            int[] iColA = new int[W * H];
            int cnt;
            int[] iLineB = new int[W * H];
            int[] iColB = new int[W * H];
            int cpt;
            int iPatch = -1;

            for (int yOrg = 0; yOrg < H; yOrg++)
            {
                for (int xOrg = 0; xOrg < W; xOrg++)
                {
                    if (Map[xOrg, yOrg].iPatch == -1)
                    {
                        iPatch++;
                        iColB[0] = xOrg;
                        iLineB[0] = yOrg;
                        cpt = 1;

                        int cntLoop = -1;
                        while (cpt != 0)
                        {
                            cntLoop++;

                            for (int k = cpt - 1; k >= 0; k--)
                            {
                                int i = iLineB[k];
                                int j0 = iColB[k];

                                Map[j0, i].iPatch = iPatch;
                                // Counting happens only here, when a pixel leaves the frontier, so
                                // each pixel adds exactly one to its patch's size.
                                PatchSize[iPatch]++;

                                iLineA[k] = iLineB[k];
                                iColA[k] = iColB[k];
                            }

                            cnt = cpt;

                            cpt = 0;

                            for (int j = cnt - 1; j >= 0; j--)
                            {
                                int i = iLineA[j];
                                int col = iColA[j];

                                for (int k = 0; k < 4; k++)
                                {
                                    int iTry, jTry;

                                    if (k == 0) { iTry = i - 1; jTry = col; }
                                    else if (k == 1) { iTry = i + 1; jTry = col; }
                                    else if (k == 2) { iTry = i; jTry = col + 1; }
                                    else /*k==3*/ { iTry = i; jTry = col - 1; }

                                    if ((iTry >= 0) && (iTry < H) && (jTry >= 0) && (jTry < W))
                                    {
                                        // Neighbours are compared with the seed pixel, so every
                                        // pixel of a patch has the same bFore as its seed.
                                        bool bNeighbourSame = Map[jTry, iTry].bFore == Map[xOrg, yOrg].bFore;
                                        bool bNeighbourAlreadyPatched = Map[jTry, iTry].iPatch != -1;

                                        if (bNeighbourSame && !bNeighbourAlreadyPatched)
                                        {
                                            iLineB[cpt] = iTry;
                                            iColB[cpt] = jTry;
                                            cpt++;

                                            Map[jTry, iTry].iPatch = iPatch;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }
            }

            nbPatches = iPatch - 1;

            ((Bitmap)SegmentedIm).UnlockBits(bmpData);
            pictureBoxSegment.Image = SegmentedIm;
        }


        private unsafe byte* AddPix(int iCol, int iLine, ref BitmapData BmpData)
        {
            if (BmpData.PixelFormat == PixelFormat.Format16bppGrayScale)
                return (Byte*)BmpData.Scan0 + iLine * BmpData.Stride + iCol * 2;
            else if (BmpData.PixelFormat == PixelFormat.Format24bppRgb)
                return (Byte*)BmpData.Scan0 + iLine * BmpData.Stride + iCol * 3;
            else
                return (Byte*)BmpData.Scan0 + iLine * BmpData.Stride + iCol * 4;
        }

        /// <summary>
        /// Merges patches of at most W_*H_/1000 pixels (750 for 1000x750) into a larger one. Pixels
        /// are visited in raster order, and each small-patch pixel is relabelled to the last large
        /// patch met so far, not necessarily the largest. Small-patch pixels before the first large
        /// one keep their label. Only iPatch and PatchSize change; bFore stays as it was, so
        /// innerness, elevation and the backdrop fill still follow the alpha mask.
        /// </summary>
        private void GetRidOfSmallPatches()
        {
            int iPatchLargest = -1;
            int MinimumSize = (W_ * H_) / 1000;

            for (int i = 0; i < H_; i++)
            {
                for (int j = 0; j < W_; j++)
                {
                    int patch = Map[j, i].iPatch;

                    if (PatchSize[patch] > MinimumSize)
                    {
                        iPatchLargest = patch;
                    }
                    else if (iPatchLargest >= 0)
                    {
                        Map[j, i].iPatch = iPatchLargest;
                        PatchSize[patch]--;
                        PatchSize[iPatchLargest]++;
                    }
                }
            }
        }


        /// <summary>
        /// Computes the same distance layers as CalculateInnernessMapFast, but by repeated sweeps
        /// over the whole map. Sweep n gives layer n to every unset pixel beside a layer n-1 pixel,
        /// and the loop ends after a sweep that sets nothing. This costs one full-map sweep per
        /// layer.
        /// </summary>
        private void CalculateInnernessMap()
        {
            int W = SegmentedIm.Width;
            int H = SegmentedIm.Height;

            int iLoop, i, j;
            bool bFg0, bFg;
            bool bLoopOn;
            int k0;
            int j1, k1;

            for (i = 0; i < H; i++)
            {
                for (j = 0; j < W; j++)
                {
                    if ((i == 0) || (j == 0) || (j == (W - 1)) || (i == (H - 1)))
                    {
                        Map[j, i].into = 0;
                    }
                    else
                    {
                        for (k0 = 0; k0 < 4; k0++)
                        {
                            j1 = 0; k1 = 0;

                            if (k0 == 0) { k1 = j + 1; j1 = i; }
                            if (k0 == 1) { k1 = j - 1; j1 = i; }
                            if (k0 == 2) { k1 = j; j1 = i + 1; }
                            if (k0 == 3) { k1 = j; j1 = i - 1; }

                            if (Map[j, i].bFore != Map[k1, j1].bFore)
                            {
                                Map[j, i].into = 0;
                            }
                        }
                    }
                }
            }

            iLoop = 0;

            bLoopOn = true;

            while(bLoopOn)
            {
                bLoopOn = false;

                iLoop++;

                // Here i runs over columns and j over lines, the reverse of the seeding loop
                // above. The image border is skipped because it already holds 0.
                for (i = 1; i < W - 1; i++)
                {
                    for (j = 1; j < H - 1; j++)
                    {
                        bFg = Map[i, j].into == -1;

                        bFg0 = false;

                        bFg0 |= Map[i - 1, j].into == (iLoop - 1);
                        bFg0 |= Map[i + 1, j].into == (iLoop - 1);
                        bFg0 |= Map[i, j-1].into == (iLoop - 1);
                        bFg0 |= Map[i, j+1].into == (iLoop - 1);

                        if (bFg0)
                        {
                            if (bFg)
                            {
                                Map[i, j].into = iLoop;
                                bLoopOn = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Breadth-first version of the innerness pass. Every image-border pixel, and every pixel
        /// with a 4-neighbour of the other kind, starts at 0, on both sides of the mask edge. Each
        /// wave then gives unset 4-neighbours the current value plus 1. A foreground disc thus gets
        /// 0 on its rim and rising values toward its centre, and background pixels count up away
        /// from the edge in the same way.
        /// </summary>
        private void CalculateInnernessMapFast()
        {
            // Calculate pixel innerness 
            int W = SegmentedIm.Width;
            int H = SegmentedIm.Height;

            int[] iLoopArray = new int[W*H];
            int[] iLoopArray2 = new int[W * H];
            int iLoop2;

            int[] iLineArray = new int[W * H];
            int[] iColArray = new int[W * H];
            int iPixelsToCheck = 0;

            for (int line = 0; line < H; line++)
            {
                for (int col = 0; col < W; col++)
                {
                    if ((line == 0) || (col == 0) || (col == (W - 1)) || (line == (H - 1)))
                    {
                        Map[col, line].into = 0;

                        iLineArray[iPixelsToCheck] = line;
                        iColArray[iPixelsToCheck] = col;
                        iPixelsToCheck++;
                    }
                    else
                    {
                        for (int neig = 0; neig < 4; neig++)
                        {
                            int lineTry = 0, colTry = 0;
                            if (neig == 0) { colTry = col + 1; lineTry = line; }
                            if (neig == 1) { colTry = col - 1; lineTry = line; }
                            if (neig == 2) { colTry = col; lineTry = line + 1; }
                            if (neig == 3) { colTry = col; lineTry = line - 1; }

                            if (Map[col, line].bFore != Map[colTry, lineTry].bFore)
                            {
                                Map[col, line].into = 0;

                                // A pixel with several differing neighbours is listed once per
                                // such neighbour. The repeat entries expand to nothing, because
                                // the first copy has already set their neighbours.
                                iLineArray[iPixelsToCheck] = line;
                                iColArray[iPixelsToCheck] = col;
                                iPixelsToCheck++;
                            }
                        }
                    }
                }
            }

            while (iPixelsToCheck > 0)
            {
                // The current frontier is copied out so that the seed arrays can collect the next
                // wave. iLoopArray holds columns and iLoopArray2 holds lines.
                for (int i = 0; i < iPixelsToCheck; i++)
                {
                    iLoopArray2[i] = iLineArray[i];
                    iLoopArray[i] = iColArray[i];
                }

                iLoop2 = iPixelsToCheck;

                iPixelsToCheck = 0;

                for (int j = 0; j < iLoop2; j++)
                {
                    int xy0 = iLoopArray[j];
                    int xy1 = iLoopArray2[j];

                    for (int i = 0; i < 4; i++)
                    {
                        int line = xy1;
                        int col = xy0;

                        // At the image edge the move is skipped, leaving line and col equal to the
                        // pixel itself, which the test below then ignores.
                        if ((i == 0) && (xy1 > 0)) { line = line - 1; }             // North 
                        if ((i == 1) && (xy0 < (W_ - 1))) { col = col + 1; }        // East
                        if ((i == 2) && (xy1 < (H_ - 1))) { line = line + 1; }      // South 
                        if ((i == 3) && (xy0 > 0)) { col = col - 1; }               // West 

                        if (((xy1 != line) || (xy0 != col)))
                        {
                            if (Map[col, line].into == -1)
                            {
                                Map[col, line].into = Map[xy0, xy1].into + 1;

                                iLineArray[iPixelsToCheck] = line;
                                iColArray[iPixelsToCheck] = col;
                                iPixelsToCheck++;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Turns innerness into height. Foreground z is 1 + into, capped at a depth picked by
        /// Scene_Bevel: 0 gives 1, 1 gives the larger side /80, 2 gives /40, and 3 or any other
        /// value gives /20. Background stays at 0. For 1000x750 at bevel 2 the cap is 25, so a rim
        /// pixel gets 1 and pixels 24 or more steps inside get 25. With bevel 1 and a largest side
        /// under 80 pixels the cap is 0, which leaves the foreground flat at z 0.
        /// </summary>
        private void CalculateElevation()
        {
            // Calculate pixel elevation
            int W = SegmentedIm.Width;
            int H = SegmentedIm.Height;

            int Level0 = W_ > H_ ? W_ : H_;

            int depth = Level0 / 20;            // Medium 

            if (Conf.Scene_Bevel == 0)          // Flat
                depth = 1;              
            if (Conf.Scene_Bevel == 1)          // Low
                depth = Level0 / 80;            
            if (Conf.Scene_Bevel == 2)          // Medium
                depth = Level0 / 40;
            if (Conf.Scene_Bevel == 3)          // Strong
                depth = Level0 / 20;

            // Translation animation always uses a flat foreground of height 1, whatever the bevel.
            if (Conf.Animation_Translation)
                depth = 1;

            for (int i = 0; i < H; i++)
            {
                for (int j = 0; j < W; j++)
                {
                    int z = 0;

                    if (Map[j, i].bFore)
                    {
                        z = 1 + Map[j, i].into;

                        if (z > depth) z = depth;
                    }
                    else
                    {
                        z = 0;
                    }

                    Map[j, i].z = z;
                }
            }
        }

        /// <summary>
        /// Builds BackdropIm for the chosen mode and shows it in the hidden box2 preview.
        /// </summary>
        private void CreateBackdrop(BgMode mode, string backdropFile)
        {
            switch (mode)
            {
                case BgMode.SameIm:
                    // The filled backdrop is cached until the segmentation or photo changes and
                    // m_ShadowHoleFilled is reset. A dimmed backdrop is not kept as the cache, so
                    // the next call fills and dims it afresh instead of dimming it again.
                    if ((BackdropIm == null) || (m_ShadowHoleFilled == false))
                    {
                        if (BackdropIm != null)
                            BackdropIm.Dispose();
                        // A fresh copy of the photo receives the fill; the previous backdrop is
                        // disposed first.
                        BackdropIm = new Bitmap(ResizedIm);

                        FillHolesInBackdrop();
                        m_ShadowHoleFilled = true;
                    }
                    if (Conf.Backdrop_Dim)
                    {
                        Image filledIm = BackdropIm;
                        BackdropIm = Dim(filledIm);
                        filledIm.Dispose();
                        m_ShadowHoleFilled = false;
                    }
                    break;

                case BgMode.OtherIm:
                    // The file is re-read, and dimmed if set, on every call. A load failure falls
                    // back to the default backdrop through ImageFromFileNoLock.
                    BackdropIm = ImageFromFileNoLock(backdropFile);
                    m_ShadowHoleFilled = false;

                    if (Conf.Backdrop_Dim)
                        BackdropIm = Dim(BackdropIm);
                    break;

                case BgMode.Colored:
                    BackdropIm = null;
                    break;

                case BgMode.Transparent:
                    BackdropIm = null;
                    break;
            }

            // Magenta marks the transparent mode; Export3D later turns magenta-like pixels of each
            // rendered view transparent.
            if (Conf.Backdrop_Mode == BgMode.Colored)
                this.box2.BackColor = Conf.Backdrop_Color;

            if (Conf.Backdrop_Mode == BgMode.Transparent)
                this.box2.BackColor = Color.Magenta;

            this.box2.Image = BackdropIm;
        }

        /// <summary>
        /// Paints the foreground out of the backdrop copy layer by layer. First the background
        /// pixels at distances 2, 1 and 0 from the edge are recoloured from the layer just outside
        /// them, so colour near the mask edge is replaced by colour from farther out. Then the
        /// foreground rim takes the average of its rim-background neighbours. Each deeper
        /// foreground layer averages the layer before it, until a pass writes nothing.
        /// </summary>
        public void FillHolesInBackdrop()
        {
            // copy foreground to back
            Graphics g = Graphics.FromImage(BackdropIm);
            // ResizedIm is drawn again at W_ by H_, so the fill works on the working-size photo.
            g.DrawImage(ResizedIm, 0, 0, W_, H_);
            g.Dispose();

            BitmapData bmpData = ((Bitmap)BackdropIm).LockBits(
                new Rectangle(0, 0, W_, H_), ImageLockMode.ReadWrite, BackdropIm.PixelFormat);

            HideObject_1(2, false, 3, false, bmpData);
            HideObject_1(1, false, 2, false, bmpData);
            HideObject_1(0, false, 1, false, bmpData);
            // If no foreground rim pixel has a background rim neighbour, for example when there is
            // no foreground, cnt is 0 and the inward loop is skipped.
            int cnt = HideObject_1(0, true, 0, false, bmpData);
            int loop2 = 1;

            // A foreground pixel away from the border has all four neighbours in the foreground,
            // one of them a layer shallower, so every nonempty layer gets written. The loop ends
            // at the first empty layer. A border foreground pixel with no background neighbour
            // keeps its own colour, and the layers inside it average from that colour.
            while (cnt > 0)
            {
                cnt = HideObject_1(loop2, true, loop2 - 1, true, bmpData);
                loop2++;
            }

            ((Bitmap)BackdropIm).UnlockBits(bmpData);

            this.box2.Image = BackdropIm;
        }

        /// <summary>
        /// Rewrites every pixel of the target kind and innerness to the mean colour of its 8
        /// neighbours of the source kind and innerness, and returns how many it wrote. A pixel with
        /// no such neighbour keeps its colour. In the calls above, target and source never overlap
        /// (they differ in innerness or kind). So pixels written in a pass are never read as
        /// sources in the same pass, and the scan order does not matter.
        /// </summary>
        public unsafe int HideObject_1(int innerTarget, bool bFgTarget, int innerSource, bool bFgSource, BitmapData bmpd)
        {
            int nbWrittenPixels = 0;
            int SrcCol;
            int SrcLine;
            int cntPixelsInGrid = -1;

            byte* gridPix;
            byte* gridSrc;

            cntPixelsInGrid = W_ * H_;
            // C# lays out Map[col, line] at col * H_ + line, so counting down from W_*H_ while col
            // and line count down visits the entries in step with the loops.
            fixed (MapPix* map = &Map[0, 0])
            {
                for (int col = W_-1; col >=0; col--)
                {
                    for (int line = H_-1; line >= 0; line--)
                    {
                        cntPixelsInGrid--;

                        if ((map[cntPixelsInGrid].bFore == bFgTarget) && (map[cntPixelsInGrid].into == innerTarget))
                        {
                            int r = 0, g = 0, b = 0;
                            int cnt = 0;

                            for (int k = 0; k < 8; k++)
                            {
                                SrcCol = 0;
                                SrcLine = 0;

                                if (k == 0){ SrcCol = col + 1; SrcLine = line; }
                                if (k == 1){ SrcCol = col - 1; SrcLine = line; }
                                if (k == 2){ SrcCol = col; SrcLine = line + 1; }
                                if (k == 3){ SrcCol = col; SrcLine = line - 1; }
                                if (k == 4){ SrcCol = col + 1; SrcLine = line + 1; }
                                if (k == 5){ SrcCol = col - 1; SrcLine = line - 1; }
                                if (k == 6){ SrcCol = col + 1; SrcLine = line - 1; }
                                if (k == 7){ SrcCol = col - 1; SrcLine = line + 1; }

                                if (SrcCol >= 0 && SrcCol < W_ && 
                                    SrcLine >= 0 && SrcLine < H_) 
                                {
                                    if (Map[SrcCol, SrcLine].bFore == bFgSource)
                                    {
                                        if (Map[SrcCol, SrcLine].into == innerSource)
                                        {
                                            cnt++;
                                            gridSrc = AddPix(SrcCol, SrcLine, ref bmpd);
                                            // The channels sit at offsets 2, 1 and 0 for R, G and
                                            // B, and alpha is left untouched. Three sources with
                                            // red 100, 110 and 120 give red 110.
                                            r += gridSrc[2];
                                            g += gridSrc[1];
                                            b += gridSrc[0];
                                        }
                                    }
                                }

                            }
                        
                            if (cnt > 0)
                            {
                                gridPix = AddPix(col, line, ref bmpd);
                                gridPix[2] = (Byte)(r / cnt);
                                gridPix[1] = (Byte)(g / cnt);
                                gridPix[0] = (Byte)(b / cnt);
                                nbWrittenPixels++;
                            }
                        }
                    }
                }
            }

            return nbWrittenPixels;
        }

        /// <summary>
        /// Moves each colour halfway toward its grey level: (200, 100, 0) has mean 100 and becomes
        /// (150, 100, 50). The result starts as a copy, so its alpha bytes are the source's.
        /// </summary>
        private unsafe Image Dim(Image im0)
        {
            int W = im0.Width;
            int H = im0.Height;
            PixelFormat pixFmt = ((Bitmap)im0).PixelFormat;

            Image im1 = new Bitmap(im0);

            BitmapData bmpData0 = ((Bitmap)im0).LockBits(
                            new Rectangle(0, 0, W, H), ImageLockMode.ReadOnly, pixFmt);

            BitmapData bmpData1 = ((Bitmap)im1).LockBits(
                            new Rectangle(0, 0, W, H), ImageLockMode.ReadWrite, pixFmt);

            for (int line = 0; line < H; line++)
            {
                for (int col = 0; col < W; col++)
                {
                    byte* pix0 = AddPix(col, line, ref bmpData0);

                    byte r = pix0[2];
                    byte g = pix0[1];
                    byte b = pix0[0];

                    int average = (r + g + b) / 3;
                    byte* pix1 = AddPix(col, line, ref bmpData1);
                    pix1[2] = (byte)((average + r) / 2);
                    pix1[1] = (byte)((average + g) / 2);
                    pix1[0] = (byte)((average + b) / 2);
                }
            }

            ((Bitmap)im0).UnlockBits(bmpData0);
            ((Bitmap)im1).UnlockBits(bmpData1);

            return im1;
        }

        /// <summary>
        /// Sends the backdrop mesh as model 1 with BackdropIm, then the foreground grid as model 0
        /// with the watermarked mask image. Each BuildDXModel call must follow its own build, since
        /// both builds overwrite TheModel, tX and tY. The camera is set last because
        /// BuildBackdropModel computes m_zCloser.
        /// </summary>
        public void Display_3D(bool bWM)
        {
            if (Conf.Backdrop_Mode == BgMode.Colored)
                dxCtrl.SetBackgroundColor(Conf.Backdrop_Color);
            else if (Conf.Backdrop_Mode == BgMode.Transparent)
                dxCtrl.SetBackgroundColor(Color.Magenta);
            else
                dxCtrl.SetBackgroundColor(Color.Gray);

            BuildBackdropModel();

            dxCtrl.SetPicture_im(1, BackdropIm);
            dxCtrl.BuildDXModel(1, TheModel, tX, tY);

            BuildForegroundModel();
            
            dxCtrl.SetPicture_im(0, SegmentedWmIm);
            dxCtrl.BuildDXModel(0, TheModel, tX, tY);

            double horiz_deg;
            double vertical_deg;
            double distanceCam = CalculateCameraDistance(false, out horiz_deg, out vertical_deg);

            dxCtrl.SetCamera(vertical_deg, distanceCam - m_zCloser);
        }

        /// <summary>
        /// Returns the distance at which the larger image side exactly fills the Scene_CameraAngle
        /// field of view, plus the horizontal and vertical angles this gives. For 1000x750 at 60
        /// degrees the distance is 500 / tan 30 = 866, the horizontal angle is 60 degrees and the
        /// vertical angle is 2 * atan(375 / 866) = 46.8 degrees.
        /// </summary>
        private double CalculateCameraDistance(bool bFullCoverage, out double camAngleHoriz_deg, out double camAngleVert_deg)
        {
            double angle = Radian(Conf.Scene_CameraAngle);

            double sceneMaxSize = W_ > H_ ? W_ : H_;

            double sceneRealSize = 1.0;

            double distanceCam = sceneMaxSize * sceneRealSize / 2.0 / Math.Tan(angle / 2.0);
            camAngleHoriz_deg = 2.0 * Math.Atan(W_ * sceneRealSize / 2.0 / distanceCam);
            camAngleVert_deg = 2.0 * Math.Atan(H_ * sceneRealSize / 2.0 / distanceCam);

            camAngleHoriz_deg = Degree(camAngleHoriz_deg);
            camAngleVert_deg = Degree(camAngleVert_deg);

            return distanceCam;
        }

        private double Radian(double degrees)
        {
            return (degrees) * Math.PI / 180.0;
        }

        private double Degree(double radians)
        {
            return (radians) * 180.0 / Math.PI;
        }

        /// <summary>
        /// Builds the backdrop as a strip of 12 columns by 2 rows, with its middle d = W_ *
        /// Scene_BdDepth / 100 behind the photo plane. Its width comes from the animation range.
        /// Transparent and Colored modes leave TheModel empty.
        /// </summary>
        private void BuildBackdropModel()
        {
            TheModel.Init();

            if (Conf.Backdrop_Mode == BgMode.Transparent)
                return;

            if (Conf.Backdrop_Mode == BgMode.Colored)
                return;

            for (int i = 0; i < 12 * 2; i++)
                TheModel.listPnt.Add(new CR.Model.Pxyz(0.0, 0.0, 0.0, 0));

            for (int i = 0; i < 11 * 2; i++)
                TheModel.listTri.Add(new CR.Model.Tri(0, 0, 0));

            tX = new double[12 * 2];
            tY = new double[12 * 2];

            double vert_deg;
            double horiz_deg;
            double distanceCam = CalculateCameraDistance(true, out horiz_deg, out vert_deg);

            // Camera distance setting 1 or 2 moves the camera 5 or 10 percent closer. The backdrop
            // depth grows by the same amount, so the backdrop's distance from the camera stays
            // unchanged.
            m_zCloser = 0;
            if (Conf.Scene_CameraDistance == 1)
                m_zCloser = distanceCam * 0.05;
            if (Conf.Scene_CameraDistance == 2)
                m_zCloser = distanceCam * 0.10;

            double d = W_ * Conf.Scene_BdDepth / 100.0;
            double offset0 = 0;
            double newHorizAngle_rad = 0;

            distanceCam -= m_zCloser;
            d += m_zCloser;

            if (Conf.Animation_Translation)
            {
                // Translation: a radius of 100 * W_ makes the arc nearly flat at depth d. The
                // half-width is W_/2 plus the larger of |XFrom| and |XTo|, taken as a percentage
                // of W_ and scaled by (distanceCam + d) / distanceCam for perspective. W_ = 1000
                // with a range of -20 to 20 gives 700 before scaling.
                offset0 = W_ * 100.0;
                double from = Conf.Animation_XFrom;
                double to = Conf.Animation_XTo;

                if ((Conf.Animation_XFrom < 0))
                    from = -Conf.Animation_XFrom;

                if ((Conf.Animation_XTo < 0))
                    to = -Conf.Animation_XTo;

                double extra_widthCm = from <= to ? to : from;

                extra_widthCm = W_ / 2 + extra_widthCm * W_ / 100.0;

                extra_widthCm *= (distanceCam + d) / distanceCam;

                newHorizAngle_rad = 2.0 * Math.Atan(extra_widthCm / offset0);
            }
            else
            {
                double from = Conf.Animation_AngleFrom;
                double to = Conf.Animation_AngleTo;

                if (Conf.Animation_AngleFrom < 0)
                    from = -Conf.Animation_AngleFrom;

                if (Conf.Animation_AngleTo < 0)
                    to = -Conf.Animation_AngleTo;

                double maxAngle = from > to ? from : to;

                double angle1Rad = Radian(maxAngle);

                // Rotation: camWide comes from the camera distance, the widest animation angle and
                // the horizontal field of view, and is floored at W_/2. The arc is the circle
                // through (0, d) and (plus or minus camWide, 0), with radius d/2 + camWide^2/(2d).
                // For d = 200 and camWide = 600 this gives z0 = -1000, z2 = -800 and offset0 =
                // 1000. The outer half-angle is atan(600 / 800) = 36.9 degrees, so the ends meet
                // the photo plane at x = plus or minus 600.
                double cam_z0 = distanceCam * Math.Sin(angle1Rad);
                double cam_x0 = distanceCam * Math.Cos(angle1Rad);

                double camWide = cam_x0 * Math.Tan(angle1Rad + Radian(horiz_deg) / 2.0) - cam_z0;

                if (camWide < (W_ / 2)) camWide = (W_ / 2);

                double corner0 = camWide / (2.0 * d);

                double z0 = -d / 2.0 - camWide * camWide / (2.0 * d);
                double z2 = z0 + d;

                offset0 = d - z2;

                newHorizAngle_rad = 2.0 * Math.Atan(camWide / (-z2));
            }

            // The photo height in scene units, scaled by (distanceCam + d) / distanceCam so that
            // the backdrop, pushed back by d, still fills the view vertically.
            double backdropHeight = H_ * (distanceCam + d) / distanceCam;

            backdropHeight *= 1.02;              // for margin 

            // The backdrop is a curved strip of 12 columns by 2 rows: column 0 and column 11 sit
            // at the outer half-angle newHorizAngle_rad/2, while columns 1 to 10 spread evenly over
            // angle0Rad, the arc that covers the photo width. Vertices 0..11 are the top row and
            // 12..23 the bottom row, which the triangle loop below depends on.
            for (int k = 0; k < 12; k++)
            {
                double horizAngle_Rad = -(newHorizAngle_rad / 2) + k * newHorizAngle_rad / 11;

                // For W_ = 1000 and offset0 = 1000 this is 2 * atan(0.5) = 53.1 degrees, so
                // columns 1 to 10 sit 5.9 degrees apart.
                double angle0Rad = 2.0 * Math.Atan(W_ / 2.0 / offset0);

                if (k == 0)
                    horizAngle_Rad = -(newHorizAngle_rad / 2);
                else if (k < 11)
                    horizAngle_Rad = -(angle0Rad / 2.0) + (k-1) * angle0Rad / 9.0;
                else
                    horizAngle_Rad = (newHorizAngle_rad / 2);

                // x and z place the column on the arc. Subtracting offset0 - d shifts the arc so
                // that its middle, at angle 0, lies at z = d.
                double x = offset0 * Math.Sin(horizAngle_Rad);
                double z1 = offset0 * Math.Cos(horizAngle_Rad);
                z1 -= (offset0 - d);

                // Top
                TheModel.listPnt[k] = new CR.Model.Pxyz(x, -backdropHeight / 2, z1, 0);
                tX[k] = (double)k / 11;
                tY[k] = 0;

                // Bottom
                TheModel.listPnt[k + 12] = new CR.Model.Pxyz(x, +backdropHeight / 2, z1, 0);
                tX[k + 12] = (double)k / 11;
                tY[k + 12] = 1;         // DirectX
            }

            // Each of the 11 gaps between columns becomes two triangles, (t, t+12, t+1) and (t+1,
            // t+12, t+13), joining the top row to the bottom row.
            for (int t = 0; t < 11; t++)
            {
                TheModel.listTri[t * 2] = new CR.Model.Tri(t, t + 12, t + 1);
                TheModel.listTri[t * 2 + 1] = new CR.Model.Tri(t + 1, t + 12, t + 12 + 1);
            }
        }

        /// <summary>
        /// Builds the foreground as a height grid sampled every 16 pixels and centred on the
        /// origin, with each vertex pushed toward the camera by its Map elevation. There are WExt =
        /// 1 + (W_ - 2) / 16 cells across. For W_ = 1000 that is 63 cells and 64 points, and the
        /// last point, at 1008, is clamped to column 999.
        /// </summary>
        private void BuildForegroundModel()
        {
            int WExt = (1 + (W_ - 2) / 16);
            int HExt = (1 + (H_ - 2) / 16);

            int WPnt = WExt + 1;
            int HPnt = HExt + 1;

            double hW_ = -W_ / 2.0;
            double hH_ = -H_ / 2.0;

            tX = new double[WPnt * HPnt];
            tY = new double[WPnt * HPnt];

            TheModel.Init();

            for (int iVert = 0; iVert < HPnt; iVert++)
            {
                for (int iHorz = 0; iHorz < WPnt; iHorz++)
                {
                    int i = iHorz * 16;
                    if (i >= W_) i = W_ - 1;  // Loose tiny part of image las grid on the right
                    int j = iVert * 16;
                    if (j >= H_) j = H_ - 1;  // Loose tiny part of image las grid on the bottom

                    // Only grid points sample Map, so elevation detail finer than 16 pixels is
                    // lost. z is negated, so raised pixels get negative z.
                    int z0 = -Map[i, j].z;

                    TheModel.listPnt.Add(new CR.Model.Pxyz(i + hW_, j + hH_, z0, 0));
                    // Texture coordinates run from 0 to 1 across the image, and a clamped point
                    // maps exactly to 1.
                    tX[iHorz + iVert * WPnt] = (double)i / (W_ - 1);
                    tY[iHorz + iVert * WPnt] = (double)j / (H_ - 1);
                }
            }

            for (int i = 0; i < WExt; i++)
            {
                for (int j = 0; j < HExt; j++)
                {
                    // indiceTri is the top-left point of cell (i, j) in the row-major point list.
                    // The two triangles are (a, a + WPnt, a + 1) and (a + 1, a + WPnt, a + WPnt +
                    // 1).
                    int indiceTri = i + j * WPnt;

                    for (int k = 0; k < 2; k++)
                    {
                        int index0;
                        int index1;
                        int index2;

                        if (k == 0)
                        {
                            index0 = indiceTri;
                            index2 = indiceTri + 1;
                            index1 = indiceTri + WPnt;
                        }
                        else
                        {
                            index0 = indiceTri + 1;
                            index1 = indiceTri + WPnt;
                            index2 = indiceTri + WPnt + 1;
                        }

                        bool bSkip = TheModel.listPnt[index0].z < 0;
                        bSkip |= TheModel.listPnt[index1].z < 0;
                        bSkip |= TheModel.listPnt[index2].z < 0;

                        bSkip |= TheModel.listPnt[index0].y > H_/2 - 60;
                        bSkip |= TheModel.listPnt[index1].y > H_/2 - 60;
                        bSkip |= TheModel.listPnt[index2].y > H_/2 - 60;

                        bSkip = false;

                        if (bSkip == false)
                            TheModel.listTri.Add(new CR.Model.Tri(index0, index1, index2));
                    }
                }
            }

        }

        /// <summary>
        /// Runs on every timer tick while Animate is checked, moving the camera back and forth
        /// across the configured range by vStep. With a range of -10 to 10 the value climbs to 10,
        /// is clamped and reverses. If From equals To, both clamps fire each tick and the value
        /// stays put.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (AnimateCtrl.Checked == false)
                return;

            double v0 = Conf.Animation_Translation ? Conf.Animation_XFrom : Conf.Animation_AngleFrom;
            double v1 = Conf.Animation_Translation ? Conf.Animation_XTo : Conf.Animation_AngleTo;

            vCurr += vStep;

            if (vCurr >= v1)
            {
                vCurr = v1;
                vStep = -vStep;
            }
            if (vCurr <= v0)
            {
                vCurr = v0;
                vStep = -vStep;
            }

            if (Conf.Animation_Translation == false)
            {
                dxCtrl.SetCamera(vCurr, 0, 0, 0);
            }
            else
            {
                // Translation values are percentages of the image width: 10 moves the camera 100
                // units for W_ = 1000.
                dxCtrl.SetCamera(0, 0, vCurr * W_/100, 0);
            }
        }

        /// <summary>
        /// Loads the picked file only when the dialog returns OK; sPhotoFile is not changed.
        /// </summary>
        private void buttonPhoto_Click(object sender, EventArgs e)
        {
            string fileName = "";
            if (OpenFileDialogGraphic(ref fileName))
            {
                LoadImage(fileName);
            }
        }

        private void buttonSegment_Click(object sender, EventArgs e)
        {
            SioxNetbutton_Click();
        }


        /// <summary>
        /// Segments ResizedIm in a modal dialog. On OK, its foreground image becomes the new mask
        /// and the 3D pipeline reruns with a fresh backdrop fill. Any other result leaves
        /// everything as it was.
        /// </summary>
        private void SioxNetbutton_Click()
        {
            SegmentationForm sf = new SegmentationForm();

            sf.SetImage(ResizedIm);

            DialogResult dr = sf.ShowDialog();
            if (dr != DialogResult.OK) return;

            SegmentedIm = sf.m_ForegroundIm;
            m_ShadowHoleFilled = false;
            
            this.pictureBoxSegment.Image = SegmentedIm;

            Calculate_3D();

            Display_3D(true);
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            Settings_Click();
        }

        /// <summary>
        /// Opens at most one modeless settings window; a second click only focuses it. The window
        /// reports changes through SettingsChanged and its closing through SettingsFormClosed,
        /// which clears the reference so the next click opens a new one.
        /// </summary>
        private void Settings_Click()
        {
            string sVersion = "";

            sVersion += "Application: 2D-3D Photo (tm)";
            sVersion += "\r\n\r\n";
            sVersion += "Version    : 1.1";
            sVersion += "\r\n\r\n";
            sVersion += "Build      : 0704";

            if (m_SettingsForm == null)
            {
                m_SettingsForm = new SettingsForm(Conf, sVersion);
                // The form receives ResizedIm as it is now; a photo loaded later is not passed to
                // a form that is already open.
                m_SettingsForm.m_Image = ResizedIm;

                m_SettingsForm.m_SettingsChangedDelegate = SettingsChanged;
                m_SettingsForm.m_SettingsFormCloseDelegate = SettingsFormClosed;

                m_SettingsForm.Show();
                return;
            }

            m_SettingsForm.Focus();
        }

        /// <summary>
        /// Keeps a clone of the new settings, saves it and reruns the whole pipeline. Any change,
        /// even to the camera alone, therefore rebuilds Map and both meshes.
        /// </summary>
        private void SettingsChanged(AppConfig newConf)
        {
            Conf = newConf.Clone();
            Conf.Save();

            Calculate_3D();
            Display_3D(true);
        }

        private void SettingsFormClosed()
        {
            m_SettingsForm = null;
        }

        private void buttonExport3D_Click(object sender, EventArgs e)
        {
            Export3D();
        }

        private string m_LoadedFileBaseName;

        /// <summary>
        /// Renders Output_NbViews camera positions to numbered files in a subfolder named after the
        /// loaded photo, then builds the combined outputs from them. During this the render control
        /// is sized to the working size plus 2, the animation timer is stopped and the
        /// unwatermarked mask becomes the texture. All three are restored at the end, along with a
        /// reset camera.
        /// </summary>
        public void Export3D()
        {
            int nbOkPics = 0;

            m_OutputDir = VerifyOrCreateDirectory(Conf.Output_Folder, m_LoadedFileBaseName);
            // An empty path means a folder could not be created, and nothing is exported.
            if (m_OutputDir == "") return;

            int iMax = 0;
            System.Drawing.Imaging.ImageFormat fileFormat = System.Drawing.Imaging.ImageFormat.Jpeg;

            // Unknown format names fall back to JPEG, and the transparent backdrop always forces
            // PNG. The file names still take Output_FileFormat as their extension.
            if (Conf.Output_FileFormat.ToLower() == "jpg")
                fileFormat = System.Drawing.Imaging.ImageFormat.Jpeg;

            if (Conf.Output_FileFormat.ToLower() == "png")
                fileFormat = System.Drawing.Imaging.ImageFormat.Png;

            if (Conf.Output_FileFormat.ToLower() == "gif")
                fileFormat = System.Drawing.Imaging.ImageFormat.Gif;

            if (Conf.Output_FileFormat.ToLower() == "bmp")
                fileFormat = System.Drawing.Imaging.ImageFormat.Bmp;

            if (Conf.Backdrop_Mode == BgMode.Transparent) 
                fileFormat = System.Drawing.Imaging.ImageFormat.Png;

            Size sizeScreen0 = new Size(dxCtrl.Width, dxCtrl.Height);
            Size sizePicture = new Size(W_, H_);
            sizePicture.Width += 2;
            sizePicture.Height += 2;
            dxCtrl.Size = sizePicture;

            timer1.Enabled = false;
            dxCtrl.SetPicture_im(0, SegmentedIm);

            int nbFailed = 0;
            for (int i = 0; i < Conf.Output_NbViews; i++)
            {
                double hrad = 0, vrad = 0, xCm = 0, zCm = 0;

                double delta = 0;
                if (Conf.Animation_Translation)
                {
                    // Views are spread evenly from From to To inclusive: a range of -10 to 10 over
                    // 5 views gives -10, -5, 0, 5 and 10. Translation values are then converted
                    // from percent of W_ to scene units.
                    delta = (Conf.Animation_XTo - Conf.Animation_XFrom) / (Conf.Output_NbViews - 1);

                    xCm = Conf.Animation_XFrom + i * delta;
                    xCm = xCm * W_ / 100;
                }
                else
                {
                    delta = (Conf.Animation_AngleTo - Conf.Animation_AngleFrom) / (Conf.Output_NbViews - 1);

                    vrad = Conf.Animation_AngleFrom + i * delta;
                }

                dxCtrl.SetCamera(vrad, hrad, xCm, zCm);
                
                Image im = dxCtrl.GetBitmap();

                int k1, k2;
                // Each rendered view may be saved under one or two file numbers, with -1 meaning
                // none. iMax records the highest number written, which bounds the combined
                // outputs.
                CalculateViewNumbers(i + 1, out k1, out k2);

                string fileName1 = NumberedPictureFileName(k1);
                string fileName2 = NumberedPictureFileName(k2);

                System.Threading.Thread.Sleep(100);

                if (Conf.Backdrop_Mode == BgMode.Transparent)
                {
                    Image imOpaque = im;
                    // Magenta and near-magenta pixels of the render become transparent before
                    // saving.
                    im = MakeTransparent(imOpaque, Color.Magenta);
                    imOpaque.Dispose();
                }

                // A failed save counts as one failure for the view, even if the first of its two
                // files was written.
                try
                {
                    if (k1 != -1)
                    {
                        im.Save(fileName1, fileFormat);
                        nbOkPics++;
                    }
                    if (k2 != -1)
                    {
                        im.Save(fileName2, fileFormat);
                        nbOkPics++;
                    }

                    if (k1 > iMax) iMax = k1;
                    if (k2 > iMax) iMax = k2;
                }
                catch
                {
                    nbFailed++;
                }
                im.Dispose();
            }

            // Any failed view skips every combined output.
            if (nbFailed > 0)
                MessageBox.Show("Failed to export " + nbFailed + " image files !");
            else if (Conf.Output_AviExport == true)
            {
                SaveToAvi(1, iMax);
                nbOkPics++;
            }
            else
            {
                string sInterlace = "";
                string sGifCreate = "";
                string s3DTVCreate = "";

                // Decides from sCommand1 to sCommand3 which of the interlaced print, the GIF and
                // the 3DTV copies to make; with all three strings empty, none is made.
                CheckCommands(ref sInterlace, ref sGifCreate, ref s3DTVCreate);

                if (this.bInterlace)
                {
                    string sLines = "";
                    string sFGExtraction = "";
                    string sDPI = "";
                    string sPixelLine = "";
                    string sDepthMap = "";

                    GetParametersInterlace(sInterlace, ref sDPI, ref sLines, ref sPixelLine, ref sFGExtraction, ref sDepthMap);
                    decimal dLPI = 63.7m;

                    // The views are combined from iMax down to 1.
                    SaveToJPGInterlaced(iMax, 1, dLPI);
                }

                if (this.bGifCreate)
                {
                    SaveToGIF(iMax, 1);
                }

                if (this.b3DTVCreate)
                {
                    SaveTo3DTV(iMax, 1);
                }
            }

            double hrad0 = 0, vrad0 = 0, xCm0 = 0, zCm0 = 0;
            dxCtrl.SetCamera(vrad0, hrad0, xCm0, zCm0);

            dxCtrl.Size = sizeScreen0;
            dxCtrl.SetPicture_im(0, SegmentedWmIm);
            timer1.Enabled = true;
        }

        /// <summary>
        /// Each flag is true when any command string contains its code, checked in the order
        /// sCommand1, sCommand2, sCommand3.
        /// </summary>
        private void CheckCommands(ref string sInterlace, ref string sGifCreate, ref string s3DTVCreate)
        {
            string sJpgCommand = "JPG";
            bInterlace = CheckCommand(sJpgCommand, ref sInterlace);

            string sGifCommand = "GIF";
            bGifCreate = CheckCommand(sGifCommand, ref sGifCreate);

            string s3DTVCommand = "3DTV";
            b3DTVCreate = CheckCommand(s3DTVCommand, ref s3DTVCreate);
        }

        private bool CheckCommand(string sCommandCode, ref string sCommandStr)
        {
            bool bCommand = false;

            bCommand = CheckCommand2(sCommand1, sCommandCode, ref sCommandStr);
            if (!bCommand) bCommand = CheckCommand2(sCommand2, sCommandCode, ref sCommandStr);
            if (!bCommand) bCommand = CheckCommand2(sCommand3, sCommandCode, ref sCommandStr);
            return bCommand;
        }

        /// <summary>
        /// string.Contains is an ordinal, case-sensitive match, so "jpg" does not trigger the JPG
        /// output.
        /// </summary>
        private bool CheckCommand2(string sCommand, string sCommandCode, ref string sCommandStr)
        {
            bool bCommand = false;

            bCommand = sCommand.Contains(sCommandCode);
            if (bCommand)
            {
                sCommandStr = sCommand;
            }

            return bCommand;
        }

        /// <summary>
        /// Splits the command on the separator. Field 0 is read into a local and dropped, and
        /// fields 1 to 5 go to the DPI, lines, pixel-line, extraction and depth-map strings in that
        /// order.
        /// </summary>
        private void GetParametersInterlace(string sInterlace, ref string sDPI, ref string sLPI,
            ref string sPixelLine,
            ref string sGreenScreenExtraction, ref string sDepthMap)
        {
            string[] sSplit = sInterlace.Split(sSeparator);

            string sLPI0 = "";
            Procs.StringClass.GetStringFromArray(sSplit, 0, ref sLPI0);
            Procs.StringClass.GetStringFromArray(sSplit, 1, ref sDPI);
            Procs.StringClass.GetStringFromArray(sSplit, 2, ref sLPI);
            Procs.StringClass.GetStringFromArray(sSplit, 3, ref sPixelLine);
            Procs.StringClass.GetStringFromArray(sSplit, 4, ref sGreenScreenExtraction);
            Procs.StringClass.GetStringFromArray(sSplit, 5, ref sDepthMap);
        }

        private void GetParametersGifCreate(string sGifCreate)
        {
        }


        private void GetParameters3DTVCreate(string s3DTVCreate)
        {
        }

        /// <summary>
        /// decimal.Parse follows the current culture, and any parse error returns dDefault with
        /// false.
        /// </summary>
        private bool TryParseDecimal(string s, out decimal dValue, decimal dDefault)
        {
            try
            {
                dValue = decimal.Parse(s);
                return true;
            }
            catch (Exception)
            {
            }

            dValue = dDefault;
            return false;
        }

        /// <summary>
        /// Copies view files iFrom to iTo, in either direction, into sDir3DTV as 1.jpg, 2.jpg and
        /// so on, overwriting existing files. Export3D passes (iMax, 1), so with iMax = 5, view005
        /// becomes 1.jpg and view001 becomes 5.jpg. The .jpg name is used whatever the view format.
        /// </summary>
        public void SaveTo3DTV(int iFrom, int iTo)
        {
            sDir3DTV = VerifyOrCreateDirectory(sDir3DTV, "");

            bool bDescending = iFrom > iTo;

            int iRename = 0;
            int iInc = bDescending ? -1 : 1;
            int i = iFrom;

            for (; ForProceed(i, iTo, bDescending); Next(ref i, iInc))
            {
                string sFn = NumberedPictureFileName(i);
                iRename++;

                string sFnNew = sDir3DTV + "/" + iRename.ToString() + ".jpg";

                System.IO.File.Copy(sFn, sFnNew, true);
            }
        }

        /// <summary>
        /// Builds a back-and-forth frame list: iFrom to iTo, then back toward iFrom without
        /// repeating either end, for 2n - 2 frames. With iFrom = 5 and iTo = 1 the list is 5, 4, 3,
        /// 2, 1, 2, 3, 4. The GIF is named after sPhotoFile.
        /// </summary>
        public void SaveToGIF(int iFrom, int iTo)
        {
            sDirGif = VerifyOrCreateDirectory(sDirGif, "");
            string sGifFile1 = System.IO.Path.GetFileNameWithoutExtension(sPhotoFile);
            string sGifFile = sDirGif + "/" + sGifFile1 + ".gif";

            int uRepeat = 0;
            bool bDescending = iFrom > iTo;
            int iSize = (bDescending ? iFrom - iTo : iTo - iFrom) + 1;

            string[] sFilesArray = new string[iSize + iSize-2];

            int iFile = -1;
            int iInc = bDescending ? -1 : 1;
            int i = iFrom;

            string sFn;

            for (; ForProceed(i, iTo, bDescending); Next(ref i, iInc))
            {
                sFn = NumberedPictureFileName(i);
                iFile++;
                sFilesArray[iFile] = sFn;
            }

            // The return loop walks from iTo to iFrom in the opposite direction, and the continue
            // drops both ends.
            for (i = iTo; ForProceed(i, iFrom, !bDescending); Next(ref i, -iInc))
            {
                if ((i == iTo) || (i == iFrom)) continue;

                string sFn1 = NumberedPictureFileName(i);
                iFile++;
                sFilesArray[iFile] = sFn1;
            }

            Procs.GifClass.CreateGIF(sFilesArray, uRepeat , sGifFile);
        }

        /// <summary>
        /// Interlaces the view files and places the result between the template's background and
        /// foreground layers. It then stamps 601 dpi on both axes and saves the image as JPEG to
        /// sDir3DPrint, named after sPhotoFile.
        /// </summary>
        public void SaveToJPGInterlaced(int iFrom, int iTo, decimal dLPI)
        {
            Bitmap bm = null;

            // Create interlaced bitmap
            bm = InterlacedBitmap(iFrom, iTo, dLPI);

            Bitmap bmBG = null;
            Bitmap bmFG = null;

            GetTemplateBitmap(ref bmBG, ref bmFG);

            Bitmap bmInterlaced = bm;
            bm = BitmapSandwich(bmBG, bmInterlaced, bmFG);
            bmInterlaced.Dispose();

            bmBG.Dispose(); bmBG = null;
            bmFG.Dispose(); bmFG = null;

            bm.SetResolution(PhotoPop.DEF_PRINTER_RESOLUTION_X + 1, PhotoPop.DEF_PRINTER_RESOLUTION_Y + 1);

            sDir3DPrint = VerifyOrCreateDirectory(sDir3DPrint, "");
            string sJpgFile1 = Path.GetFileNameWithoutExtension(sPhotoFile);
            string sJpgFile = sDir3DPrint + "/" + sJpgFile1 + ".jpeg";

            bm.Save(sJpgFile, ImageFormat.Jpeg);

            bm.Dispose();
        }

        /// <summary>
        /// The background is read from sTemplateFileName and the foreground from the same name plus
        /// ".fg". A file that cannot be read, including an empty name, shows a warning and falls
        /// back to the default backdrop image.
        /// </summary>
        private void GetTemplateBitmap(ref Bitmap bmBG, ref Bitmap bmFG)
        {
            string sTemplateFN = sTemplateFileName;

            bmBG = (Bitmap)ImageFromFileNoLock(sTemplateFN);

            // Get FG side
            sTemplateFN = GetFGFilename(sTemplateFN);
            bmFG = (Bitmap)ImageFromFileNoLock(sTemplateFN);
        }

        /// <summary>
        /// "template.png" gives "template.png.fg"; an empty name stays empty.
        /// </summary>
        public static string GetFGFilename(string sFN)
        {
            string sNewFN = "";
            if (sFN != "")
            {
                sNewFN = sFN + ".fg";
            }

            return sNewFN;
        }

        private Bitmap BitmapSandwich2(Bitmap bm1, Bitmap bm2, Bitmap bm3)
        {
            Bitmap bm = null;

            int WidthOrg = bm1.Width;
            int HeightOrg = bm1.Height;

            using (Bitmap bm0 = bm = new Bitmap(WidthOrg, HeightOrg))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    if (bm1 != null)
                    {
                        g.DrawImage(bm1, new Rectangle(0, 0, WidthOrg, HeightOrg));
                    }

                    float phi = 1.0f;
                    float percent = 100.0f;

                    int xNew = (int)(0 * phi);
                    int yNew = (int)(0 * phi / 2.0f);
                    Rectangle rectNew = new Rectangle(
                        xNew, yNew, 
                        (int)(WidthOrg * phi * percent / 100.0f), (int)(HeightOrg * phi * percent / 100.0f));

                    Rectangle rectFG = new Rectangle(0, 0, bm2.Width, bm2.Height);
                    g.DrawImage(bm2, rectNew, rectFG, GraphicsUnit.Pixel);
                    if (bm3 != null)
                    {
                        g.DrawImage(bm3, new Rectangle(0, 0, WidthOrg, HeightOrg));
                    }
                }
            }

            return bm;
        }

        private Bitmap BitmapSandwich3(Bitmap bm1, Bitmap bm2, Bitmap bm3)
        {
            Bitmap bm = null;

            int WidthOrg = bm2.Width;
            int HeightOrg = bm2.Height;

            using (Bitmap bm0 = bm = new Bitmap(WidthOrg, HeightOrg))
            {
                using (Graphics g = Graphics.FromImage(bm))
                {
                    Rectangle rectFG = new Rectangle(0, 0, bm2.Width, bm2.Height);
                    g.DrawImage(bm2, rectFG);
                }
            }

            return bm;
        }

        /// <summary>
        /// The result has the middle bitmap's size. The outer layers are drawn unscaled at the
        /// origin, the bottom one under the middle bitmap and the top one over it, and whatever
        /// lies outside the middle bitmap's size is cut off. A null outer layer is skipped.
        /// </summary>
        private Bitmap BitmapSandwich(Bitmap bm1, Bitmap bm2, Bitmap bm3)
        {
            int WidthOrg = bm2.Width;
            int HeightOrg = bm2.Height;

            Bitmap resImage = new Bitmap(WidthOrg, HeightOrg);
            using (Graphics graph = Graphics.FromImage(resImage))
            {
                if (bm1 != null)
                {
                    graph.DrawImage(bm1, 0, 0);
                }

                graph.DrawImage(bm2, 0, 0);

                if (bm3 != null)
                {
                    graph.DrawImage(bm3, 0, 0);
                }
            }
            return resImage;
        }

        /// <summary>
        /// Loads the view files from iFrom to iTo and interlaces them for the fixed 4R product.
        /// bHorizontalLines stays false for 4R, so the views are turned 90 degrees, interlaced row
        /// by row, and the result is turned back by 270 degrees. For a landscape 4R print the line
        /// length is 3598 pixels, with dLPI 64.4 and a length of 5.94 inches set by
        /// GetProductSettings.
        /// </summary>
        public Bitmap InterlacedBitmap(int iFrom, int iTo, decimal dLPI)
        {
            bool bDescending = iFrom > iTo;
            int iSize = (bDescending ? iFrom - iTo : iTo - iFrom) + 1;

            Bitmap[] bmImages = new Bitmap[iSize];

            int iIm = -1;
            int iInc = bDescending ? -1 : 1;
            int i = iFrom;

            for (; ForProceed(i, iTo, bDescending); Next(ref i, iInc))
            {
                string sFn = NumberedPictureFileName(i);

                Image im = ImageFromFileNoLock(sFn);

                iIm++;
                bmImages[iIm] = (Bitmap)im;
            }

            Bitmap bm = null;

            string sProduct = "4R";
            bool bHorizontalLines = false;
            decimal dLenInInches = 0;

            bool bOrientationVertical = false;
            // The orientation comes from the first view, before any rotation.
            bOrientationVertical = bmImages[0].Height > bmImages[0].Width;

            GetProductSettings(sProduct, bOrientationVertical, ref bHorizontalLines, ref dLPI, ref dLenInInches);
            Size sizeScreen = GetScreenSize(sProduct, bOrientationVertical);

            int iWidthInPixel = sizeScreen.Width;
            int iHeightInPixel = sizeScreen.Height;

            decimal dPrinterResolutionX = DEF_PRINTER_RESOLUTION_X;
            decimal dPrinterResolutionY = DEF_PRINTER_RESOLUTION_Y;

            CorrectPrinterResolution(ref dPrinterResolutionX, ref dPrinterResolutionY);

            // Both factors stay 1, because CorrectPrinterResolution only replaces negative values,
            // and it replaces them with these same defaults.
            decimal dEnlargeFactorX = dPrinterResolutionX / PhotoPop.DEF_PRINTER_RESOLUTION_X;
            decimal dEnlargeFactorY = dPrinterResolutionY / PhotoPop.DEF_PRINTER_RESOLUTION_Y;

            // Prepare and print image array
            int iLenInPixel = 0;
            if (bHorizontalLines)
                iLenInPixel = (int)(sizeScreen.Height * dEnlargeFactorY);
            else
                iLenInPixel = (int)(sizeScreen.Width * dEnlargeFactorX);

            if (bHorizontalLines == false)
            {
                Rotate90Images(bmImages, RotateFlipType.Rotate90FlipNone);
                Exchange(ref iWidthInPixel, ref iHeightInPixel);
            }

            bm = InterlaceImage(ref bmImages, iWidthInPixel, iHeightInPixel,
                dLPI, dLenInInches, iLenInPixel);

            if (bHorizontalLines == false)
            {
                bm.RotateFlip(RotateFlipType.Rotate270FlipNone);
                Exchange(ref iWidthInPixel, ref iHeightInPixel);
            }

            return bm;
        }

        public static void Next(ref int iVal, int iInc)
        {
            iVal = iVal + iInc;
        }

        /// <summary>
        /// ForProceed and Next together make an inclusive loop that can count either way: from 5 to
        /// 1 descending runs 5, 4, 3, 2, 1.
        /// </summary>
        public static bool ForProceed(int i, int iTo, bool bDescending)
        {
            bool bGo;

            if (bDescending)
                bGo = (i >= iTo);
            else
                bGo = (i <= iTo);

            return bGo;
        }

        /// <summary>
        /// Rotates the bitmaps in place, so the caller's array holds the rotated images afterwards.
        /// </summary>
        public static void Rotate90Images(Bitmap[] bmImages, RotateFlipType rft)
        {
            int iCntIm = bmImages.Count();

            for (int i = 0; i < iCntIm; i++)
            {
                bmImages[i].RotateFlip(rft);
            }
        }

        public static void Exchange(ref int A, ref int B)
        {
            int C = A;
            A = B;
            B = C;
        }


        /// <summary>
        /// Only negative values are replaced; zero passes through unchanged.
        /// </summary>
        public static void CorrectPrinterResolution(ref decimal dPrinterResolutionX, ref decimal dPrinterResolutionY)
        {
            if ((dPrinterResolutionX < 0) || (dPrinterResolutionY < 0))
            {
                dPrinterResolutionX = DEF_PRINTER_RESOLUTION_X; dPrinterResolutionY = DEF_PRINTER_RESOLUTION_Y;
            }
        }

        #region Image Interlacing


        /// <summary>
        /// Sets dLPI and the printed length in inches for a product and orientation. dLPI starts at
        /// 64.4, and dLenInInches is left as passed for unknown products and for a landscape
        /// 4RiPhoneCase. "6R" forces bHorizontalLines to false and "BT_Large" in portrait flips it,
        /// and both changes reach the caller. For "4R" the result is 64.4 and 5.94 in landscape,
        /// and 64.4 and 3.958 in portrait.
        /// </summary>
        private static void GetProductSettings(string sSize, bool bOrientationVertical,
            ref bool bHorizontalLines, ref decimal dLPI, ref decimal dLenInInches)
        {
            dLPI = 64.4m;
            switch (sSize)
            {
                case "KC_Small":
                    dLPI = 58.40m;
                    dLenInInches = 160.0m / 100;
                    if (bHorizontalLines)
                    {
                        dLenInInches = 160.0m / 100;
                    }
                    else
                    {
                        dLenInInches = 2.515m;
                    }
                    break;
                case "KC_Medium":
                    dLPI = 64.4m;
                    if (bHorizontalLines)
                    {
                        dLenInInches = 174.5m / 100;
                    }
                    else
                    {
                        dLenInInches = 271.5m / 100;
                    }
                    break;
                case "325x4":
                    dLPI = 58.40m;
                    if (bHorizontalLines)
                    {
                        dLenInInches = 3109.0m / 1000;
                    }
                    else
                    {
                        dLenInInches = 3818.0m / 1000;
                    }
                    break;
                case "4x3":
                    if (bHorizontalLines)
                    {
                        dLenInInches = 3.0m;
                    }
                    else
                    {
                        if (bOrientationVertical)
                            dLenInInches = 3.0m;
                        else
                            dLenInInches = 3818.0m / 1000;
                    }
                    break;
                case "4R":
                    dLPI = 64.4m;
                    if (bHorizontalLines)
                    {
                        dLenInInches = 3958.0m / 1000;
                    }
                    else
                    {
                        if (bOrientationVertical)
                            dLenInInches = 3.958m;
                        else
                            dLenInInches = 5.94m;
                    }
                    break;
                case "4RiPhoneCase":
                    if (bOrientationVertical)
                    {
                        if (bHorizontalLines)
                        {
                            dLenInInches = 3.958m;
                        }
                        else
                        {
                            dLenInInches = 5.94m;
                        }
                    }
                    break;

                case "5R":
                    dLPI = 64.4m;
                    if (bHorizontalLines)
                    {
                        dLenInInches = 4946.0m / 1000;
                    }
                    else
                    {
                        dLenInInches = 6.946m;
                    }
                    break;
                case "6R":
                    if (bHorizontalLines == false)
                    {
                        dLPI = 64.4m;
                    }
                    else
                    {
                        dLPI = 42.4375m;
                    }
                    bHorizontalLines = false;
                    if (bHorizontalLines)
                    {
                        dLenInInches = 6.0m;
                    }
                    else
                    {
                        dLenInInches = 8.0m;
                    }
                    break;
                case "8R":
                    dLPI = 42.4375m;
                    if (bHorizontalLines)
                    {
                        dLenInInches = 8.0m;
                    }
                    else
                    {
                        dLenInInches = 12.0m;
                    }
                    break;

                case "BT_Large":
                    dLPI = 64.4m;
                    if (bOrientationVertical)
                    {
                        bHorizontalLines = !bHorizontalLines;
                        if (bHorizontalLines)
                        {
                            dLenInInches = 3490.0m / 1000;
                        }
                        else
                        {
                            dLenInInches = 2110.0m / 1000;
                        }
                    }
                    else
                    {
                        if (bHorizontalLines)
                        {
                            dLenInInches = 2110.0m / 1000;
                        }
                        else
                        {
                            dLenInInches = 3490.0m / 1000;
                        }
                    }
                    break;
                default:
                    break;
            }

            return;
        }

        /// <summary>
        /// Returns the print size in pixels; portrait swaps width and height. Unknown products get
        /// the 4R size.
        /// </summary>
        public static Size GetScreenSize(string sSize, bool bOrientationVertical)
        {
            switch (sSize)
            {
                case "325x4":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_325x4_HEIGHT, DEF_SIZE_325x4_WIDTH);
                    else
                        return new Size(DEF_SIZE_325x4_WIDTH, DEF_SIZE_325x4_HEIGHT);
                case "4x3":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_4x3_HEIGHT, DEF_SIZE_4x3_WIDTH);
                    else
                        return new Size(DEF_SIZE_4x3_WIDTH, DEF_SIZE_4x3_HEIGHT);
                case "4RiPhoneCase":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_4RIPHONECASE_WIDTH, DEF_SIZE_4RIPHONECASE_HEIGHT);
                    else
                        return new Size(DEF_SIZE_4RIPHONECASE_HEIGHT, DEF_SIZE_4RIPHONECASE_WIDTH);
                case "4R":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_4R_HEIGHT, DEF_SIZE_4R_WIDTH);
                    else
                        return new Size(DEF_SIZE_4R_WIDTH, DEF_SIZE_4R_HEIGHT);
                case "5R":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_5R_HEIGHT, DEF_SIZE_5R_WIDTH);
                    else
                        return new Size(DEF_SIZE_5R_WIDTH, DEF_SIZE_5R_HEIGHT);
                case "6R":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_6R_HEIGHT, DEF_SIZE_6R_WIDTH);
                    else
                        return new Size(DEF_SIZE_6R_WIDTH, DEF_SIZE_6R_HEIGHT);
                case "8R":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_8R_HEIGHT, DEF_SIZE_8R_WIDTH);
                    else
                        return new Size(DEF_SIZE_8R_WIDTH, DEF_SIZE_8R_HEIGHT);
                case "KC_Small":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_KC_SMALL_HEIGHT, DEF_SIZE_KC_SMALL_WIDTH);
                    else
                        return new Size(DEF_SIZE_KC_SMALL_WIDTH, DEF_SIZE_KC_SMALL_HEIGHT);
                case "KC_Medium":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_KC_MEDIUM_HEIGHT, DEF_SIZE_KC_MEDIUM_WIDTH);
                    else
                        return new Size(DEF_SIZE_KC_MEDIUM_WIDTH, DEF_SIZE_KC_MEDIUM_HEIGHT);
                case "BT_Large":
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_BT_LARGE_HEIGHT, DEF_SIZE_BT_LARGE_WIDTH );
                    else
                        return new Size(DEF_SIZE_BT_LARGE_WIDTH, DEF_SIZE_BT_LARGE_HEIGHT);
                default:
                    if (bOrientationVertical)
                        return new Size(DEF_SIZE_4R_HEIGHT, DEF_SIZE_4R_WIDTH);
                    else
                        return new Size(DEF_SIZE_4R_WIDTH, DEF_SIZE_4R_HEIGHT);
            }
        }


        /// <summary>
        /// Decides whether the next row starts a new view: true once the run count passes the
        /// allowed width. When widening is allowed and remainder pixels are left, one is spent
        /// instead, widening the current run by one (iAdd = 1). The caller passes iAdd == 0 as the
        /// permission, so a run is widened at most once. With width 1 and remainder 2, the first
        /// two runs get 2 rows each.
        /// </summary>
        private static bool IsChangeImage(int iPixelCount, int iLineWidthPixel, bool bMayAddPixel, 
            ref int iRemainder, ref int iAdd)
        {
            bool bChangeImage = true;
            bChangeImage = (iPixelCount > iLineWidthPixel);
            if (bChangeImage)
            {
                if (bMayAddPixel)
                {
                    if (iRemainder > 0)
                    {
                        iRemainder -= 1;
                        bChangeImage = false;
                        iAdd = 1;
                    }
                }
            }

            return bChangeImage;
        }

        /// <summary>
        /// dLines is dLPI times the length in inches, iPixelPerLine is the whole pixels per line,
        /// and the return value is the pixels per view. For 3598 pixels at 64.4 and 5.94 inches:
        /// dLines = 382.536, iPixelPerLine = 9, and 9 / 5 views = 1, with a remainder of (int)(3598
        /// - 3442.824) = 155.
        /// </summary>
        private static int PixelPerImageLine(decimal dLPI, decimal dLenInInches, int iLenInPixel, int iImageCnt, 
            ref int iRemainder, ref decimal dLines, ref int iPixelPerLine)
        {
            dLines = dLPI * dLenInInches;
            iPixelPerLine = (int)(iLenInPixel / dLines);
            int ret = iPixelPerLine / iImageCnt;

            iRemainder = (int)(iLenInPixel - dLines * iPixelPerLine);
            return ret;
        }

        /// <summary>
        /// When pixels are left over, iPixelPerLine is rounded down to a multiple of the view
        /// count. All views and the print size are then rescaled so the lines fit exactly, and the
        /// remainder becomes 0. Continuing with 9 pixels and 5 views: 5 pixels per line, and a new
        /// height of (int)(382.536 * 5) = 1912. A 3598-high print becomes 1912 high with its width
        /// scaled alike, and 1 pixel per view is returned. With fewer pixels than views the count
        /// is kept and 0 is returned.
        /// </summary>
        private static int PixelPerImageLineFix(decimal dLines, ref int iPixelPerLine, 
            ref int iRemainder, ref Bitmap[] bmImages, 
            ref int iHeight, ref int iWidth)
        {
            int iImageCnt = bmImages.Count();

            if (iRemainder > 0)
            {
                int iDown0 = (int)(Math.Floor((double)(iPixelPerLine / iImageCnt)) * iImageCnt);
                if (iDown0 > 0) iPixelPerLine = iDown0;
                int iNewHeight = 0;
                int iThisWidth = 0;

                decimal dHeight = 0;
                decimal dWidth = 0;
                decimal dNewHeight = 0;
                decimal dNewWidth = 0;
                iNewHeight = (int)(dLines * iPixelPerLine);

                for (int i = 0; i < iImageCnt; i++)
                {
                    dWidth = bmImages[i].Width;
                    dHeight = bmImages[i].Height;

                    dNewHeight = iNewHeight;
                    iThisWidth = (int)(dNewHeight * dWidth / dHeight);
                    bmImages[i] = ImageResize(bmImages[i], iThisWidth, (int)dNewHeight);
                }

                dHeight = iHeight;
                dNewHeight = iNewHeight;
                dNewWidth = iWidth * dNewHeight / dHeight;

                // This equals iNewHeight.
                iHeight = (int)(dHeight * dNewHeight / dHeight);
                iWidth = (int)(dNewWidth);

                iRemainder = 0;
            }

            return iPixelPerLine / iImageCnt;
        }


        /// <summary>
        /// Rows are lenticules: strip after strip, the rows come from view 1 to n and again from
        /// 1, each row copied from the same row of its view.
        /// </summary>
        public static unsafe Bitmap InterlaceImage(ref Bitmap[] bmImages, int iWidth, int iHeight,
            decimal dLPI, decimal dLenInInches, int iLenInPixel)
        {
            int iImageCnt = bmImages.Count();
            int iRemainder = 0;
            decimal dLines = 0;
            int iPixelPerLine = 0;

            PixelPerImageLine(dLPI, dLenInInches, iLenInPixel, iImageCnt, ref iRemainder, ref dLines, ref iPixelPerLine);
            int iLineWidthPixel = PixelPerImageLineFix(dLines, ref iPixelPerLine, ref iRemainder, ref bmImages, ref iHeight, ref iWidth);

            Bitmap bm = new Bitmap(iWidth, iHeight, PixelFormat.Format32bppArgb);
            Rectangle rect = new Rectangle(0, 0, iWidth, iHeight);
            // All views are locked as 32bpp ARGB, so each row copy moves four bytes per pixel on
            // both sides.
            BitmapData bmpData = bm.LockBits(rect, ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            BitmapData[] viewData = new BitmapData[iImageCnt];
            for (int i = 0; i < iImageCnt; i++)
            {
                viewData[i] = bmImages[i].LockBits(new Rectangle(0, 0, bmImages[i].Width, bmImages[i].Height),
                    ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            }

            int iView = 0;
            int iPixelCount = 0;
            int iAdd = 0;
            for (int iLine = 0; iLine < iHeight; iLine++)
            {
                // The first row always comes from view 0. With a run width of 1, as in the 4R
                // example, every following row moves to the next view, cycling from 0 to n-1.
                if (iLine > 0 && IsChangeImage(iPixelCount + 1, iLineWidthPixel + iAdd, iAdd == 0, ref iRemainder, ref iAdd))
                {
                    iView = (iView + 1) % iImageCnt;
                    iPixelCount = 0;
                    iAdd = 0;
                }
                iPixelCount++;

                BitmapData src = viewData[iView];
                // Each row is copied from the same row of its view, clipped to the narrower width;
                // rows past a view's height are left unwritten.
                if (iLine < src.Height)
                {
                    int iBytes = Math.Min(iWidth, src.Width) * 4;
                    Buffer.MemoryCopy((byte*)src.Scan0 + iLine * src.Stride,
                        (byte*)bmpData.Scan0 + iLine * bmpData.Stride, iBytes, iBytes);
                }
            }

            for (int i = 0; i < iImageCnt; i++)
            {
                bmImages[i].UnlockBits(viewData[i]);
            }
            bm.UnlockBits(bmpData);

            return bm;
        }

        /// <summary>
        /// Stretches the whole bitmap to w by h.
        /// </summary>
        private static Bitmap ImageResize(Bitmap bm, int w, int h)
        {
            return ImageNew(bm, 0, 0, w, h, false);
        }

        /// <summary>
        /// Draws into a new w by h bitmap with bicubic interpolation. With bNewSize false, the
        /// source is a rectangle of the bitmap's own size starting at (x, y), scaled to fit. With
        /// true, it is a w by h crop from (x, y) at 1:1. A null bitmap returns null.
        /// </summary>
        public static Bitmap ImageNew(Bitmap bm, int x, int y, int w, int h, bool bNewSize)
        {
            if (bm == null) return null;

            bmNew = new Bitmap(w, h);

            using (Graphics gr = Graphics.FromImage(bmNew))
            {
                int bmWidth = bNewSize ? bmNew.Width : bm.Width;
                int bmHeight = bNewSize ? bmNew.Height : bm.Height;

                gr.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                gr.DrawImage(bm,
                    new Rectangle(0, 0, bmNew.Width, bmNew.Height),
                    x, y, bmWidth, bmHeight,
                    GraphicsUnit.Pixel);
            }

            return bmNew;
        }

        #endregion
        /// <summary>
        /// Maps rendered view k (1 to n) to one or two file numbers. Without the unlimited sweet
        /// spot, the file number is k. Otherwise the file series gains a reflected view at each
        /// end. For n = 5, delta = 1 and files 1 to 7 hold views 2, 1, 2, 3, 4, 5, 4. For n = 4,
        /// files 1 to 6 hold views 2, 1, 2, 3, 4, 3.
        /// </summary>
        private void CalculateViewNumbers(int k, out int k1, out int k2)
        {
            int n = Conf.Output_NbViews;
            bool bLower = false;

            if (Conf.Output_UnlimitedSweetSpot == false)
            {
                k1 = k;
                k2 = -1;
                return;
            }

            int k0n0;
            if (n % 2 == 0)
            {
                bLower = (k <= n / 2);
                k0n0 = -1;
            }
            else
            {
                bLower = (k <= n / 2);
                k0n0 = n / 2 + 1;
            }

            int delta = n / 2 - 1;

            // The first view, the last view and, for odd n, the middle view are saved once.
            if ((k == 1) || (k == k0n0) || (k == n))
            {
                k1 = k + delta;
                k2 = -1;
                return;
            }

            if (bLower)
            {
                k1 = k + delta;
                k2 = 1 - (k - 1) + delta;
            }
            else
            {
                k2 = k + delta;
                k1 = n + (n - k) + delta;
            }
        }

        /// <summary>
        /// Gives "&lt;out&gt;/view005.png" for k = 5 and format png; the number is padded to three
        /// digits.
        /// </summary>
        private string NumberedPictureFileName(int k)
        {
            string fileName = m_OutputDir;

            fileName += "/view";
            fileName += string.Format("{0:000}", k);
            fileName += ".";
            fileName += Conf.Output_FileFormat;

            return fileName;
        }

        /// <summary>
        /// Resolves rootName, or the user's Pictures folder plus "/2D-3D" when it is empty, and
        /// creates it if missing; it then does the same for rootName/jobName. If a folder still
        /// does not exist after creation, a warning is shown and "" is returned. An empty jobName
        /// gives a path ending in a slash. For example, ("", "cat") gives
        /// "&lt;Pictures&gt;/2D-3D/cat".
        /// </summary>
        static public string VerifyOrCreateDirectory(string rootName, string jobName)
        {
            string dirName = rootName;
            if (dirName == "") 
            {
                dirName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                dirName += "/2D-3D";
            }

            if (System.IO.Directory.Exists(dirName) == false)
            {
                System.IO.DirectoryInfo di2 = System.IO.Directory.CreateDirectory(dirName);
                if (di2.Exists == false)
                {
                    string msg = "Cannot create output directory: \n";
                    msg += dirName;
                    msg += "\n\n";
                    msg += "Please open the settings panel for adjustments";
                    System.Windows.Forms.MessageBox.Show(msg,
                        "2D-3D Photo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    dirName = "";
                }
            }
            if (dirName == "")
                return dirName;

           dirName = dirName +"/"+ jobName;
           if (System.IO.Directory.Exists(dirName) == false)
           {
               System.IO.DirectoryInfo di2 = System.IO.Directory.CreateDirectory(dirName);
               if (di2.Exists == false)
               {
                   string msg = "Cannot create output directory: \n";
                   msg += dirName;
                   msg += "\n\n";
                   msg += "Please open the settings panel for adjustments";
                   System.Windows.Forms.MessageBox.Show(msg,
                       "2D-3D Photo", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                   dirName = "";
               }
           }

            return dirName;
        }

        /// <summary>
        /// The image is redrawn into a new 32bpp ARGB bitmap, so the source file is released and
        /// later LockBits calls see four bytes per pixel (Mono's GDI+ corrupts memory when it
        /// rotates a premultiplied one). If loading fails, the bundled default backdrop is used
        /// instead.
        /// </summary>
        public Image ImageFromFileNoLock(string fileName)
        {
            Image im1a;
            try
            {
                im1a = Image.FromFile(fileName);
            }
            catch (Exception exc)
            {
                MessageBox.Show("Could not load image from " + fileName, "2D-3Dphoto", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                m_LoadException = exc;
                // A missing default backdrop makes this second load throw to the caller.
                im1a = Image.FromFile(FILE_DIR+"/Def_Backdrop.jpg");
            }

            Bitmap imBmp = new Bitmap(im1a.Width, im1a.Height, PixelFormat.Format32bppArgb);

            Graphics formGraph2 = Graphics.FromImage(imBmp);
            formGraph2.DrawImage(im1a, 0, 0, im1a.Width, im1a.Height);

            formGraph2.Dispose();
            im1a.Dispose();
            return imBmp;
        }

        /// <summary>
        /// Fits contentSize inside fullSize while keeping its aspect: the relatively longer side
        /// takes the full box length. Comparing H*w with W*h avoids a division. A 3000x4000 photo
        /// in a 160x160 box gets 120x160.
        /// </summary>
        public static Size ResizeAccordingToRatio(Size fullSize, Size contentSize)
        {
            int W = contentSize.Width;
            int H = contentSize.Height;
            int w = fullSize.Width;
            int h = fullSize.Height;

            int W0, H0;

            if (H*w >= W*h)
            {
                H0 = h;
                W0 = h * W / H;
            }
            else
            {
                W0 = w;
                H0 = w * H / W;
            }

            return new Size(W0, H0);
        }

        /// <summary>
        /// Returns true and the path only when the user confirms. The working directory is put back
        /// afterwards, because FILE_DIR and the default image paths are relative to it.
        /// </summary>
        private bool OpenFileDialogGraphic(ref string sFileName)
        {
            bool bOpen = false;

            string sInitialDir = Directory.GetCurrentDirectory();

            OpenFileDialog fdlg = new OpenFileDialog();
            fdlg.RestoreDirectory = true;
            fdlg.Filter = "all files|*.*|all graphic files|*.jpg;*.bmp;*.png|JPG files|*.jpg|BMP files|*.bmp|PNG files|*.png";

            DialogResult dr = fdlg.ShowDialog();

            Directory.SetCurrentDirectory(sInitialDir);

            if (dr == DialogResult.OK)
            {
                sFileName = fdlg.FileName;
                bOpen = true;
            }

            return bOpen;
        }

        /// <summary>
        /// Builds a 32bpp copy in which pixels within 80 of the key colour on every channel get
        /// alpha 0 and all others get alpha 255. Against magenta (255, 0, 255), the colour (230,
        /// 40, 200) differs by 25, 40 and 55 and becomes transparent. GetPixel and SetPixel are
        /// called once per pixel.
        /// </summary>
        private Image MakeTransparent(Image imIn, Color magicColor)
        {
            int W = imIn.Width;
            int H = imIn.Height;
            Image imOut = new Bitmap(W, H, PixelFormat.Format32bppArgb);

            for (int i = 0; i < H; i++)
            {
                for (int j = 0; j < W; j++)
                {
                    Color C1 = ((Bitmap)imIn).GetPixel(j, i);
                    Color C2;
                    if (C1.R == magicColor.R && C1.G == magicColor.G && C1.B == magicColor.B)
                        C2 = Color.FromArgb(0, C1);
                    else
                    {
                        if (SameColor(C1, magicColor, 80)) C2 = Color.FromArgb(0, C1);
                        else C2 = Color.FromArgb(255, C1);
                    }

                    ((Bitmap)imOut).SetPixel(j, i, C2);
                }
            }


            return imOut;
        }

        /// <summary>
        /// Stops at the first channel whose difference exceeds iError.
        /// </summary>
        private bool SameColor(Color C1, Color C2, int iError)
        {
            bool bSame = true;

            bSame = (Math.Abs(C1.R - C2.R) <= iError);
            if (bSame) bSame = (Math.Abs(C1.G - C2.G) <= iError);
            if (bSame) bSame = (Math.Abs(C1.B - C2.B) <= iError);

            return bSame;
        }

        /// <summary>
        /// Writes the numbered views iFrom to iTo, in ascending order, into views.AVI in the output
        /// folder. Each view is redrawn at W_ by H_ into the writer's frame bitmap before AddFrame.
        /// </summary>
        public void SaveToAvi(int iFrom, int iTo)
        {
            string sAviFile = m_OutputDir + "/views.AVI";

            AviWriter aw = new AviWriter();
            Bitmap bm = aw.Open(sAviFile, 10, W_, H_);

            for (int i = iFrom; i <= iTo; i++)
            {
                string s = NumberedPictureFileName(i);

                Image im = ImageFromFileNoLock(s);

                Graphics formGraph = Graphics.FromImage(bm);

                formGraph.DrawImage(im, 0, 0, W_, H_);

                formGraph.Dispose();
                im.Dispose();
                // The AVI buffer is flipped vertically once the frame is drawn into it, since that
                // buffer is stored bottom-up.
                bm.RotateFlip(RotateFlipType.Rotate180FlipX);

                aw.AddFrame();
            }

            aw.Close();
        }
    }
}
