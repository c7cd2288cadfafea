using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;

namespace Procs
{
    public class GifClass
    {
        // An animated GIF of the files in their order, looping iRepeat times (0: for ever).
        public static void CreateGIF(string[] sFiles, int iRepeat, string sGifFile)
        {
            using (Image<Rgba32> gif = Image.Load<Rgba32>(sFiles[0]))
            {
                for (int i = 1; i < sFiles.Length; i++)
                {
                    using (Image<Rgba32> frame = Image.Load<Rgba32>(sFiles[i]))
                    {
                        gif.Frames.AddFrame(frame.Frames.RootFrame);
                    }
                }

                gif.Metadata.GetGifMetadata().RepeatCount = (ushort)iRepeat;
                gif.SaveAsGif(sGifFile);
            }
        }
    }
}
