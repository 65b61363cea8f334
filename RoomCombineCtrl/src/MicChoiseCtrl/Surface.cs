/*
 * A TableLayoutPanel that holds one Tile per cell and routes repaints to them. Initialize anchors
 * it on all sides, sets the column and row counts, hooks the cell painter and gives every column
 * and row the same percent weight. Update, bound to Intellectual's Update delegate, finds the tile
 * at a grid position and applies its caption and colours.
 */
using System.Windows.Forms;
using System.Drawing;

namespace MicChoiseCtrl
{
    public partial class MicChoiseCtrl
    {
        public class Surface : TableLayoutPanel
        {
            public Color background_ = Color.FromArgb(0xEE, 0xEE, 0xEE);

        //-------------------------
        //
        // ctor / dtor
        //-
            public Surface(Color background)
            {
                this.background_ = background;
            }

            private void SurfaceCellPaint(object sender,
                TableLayoutCellPaintEventArgs e)
            {
                // Fills every cell with background_; the 1-pixel tile margins leave it visible as
                // grid lines.
                using (SolidBrush brush = new SolidBrush(this.background_))
                {
                    e.Graphics.FillRectangle(brush, e.CellBounds);
                }
            }

        //-------------------------
        // protected overrided methods
        //-
            protected override CreateParams CreateParams
            {
                get
                {
                    CreateParams cp = base.CreateParams;
                    // ORs a fixed extended style bit into the parameters used when the panel's
                    // window handle is created.
                    cp.ExStyle |= 0x02000000;
                    return cp;
                }
            }
        //--------------------------
        // public methods
        //-

            public bool Initialize(int cols, int rows)
            {
                this.Location = new Point(0, 0);
                this.Anchor = AnchorStyles.Left | AnchorStyles.Right |
                    AnchorStyles.Top | AnchorStyles.Bottom;

                this.ColumnCount = cols;
                this.RowCount = rows;
                this.CellPaint += new TableLayoutCellPaintEventHandler(
                    SurfaceCellPaint);

                CreateTileArea();
                return true;
            }

        //--------------------------
        // protected methods
        //-

            protected bool CreateTileArea()
            {
                int cols = ColumnCount;
                for (int i = 0; i < cols; i++)
                {
                    // Equal percent weights share the space evenly, so nine columns of 100 each
                    // get a ninth of the width.
                    ColumnStyle style = new ColumnStyle(SizeType.Percent, 100f);
                    ColumnStyles.Add(style);
                }

                int rows = RowCount;
                for (int i = 0; i < rows; i++)
                {
                    RowStyle style = new RowStyle(SizeType.Percent, 100f);
                    RowStyles.Add(style);
                }
                return true;
            }

            public Tile GetTile(Point pos)
            {
                return GetControlFromPosition(pos.X, pos.Y) as Tile;
            }

            /// <summary>
            /// Receives Intellectual repaints and forwards them to the tile at the same grid
            /// position.
            /// </summary>
            public void Update(Point pos, string caption, Color label, Color background)
            {
                GetTile(pos).Update(caption, label, background);
            }
        }
    }
}
