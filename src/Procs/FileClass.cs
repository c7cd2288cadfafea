using System.IO;

namespace Procs
{
    public class FileClass
    {
        // The ';'-separated names joined to sFolder as Directory.GetFiles gives them; null when
        // there are none.
        public static string[] FileNameToFileNames(string sFolder, string sFiles)
        {
            if (sFiles == "")
            {
                return null;
            }

            string[] sNames = sFiles.Split(';');
            for (int i = 0; i < sNames.Length; i++)
            {
                sNames[i] = Path.Combine(sFolder, sNames[i]);
            }
            return sNames;
        }

        // Moves sFile into the sub-folder sFolder of its own folder, or back from there when
        // bReverse; false when there is nothing to move.
        public static bool MoveToFolder(string sFile, bool bReverse, string sFolder, bool bCreate)
        {
            if (sFile == "")
            {
                return false;
            }

            string sMoved = Path.Combine(Path.GetDirectoryName(sFile), sFolder, Path.GetFileName(sFile));
            string sFrom = bReverse ? sMoved : sFile;
            string sTo = bReverse ? sFile : sMoved;

            if (!File.Exists(sFrom))
            {
                return false;
            }

            if (bCreate)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sTo));
            }
            File.Move(sFrom, sTo);
            return true;
        }
    }
}
