/*
 * Lets the user mark foreground and background on a photo, runs a SIOX segmentation, and lets them
 * touch up the result before returning it. SetImage must run first: it sizes the three panels
 * alike and builds the mask, the composite, the SIOX working size, the matrices and the panel
 * Graphics. Until then, painting and marking return early because their images are null. Mouse
 * handlers on the active tab either paint the mask or refine the SIOX confidence through the
 * segmentator. Redraw then copies the matching image onto the panel and draws the brush outline.
 * Done resizes both layers to the source size and closes with OK.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace PhotoPop
{
	public partial class SegmentationForm : Form
	{
		/// <summary>
		/// Mask alpha values for each class. SegmentImage reads the same alphas back as
		/// confidences, with thresholds A_fore + 60 = 60 and (A_unkn + A_back) / 2 = 150, so
		/// changing one constant moves those cut-offs too.
		/// </summary>
		const int A_fore = 0;
		const int A_unkn = 120;
		const int A_back = 180;

		/// <summary>
		/// The foreground brush is fully transparent, so marked foreground shows the photo
		/// unchanged in the composite. Unknown pixels get a tinted wash and background a denser
		/// gray.
		/// </summary>
		private Brush m_FgndBrush = new SolidBrush(Color.FromArgb(A_fore, Color.LightGray));
		private Brush m_UnknBrush = new SolidBrush(Color.FromArgb(A_unkn, Color.BurlyWood));
		private Brush m_BgndBrush = new SolidBrush(Color.FromArgb(A_back, Color.LightGray));

		public SegmentationForm()
		{
			InitializeComponent();
			m_EditBrush = new EditBrush();
			m_Action = 0;
			this.MouseWheel += new MouseEventHandler(editPanel_MouseWheel);
		}

		/// <summary>
		/// One standard wheel notch (Delta 120) steps the brush one size; a notch of -120 steps
		/// back.
		/// </summary>
		private void editPanel_MouseWheel(object sender, MouseEventArgs e)
		{
			int delta = e.Delta / 120;
			m_EditBrush.NextShapeSize(delta);
			DisplayEditBrush();
		}

		private void editPanel_Paint(object sender, PaintEventArgs e)
		{
			Redraw(sender, e.ClipRectangle);
		}

		/// <summary>
		/// Maps the dirty panel rectangle onto image pixels in proportion, so it serves both
		/// panel-sized and image-sized images. With a 600-wide panel over a 1200-wide image, x = 10
		/// becomes 20. It then overlays the brush outline while the mouse is over a panel.
		/// </summary>
		private void Redraw(object sender, Rectangle roi)
		{
			Graphics g = null;
			Image im = m_CompositeIm;

			if (sender == editPanel)
			{
				g = m_GraphEdit;
				im = m_CompositeIm;
			}
			else if (sender == ForePanel)
			{
				g = m_GraphFg;
				im = m_ForegroundIm;
			}
			else
			{
				g = m_GraphBg;
				im = m_BackgroundIm;
			}

			if (im == null) return;

			Rectangle r = roi;
			Rectangle q = roi;
			q.X = q.X * im.Width / editPanel.Width;
			q.Width = q.Width * im.Width / editPanel.Width;
			q.Y = q.Y * im.Height / editPanel.Height;
			q.Height = q.Height * im.Height / editPanel.Height;

			// SourceCopy overwrites the old outline's pixels instead of blending with them.
			g.CompositingMode = CompositingMode.SourceCopy;
			if (im == null)
				g.FillRectangle(new SolidBrush(Color.Gray), r);
			else
				g.DrawImage(im, r, q, GraphicsUnit.Pixel);

			if (m_PanelHover != null)
			{
				Pen p = null;
				// Outline colour shows the stroke in progress: gray idle, red adding foreground,
				// green adding background.
				if (m_Action == 0) p = new Pen(Color.Gray);
				if (m_Action == 1) p = new Pen(Color.Red);
				if (m_Action == -1) p = new Pen(Color.Green);
				int x = m_EditBrush.X;
				int y = m_EditBrush.Y;
				int s = m_EditBrush.size;

				if (m_EditBrush.shape == 0)
					g.DrawRectangle(p, x - s / 2, y - s / 2, s - 1, s - 1);
				else
					g.DrawEllipse(p, x - s / 2, y - s / 2, s - 1, s - 1);
				p.Dispose();
			}
			// These Graphics outlive the call; under Mono their drawing shows only once flushed.
			g.Flush();
		}

		/// <summary>
		/// The press point is the start of the first stroke segment. On the Background tab the
		/// buttons swap meaning, so left always sends pixels toward the background there.
		/// </summary>
		private void editPanel_MouseDown(object sender, MouseEventArgs e)
		{
			m_EditBrush.X = e.X;
			m_EditBrush.Y = e.Y;

			if (sender == editPanel || sender == ForePanel)
			{
				if (e.Button == MouseButtons.Left) m_Action = 1;
				if (e.Button == MouseButtons.Right) m_Action = -1;
			}
			else if (sender == BackPanel)
			{
				if (e.Button == MouseButtons.Left) m_Action = -1;
				if (e.Button == MouseButtons.Right) m_Action = 1;
			}

			Cursor.Current = Cursors.Hand;
			DisplayEditBrush();
		}

		private void editPanel_MouseUp(object sender, MouseEventArgs e)
		{
			m_Action = 0;
			Cursor.Current = Cursors.Default;
			DisplayEditBrush();
		}

		private int formerSize = 50;
		/// <summary>
		/// Redraws the larger of the current and previous brush sizes, so a shrinking outline is
		/// erased. Going from 37 to 21, a 37-pixel square around the brush is refreshed.
		/// </summary>
		private void DisplayEditBrush()
		{
			int size = Math.Max(m_EditBrush.size, formerSize);
			formerSize = m_EditBrush.size;
			int x = m_EditBrush.X;
			int y = m_EditBrush.Y;
			Rectangle ROI = new Rectangle(x - size / 2, y - size / 2, size, size);

			if (tabControl.SelectedIndex == 0) Redraw(editPanel, ROI);
			if (tabControl.SelectedIndex == 1) Redraw(ForePanel, ROI);
			if (tabControl.SelectedIndex == 2) Redraw(BackPanel, ROI);
		}

		/// <summary>
		/// Each move paints or refines along the segment from the last to the current mouse
		/// position, then redraws only the panel area it touched.
		/// </summary>
		private void editPanel_MouseMove(object sender, MouseEventArgs e)
		{
			bool isLeftDown = (e.Button == MouseButtons.Left);
			bool isRightDown = (e.Button == MouseButtons.Right);

			Image imForGray = m_MaskIm;
			Panel panel = editPanel;
			if (tabControl.SelectedIndex == 1) { imForGray = m_ForegroundIm; panel = ForePanel; }
			if (tabControl.SelectedIndex == 2) { imForGray = m_BackgroundIm; panel = BackPanel; }

			if (imForGray == null) return;	

			// All three panels get the same size in SetImage, so editPanel's width serves every
			// tab. On tabs 1 and 2 zMagn maps to SIOX coordinates, whatever size the layers have.
			float zMagn = (float)(tabControl.SelectedIndex == 0 ? imForGray.Width : m_wSiox) / editPanel.Width;
			int s = m_EditBrush.size,	 ss = (int)(s * zMagn);
			int sh = m_EditBrush.shape;
			int x0 = Math.Min(m_EditBrush.X, e.X), x1 = Math.Max(m_EditBrush.X, e.X);
			int y0 = Math.Min(m_EditBrush.Y, e.Y), y1 = Math.Max(m_EditBrush.Y, e.Y);
			int xx0 = (int)(0.5 + x0 * zMagn), xx1 = (int)(0.5 + x1 * zMagn);
			int yy0 = (int)(0.5 + y0 * zMagn), yy1 = (int)(0.5 + y1 * zMagn);
			// The stroke runs from the last to the current mouse position, in image pixels.
			int xxFrom = (int)(0.5 + m_EditBrush.X * zMagn), yyFrom = (int)(0.5 + m_EditBrush.Y * zMagn);
			int xxTo = (int)(0.5 + e.X * zMagn), yyTo = (int)(0.5 + e.Y * zMagn);

			// With no movement there is nothing to stamp or redraw.
			if (x0 == x1 && y0 == y1) return;

			// ROI is in panel coordinates, for redrawing; ROI_X is the same area scaled to image
			// pixels, for blending.
			Rectangle ROI = new Rectangle(x0 - s / 2, y0 - s / 2, x1 - x0 + s, y1 - y0 + s);
			Rectangle ROI_X = new Rectangle(xx0 - ss / 2, yy0 - ss / 2, xx1 - xx0 + ss, yy1 - yy0 + ss);
			Point[] pt = PointList(xxFrom, yyFrom, xxTo, yyTo);

			if ((isLeftDown || isRightDown))
			{
				switch (tabControl.SelectedIndex)
				{
					case 0:
						// SourceCopy makes each stamp replace the mask alpha instead of blending
						// it. A pixel's class then depends only on the last brush that touched it.
						Graphics g = Graphics.FromImage(m_MaskIm);
						g.CompositingMode = CompositingMode.SourceCopy;
						Brush brush = isLeftDown ? m_FgndBrush : m_BgndBrush;
						for (int i = 0; i < pt.GetLength(0); i++)
						{
							int x = pt[i].X, y = pt[i].Y;
							Rectangle rStamp = new Rectangle(x - ss / 2, y - ss / 2, ss, ss);
							if (sh == 0)
								g.FillRectangle(brush, rStamp);
							else
								g.FillEllipse(brush, rStamp);
						}
						g.Dispose();

						// Segment stays disabled until at least one foreground and one background
						// stroke exist.
						if (isLeftDown) m_bSomeFgMarked = true;
						if (isRightDown) m_bSomeBgMarked = true;
						if (m_bSomeFgMarked && m_bSomeBgMarked && !SegmentButton.Enabled)
							SegmentButton.Enabled = true;

						BlendImageAndMask(ROI, ROI_X);
						break;

					case 1:
					case 2:
						// These layers exist only after a successful segmentation.
						if (m_ForegroundIm != null && m_BackgroundIm != null)
						{
							// Left drag sets confidence toward 1 (foreground) and right drag
							// toward 0 at the stroke end, within the scaled brush size. Both
							// layers are then rebuilt at SIOX size from the updated result.
							string act = "add";
							if (isRightDown) act = "subtract";
							float value = (act == "add") ? 1f : 0f;
							bool circular = (m_EditBrush.shape == 1);

							m_Splitter.subpixelRefine(xxTo, yyTo, act, value, m_ConfMat, ss, circular);
							m_ForegroundIm.Dispose();
							m_BackgroundIm.Dispose();
							CalculateFgBgImages(out m_ForegroundIm, out m_BackgroundIm);
						}
						break;
				}
			}

			// The current point becomes the start of the next segment.
			m_EditBrush.X = e.X;
			m_EditBrush.Y = e.Y;
			Redraw(panel, ROI);
		}

		/// <summary>
		/// A zero-width rectangle stands for the whole image or composite. SetImage uses this for
		/// the first full blend. The photo is copied first, then the mask is alpha-blended over it.
		/// </summary>
		private void BlendImageAndMask(Rectangle rDst, Rectangle rSrc)
		{
			if (rSrc.Width == 0) rSrc = new Rectangle(0, 0, m_Image.Width, m_Image.Height);
			if (rDst.Width == 0) rDst = new Rectangle(0, 0, m_CompositeIm.Width, m_CompositeIm.Height);

			Graphics g = Graphics.FromImage(m_CompositeIm);
			g.CompositingMode = CompositingMode.SourceCopy;
			g.DrawImage(m_Image, rDst, rSrc, GraphicsUnit.Pixel);
			g.CompositingMode = CompositingMode.SourceOver;
			g.DrawImage(m_MaskIm, rDst, rSrc, GraphicsUnit.Pixel);
			g.Dispose();
		}

		public void SetImage(Image im)
		{
			m_Image = im;

			Rectangle r1 = new Rectangle(0, 0, im.Width, im.Height);
			int Wmax = editPanel.Width, Hmax = editPanel.Height;
			// The panels take the largest size that keeps the image's aspect ratio within the
			// designer panel.
			Size size = PhotoPop.ResizeAccordingToRatio(new Size(Wmax, Hmax), im.Size);
			m_DisplayRatio = (double)im.Width / size.Width;

			editPanel.Size = size;
			ForePanel.Size = size;
			BackPanel.Size = size;
			ForePanel.Location = editPanel.Location;
			BackPanel.Location = editPanel.Location;
			DoneButton.Enabled = false;

			m_MaskIm = new Bitmap(im.Width, im.Height, PixelFormat.Format32bppArgb);
			Graphics g = Graphics.FromImage(m_MaskIm);
			g.FillRectangle(m_UnknBrush, r1);
			g.Dispose();

			m_CompositeIm = new Bitmap(editPanel.Width, editPanel.Height, PixelFormat.Format32bppArgb);
			BlendImageAndMask(new Rectangle(0, 0, 0, 0), new Rectangle(0, 0, 0, 0));

			// prepare the inputs for siox
			const int Lim = 1024;
			// SIOX works on at most 1024 pixels per side, keeping the ratio. A 3000 x 2000 image
			// gives 1024 x 682 (2000 * 1024 / 3000).
			m_wSiox = im.Width; m_hSiox = im.Height;
			if (m_wSiox > Lim || m_hSiox > Lim)
			{
				if (m_wSiox > m_hSiox)
				{
					m_hSiox = m_hSiox * Lim / m_wSiox;
					m_wSiox = Lim;
				}
				else
				{
					m_wSiox = m_wSiox * Lim / m_hSiox;
					m_hSiox = Lim;
				}
			}
			m_Splitter = new org.siox.SioxSegmentator(m_wSiox, m_hSiox, null);
			m_ConfMat = new float[m_wSiox * m_hSiox];
			m_PixelMat = new int[m_wSiox * m_hSiox];

			// These Graphics are kept for all later Redraw calls.
			m_GraphEdit = Graphics.FromHwnd(editPanel.Handle);
			m_GraphFg = Graphics.FromHwnd(ForePanel.Handle);
			m_GraphBg = Graphics.FromHwnd(BackPanel.Handle);
		}

		private void SegmentButton_Click(object sender, EventArgs e)
		{
			bool isDone = SegmentImage(m_Image, m_MaskIm, ref m_ForegroundIm, ref m_BackgroundIm);
			if (isDone)
			{
				tabControl.SelectedIndex = 1;
				DoneButton.Enabled = true;
			}
		}

		/// <summary>
		/// Downsamples the image and mask to the SIOX size and fills the pixel and confidence
		/// matrices. It then segments and scales both layers back to the image size in imageF and
		/// imageB. On failure it shows a message and returns false without touching the ref images.
		/// </summary>
		public bool SegmentImage(Image image, Image mask, ref Image imageF, ref Image imageB)
		{
			Cursor cursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			Rectangle R = new Rectangle(0, 0, m_wSiox, m_hSiox);
			Rectangle rSource = new Rectangle(0, 0, image.Width, image.Height);
			Rectangle rMask = new Rectangle(0, 0, mask.Width, mask.Height);

			Image imageSiox = new Bitmap(m_wSiox, m_hSiox, PixelFormat.Format32bppArgb);
			Graphics g = Graphics.FromImage(imageSiox);
			g.DrawImage(image, R, rSource, GraphicsUnit.Pixel);
			g.Dispose();
			Image maskSiox = new Bitmap(m_wSiox, m_hSiox, PixelFormat.Format32bppArgb);
			g = Graphics.FromImage(maskSiox);
			g.DrawImage(mask, R, rMask, GraphicsUnit.Pixel);
			g.Dispose();

			// prepare the matrices for siox
			BitmapData dataI = ((Bitmap)imageSiox).LockBits(R, ImageLockMode.ReadWrite, imageSiox.PixelFormat);
			BitmapData dataM = ((Bitmap)maskSiox).LockBits(R, ImageLockMode.ReadWrite, maskSiox.PixelFormat);
			for (int y = 0; y < m_hSiox; y++) // loop one pixel
				for (int x = 0; x < m_wSiox; x++)
				{
					unsafe
					{
						byte* p1 = (byte*)dataI.Scan0;
						p1 += x * 4 + y * dataI.Stride;
						byte* pm = (byte*)dataM.Scan0;
						pm += x * 4 + y * dataM.Stride;

						// Stores the four bytes of each pixel in memory order, byte 0 lowest.
						// CalculateFgBgImages writes them back in the same order.
						int v0 = *p1, v1 = *(p1 + 1), v2 = *(p1 + 2), v3 = *(p1 + 3);
						Int32 iPixel = (v3 << 24) + (v2 << 16) + (v1 << 8) + v0;
						int k = x + y * m_wSiox;
						float confidence = 0.5f;
						// The mask alpha sets the prior: 0 (foreground mark) gives 0.8, 180
						// (background) gives 0.1, and the unknown wash at 120 keeps 0.5.
						v3 = *(pm + 3);
						if (v3 <= A_fore + 60)
							confidence = 0.8f;
						else if (v3 >= (A_unkn + A_back) / 2)
							confidence = 0.1f;

						m_PixelMat[k] = iPixel;
						m_ConfMat[k] = confidence;
					}
				}
			((Bitmap)imageSiox).UnlockBits(dataI);
			((Bitmap)maskSiox).UnlockBits(dataM);
			imageSiox.Dispose();
			maskSiox.Dispose();

			// segmentate
			bool isSuccess = m_Splitter.segmentate(m_PixelMat, m_ConfMat, 4, 4);
			if (isSuccess == false)
			{
				Cursor.Current = cursor;
				MessageBox.Show("Segmentation failed", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			Image foreImage, backImage;

			// display results
			CalculateFgBgImages(out foreImage, out backImage);
			// The results come back at SIOX size, so they are stretched up to the source image
			// size here.
			imageF = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			g = Graphics.FromImage(imageF);
			g.DrawImage(foreImage, rSource, R, GraphicsUnit.Pixel);
			g.Dispose();
			imageB = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
			g = Graphics.FromImage(imageB);
			g.DrawImage(backImage, rSource, R, GraphicsUnit.Pixel);
			g.Dispose();
			foreImage.Dispose();
			backImage.Dispose();

			Cursor.Current = cursor;
			return true;
		}

		/// <summary>
		/// The caller owns the returned bitmap; the input is left as is.
		/// </summary>
		public static Image ResizeImage(Image imageIn, int w, int h)
		{
			Image imageResized = new Bitmap(imageIn, new Size(w, h));
			return imageResized;
		}

		private void DoneButton_Click(object sender, EventArgs e)
		{
			// After touch-ups the layers can be at SIOX size, so both are brought to the source
			// size the caller expects in the public fields.
			int W = m_Image.Width, H = m_Image.Height;
			m_BackgroundIm = ResizeImage(m_BackgroundIm, W, H);
			m_ForegroundIm = ResizeImage(m_ForegroundIm, W, H);
			this.DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Builds two images at SIOX size from the stored pixels, which share their colour. A pixel
		/// whose crmc value from the segmentator is above 0.5 is opaque in the foreground and
		/// transparent in the background; otherwise the reverse. The caller owns and disposes both.
		/// </summary>
		private void CalculateFgBgImages(out Image FgImg, out Image BgImg)
		{
			Rectangle rect = new Rectangle(0, 0, m_wSiox, m_hSiox);
			
			// Foreground
			FgImg = new Bitmap(m_wSiox, m_hSiox, PixelFormat.Format32bppArgb);
			BitmapData dataFg = ((Bitmap)FgImg).LockBits(rect, ImageLockMode.ReadWrite, FgImg.PixelFormat);
			
			// Background
			BgImg = new Bitmap(m_wSiox, m_hSiox, PixelFormat.Format32bppArgb);
			BitmapData dataBg = ((Bitmap)BgImg).LockBits(rect, ImageLockMode.ReadWrite, BgImg.PixelFormat);

			for (int y = 0; y < m_hSiox; y++) // loop one pixel
				for (int x = 0; x < m_wSiox; x++)
				{
					unsafe
					{
						byte* pFg = (byte*)dataFg.Scan0;
						pFg += x * 4 + y * dataFg.Stride;
						byte* pBg = (byte*)dataBg.Scan0;
						pBg += x * 4 + y * dataBg.Stride;
						int k = x + y * m_wSiox;
						int pixel = m_PixelMat[k];
						// Writes the three low bytes back to bytes 0, 1 and 2, so colours
						// round-trip unchanged despite the variable names.
						byte B = (byte)(pixel >> 16), G = (byte)(pixel >> 8), R = (byte)(pixel);
						*pFg = *pBg = R;
						*(pFg + 1) = *(pBg + 1) = G;
						*(pFg + 2) = *(pBg + 2) = B;
						if (m_Splitter.crmc[k] > 0.5)
						{
							*(pFg + 3) = 255;
							*(pBg + 3) = 0;
						}
						else
						{
							*(pFg + 3) = 0;
							*(pBg + 3) = 255;
						}
					}
				}
			((Bitmap)FgImg).UnlockBits(dataFg);
			((Bitmap)BgImg).UnlockBits(dataBg);
		}

		/// <summary>
		/// Counts confidences exactly 0, exactly 1 and in between, and shows the counts in the
		/// window title.
		/// </summary>
		private void ConfMatStats()
		{
			int n0 = 0, n1 = 0, nx = 0;
			for (int k = 0; k < m_wSiox * m_hSiox; k++)
			{
				if (m_ConfMat[k] == 0)
					n0++;
				else if (m_ConfMat[k] == 1.0)
					n1++;
				else
					nx++;
			}
			Text = "n0 = " + n0 + "   n1 = " + n1 + "   nx = " + nx;
		}

		/// <summary>
		/// Returns the longer span plus one points, endpoints included, so stamps leave no gaps on
		/// fast drags. Equal endpoints give a single point, which also avoids dividing by zero
		/// below.
		/// </summary>
		private Point[] PointList(int x0, int y0, int x1, int y1)
		{
			int xa = Math.Min(x0, x1), xb = Math.Max(x0, x1);
			int ya = Math.Min(y0, y1), yb = Math.Max(y0, y1);
			Point[] pt;

			if (xb == xa && yb == ya)
			{
				pt = new Point[1];
				pt[0].X = xb;
				pt[0].Y = yb;
			}
			else if (xb - xa > yb - ya)
			{
				pt = new Point[xb - xa + 1];
				for (int x = xa; x <= xb; x++)
				{
					pt[x - xa].X = x;
					// One point per step along the longer axis, on the line from (x0,y0) to
					// (x1,y1). From (0,0) to (4,2) this gives y = 0, 0, 1, 1, 2.
					pt[x - xa].Y = y0 + ((x - x0) * (y1 - y0)) / (x1 - x0);
				}
			}
			else
			{
				pt = new Point[yb - ya + 1];
				for (int y = ya; y <= yb; y++)
				{
					pt[y - ya].Y = y;
					// Same interpolation with the axes swapped, for steep strokes.
					pt[y - ya].X = x0 + ((y - y0) * (x1 - x0)) / (y1 - y0);
				}
			}
			return pt;
		}

		private void editPanel_MouseLeave(object sender, EventArgs e)
		{
			// Clearing the hover panel before the redraw removes the brush outline.
			m_PanelHover = null;
			Cursor.Current = Cursors.Default;
			m_Action = 0;
			DisplayEditBrush();
		}

		private void editPanel_MouseEnter(object sender, EventArgs e)
		{
			m_PanelHover = (Panel)sender;
		}

		private Image m_Image;
		private Image m_MaskIm;
		private Image m_CompositeIm;
		public Image m_ForegroundIm;
		public Image m_BackgroundIm;

		private double m_DisplayRatio;
		private org.siox.SioxSegmentator m_Splitter;
		private int m_wSiox, m_hSiox;
		private float[] m_ConfMat;
		private int[] m_PixelMat;
		private EditBrush m_EditBrush;
		private Graphics m_GraphEdit;
		private Graphics m_GraphFg;
		private Graphics m_GraphBg;
		private Panel m_PanelHover;
		private int m_Action;
		private bool m_bSomeBgMarked, m_bSomeFgMarked;

		/// <summary>
		/// Holds the brush position in panel coordinates and steps through five sizes: 5, 11, 21,
		/// 37 and 51. It starts at 21.
		/// </summary>
		class EditBrush
		{
			public int size, shape;
			public int X, Y;
			int index;

			public EditBrush()
			{
				index = 2;
				NextShapeSize(0);
				X = -1; Y = -1;
			}

			public void NextShapeSize(int dir)
			{
				// Index wraps around, so stepping past 51 returns to 5 and stepping below 5 goes
				// to 51.
				index += dir;
				if (index < 0) index = 4;
				if (index > 4) index = 0;

				if (index == 0) { size = 5; shape = 1; }
				if (index == 1) { size = 11; shape = 1;}
				if (index == 2) { size = 21; shape = 1;}
				if (index == 3) { size = 37; shape = 1;}
				if (index == 4) { size = 51; shape = 1;}
			}
		}
	}
}
