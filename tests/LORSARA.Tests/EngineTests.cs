using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace LORSARA.Tests
{
    public class EngineTests
    {
        [Fact]
        public void Form1StartsTheEngineOnceBehindTheWindows7GateAndAsksBeforeClosing()
        {
            Work.Folder();
            Assert.Equal("7", Procs.OSClass.getOSInfo());

            Form1 form = new Form1();
            try
            {
                form.Show();
                Assert.Contains(Application.OpenForms.Cast<Form>(), f => f.Text == "Processing...");
                Assert.False(Work.Find<Button>(form, "button1").Enabled);

                // No keeps the window open.
                System.Windows.Forms.Timer answer = Work.Answer("Exit Confirmation", DialogResult.No);
                form.Close();
                Assert.False(answer.Enabled);
                Assert.False(form.IsDisposed);
                Assert.True(form.Visible);
            }
            finally
            {
                typeof(Form1).GetMethod("KillThread", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                typeof(Form1).GetMethod("MessageFormDispose", BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(form, null);
                form.Dispose();
            }
        }

        [Fact]
        public void HotFolderPhotoIsRenderedPrintedAnimatedCopiedAndFiled()
        {
            string dir = Work.Folder();
            Directory.CreateDirectory("Input");
            Work.Photo("Input/template.png");
            File.Copy("Input/template.png", "Input/template.png.fg");
            File.WriteAllText("Input/Parameters.ini",
                "[Photo]\nFilename=photo.png\n[Template]\nFilename=template.png\n[Action]\nCommand1=JPG\nCommand2=GIF\nCommand3=3DTV\n");
            Work.Photo("Input/photo.png");
            // A photo the engine may not open (immutable: root cannot write it either) is passed over.
            Work.Photo("Input/locked.png");
            System.Diagnostics.Process.Start("chattr", "+i Input/locked.png").WaitForExit();

            Work.NoRenderer();
            Thread thread = null;
            ThreadSafe.HotPrintThread(ref thread, "", "Input", "", "", false, "", "", "", "Print", "TV", "Gif");
            try
            {
                Work.Until(() => Directory.GetFiles("Input", "photo.png", SearchOption.AllDirectories).Any(f => f.Contains("Processed")));

                // A Parameters.ini for another photo is ignored and stays.
                File.WriteAllText("Input/Parameters.ini", "[Photo]\nFilename=someone.png\n[Action]\nCommand1=GIF\n");
                Work.Photo("Input/other.png");
                Work.Until(() => !File.Exists("Input/other.png") && Directory.GetFiles("Input", "other.png", SearchOption.AllDirectories).Any());
                Assert.True(File.Exists("Input/locked.png"));

                // A stop request ends the worker.
                ThreadSafe.ProcessStop(true, false);
                Assert.True(thread.Join(30000));
            }
            finally
            {
                System.Diagnostics.Process.Start("chattr", "-i Input/locked.png").WaitForExit();
                thread.Abort();
            }

            Assert.True(File.Exists("out/photo/view001.PNG") && File.Exists("out/photo/view003.PNG"));
            Assert.True(File.Exists("out/other/view003.PNG"));
            Assert.True(File.Exists("Print/photo.jpeg"));
            Assert.Equal(new[] { "1.jpg", "2.jpg", "3.jpg" }, Directory.GetFiles("TV").Select(Path.GetFileName).OrderBy(f => f));
            using (Image gif = Image.FromFile("Gif/photo.gif"))
            {
                Assert.Equal(4, gif.GetFrameCount(FrameDimension.Time));   // views 3, 2, 1, 2
            }
            Assert.False(File.Exists("Gif/other.gif"));
            Assert.True(File.Exists("Input/Parameters.ini"));

            string filed = Path.GetDirectoryName(Directory.GetFiles("Input/Processed", "photo.png", SearchOption.AllDirectories).Single());
            Assert.All(new[] { "Parameters.ini", "template.png", "template.png.fg" }, f => Assert.True(File.Exists(Path.Combine(filed, f))));
            DateTime stamp = DateTime.ParseExact(Path.GetFileName(filed), "yyyy.MM.dd-HH.mm.ss", CultureInfo.InvariantCulture);
            Assert.True(Math.Abs((DateTime.Now - stamp).TotalMinutes) < 5);
        }
    }
}
