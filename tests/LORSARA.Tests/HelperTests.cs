/*
 * Checks three helper areas, each from a fresh working folder made current by Work.Folder so that
 * relative paths resolve there. The settings object loads values from its XML file or built-in
 * defaults, saves them, and clones independently. Files move into a named subfolder and back, and
 * a semicolon list expands to full paths. INI reads and array lookups leave a fallback in place
 * when a key, section, file or index is missing.
 */
using System.IO;
using PhotoPop;
using Procs;
using Xunit;

namespace LORSARA.Tests
{
    public class HelperTests
    {
        [Fact]
        public void AppConfigLoadsDefaultsSavesAndClones()
        {
            Work.Folder();
            // Deleting the file that Work.Folder wrote makes Load(false) fall back to built-in
            // defaults. The 25 views differ from the file's 3, so the assert shows the file was
            // not read.
            File.Delete("2D-3Dphoto.xml");
            AppConfig conf = new AppConfig();
            conf.Load(false);
            Assert.Equal(25, conf.Output_NbViews);
            Assert.False(conf.Output_AviExport);
            Assert.Equal(BgMode.Transparent, conf.Backdrop_Mode);
            Assert.Equal("./Pictures/Def_Backdrop.jpg", conf.Backdrop_File);

            conf.Output_NbViews = 7;
            conf.Scene_WmFrame = true;
            // The copy is changed to 9 after cloning. The reload below still reads 7, which shows
            // that the clone's change never reached conf.
            AppConfig copy = conf.Clone();
            copy.Output_NbViews = 9;
            conf.Save();

            AppConfig saved = new AppConfig();
            saved.Load(false);
            Assert.Equal(7, saved.Output_NbViews);
            Assert.True(saved.Scene_WmFrame);
            // Load(true) gives the default 25 even though the saved file now holds 7.
            saved.Load(true);
            Assert.Equal(25, saved.Output_NbViews);
        }

        [Fact]
        public void FilesMoveIntoTheirSubFolderAndBackOnlyWhenThere()
        {
            string dir = Work.Folder();
            // An empty path and a file that does not exist both give false.
            Assert.False(FileClass.MoveToFolder("", false, "Processed", true));
            Assert.False(FileClass.MoveToFolder("missing.png", false, "Processed", true));

            File.WriteAllText("a.png", "");
            // The target is a nested folder written with a forward slash. A second argument of
            // false moves the file in; true, below, moves it back out to the working folder.
            Assert.True(FileClass.MoveToFolder(Path.Combine(dir, "a.png"), false, "Processed/1", true));
            Assert.True(File.Exists("Processed/1/a.png"));
            Assert.True(FileClass.MoveToFolder(Path.Combine(dir, "a.png"), true, "Processed/1", false));
            Assert.True(File.Exists("a.png"));

            // An empty list gives null, not an empty array.
            Assert.Null(FileClass.FileNameToFileNames(dir, ""));
            File.WriteAllText("b.png", "");
            // The expected paths come from Directory.GetFiles, so they have the same form as the
            // helper's result, in the order the list names them.
            Assert.Equal(new[] { Directory.GetFiles(dir, "a.png")[0], Directory.GetFiles(dir, "b.png")[0] },
                FileClass.FileNameToFileNames(dir, "a.png;b.png"));
        }

        [Fact]
        public void IniValuesAndFieldsFallBackWhenMissing()
        {
            Work.Folder();
            File.WriteAllText("Parameters.ini", "[Photo]\nFilename=photo.png\n");
            Assert.Equal("photo.png", new Ini.clsINI("Parameters.ini").IniReadValue("Photo", "Filename"));
            // A missing key, a missing section and a missing file all read as "".
            Assert.Equal("", new Ini.clsINI("Parameters.ini").IniReadValue("Photo", "Size"));
            Assert.Equal("", new Ini.clsINI("Parameters.ini").IniReadValue("Template", "Filename"));
            Assert.Equal("", new Ini.clsINI("none.ini").IniReadValue("Photo", "Filename"));

            string value = "kept";
            // "JPG_600" splits into ["JPG", "600"], so index 1 writes "600" into value. Index 2 is
            // past the end and leaves "600" in place.
            StringClass.GetStringFromArray("JPG_600".Split('_'), 1, ref value);
            Assert.Equal("600", value);
            StringClass.GetStringFromArray("JPG_600".Split('_'), 2, ref value);
            Assert.Equal("600", value);
        }
    }
}
