/*
 * Drives the GeometricalGridTestDriver window through its private fields and event handlers by
 * reflection, with no real user input. One test opens a generated barcode image, drags the
 * square's corners onto it and checks the preview against the pattern Barcode draws itself. The
 * other checks that a press away from the corners changes nothing. Field and Handle look members
 * up by name, so renaming them in Form1 breaks these tests at run time, not at compile time.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using BarcodeGenerator;
using BarcodeParser;
using GeometricalGridTestDriver;
using ImageProcessing;
using Xunit;

// Drives the window's own handlers; needs an X display (xvfb-run).
public class GridWindowTests
{
    static object Field(Form1 form, string name)
    {
        return typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
    }

    static void Handle(Form1 form, string handler, object args)
    {
        // Handlers get a null sender and the given event args; Invoke wraps any exception a
        // handler throws in a TargetInvocationException.
        typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, args });
    }

    static void Drag(Form1 form, int x, int y, int toX, int toY)
    {
        // The calls keep the order of a real drag: press at the start point, move to the target,
        // then release there.
        Handle(form, "_MouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
        Handle(form, "_MouseDrag", new MouseEventArgs(MouseButtons.Left, 0, toX, toY, 0));
        Handle(form, "_MouseUp", new MouseEventArgs(MouseButtons.Left, 1, toX, toY, 0));
    }

    [Fact]
    public void CornersPlacedOnOpenedBarcodeGivePreviewOfItsCells()
    {
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "grid-window-test.png");
        Generator.GenerateBarcode("HELLO", 20).Save(path);
        string notImage = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "grid-window-test.txt");
        System.IO.File.WriteAllText(notImage, "no picture");
        Form1 form = new Form1();
        form.Show();
        OpenFileDialog dialog = (OpenFileDialog)Field(form, "openFileDialog1");
        dialog.FileName = notImage;
        CancelEventArgs refused = new CancelEventArgs();
        Handle(form, "openFileDialog1_FileOk", refused);
        // A text file is refused by the handler setting Cancel on the args it was given, which the
        // test reads back.
        Assert.True(refused.Cancel);
        dialog.FileName = path;
        Handle(form, "openFileDialog1_FileOk", new CancelEventArgs());

        // Corners start at (20,0), (20,20), (0,20), (0,0); move them onto the frame's corners.
        Drag(form, 20, 20, 280, 280);
        Drag(form, 20, 0, 280, 0);
        Drag(form, 0, 20, 0, 280);

        Bitmap preview = (Bitmap)((PictureBox)Field(form, "pictureBox1")).Image;
        // The preview shows the 10x10 grid at 14 pixels a cell, so 7 + 14x samples each cell's
        // centre, and a red channel of 0 stands for a black cell.
        Assert.Equal(new Size(140, 140), preview.Size);
        LockedBitmap expected = new LockedBitmap(new Barcode("HELLO").GetBitmap());
        expected.LockBitmap();
        for (int x = 0; x < 10; x++)
            for (int y = 0; y < 10; y++)
                Assert.Equal(expected.GetPixel(x, y) == 0, preview.GetPixel(7 + 14 * x, 7 + 14 * y).R == 0);
        expected.UnlockBitmap();
    }

    [Fact]
    public void MouseDownAwayFromCornersLeavesGridUnchanged()
    {
        Form1 form = new Form1();
        // The form is never shown here; the handlers work on its fields directly.
        GeometricalSquare square = (GeometricalSquare)Field(form, "geoGrid");

        // A press at (200,200) is far from every corner, so it should grab none and the drag moves
        // nothing.
        Drag(form, 200, 200, 300, 300);

        // The corners are still where they started.
        Assert.Equal(new PointF(20, 20), square[1u]);
        Assert.Equal(new PointF(20, 0), square[0u]);
    }
}
