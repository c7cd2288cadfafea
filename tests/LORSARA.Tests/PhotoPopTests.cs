/*
 * Drives the app's windows through their controls and, via reflection, their non-public handlers,
 * then compares rendered bitmaps and written files. Open clears the renderer's static device
 * before making each main window. The tests turn and reset the 3D view with mouse events, swap the
 * photo, apply and reset settings, and export views as PNG files and an AVI. Segmentation tests
 * give the form a mask whose alpha marks strokes and check the alpha of the results. The last test
 * checks the strips that InterlaceImage alternates between views.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PhotoPop;
using Xunit;

namespace LORSARA.Tests
{
    public class PhotoPopTests
    {
        /// <summary>
        /// The photo path is set before Show.
        /// </summary>
        static PhotoPop.PhotoPop Open(string photo)
        {
            Work.NoRenderer();
            PhotoPop.PhotoPop window = new PhotoPop.PhotoPop();
            window.sPhotoFile = photo;
            window.Show();
            return window;
        }

        /// <summary>
        /// OnMouseDown and the like are protected on Control, so reflection calls them on the view
        /// directly. y stays at 100, so any drag is horizontal.
        /// </summary>
        static void Mouse(RendererControl view, string handler, MouseButtons button, int x)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(view, new object[] { new MouseEventArgs(button, 1, x, 100, 0) });
        }

        [Fact]
        public void DraggingTurnsTheViewAndRightClickResetsIt()
        {
            Work.Folder();
            using (PhotoPop.PhotoPop window = Open(Work.Photo("photo.png")))
            {
                RendererControl view = Work.Find<RendererControl>(window, "dxCtrl");
                view.Refresh();
                Image front = view.GetBitmap();

                Mouse(view, "OnMouseDown", MouseButtons.Left, 100);
                Mouse(view, "OnMouseMove", MouseButtons.Left, 200);
                Mouse(view, "OnMouseUp", MouseButtons.Left, 200);
                view.Refresh();
                Assert.False(Work.Same(front, view.GetBitmap()));

                // A right press on its own restores exactly the first bitmap.
                Mouse(view, "OnMouseDown", MouseButtons.Right, 200);
                view.Refresh();
                Assert.True(Work.Same(front, view.GetBitmap()));
            }
        }

        [Fact]
        public void LoadingAnotherPhotoShowsItAndRebuildsTheView()
        {
            Work.Folder();
            using (PhotoPop.PhotoPop window = Open(Work.Photo("photo.png")))
            {
                RendererControl view = Work.Find<RendererControl>(window, "dxCtrl");
                Image before = view.GetBitmap();
                window.LoadImage(Work.Photo("tall.png", 60, 90));
                // The 60x90 photo is shown at its own size.
                Assert.Equal(new Size(60, 90), Work.Find<PictureBox>(window, "pictureBoxPhoto").Image.Size);
                Assert.False(Work.Same(before, view.GetBitmap()));
            }
        }

        [Fact]
        public void SegmentationKeepsTheMarkedObjectAndClearsTheGround()
        {
            Work.Folder();
            Image photo = Image.FromFile(Work.Photo("photo.png"));
            using (SegmentationForm form = new SegmentationForm())
            {
                form.SetImage(photo);
                // For the 80x60 photo the dark square spans x 20 to 60 and y 15 to 45. The
                // foreground stroke lies inside it, and the background stroke lies in the light
                // top-left corner.
                Bitmap mask = Mask(photo.Size, new Rectangle(38, 25, 4, 10), new Rectangle(2, 2, 20, 4));
                Image fore = null, back = null;
                Assert.True(form.SegmentImage(photo, mask, ref fore, ref back));

                // (25,20) is inside the square but off the stroke; (70,50) is light ground.
                Assert.Equal(255, ((Bitmap)fore).GetPixel(25, 20).A);   // the object, away from the stroke
                Assert.Equal(0, ((Bitmap)fore).GetPixel(70, 50).A);     // the ground, away from the stroke
                Assert.Equal(255, ((Bitmap)back).GetPixel(70, 50).A);
            }
        }

        /// <summary>The form's mask: alpha 120 unknown, 0 a foreground stroke, 180 a background stroke.</summary>
        static Bitmap Mask(Size size, Rectangle fore, Rectangle back)
        {
            Bitmap mask = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(mask))
            {
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.Clear(Color.FromArgb(120, Color.BurlyWood));
                g.FillRectangle(new SolidBrush(Color.FromArgb(0, Color.LightGray)), fore);
                g.FillRectangle(new SolidBrush(Color.FromArgb(180, Color.LightGray)), back);
            }
            return mask;
        }

        /// <summary>
        /// One MouseDown at the start and one MouseMove to the end. The sender is the named panel,
        /// so the handler sees which panel was used.
        /// </summary>
        static void Drag(SegmentationForm form, string panel, int x0, int y0, int x1, int y1)
        {
            object sender = Work.Find<Panel>(form, panel);
            typeof(SegmentationForm).GetMethod("editPanel_MouseDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { sender, new MouseEventArgs(MouseButtons.Left, 1, x0, y0, 0) });
            typeof(SegmentationForm).GetMethod("editPanel_MouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { sender, new MouseEventArgs(MouseButtons.Left, 0, x1, y1, 0) });
        }

        [Fact]
        public void MarkingAndTouchUpStrokesLandWhereTheMouseWent()
        {
            Work.Folder();
            using (SegmentationForm form = new SegmentationForm())
            {
                // A stroke up and to the right marks that diagonal, not the other one.
                form.SetImage(Image.FromFile(Work.Photo("photo.png", 755, 481)));
                Drag(form, "editPanel", 100, 400, 400, 100);
                Bitmap mask = (Bitmap)typeof(SegmentationForm).GetField("m_MaskIm", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                int width = Work.Find<Panel>(form, "editPanel").Width;
                // The drag follows x + y = 500, so (250,250) is on it and (150,150) is not. Panel
                // coordinates map to the mask by 755 / panel width on both axes.
                Assert.Equal(0, mask.GetPixel(250 * 755 / width, 250 * 755 / width).A);
                Assert.Equal(120, mask.GetPixel(150 * 755 / width, 150 * 755 / width).A);
            }
            using (SegmentationForm form = new SegmentationForm())
            {
                // A photo over 1024 pixels is segmented at 1024x500; a touch-up on the Foreground
                // tab lands on that grid where the mouse went.
                Image photo = Image.FromFile(Work.Photo("big.png", 2048, 1000));
                form.SetImage(photo);
                Bitmap mask = Mask(photo.Size, new Rectangle(1000, 450, 40, 100), new Rectangle(20, 20, 200, 40));
                // The form's own fields are passed by ref, so the results land where the touch-up
                // stroke edits them. 2048x1000 is halved to 1024x500.
                Assert.True(form.SegmentImage(photo, mask, ref form.m_ForegroundIm, ref form.m_BackgroundIm));
                Work.Find<TabControl>(form, "tabControl").SelectedIndex = 1;
                Drag(form, "ForePanel", 100, 40, 110, 40);
                Assert.Equal(new Size(1024, 500), form.m_ForegroundIm.Size);
                int width = Work.Find<Panel>(form, "ForePanel").Width;
                // The end of the drag, mapped by 1024 / panel width, is opaque after the touch-up.
                Assert.Equal(255, ((Bitmap)form.m_ForegroundIm).GetPixel(110 * 1024 / width, 40 * 1024 / width).A);
            }
        }

        [Fact]
        public void SettingsApplyRebuildsTheViewAndSettingsOpenAgainAfterClosing()
        {
            Work.Folder();
            using (PhotoPop.PhotoPop window = Open(Work.Photo("photo.png")))
            {
                Work.Find<Button>(window, "buttonSettings").PerformClick();
                // Single also asserts that only one settings form is open.
                SettingsForm settings = Application.OpenForms.OfType<SettingsForm>().Single();

                // The photo's own backdrop, dimmed: applying again does not dim it twice.
                Work.Find<CheckBox>(settings, "ctrlDim").Checked = true;
                Work.Find<Button>(settings, "buttonApply").PerformClick();
                Color dimmed = ((Bitmap)Work.Find<PictureBox>(window, "box2").Image).GetPixel(0, 0);
                // Mode 0 from Work.Folder shows the photo's light colour at (0,0), and dimming
                // changes it.
                Assert.NotEqual(Color.FromArgb(235, 235, 220).ToArgb(), dimmed.ToArgb());
                Work.Find<Button>(settings, "buttonApply").PerformClick();
                // A second Apply gives the same pixel, so the dim starts again from the undimmed
                // backdrop.
                Assert.Equal(dimmed, ((Bitmap)Work.Find<PictureBox>(window, "box2").Image).GetPixel(0, 0));

                Work.Find<RadioButton>(settings, "rbColor").Checked = true;
                Work.Find<Button>(settings, "buttonApply").PerformClick();

                // The colored backdrop becomes box2's BackColor, taken from the config's
                // 128,80,80, and the choice is saved to the file.
                Assert.Equal(Color.FromArgb(128, 80, 80).ToArgb(), Work.Find<PictureBox>(window, "box2").BackColor.ToArgb());
                AppConfig saved = new AppConfig();
                saved.Load(false);
                Assert.Equal(BgMode.Colored, saved.Backdrop_Mode);

                settings.Close();
                Work.Find<Button>(window, "buttonSettings").PerformClick();
                SettingsForm again = Application.OpenForms.OfType<SettingsForm>().Single();
                // After closing, the button opens a new form rather than the closed one.
                Assert.NotSame(settings, again);
                again.Close();
            }
        }

        [Fact]
        public void SettingsKeepAnAbsoluteBackdropPathUntilResetToTheDefaults()
        {
            AppConfig conf = new AppConfig();
            conf.Load(true);
            conf.Backdrop_File = "/srv/backdrops/sea.jpg";
            conf.Backdrop_Color = Color.Teal;
            AppConfig applied = null;
            using (SettingsForm settings = new SettingsForm(conf, ""))
            {
                settings.m_SettingsChangedDelegate = c => applied = c;
                settings.Show();
                Work.Find<Button>(settings, "buttonApply").PerformClick();
                Assert.Equal("/srv/backdrops/sea.jpg", applied.Backdrop_File);

                // The timer has to start before the click, because the message box blocks
                // PerformClick until the timer answers it with OK.
                Work.Answer("2D-3D Photo (tm)", DialogResult.OK);
                Work.Find<Button>(settings, "buttonReset").PerformClick();
                Work.Find<Button>(settings, "buttonApply").PerformClick();
            }
            // After reset and Apply, the default relative path and colour replace the absolute
            // path and Teal.
            Assert.Equal("./Pictures/Def_Backdrop.jpg", applied.Backdrop_File);
            Assert.Equal(Color.FromArgb(128, 80, 80).ToArgb(), applied.Backdrop_Color.ToArgb());
        }

        [Fact]
        public void Export3DWritesTheViewsFromAngleToAngleAndAnimationGoesOn()
        {
            string dir = Work.Folder();
            using (PhotoPop.PhotoPop window = Open(Work.Photo("photo.png")))
            {
                Work.Find<Button>(window, "buttonExport3D").PerformClick();

                string[] views = Directory.GetFiles(Path.Combine(dir, "out", "photo")).OrderBy(f => f).ToArray();
                // Three views give three files in out/photo, named after the photo, with the
                // upper-case extension from FileFormat='PNG'.
                Assert.Equal(new[] { "view001.PNG", "view002.PNG", "view003.PNG" }, views.Select(Path.GetFileName));
                // The first and last views are taken at -12 and 12 degrees, so they differ.
                Assert.False(Work.Same(Image.FromFile(views[0]), Image.FromFile(views[2])));

                // A single picture is the view at the first angle.
                RendererControl view = Work.Find<RendererControl>(window, "dxCtrl");
                view.ExportBitmaps(-12, 12, 1, Path.Combine(dir, "single"), "png");
                view.SetCamera(-12, 0, 0, 0);
                // With one view, the file equals the render after SetCamera(-12, ...), the first
                // angle.
                Assert.True(Work.Same(Image.FromFile(Path.Combine(dir, "single001.png")), view.GetBitmap()));

                // Animate swings the view while it is checked, after the export as well.
                Work.Find<CheckBox>(window, "AnimateCtrl").Checked = true;
                Image first = view.GetBitmap();
                // The view must change within 10 seconds while Animate stays checked.
                Work.Until(() => !Work.Same(first, view.GetBitmap()), 10);
            }
        }

        [Fact]
        public void Export3DWithAviExportWritesOneFramePerView()
        {
            string dir = Work.Folder(avi: true);
            using (Bitmap photo = new Bitmap(80, 60))
            using (Graphics g = Graphics.FromImage(photo))
            {
                g.Clear(Color.Navy);
                // The top half is yellow and the bottom navy, so a frame stored upside down would
                // show up in the row check below.
                g.FillRectangle(Brushes.Yellow, 0, 0, 80, 30);
                photo.Save("photo.png", ImageFormat.Png);
            }
            using (PhotoPop.PhotoPop window = Open("photo.png"))
            {
                Work.Find<Button>(window, "buttonExport3D").PerformClick();
            }

            byte[] avi = File.ReadAllBytes(Path.Combine(dir, "out", "photo", "views.AVI"));
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(avi, 0, 4));
            // The RIFF size field counts everything after the 8 bytes of tag and size.
            Assert.Equal(avi.Length - 8, BitConverter.ToInt32(avi, 4));
            // The avih data starts at byte 32, so total frames is at 48, width at 64 and height at
            // 68.
            Assert.Equal(3, BitConverter.ToInt32(avi, 48));                 // avih: total frames
            Assert.Equal(80, BitConverter.ToInt32(avi, 64));                // width
            Assert.Equal(60, BitConverter.ToInt32(avi, 68));                // height
            Assert.False(File.Exists(Path.Combine(dir, "Gif", "photo.gif")));
            // The DIB is stored bottom-up: the first frame's last stored row is view001's top row.
            int last = System.Text.Encoding.ASCII.GetString(avi).IndexOf("00db") + 8 + 59 * 80 * 3;
            Bitmap view = (Bitmap)Image.FromFile(Path.Combine(dir, "out", "photo", "view001.PNG"));
            for (int x = 0; x < 80; x++)
            {
                Color top = view.GetPixel(x * 82 / 80, 0);
                // The bytes are stored B, G, R, so red is at +2. The summed difference may stay
                // under 60.
                Assert.True(Math.Abs(top.R - avi[last + 3 * x + 2]) + Math.Abs(top.G - avi[last + 3 * x + 1]) + Math.Abs(top.B - avi[last + 3 * x]) < 60, "column " + x);
            }
        }

        [Fact]
        public void InterlacedStripsAlternateBetweenTheViews()
        {
            Bitmap[] views = { new Bitmap(100, 200), new Bitmap(100, 200) };
            using (Graphics g = Graphics.FromImage(views[0])) g.Clear(Color.Red);
            using (Graphics g = Graphics.FromImage(views[1])) g.Clear(Color.Blue);

            // 4R landscape, rotated: 64.4 lpi over 5.94 inches of 3598 pixels, 2 views of 4 rows.
            Bitmap print = PhotoPop.PhotoPop.InterlaceImage(ref views, 2392, 3598, 64.4m, 5.94m, 3598);

            Assert.Equal(new Size(2034, 3060), print.Size);
            string rows = string.Concat(Enumerable.Range(16, 12).Select(y => print.GetPixel(500, y).R == 255 ? "r" : "b"));
            // Rows 16 to 27 read 4 red, 4 blue, 4 red: each view takes 4 rows in turn.
            Assert.Equal("rrrrbbbbrrrr", rows);
        }
    }
}
