using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The controls touch one windowing system, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Works a grid as a person does with the left button, by raising the tiles' own mouse events.
/// </summary>
static class Mouse
{
    public static TableLayoutPanel Surface(Control control)
    {
        return control.Controls.OfType<TableLayoutPanel>().Single();
    }

    public static Control Tile(Control control, int col, int row)
    {
        return Surface(control).GetControlFromPosition(col, row);
    }

    public static void Raise(Control tile, string name, int x, int y)
    {
        typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
            .Invoke(tile, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
    }

    /// <summary>Press and release on the same point of the tile at a cell.</summary>
    public static void Click(Control control, int col, int row)
    {
        Control tile = Tile(control, col, row);
        Raise(tile, "OnMouseDown", 20, 20);
        Raise(tile, "OnMouseUp", 20, 20);
    }

    /// <summary>Press on the first cell, move out of its click margin and across the others, release on the last.</summary>
    public static void Drag(Control control, params Point[] cells)
    {
        Raise(Tile(control, cells[0].X, cells[0].Y), "OnMouseDown", 20, 20);
        foreach (Point cell in cells)
        {
            Raise(Tile(control, cell.X, cell.Y), "OnMouseMove", 40, 40);
        }
        Point last = cells[cells.Length - 1];
        Raise(Tile(control, last.X, last.Y), "OnMouseUp", 40, 40);
    }
}
