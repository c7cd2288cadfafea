/*
 * A Windows Forms control that draws up to three textured triangle meshes with Managed DirectX.
 * The expected call order is InitializeDXDevice, then SetPicture or SetPicture_im for each slot
 * (slot 0 also sets the image size used as the aspect ratio), then BuildDXModel to turn CR.Model
 * triangles into vertex arrays. Paint builds the projection, view and world matrices from vConf
 * and draws the filled slots from 2 down to 0. Mouse drags, right-click, Escape and both SetCamera
 * overloads change vConf and repaint. ExportBitmaps steps the yaw angle and saves the back buffer
 * at each step. Resize and device reset reload the file textures and reapply the render states.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows;
using Microsoft.DirectX.Direct3D;
using Microsoft.DirectX;

namespace PhotoPop
{
    /// <summary>
    /// Camera and view state read by Paint: lens is the vertical field of view in degrees, distance
    /// places the camera on the negative Z axis, the rotations are in degrees, and the two flags
    /// mark which matrices to rebuild.
    /// </summary>
    struct ViewerConf_s
    {
        public float lens;
        public float distance;
        public float leftRot;
        public float upRot;
        public float leftShift;
        public float upShift;
        public bool bCameraChanged;
        public bool bPointOfViewChanged;
        public Color backgroundColor;
    }

    /// <summary>
    /// Maya-like object viewer.
    /// </summary>
    public class RendererControl : System.Windows.Forms.UserControl
	{
		
		/// <summary>
		/// The device is static for each thread, so every RendererControl instance of one thread
		/// shares it and the latest InitializeDXDevice call replaces it for all of them.
		/// </summary>
		[ThreadStatic] static Device device;
        /// <summary>
        /// One texture per model slot, created lazily by the first SetPicture call; Paint skips any
        /// slot whose texture is null.
        /// </summary>
        Texture[] theTexture;

		/// <summary>
		/// Set from the slot 0 picture and used both as the projection aspect ratio (width over
		/// height) and for texture coordinates in BuildDXModel.
		/// </summary>
		public float imageWidth;
		public float imageHeight;

        /// <summary>
        /// Remembered file name per slot, so SetPicture with an empty name, as PostResize sends,
        /// can reload the texture.
        /// </summary>
        private string[] TextureFile;
        /// <summary>
        /// Remembered image per slot, so SetPicture_im with null can rebuild from the last image.
        /// </summary>
        private Image[] TextureIm;

        private const int MAX_MODELS = 3;

        /// <summary>
        /// One unindexed vertex array per slot, three vertices per triangle, in the order that
        /// DrawUserPrimitives consumes them.
        /// </summary>
        CustomVertex.PositionTextured[][] DxModel;

		ViewerConf_s vConf;
		/// <summary>
		/// MouseMove rotates the view only while this is true; it starts out false.
		/// </summary>
		public bool m_bDragEnabled;

		#region Local Methods
		/// <summary>
		/// Converts Radians to Degrees.
		/// </summary>
		/// <param name="rad">Radians.</param>
		/// <returns>Degrees</returns>
		double Degrees(double rad)
		{
			return rad * 180.0 / Math.PI;
		}
		/// <summary>
		/// Converts Degrees to Radians.
		/// </summary>
		/// <param name="deg">Degrees.</param>
		/// <returns>Radians</returns>
		double Radians(double deg)
		{
			return deg * Math.PI / 180.0;
		}
		#endregion

		/// <summary>
		/// distance is left at 0 here, so the clip planes in Paint are both 0 until SetCamera
		/// supplies a non-zero distance.
		/// </summary>
		public RendererControl()
		{
			InitializeComponent();
			vConf.lens = 60.0f;
			vConf.bCameraChanged = true;
			vConf.leftRot = 0.0f;
			vConf.upRot = 0.0f;
			vConf.bPointOfViewChanged = true;
			vConf.backgroundColor = Color.Black;

           	TextureFile = new string[MAX_MODELS];
			// Entries start as empty strings rather than null because SetPicture tests the
			// remembered name against "".
			TextureFile[0] = TextureFile[1] = TextureFile[2] = "";

            TextureIm = new Image [MAX_MODELS];
            TextureIm[0] = TextureIm[1] = TextureIm[2] = null;

			m_bDragEnabled = false;
        }

		public void InitializeDXDevice()
		{
			// Create the DirectX Graphics Device here...
			this.SetStyle(ControlStyles.Opaque, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			PresentParameters pp = new PresentParameters();
			pp.Windowed = true;
			// Copy keeps the back buffer after Present, so exported pictures read the frame shown.
			pp.SwapEffect = SwapEffect.Copy;
			pp.EnableAutoDepthStencil = true;
			pp.AutoDepthStencilFormat = DepthFormat.D16;

			CreateFlags cf = CreateFlags.SoftwareVertexProcessing;
			// Any earlier device on this thread is disposed first, so controls that shared it now
			// use the new one.
			if (device != null)
				device.Dispose();
			// Adapter 0, hardware device, software vertex processing, with a 16-bit depth buffer,
			// bound to this control's window.
			device = new Device(0, DeviceType.Hardware, this, cf, pp);


			device.RenderState.ZBufferEnable = true;
			// Triangles that appear counter-clockwise on screen are culled; with Y negated in
			// BuildDXModel, this decides which winding of CR.Model triangles stays visible.
			device.RenderState.CullMode = Cull.CounterClockwise;
			device.RenderState.Lighting = false;
			device.RenderState.AlphaBlendEnable = true;
			// With AlphaTestEnable, pixels pass when their alpha is greater than the reference
			// value 0, so only fully transparent texels are dropped, alongside
			// SourceAlpha/InvSourceAlpha blending.
			device.RenderState.AlphaFunction = Compare.Greater;
			device.RenderState.AlphaTestEnable = true;
			device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
			device.RenderState.SourceBlend = Blend.SourceAlpha;
			device.RenderState.DiffuseMaterialSource = ColorSource.Material;

			// The texture colour is multiplied by the diffuse colour, while alpha comes from the
			// texture alone, so the texture's transparency drives the alpha test and blending.
			device.TextureState[0].ColorOperation = TextureOperation.Modulate;
			device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
			device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
			device.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
			device.TextureState[0].AlphaArgument1 = TextureArgument.TextureColor;

            // DeviceReset goes to the same handler as the control's Resize event, so textures
            // and render states are rebuilt after a back-buffer reset.
            device.DeviceReset += new EventHandler(RendererControl_Resize);

		}

		public void SetBackgroundColor(Color bgColor)
		{
			vConf.backgroundColor = bgColor;
		}

		/// <summary>
		/// The texture is loaded from pictureFile into slot iTexture. An empty name reloads the
		/// remembered file for that slot. A null device, a slot outside 0 to 2, or no name at all
		/// leaves everything unchanged, and with no device the name is not remembered either.
		/// </summary>
		public void SetPicture(int iTexture, string pictureFile)
		{
			// Check if the Device is present and not lost.
			if (device == null)
			{
				return;
			}

			if (theTexture == null)
			{
				theTexture = new Texture[MAX_MODELS];
			}

			if (iTexture < 0 || iTexture > MAX_MODELS-1)
			{
				return;
			}

			if (pictureFile == "")
			{
				pictureFile = TextureFile[iTexture];
			}
			else
			{
				TextureFile[iTexture] = pictureFile;
			}

			if (pictureFile == "")
			{
				return;
			}

			// The old texture is released before being replaced, so a reload does not leak it.
			if (theTexture[iTexture] != null)
            {
				theTexture [iTexture].Dispose();
            }

			theTexture[iTexture] = TextureLoader.FromFile(device, pictureFile);

			if (pictureFile != "")
			{
				// The size is read from the image file itself, and the image is disposed straight
				// away so the file is not kept open.
				Image myImage = Image.FromFile(pictureFile);
				if (iTexture == 0)
				{
					imageWidth  = myImage.Width;
                    imageHeight = myImage.Height;
				}
				myImage.Dispose();
			}
		}

		/// <summary>
		/// Same flow as SetPicture, but the source is an in-memory image that must be a Bitmap
		/// because of the cast below; a null image reuses the one last stored for that slot.
		/// </summary>
		public void SetPicture_im(int iTexture, Image im)
		{
			// Check if the Device is present and not lost.
			if (device == null)
			{
				return;
			}

			if (theTexture == null)
			{
				theTexture = new Texture[MAX_MODELS];
			}

			if (iTexture < 0 || iTexture > MAX_MODELS-1)
			{
				return;
			}

			if (im == null)
			{
				im = TextureIm[iTexture];
			}
			else
			{
				TextureIm[iTexture] = im;
			}

			if (im == null)
			{
				return;
			}

			if (theTexture[iTexture] != null)
			{
				theTexture [iTexture].Dispose();
			}

            int OPTION;

            // OPTION is fixed at 1, so the texture is built from the bitmap without mipmaps in the
            // managed pool.
            OPTION = 1;
            switch (OPTION)
            {
                case 0:
                    theTexture[iTexture] = Texture.FromBitmap(device, (Bitmap)im, Usage.AutoGenerateMipMap, Pool.Managed);
                    break;
                case 1:
                    theTexture[iTexture] = Texture.FromBitmap(device, (Bitmap)im, Usage.None, Pool.Managed);
                    break;
                case 2:
                    {
                        string fName;
                        if (iTexture == 0) fName = "1.png"; else fName = "1.jpg";

                        im.Save(fName);
                        theTexture[iTexture] = TextureLoader.FromFile(device, fName);
                        System.IO.File.Delete(fName);
                        break;
                    }
            }

            if (iTexture == 0)
            {
                imageWidth = im.Width;
                imageHeight = im.Height;
            }
		}

		/// <summary>
		/// Each triangle i becomes vertices 3*i, 3*i+1 and 3*i+2 from its points iA, iB and iC; for
		/// example, 4 triangles give 12 vertices. Texture coordinates come from theTX and theTY,
		/// indexed by point number. iModel selects the slot that Paint draws.
		/// </summary>
		public void BuildDXModel(int iModel, CR.Model theModel, double[] theTX, double[] theTY)
		{
			if (DxModel == null)
            {
				DxModel = new CustomVertex.PositionTextured [MAX_MODELS][];
            }

			DxModel[iModel] = new CustomVertex.PositionTextured [3*theModel.listTri.Count];

			for (int i = 0; i < theModel.listTri.Count; i++)
			{
				for (int part = 0; part < 3; part++)
				{
					int iPnt;
					if (part == 0)
                    {
						iPnt = theModel.listTri[i].iA;
                    }
					else if (part == 1)
                    {
						iPnt = theModel.listTri[i].iB;
                    }
					else
                    {
						iPnt = theModel.listTri[i].iC;
                    }
					float x =  (float)theModel.listPnt[iPnt].x;
					// Y is negated, so points with larger model y are drawn lower on screen.
					float y = -(float)theModel.listPnt[iPnt].y;
					float z =  (float)theModel.listPnt[iPnt].z;

					DxModel[iModel][3*i+part].Tu = x / imageWidth;
					DxModel[iModel][3*i+part].Tv = y / imageHeight;

					DxModel[iModel][3*i+part].Tu = (float) theTX[iPnt];
					DxModel[iModel][3*i+part].Tv = (float) theTY[ iPnt];
					DxModel[iModel][3*i+part].Position = new Vector3(x, y, z); 
				}
			}

			// Only requests a repaint; Paint draws the new arrays on the next frame.
			this.Invalidate();
		}

		#region Implementation
		/// <summary>
		/// Renders the scene.
		/// </summary>
		/// <param name="sender">Control that raised this event.</param>
		/// <param name="e">Arguments supplied for this event.</param>
		private void RendererControl_Paint(object sender, PaintEventArgs e)
		{
			// Check if the Device is present and not lost.
			if (device == null)
			{
				return;
			}

			// Both flags are forced true, so all three matrices are rebuilt on every paint,
			// whatever changed.
			vConf.bCameraChanged = vConf.bPointOfViewChanged = true;
			if (vConf.bCameraChanged)
			{
				// The clip range scales with the camera distance; for example, distance 10 gives a
				// near plane at 1.25 and a far plane at 40.
				float minClip = vConf.distance / 8.0f;
				float maxClip = vConf.distance * 4.0f;

				// Set the projection matrix
				device.Transform.Projection =
					Matrix.PerspectiveFovLH((float)Radians(vConf.lens), imageWidth/imageHeight, minClip, maxClip);
				// Position and aim the camera.
				device.Transform.View =
					Matrix.LookAtLH(new Vector3(0.0f, 0.0f, -vConf.distance), new Vector3(0.0f, 0.0f, 0.0f),
					new Vector3(0.0f, 1.0f, 0.0f));

				vConf.bCameraChanged = false;
			}
			if (vConf.bPointOfViewChanged)
			{
				// Set the world matrix
				device.Transform.World = 
					Matrix.Translation(vConf.leftShift, vConf.upShift, 0.0f)
					*
					Matrix.RotationYawPitchRoll((float)Radians(vConf.leftRot), 
					(float)Radians(vConf.upRot), 0.0f);

				vConf.bPointOfViewChanged = false;
			}

			// Clear the background
			device.Clear(ClearFlags.ZBuffer|ClearFlags.Target, vConf.backgroundColor, 1.0f, 0);
			device.BeginScene();

			// Slot 2 is drawn first and slot 0 last, so slot 0 is blended over the others where
			// depths allow.
			for (int i = MAX_MODELS - 1; i >= 0; i--)
			{
				if (theTexture == null || theTexture[i] == null)
                {
					continue;
                }
				if (DxModel == null || DxModel[i] == null)
                {
					continue;
                }

				device.SetTexture(0, theTexture[i]);
				device.VertexFormat = CustomVertex.PositionTextured.Format;
				// Draw the mesh.
				if (DxModel != null && DxModel.GetLength(0)> 0 && DxModel[i].GetLength(0) > 0)
                {
                    // The primitive count is the vertex count divided by 3; for example, 12
                    // vertices draw 4 triangles.
                    device.DrawUserPrimitives(PrimitiveType.TriangleList, DxModel[i].GetLength(0)/3, DxModel[i]);
                }
			}
			device.EndScene();
			device.Present();
		}

        /// <summary>
        /// Renders nbPictures views with yaw running from angleFrom to angleTo. When baseName is
        /// not empty each frame is saved as baseName plus a 3-digit index starting at 001 plus the
        /// extension. For example, "out_" and "png" give out_001.png, out_002.png and so on.
        /// </summary>
        internal void ExportBitmaps(float angleFrom, float angleTo, int nbPictures, string baseName, string extension)
        {
            // The step divides the range into nbPictures-1 gaps so the first and last pictures
            // land on angleFrom and angleTo, e.g. 0 to 90 with 4 pictures gives 0, 30, 60, 90.
            // A single picture is taken at angleFrom.
            float angleStep = (nbPictures > 1) ? (angleTo - angleFrom) / (nbPictures - 1) : 0;

            int nbFailed = 0;
            for (int i = 0; i < nbPictures; i++)
            {
                vConf.upRot = 0.0f;
                vConf.leftRot = angleFrom + i * angleStep;
                vConf.bPointOfViewChanged = true;
                // OnPaint raises the Paint event synchronously, so the back buffer holds this
                // angle before it is read; the handler does not use the null argument.
                this.OnPaint(null);
                if (baseName != String.Empty)
                {
                    string fileName = baseName + String.Format("{0:000}", (i + 1)) + "." + extension;
                    System.Threading.Thread.Sleep(100);
                    try
                    {

                        Surface backBuffer = device.GetBackBuffer(0, 0, BackBufferType.Mono);

                        // The extension is matched case-insensitively against bmp, jpg, png and
                        // tga; any other extension saves nothing and is not counted as a failure.
                        if (extension.ToLower() == "bmp") { Microsoft.DirectX.Direct3D.SurfaceLoader.Save(fileName, ImageFileFormat.Bmp, backBuffer); }
                        else if (extension.ToLower() == "jpg") { Microsoft.DirectX.Direct3D.SurfaceLoader.Save(fileName, ImageFileFormat.Jpg, backBuffer); }
                        else if (extension.ToLower() == "png") { Microsoft.DirectX.Direct3D.SurfaceLoader.Save(fileName, ImageFileFormat.Png, backBuffer); }
                        else if (extension.ToLower() == "tga") { Microsoft.DirectX.Direct3D.SurfaceLoader.Save(fileName, ImageFileFormat.Tga, backBuffer); }
                        backBuffer.Dispose();

               }
                    catch { nbFailed++; }
                }
                else System.Threading.Thread.Sleep(100);
            }

            if (nbFailed > 0)
                System.Windows.Forms.MessageBox.Show("Failed to create " + nbFailed + " bmp files !");

            // Resets the view to the default angles once exporting is done.
            vConf.leftRot = 0.0f;
            vConf.upRot = 0.0f;
            vConf.bPointOfViewChanged = true;
            this.Invalidate();
        }

        public System.Drawing.Image GetBitmap()
        {
            Surface backBuffer = device.GetBackBuffer(0, 0, BackBufferType.Mono);
            Microsoft.DirectX.GraphicsStream strm = Microsoft.DirectX.Direct3D.SurfaceLoader.SaveToStream(ImageFileFormat.Png, backBuffer);
            backBuffer.Dispose();
            // The PNG stream is not closed, because Image.FromStream needs the stream to stay open
            // for as long as the image is in use.
            Image image = Image.FromStream(strm);
            return image;
        }

		private void RendererControl_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (bDragging && m_bDragEnabled)
			{
				int xDragDistance = e.X - xDragStart;
				int yDragDistance = e.Y - yDragStart;
				// Dragging across the full control width turns the view by 180 degrees, and
				// vertical drags use the same width scale; for example, a 100-pixel drag right on
				// a 400-pixel control lowers leftRot by 45.
				vConf.leftRot = leftDragStart - xDragDistance*180.0f/this.Width;
				vConf.upRot = upDragStart - yDragDistance*180.0f/this.Width;
				vConf.bPointOfViewChanged = true;
				this.Invalidate();							
				return;
			}
        }

		/// <summary>
		/// Drag state captured on MouseDown: the cursor start point and the rotation angles at that
		/// moment.
		/// </summary>
		bool bDragging;
		int xDragStart, yDragStart;
		float leftDragStart, upDragStart;

		private void RendererControl_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bDragging = false;
        }

		private void RendererControl_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			bDragging = true;
			xDragStart = e.X;
			yDragStart = e.Y;
			// The start angles are captured before the right-button reset, so moving with the
			// right button held rotates relative to the angles from before the reset.
			leftDragStart = vConf.leftRot;
			upDragStart = vConf.upRot;
			if (e.Button == MouseButtons.Right)
			{
				vConf.leftRot = 0.0f;
				vConf.upRot = 0.0f;
				vConf.bPointOfViewChanged = true;
				this.Invalidate();							
				return;
			}
        }

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The device is thread-static, so disposing it and setting it to null here makes every
			// other control on this thread skip painting until InitializeDXDevice runs again.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
				if (theTexture != null)
					foreach (Texture t in theTexture)
						if (t != null) t.Dispose();
				if (device != null)
				{
					device.Dispose();
					device = null;
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// RendererControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "RendererControl";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.RendererControl_Paint);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.RendererControl_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.RendererControl_MouseDown);
			this.Resize += new System.EventHandler(this.RendererControl_Resize);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.RendererControl_KeyPress);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.RendererControl_MouseUp);
			this.ResumeLayout(false);

        }

        private void RendererControl_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
			// The Escape key character resets both rotations to the default view; the shift values
			// are left unchanged.
			if (e.KeyChar == (char)Keys.Escape) // Key Escape ==> Reset to original view
            {
				vConf.leftRot = 0.0f;
				vConf.upRot = 0.0f;
				vConf.bPointOfViewChanged = true;
				this.Invalidate();							
            }
        }

        private void RendererControl_Resize(object sender, System.EventArgs e)
        {
            PostResize();
          }

        /// <summary>
        /// Reloads every slot from its remembered file name. Slots filled only through
        /// SetPicture_im have no file name, so the reload returns early and their texture is left
        /// as is. The render and texture states then repeat those in InitializeDXDevice, so a
        /// change to one list must be made in both.
        /// </summary>
        public void PostResize()
        {
            for (int iTexture = 0; iTexture < MAX_MODELS; iTexture++)
            {
                SetPicture(iTexture, "");
            }

            if (device != null)
            {

                device.RenderState.ZBufferEnable = true;
                device.RenderState.CullMode = Cull.CounterClockwise;
                device.RenderState.Lighting = false;
                device.RenderState.AlphaBlendEnable = true;
                device.RenderState.AlphaFunction = Compare.Greater;
                device.RenderState.AlphaTestEnable = true;
                device.RenderState.DestinationBlend = Blend.InvSourceAlpha;
                device.RenderState.SourceBlend = Blend.SourceAlpha;
                device.RenderState.DiffuseMaterialSource = ColorSource.Material;

                device.TextureState[0].ColorOperation = TextureOperation.Modulate;
                device.TextureState[0].ColorArgument1 = TextureArgument.TextureColor;
                device.TextureState[0].ColorArgument2 = TextureArgument.Diffuse;
                device.TextureState[0].AlphaOperation = TextureOperation.SelectArg1;
                device.TextureState[0].AlphaArgument1 = TextureArgument.TextureColor;
            }

			this.Invalidate();
        }


              /// <summary>
              /// Turns lighting on with a white directional light and a dim grey ambient;
              /// PostResize later sets Lighting back to false.
              /// </summary>
              protected void SetupLights()
			{
			// Turn on a directional light
			device.Lights[0].Diffuse = Color.White;
			device.Lights[0].Type = LightType.Directional;
			device.Lights[0].Direction = new Vector3(1.0f, 1.0f, 1.0f);
			device.Lights[0].Update();
			device.Lights[0].Enabled = true;
			device.RenderState.Ambient = System.Drawing.Color.FromArgb(0x40, 0x40, 0x40);
			device.RenderState.Lighting = true;
        }
	    #endregion

	    /// <summary>
	    /// Sets rotation and shift in degrees and world units, then paints at once instead of
	    /// waiting for Invalidate.
	    /// </summary>
	    public void SetCamera(double leftRot, double upRot, double leftShift, double upShift)
	    {
		    vConf.bPointOfViewChanged = true;
		    vConf.leftRot = (float) leftRot;
		    vConf.upRot = (float) upRot;
		    vConf.leftShift = (float) leftShift;
		    vConf.upShift = (float) upShift;

		    OnPaint(null);

	    }

		/// <summary>
		/// angle is the vertical field of view in degrees; a dist of 0 keeps the previous camera
		/// distance.
		/// </summary>
		public void SetCamera(double angle,double dist)
		{
			vConf.bCameraChanged = true;
			if (dist != 0) vConf.distance = (float) dist;
			vConf.lens = (float) angle;

			OnPaint(null);
		}



    }
}
