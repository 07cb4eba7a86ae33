// Stand-in for Managed DirectX's Microsoft.DirectX.Direct3D device: only the members the project
// calls. It draws with System.Drawing into an off-screen frame that Present shows on the control.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public enum DeviceType { Hardware }
    [Flags]
    public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40 }
    [Flags]
    public enum ClearFlags { Target = 1 }
    public enum SwapEffect { Discard = 1 }
    public enum PresentInterval { Immediate }
    public enum Blend { SourceAlpha = 5, InvSourceAlpha = 6 }
    public enum PrimitiveType { LineList = 2, LineStrip = 3 }
    [Flags]
    public enum VertexFormats { Transformed = 0x4, Diffuse = 0x40 }
    public enum Usage { None }
    public enum Pool { Managed = 1 }

    public class PresentParameters
    {
        public bool Windowed;
        public SwapEffect SwapEffect;
        public PresentInterval PresentationInterval;
    }

    public class RenderStateManager
    {
        public bool AlphaBlendEnable;
        public Blend SourceBlend;
        public Blend DestinationBlend;
    }

    public class InvalidCallException : Exception
    {
        public string ErrorString
        {
            get { return Message; }
        }
    }

    public class CustomVertex
    {
        public struct TransformedColored
        {
            public const VertexFormats Format = VertexFormats.Transformed | VertexFormats.Diffuse;
            public float X, Y, Z, Rhw;
            public int Color;

            public TransformedColored(float x, float y, float z, float rhw, int color)
            {
                X = x;
                Y = y;
                Z = z;
                Rhw = rhw;
                Color = color;
            }
        }
    }

    public class Device
    {
        private Control _control;
        private Bitmap _frame;
        internal Graphics Graphics;

        public VertexFormats VertexFormat;
        public RenderStateManager RenderState = new RenderStateManager();
        public event EventHandler DeviceReset;

        /// <summary>
        /// This stub ignores the adapter, device type, behaviour flags and present parameters,
        /// which Managed DirectX uses to create the device.
        /// </summary>
        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags, PresentParameters presentationParameters)
        {
            _control = renderWindow;
            NewFrame();
            // As the real device, a resized window resets the device.
            _control.Resize += (sender, e) =>
            {
                NewFrame();
                if (DeviceReset != null)
                    DeviceReset(this, EventArgs.Empty);
            };
        }

        private void NewFrame()
        {
            _frame = new Bitmap(Math.Max(_control.ClientSize.Width, 1), Math.Max(_control.ClientSize.Height, 1));
            Graphics = Graphics.FromImage(_frame);
        }

        public void BeginScene()
        {
        }

        public void EndScene()
        {
        }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
            // Only the frame is cleared to the colour here; flags, depth and stencil are ignored,
            // unlike Direct3D, which clears the targets the flags name.
            Graphics.Clear(color);
        }

        /// <summary>
        /// Draws lines in each vertex's colour: a line list takes the vertices in pairs, a line
        /// strip joins each vertex to the next.
        /// </summary>
        public void DrawUserPrimitives(PrimitiveType primitiveType, int primitiveCount, object vertexStreamZeroData)
        {
            CustomVertex.TransformedColored[] v = (CustomVertex.TransformedColored[])vertexStreamZeroData;
            for (int i = 0; i < primitiveCount; i++)
            {
                int a = (primitiveType == PrimitiveType.LineList) ? 2 * i : i;
                // Each line takes its first vertex's colour and blends by that colour's alpha
                // whatever RenderState says, whereas Direct3D blends only with AlphaBlendEnable
                // set.
                using (Pen pen = new Pen(Color.FromArgb(v[a].Color)))
                    Graphics.DrawLine(pen, v[a].X, v[a].Y, v[a + 1].X, v[a + 1].Y);
            }
        }

        public void Present()
        {
            using (Graphics g = _control.CreateGraphics())
                g.DrawImageUnscaled(_frame, 0, 0);
        }
    }
}
