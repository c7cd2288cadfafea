// Small working replacement for AviWriter, which no registry serves; written from its caller
// PhotoPop.SaveToAvi. It writes an uncompressed 24-bit RIFF AVI (hdrl, movi, idx1).
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

public class AviWriter
{
    private string file;
    private int rate;
    private Bitmap frame;
    private List<byte[]> frames = new List<byte[]>();

    /// <summary>Returns the frame buffer that the caller draws each frame into.</summary>
    public Bitmap Open(string fileName, int framesPerSecond, int width, int height)
    {
        file = fileName;
        rate = framesPerSecond;
        frame = new Bitmap(width, height, PixelFormat.Format24bppRgb);
        return frame;
    }

    /// <summary>Appends the buffer as one DIB frame, its rows as they lie in the bitmap.</summary>
    public void AddFrame()
    {
        int stride = (frame.Width * 3 + 3) / 4 * 4;
        byte[] dib = new byte[stride * frame.Height];
        BitmapData data = frame.LockBits(new Rectangle(0, 0, frame.Width, frame.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
        for (int y = 0; y < frame.Height; y++)
        {
            Marshal.Copy(data.Scan0 + y * data.Stride, dib, y * stride, frame.Width * 3);
        }
        frame.UnlockBits(data);
        frames.Add(dib);
    }

    public void Close()
    {
        int size = frames.Count == 0 ? 0 : frames[0].Length;
        int movi = 4 + frames.Count * (8 + size);
        int hdrl = 4 + (8 + 56) + 8 + 4 + (8 + 56) + (8 + 40);

        using (BinaryWriter w = new BinaryWriter(File.Create(file)))
        {
            Chunk(w, "RIFF", 4 + 8 + hdrl + 8 + movi + 8 + 16 * frames.Count);
            Fourcc(w, "AVI ");

            Chunk(w, "LIST", hdrl);
            Fourcc(w, "hdrl");
            Chunk(w, "avih", 56);
            w.Write(1000000 / rate);            // microseconds per frame
            w.Write(size * rate);               // max bytes per second
            w.Write(0);
            w.Write(0x10);                      // has an index
            w.Write(frames.Count);
            w.Write(0);
            w.Write(1);                         // streams
            w.Write(size);
            w.Write(frame.Width);
            w.Write(frame.Height);
            w.Write(new byte[16]);

            Chunk(w, "LIST", 4 + (8 + 56) + (8 + 40));
            Fourcc(w, "strl");
            Chunk(w, "strh", 56);
            Fourcc(w, "vids");
            Fourcc(w, "DIB ");
            w.Write(0);                         // flags
            w.Write(0);                         // priority, language
            w.Write(0);                         // initial frames
            w.Write(1);                         // scale
            w.Write(rate);                      // rate: frames per second = rate / scale
            w.Write(0);                         // start
            w.Write(frames.Count);              // length
            w.Write(size);
            w.Write(-1);                        // quality
            w.Write(0);                         // sample size
            w.Write((short)0);
            w.Write((short)0);
            w.Write((short)frame.Width);
            w.Write((short)frame.Height);

            Chunk(w, "strf", 40);
            w.Write(40);
            w.Write(frame.Width);
            w.Write(frame.Height);              // positive: rows bottom-up
            w.Write((short)1);
            w.Write((short)24);
            w.Write(0);                         // uncompressed
            w.Write(size);
            w.Write(new byte[16]);

            Chunk(w, "LIST", movi);
            Fourcc(w, "movi");
            foreach (byte[] dib in frames)
            {
                Chunk(w, "00db", dib.Length);
                w.Write(dib);
            }

            Chunk(w, "idx1", 16 * frames.Count);
            for (int i = 0; i < frames.Count; i++)
            {
                Fourcc(w, "00db");
                w.Write(0x10);                  // key frame
                w.Write(4 + i * (8 + size));    // offset from "movi"
                w.Write(size);
            }
        }
        frame.Dispose();
    }

    private static void Chunk(BinaryWriter w, string id, int size)
    {
        Fourcc(w, id);
        w.Write(size);
    }

    private static void Fourcc(BinaryWriter w, string id)
    {
        w.Write(Encoding.ASCII.GetBytes(id));
    }
}
