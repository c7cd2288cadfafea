using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LORSARA.Tests
{
    /// <summary>Working folders, photos and waits shared by the tests.</summary>
    static class Work
    {
        static Work()
        {
            // The Windows 7 stand-in, as the README's start command sets it.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "registry"));
        }

        /// <summary>A new working folder, made current, with a 2D-3Dphoto.xml of nbViews views into out/.</summary>
        public static string Folder(int nbViews = 3, bool avi = false, int mode = 0)
        {
            string dir = Path.Combine(Path.GetTempPath(), "lorsara-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Directory.SetCurrentDirectory(dir);
            File.WriteAllText("2D-3Dphoto.xml",
                "<CONFIGURATION><ANIMATION AngleFrom='-12' AngleTo='12' XFrom='-1' XTo='1' Translation='false'/>" +
                "<SCENE BackdropDepth='20' Bevel='2' CameraAngle='20' CameraDistance='0' WmFrame='false'/>" +
                "<OUTPUT FileFormat='PNG' NbViews='" + nbViews + "' UnlimitedSweetSpot='false' AviExport='" + avi.ToString().ToLower() +
                "' SameSize='false' Size='1024' Folder='" + Path.Combine(dir, "out") + "'/>" +
                "<BACKDROP Mode='" + mode + "' File='./Pictures/Def_Backdrop.jpg' ColorR='128' ColorG='80' ColorB='80' Dim='false'/></CONFIGURATION>");
            return dir;
        }

        /// <summary>A light photo with a dark square in its middle, written whole at once.</summary>
        public static string Photo(string path, int width = 80, int height = 60)
        {
            using (Bitmap bm = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            using (Graphics g = Graphics.FromImage(bm))
            {
                g.Clear(Color.FromArgb(235, 235, 220));
                g.FillRectangle(Brushes.Navy, width / 4, height / 4, width / 2, height / 2);
                bm.Save(path + ".tmp", ImageFormat.Png);
            }
            File.Move(path + ".tmp", path);
            return path;
        }

        /// <summary>
        /// The renderer's device is static and a new view's constructor reaches for it: each test
        /// window starts, as in a new process, without one.
        /// </summary>
        public static void NoRenderer()
        {
            typeof(PhotoPop.RendererControl).GetField("device", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>Answers the message box with this title once it shows; the timer stops then.</summary>
        public static System.Windows.Forms.Timer Answer(string title, DialogResult result)
        {
            System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title);
                if (box == null) return;
                answer.Stop();
                box.DialogResult = result;
            };
            answer.Start();
            return answer;
        }

        public static void Until(Func<bool> done, int seconds = 120)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static bool Same(Image a, Image b)
        {
            Bitmap x = (Bitmap)a, y = (Bitmap)b;
            if (x.Size != y.Size) return false;
            for (int j = 0; j < x.Height; j++)
                for (int i = 0; i < x.Width; i++)
                    if (x.GetPixel(i, j) != y.GetPixel(i, j)) return false;
            return true;
        }
    }
}
