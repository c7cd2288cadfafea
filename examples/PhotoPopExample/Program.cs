using System;
using System.Windows.Forms;

namespace PhotoPopExample
{
    static class Program
    {
        /// <summary>
        /// Opens the PhotoPop window with the photo named on the command line.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            PhotoPop.PhotoPop photoPop = new PhotoPop.PhotoPop();
            photoPop.sPhotoFile = args.Length > 0 ? args[0] : "";
            Application.Run(photoPop);
        }
    }
}
