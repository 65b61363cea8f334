/*
 * A TableLayoutPanel that lays out one Tile per cell in equal-sized rows and columns and paints
 * the gaps between cells with its background colour. Its Update method is bound to the
 * Intellectual's Update delegate and forwards each redraw to the tile at the given column and row.
 */
using System.Windows.Forms;
using System.Drawing;

// 部屋割りコントロール部品
namespace RoomCombineCtrl {

    public partial class RoomCombine {

        // サーフェースクラス
        public  class Surface : TableLayoutPanel {

            // 描画のちらつき防止
            protected override CreateParams CreateParams {
                get {
                    CreateParams baseParams = base.CreateParams;
                    // WS_EX_COMPOSITED makes the window paint itself and its children with double
                    // buffering, which avoids flicker when many tiles change at once.
                    baseParams.ExStyle |= 0x02000000;   // WS_EX_COMPOSITED
                    return baseParams;
                }
            }


            // コンストラクタ
            public Surface(Color background) {
                background_ = background;
            }


            // サーフェースのセルペイント
            private void SurfaceCellPaint(object sender, TableLayoutCellPaintEventArgs e) {
                using (var brush = new SolidBrush(background_)) {
                    // Tiles have a 1-pixel margin, so the filled cell shows around them as grid
                    // lines.
                    e.Graphics.FillRectangle(brush, e.CellBounds);
                }
            }


            // 初期化
            public bool Initialize(int cols, int rows) {
                // サーフェースを初期化
                Location = new Point(0, 0);
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

                ColumnCount = cols;
                RowCount = rows;

                // The handler is added once per Surface, since RecreateSurface builds a new
                // Surface rather than re-initialising this one.
                CellPaint += new TableLayoutCellPaintEventHandler(SurfaceCellPaint);

                // 行、列の表領域を作る（各タイル相当＆TableLayoutPanel専用）
                CreateTileArea();


                return true;
            }


            // タイル敷き詰め用の列・行の表領域を敷き詰める
            protected bool CreateTileArea() {
                var cols = ColumnCount;
                var rows = RowCount;

                // 列
                for (var cntr = 0; cntr < cols; ++cntr) {
                    // Equal percent styles give every column the same share; 100F each across 4
                    // columns yields 25% per column.
                    var mid = new ColumnStyle(SizeType.Percent, 100F);
                    ColumnStyles.Add(mid);
                }

                // 行
                for (var cntr = 0; cntr < rows; ++cntr) {
                    var mid = new RowStyle(SizeType.Percent, 100F);
                    RowStyles.Add(mid);
                }

                return true;

            }


            // 座標位置で指定したタイルを返す
            public Tile GetTile(Point pos) {
                // The cast expects every cell to hold a Tile, as RoomCombine.OverlayTiles fills
                // them; X is the column and Y the row.
                return (Tile) GetControlFromPosition(pos.X, pos.Y);
            }


            // タイル更新      *** Delegate
            public void Update(Point pos, string caption, Color label, Color background) {

                // 登録引数情報によるタイル表示
                GetTile(pos).Update(caption, label, background);

            }


            // 背景色
            public Color background_  = Color.FromArgb(0xee, 0xee, 0xee);
        }

    }

}
