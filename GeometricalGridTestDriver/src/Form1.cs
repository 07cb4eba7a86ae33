/*
 * Shows an image in a Direct3D view on the right panel of the split container. Over it the user
 * drags the four corners of a quadrilateral, drawn together with the corners of its Grid and lines
 * that split that grid into 9 by 9 cells. Opening a file turns it into a bitmap shrunk to fit the
 * panel. That bitmap is handed to the grid, shown in the preview box and uploaded as a texture.
 * Mouse down picks the nearest corner, dragging moves it, and mouse up rebuilds the enlarged
 * preview from the grid's bitmap. Every change redraws through Render, which needs Initialize to
 * have created the device, sprite and font first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Font = Microsoft.DirectX.Direct3D.Font;

using ImageProcessing;

namespace GeometricalGridTestDriver {
    public partial class Form1 : Form {
        /// <summary>
        /// Half the side, in pixels, of each corner marker, and also the largest distance at which
        /// a click still selects a corner.
        /// </summary>
        private const int POINT_RADIUS = 5;
        private Device myDevice;
        private Sprite mySprite;
        private Font myFont;
        private PresentParameters myPresentParameters;
 		private GeometricalSquare geoGrid;
		/// <summary>
		/// Holds 0 to 3 for a selected corner; 5 means none. The drag handler tests for less than
		/// 4, and drawing compares only 0 to 3, so 5 never highlights anything.
		/// </summary>
		private uint selectedPointIndex;
		private Texture myTexture;
		private Bitmap myBitmap;

        public Form1() {
            InitializeComponent();
			geoGrid = new GeometricalSquare(new PointF[] {
				new PointF(20f, 0f),
				new PointF(20f, 20f),
				new PointF(0f, 20f),
				new PointF(0f, 0f)});
			// Starts with no corner selected.
			selectedPointIndex = 5;
			myTexture = null;
			myBitmap = null;
            Initialize();
        }

        public void Render() {
            myDevice.BeginScene();
            myDevice.Clear(ClearFlags.Target, Color.Black, 1.0f, 0);
			
            // Draw Text
            mySprite.Begin(SpriteFlags.SortTexture|SpriteFlags.AlphaBlend);
            myFont.DrawText(mySprite, "DirectX Renderer", new Point(14, 480), Color.White);
			// The texture exists only after a file was opened. It is drawn at the top-left at
			// myBitmap's size, which is already clamped to the panel.
			if(myTexture != null)
				mySprite.Draw2D(myTexture, Rectangle.Empty, new Rectangle(0,0,myBitmap.Width,myBitmap.Height),new Point(0,0),Color.White);
            mySprite.End();
			
            // Draw Objects
			myDevice.VertexFormat = CustomVertex.TransformedColored.Format;
			// The grid is drawn before the square, so the square's lines and markers end up on
			// top.
			DrawGeometricalGrid(geoGrid.Grid, Color.Red, Color.Gray, Color.White, Color.Green, Color.Blue);
			DrawGeometricalSquare(geoGrid, Color.Red, Color.Gray, Color.White, Color.Green);
			
            myDevice.EndScene();
            myDevice.Present();
        }
		
		/// <summary>
		/// Each marker takes the select color first, then the root color for index 0, otherwise the
		/// point color. The edges run from i to (i+1)%4, so 3 closes back to 0.
		/// </summary>
		private void DrawGeometricalSquare(GeometricalSquare square, Color rootColor, Color pointColor, Color selectColor, Color outlineColor) {
			for(uint i = 0; i < 4; i++) {
				DrawPoint(square[i], POINT_RADIUS, i == selectedPointIndex ? selectColor : i == 0 ? rootColor : pointColor);
				DrawLine(square[i], square[(i+1)%4], outlineColor);
			}
			CustomVertex.TransformedColored[] vertices = {
				new CustomVertex.TransformedColored(square[0].X, square[0].Y, 1f, 1f, outlineColor.ToArgb()),
				new CustomVertex.TransformedColored(square[1].X, square[1].Y, 1f, 1f, outlineColor.ToArgb()),
				new CustomVertex.TransformedColored(square[1].X, square[1].Y, 1f, 1f, outlineColor.ToArgb()),
				new CustomVertex.TransformedColored(square[2].X, square[2].Y, 1f, 1f, outlineColor.ToArgb()),
				new CustomVertex.TransformedColored(square[2].X, square[2].Y, 1f, 1f, outlineColor.ToArgb()),
				new CustomVertex.TransformedColored(square[3].X, square[3].Y, 1f, 1f, outlineColor.ToArgb()),
				new CustomVertex.TransformedColored(square[3].X, square[3].Y, 1f, 1f, outlineColor.ToArgb()),
				new CustomVertex.TransformedColored(square[0].X, square[0].Y, 1f, 1f, outlineColor.ToArgb()),
			};
			// The eight vertices form four pairs, one per edge, so the same outline is drawn again
			// in a single call.
			myDevice.DrawUserPrimitives(PrimitiveType.LineList, 4, vertices);
		}
		
		/// <summary>
		/// The interior lines join matching fractions of opposite edges. Rows run from edge 3→0 to
		/// edge 2→1, and columns from edge 3→2 to edge 0→1.
		/// </summary>
		private void DrawGeometricalGrid(GeometricalGrid grid, Color rootColor, Color pointColor, Color selectColor, Color outlineColor, Color gridColor) {
			for(uint i = 0; i < 4; i++) {
				DrawPoint(grid[i], POINT_RADIUS, i == selectedPointIndex ? selectColor : i == 0 ? rootColor : pointColor);
				DrawLine(grid[i], grid[(i+1)%4], outlineColor);
			}
			//row1
			Vector2 row1X = new Vector2(grid[0].X-grid[3].X, grid[0].Y-grid[3].Y);
			//row2
			Vector2 row2X = new Vector2(grid[1].X-grid[2].X, grid[1].Y-grid[2].Y);
			//column1
			Vector2 column1Y = new Vector2(grid[2].X-grid[3].X, grid[2].Y-grid[3].Y);
			//column2
			Vector2 column2Y = new Vector2(grid[1].X-grid[0].X, grid[1].Y-grid[0].Y);
			//columnPoints
			Vector2 leftPoint = new Vector2(grid[3].X, grid[3].Y),
					rightPoint = new Vector2(grid[0].X, grid[0].Y),
					topPoint = new Vector2(grid[2].X, grid[2].Y),
					bottomPoint = new Vector2(grid[1].X, grid[1].Y);
			// Eight steps each add four vertices, giving 32. In a line list that makes 16 lines:
			// each step adds one row and one column.
			CustomVertex.TransformedColored[] vertices = new CustomVertex.TransformedColored[32];
			//draw grid lines
			for(uint i = 1; i < 9; i++) {
				// With the starting corners, grid[3]=(0,0) and grid[0]=(20,0). At i=1 the fraction
				// is 1/9, so the first row vertex is (2.22,0) and its partner from (0,20) is
				// (2.22,20).
				float fraction = (float)i/9f;
				//row1
				Vector2 temp = (leftPoint+row1X*fraction);
				vertices[(i-1)*4] = new CustomVertex.TransformedColored(temp.X, temp.Y, 1f, 1f, gridColor.ToArgb());
				//row2
				temp = (topPoint+row2X*fraction);
				vertices[(i-1)*4+1] = new CustomVertex.TransformedColored(temp.X, temp.Y, 1f, 1f, gridColor.ToArgb());
				//column1
				temp = (leftPoint+column1Y*fraction);
				vertices[(i-1)*4+2] = new CustomVertex.TransformedColored(temp.X, temp.Y, 1f, 1f, gridColor.ToArgb());
				//column2
				temp = (rightPoint+column2Y*fraction);
				vertices[(i-1)*4+3] = new CustomVertex.TransformedColored(temp.X, temp.Y, 1f, 1f, gridColor.ToArgb());
			}
			myDevice.DrawUserPrimitives(PrimitiveType.LineList, 16, vertices);
		}
		
		/// <summary>
		/// The fifth vertex repeats the first, so four strip segments close a square of side
		/// 2*radius centred on the point.
		/// </summary>
		private void DrawPoint(PointF point, float radius, Color color) {
			CustomVertex.TransformedColored[] vertex = {
				new CustomVertex.TransformedColored(point.X-radius, point.Y-radius, 1f, 1f, color.ToArgb()),
				new CustomVertex.TransformedColored(point.X-radius, point.Y+radius, 1f, 1f, color.ToArgb()),
				new CustomVertex.TransformedColored(point.X+radius, point.Y+radius, 1f, 1f, color.ToArgb()),
				new CustomVertex.TransformedColored(point.X+radius, point.Y-radius, 1f, 1f, color.ToArgb()),
				new CustomVertex.TransformedColored(point.X-radius, point.Y-radius, 1f, 1f, color.ToArgb()),
				};
			
			myDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 4, vertex);
		}
		
		private void DrawLine(PointF start, PointF end, Color color) {
			CustomVertex.TransformedColored[] vertices = {
				new CustomVertex.TransformedColored(start.X, start.Y, 1f, 1f, color.ToArgb()),
				new CustomVertex.TransformedColored(end.X, end.Y, 1f, 1f, color.ToArgb()),
				};
			myDevice.DrawUserPrimitives(PrimitiveType.LineStrip, 1, vertices);
		}

        private void Initialize() {
            // The device must exist before the sprite and font can be built on it.
            InitializeDevice();
			mySprite = new Sprite(myDevice);
            myFont = new Font(myDevice, new System.Drawing.Font("Arial", 10));

            myDevice.DeviceReset += new System.EventHandler(DeviceReset);
			globalSplitContainer.Panel2.Paint += new PaintEventHandler(RefreshScreen);
			globalSplitContainer.Panel2.MouseDown += new MouseEventHandler(_MouseDown);
			globalSplitContainer.Panel2.MouseUp += new MouseEventHandler(_MouseUp);
			globalSplitContainer.Panel2.MouseMove += new MouseEventHandler(_MouseDrag);
        }

        private void InitializeDevice() {
            myPresentParameters = new PresentParameters();
            myPresentParameters.Windowed = true;
            myPresentParameters.SwapEffect = SwapEffect.Discard;
            myPresentParameters.PresentationInterval = PresentInterval.Immediate;
            try {
                // If creating the device with hardware vertex processing throws, it is retried
                // with software vertex processing.
                myDevice = new Device(0, DeviceType.Hardware, globalSplitContainer.Panel2, CreateFlags.HardwareVertexProcessing, myPresentParameters);
            } catch {
                myDevice = new Device(0, DeviceType.Hardware, globalSplitContainer.Panel2, CreateFlags.SoftwareVertexProcessing, myPresentParameters);
            }
            // Alpha blending uses source alpha, so the sprite text and the texture mix with what
            // is already drawn.
            myDevice.RenderState.AlphaBlendEnable = true;
            myDevice.RenderState.SourceBlend = Blend.SourceAlpha;
            myDevice.RenderState.DestinationBlend = Blend.InvSourceAlpha;
        }
		
		private void _MouseDown(Object sender, MouseEventArgs e) {
			float nearestDistance = float.MaxValue;
			// Clears any old selection, so a click away from every corner deselects.
			selectedPointIndex = 5;
			for(uint i = 0; i < 4; i++) {
				Vector2 difference = new Vector2(e.Location.X-geoGrid[i].X, e.Location.Y-geoGrid[i].Y);
				// The test is strict, so a click exactly POINT_RADIUS away misses. Among hits, the
				// closest corner wins. For example, distances of 3 and 4 select the one at 3.
				if(difference.Length() < nearestDistance && difference.Length() < POINT_RADIUS) {
					nearestDistance = difference.Length();
					selectedPointIndex = i;
				}
			}
			Render();
		}
		
		private void _MouseUp(Object sender, MouseEventArgs e) {
			if(myBitmap != null) {
				Image oldPreview = pictureBox1.Image;
				// The new preview is assigned before the old one is disposed, so the box never
				// shows a disposed image.
				pictureBox1.Image = ImageProcessing.ImageProcessing.MakeBigger(new ImageProcessing.LockedBitmap(geoGrid.Grid.Bitmap),14);
				if(oldPreview != null)
					oldPreview.Dispose();
			}
		}
		
		private void _MouseDrag(Object sender, MouseEventArgs e) {
			if(e.Button.Equals(MouseButtons.Left) && selectedPointIndex < 4) {
				// The mouse Point converts to the PointF corner, and the frame is redrawn on every
				// move.
				geoGrid[selectedPointIndex] = e.Location;
				Render();
			}
		}

		private void openFileDialog1_FileOk(object sender, CancelEventArgs e) {
			// A file that is no image is refused and the dialog stays open.
			try {
				// Image.FromFile keeps the file open until the image is disposed. Copying into a
				// new Bitmap lets the using block release the file. Only OutOfMemoryException is
				// caught here; GDI+ raises it for unreadable image data.
				using(Image image = Image.FromFile(openFileDialog1.FileName))
					myBitmap = new Bitmap(image);
			} catch(OutOfMemoryException ex) {
				Console.WriteLine(ex.Message);
				e.Cancel = true;
				return;
			}
			// Each side is clamped on its own, so the aspect ratio is not kept. For example,
			// 1000×500 in a 736×631 panel becomes 736×500.
			if(myBitmap.Width > globalSplitContainer.Panel2.Width)
				myBitmap = new Bitmap(myBitmap,new Size(globalSplitContainer.Panel2.Width,myBitmap.Height));
			if(myBitmap.Height > globalSplitContainer.Panel2.Height)
				myBitmap = new Bitmap(myBitmap,new Size(myBitmap.Width,globalSplitContainer.Panel2.Height));
            geoGrid.Grid.Bitmap = myBitmap;
			pictureBox1.Image = geoGrid.Grid.Bitmap;
			// A Managed-pool texture keeps its contents across a device reset, which is why
			// DeviceReset leaves it alone.
			myTexture = Texture.FromBitmap(myDevice, myBitmap, Usage.None, Pool.Managed);
			Render();
		}
		
        private void OpenButton_Click(System.Object sender, System.EventArgs e) {
		    try {
		        // FileOk runs inside ShowDialog, so a Direct3D InvalidCallException from its
		        // texture upload or Render surfaces here and is written to the console.
		        openFileDialog1.ShowDialog();
	        } catch(InvalidCallException ex) {
	       		Console.WriteLine(ex.ErrorString);
		    }
        }
		
		private void AutoCorrectButton_Click(Object sender, EventArgs e) {
			// The corrected grid bitmap feeds the enlarged preview, and Render shows the grid's
			// new state.
			geoGrid.Grid.AutoCorrect();
			pictureBox1.Image = geoGrid.Grid.Bitmap;
			pictureBox1.Image = ImageProcessing.ImageProcessing.MakeBigger(new ImageProcessing.LockedBitmap(geoGrid.Grid.Bitmap),14);
			Render();
		}

        private void DeviceReset(object sender, System.EventArgs e) {
            // Sprite and Font depend on the device, so they are rebuilt against the reset device
            // before redrawing.
            mySprite.Dispose();
            myFont.Dispose();
            mySprite = new Sprite(myDevice);
            myFont = new Font(myDevice, new System.Drawing.Font("Arial", 10));
            Render();
        }

        private void RefreshScreen(object sender, System.EventArgs e) {
            // Direct3D draws straight onto the panel, so every Paint request has to redraw the
            // whole scene.
            Render();
        }
    }
}
