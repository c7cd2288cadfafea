// Small working replacement for the SIOX segmentator (org.siox.SioxSegmentator), which no
// registry serves; written from its callers in SegmentationForm. Marked pixels keep their side,
// and each unknown pixel goes to the side whose marked colours lie nearest its own colour.
using System;

namespace org.siox
{
    public class SioxSegmentator
    {
        /// <summary>The result, one value a pixel: above 0.5 for foreground.</summary>
        public float[] crmc;

        private int width;
        private int height;

        public SioxSegmentator(int w, int h, float[] limits)
        {
            width = w;
            height = h;
            crmc = new float[w * h];
        }

        /// <summary>
        /// Confidence above 0.5 marks foreground, below 0.5 background, 0.5 unknown. False when
        /// either side has no marked pixel. Colours are compared at 4 bits a channel.
        /// </summary>
        public bool segmentate(int[] pixels, float[] confidence, int smoothness, double sizeFactorToKeep)
        {
            bool[] fgColours = new bool[4096];
            bool[] bgColours = new bool[4096];
            bool anyFg = false, anyBg = false;
            for (int k = 0; k < pixels.Length; k++)
            {
                if (confidence[k] > 0.5f) { fgColours[Cell(pixels[k])] = true; anyFg = true; }
                if (confidence[k] < 0.5f) { bgColours[Cell(pixels[k])] = true; anyBg = true; }
            }
            if (!anyFg || !anyBg)
            {
                return false;
            }

            // 1 foreground, 0 background, -1 not worked out yet, per colour cell.
            int[] side = new int[4096];
            for (int c = 0; c < side.Length; c++) side[c] = -1;

            for (int k = 0; k < pixels.Length; k++)
            {
                if (confidence[k] != 0.5f)
                {
                    crmc[k] = confidence[k] > 0.5f ? 1f : 0f;
                    continue;
                }
                int cell = Cell(pixels[k]);
                if (side[cell] == -1)
                {
                    side[cell] = Nearest(cell, fgColours) < Nearest(cell, bgColours) ? 1 : 0;
                }
                crmc[k] = side[cell];
            }
            return true;
        }

        /// <summary>
        /// "add" raises crmc to value, "subtract" lowers it to value, inside the square (or circle)
        /// of brushSize around (x, y).
        /// </summary>
        public void subpixelRefine(int x, int y, string mode, float value, float[] confidence, int brushSize, bool circular)
        {
            int r = brushSize / 2;
            for (int yy = Math.Max(0, y - r); yy <= Math.Min(height - 1, y + r); yy++)
            {
                for (int xx = Math.Max(0, x - r); xx <= Math.Min(width - 1, x + r); xx++)
                {
                    if (circular && (xx - x) * (xx - x) + (yy - y) * (yy - y) > r * r)
                    {
                        continue;
                    }
                    int k = xx + yy * width;
                    if (mode == "add") crmc[k] = Math.Max(crmc[k], value);
                    if (mode == "subtract") crmc[k] = Math.Min(crmc[k], value);
                }
            }
        }

        private static int Cell(int argb)
        {
            return ((argb >> 20) & 0xF) << 8 | ((argb >> 12) & 0xF) << 4 | ((argb >> 4) & 0xF);
        }

        private static int Nearest(int cell, bool[] colours)
        {
            int best = int.MaxValue;
            for (int c = 0; c < colours.Length; c++)
            {
                if (!colours[c]) continue;
                int dr = (c >> 8) - (cell >> 8), dg = ((c >> 4) & 0xF) - ((cell >> 4) & 0xF), db = (c & 0xF) - (cell & 0xF);
                best = Math.Min(best, dr * dr + dg * dg + db * db);
            }
            return best;
        }
    }
}
