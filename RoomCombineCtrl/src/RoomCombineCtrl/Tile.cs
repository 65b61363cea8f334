/*
 * A label acting as one grid cell that turns its mouse events into calls on delegates set by
 * RoomCombine. A press calls Begin, a left release near the press calls Invert, dragging calls
 * Allocate, and every release ends with End. It remembers where the left button went down, so
 * small movements still count as a click, and it releases mouse capture so tiles under a drag
 * receive their own events.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

// 部屋割りコントロール部品
namespace RoomCombineCtrl {

    public partial class RoomCombine {

        // タイルクラス
        public  class Tile : Label {

            // コンストラクタ
            public Tile() {
            }


            // 座標位置
            public Point Pos {
                get {
                    return new Point(col_, row_);
                }
                set {
                    col_ = value.X;
                    row_ = value.Y;
                }
            }


            // クリック遊び
            public int ClickOffset {
                get {
                    return offset_;
                }
                set {
                    offset_ = value;
                }
            }


            // 部屋割りをトグルする（左マウスダウン）
            private void MouseDownOnTile(object sender, MouseEventArgs e) {
                try {
                    // Releasing capture lets the tile under the cursor, not the pressed one,
                    // receive MouseMove and MouseUp during a drag.
                    Capture = false;

                    // Begin runs after this switch for every button, so a right press also sets
                    // allocating_ and triggers a refresh.
                    switch (e.Button) {

                    case MouseButtons.Left:
                        // Only a left press records pick_; other buttons leave it at (-1,-1), so
                        // their release is never a click.
                        pick_.X = e.X;
                        pick_.Y = e.Y;
                        break;

                    case MouseButtons.Right:
                        break;

                    default:
                        Hover(Pos);
                        break;

                    }
                    
                    // 開始信号を送る コントロールの上でボタンが押された時
                    Begin(Pos);

                } catch {
                    // On an exception, End is sent at once so allocation does not stay switched
                    // on.
                    FinalizeMouseEvent();
                }

            }


            // 部屋割りをトグルする（左マウスアップ）
            private void MouseUpOnTile(object sender, MouseEventArgs e) {
                try {
                    Capture = false;

                    switch (e.Button) {

                    case MouseButtons.Left:
                        // Release within the margin of the press on this same tile counts as a
                        // click. Tiles entered during a drag have pick_ at (-1,-1) and never hit.
                        if (HitTest(new Point(e.X, e.Y))) {
                            Invert( Pos );
                        }
                        break;

                    case MouseButtons.Right:
                        break;

                    default:
                        Hover( Pos );
                        break;

                    }

                } finally {
                    // End always follows, even after Invert, and pick_ is cleared for the next
                    // press.
                    FinalizeMouseEvent();
                }

            }


            // 部屋割りを割り当てる（左ドラッグ）
            private void MouseMoveOnTile(object sender, MouseEventArgs e) {

                try {
                    Capture = false;

                    switch (e.Button) {

                    case MouseButtons.Left:
                        // Movement within the margin of the press is ignored. Outside it, or on a
                        // tile entered during a drag where pick_ is (-1,-1), each move calls
                        // Allocate.
                        if( !HitTest( new Point(e.X, e.Y))) {
                            if(!(pick_.X == e.X && pick_.Y == e.Y)) {
                                Allocate( Pos );
                            }
                        }
                        break;

                    case MouseButtons.Right:
                        break;

                    default:
                        Hover(Pos);
                        break;

                    }
                } catch {
                }

            }


            // 部屋割りの割り当て終了（左ドラッグ）
            private void MouseLeaveOnTile(object sender, EventArgs e) {
                try {
                    // Leaving clears pick_, so coming back to this tile and releasing no longer
                    // counts as a click.
                    pick_.X = -1;
                    pick_.Y = -1;

                    // Control.MouseButtons reads the live button state. With the left button held,
                    // the tile being left is allocated, so the drag's first tile joins even if the
                    // cursor never moved past the margin.
                    if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left) {
                        // 割り当てを実行する
                        Allocate(Pos);
                    }

                } catch {
                    FinalizeMouseEvent();
                }

            }


            // 遊び内マウスの位置判定
            private  bool HitTest(Point click) {

                var margin = ClickOffset;
                // A square of side 2 × margin centred on the press; Rectangle.Contains excludes
                // the right and bottom edges. A press at (20,20) with margin 8 accepts x and y
                // from 12 to 27. No press recorded, (-1,-1), gives no hit.
                var rect = new Rectangle(pick_.X - margin, pick_.Y - margin, margin * 2, margin * 2);
                return pick_.X >= 0 && rect.Contains(click);
            }


            // 初期化
            public bool Initialize( Point pos ) {

                // タイルを初期化
                TextAlign = ContentAlignment.MiddleCenter;
                Dock = DockStyle.Fill;
                Margin = new Padding(1);
                Padding = new Padding(0);

                // タイル上のマウス制御のイベントを追加
                MouseDown += MouseDownOnTile;
                MouseUp += MouseUpOnTile;
                MouseMove += MouseMoveOnTile;
                MouseLeave += MouseLeaveOnTile;

                // 座標位置を設定する
                Pos = pos;

                // False only for a negative column or row.
                return( Pos.X >= 0 && Pos.Y >= 0 );
            }


            // タイル更新     *** Delegate
            public void Update(string caption, Color label, Color background) {
                this.Text = caption;
                this.ForeColor = label;
                this.BackColor = background;

            }


            // マウス非活性化
            protected void FinalizeMouseEvent() {
                // マウスに関わる処理終了信号を送る
                End(Pos);
                pick_.X = -1;
                pick_.Y = -1;
            }


            // 行列の位置
            private int col_ = -1;
            private int row_ = -1;

            // クリック位置の控え
            private Point pick_ = new Point(-1, -1);

            // クリックの遊び
            private int offset_ = 8;


            // マウス制御デリゲート
            public Query Begin;
            public Query End;
            public Query Hover;

            // 分割でデリゲート
            public Query Allocate;      // 部屋番号を割り当てる
            public Query Deallocate;    // 部屋番号を削除する

            // 左マウスアップ
            public Query Invert;        // 部屋番号を割り当てる／削除する
        }

    }

}
