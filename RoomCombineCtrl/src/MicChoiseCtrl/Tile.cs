/*
 * Turns mouse input on one grid cell into Query callbacks that carry the cell's position. A left
 * press stores the press point and calls Begin. The tile is allocated when the button is released
 * within ClickOffset of that point, when a held move leaves that square, or when the pointer
 * leaves with the button still down. MouseUp always finishes with End through FinalizeMouseEvent;
 * the other handlers call End only when a callback throws. Buttons other than left and right call
 * Hover, and Update just applies what Intellectual computed.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace MicChoiseCtrl
{
    public partial class MicChoiseCtrl
    {
    public class Tile : Label
    {
        public Query Begin;
        public Query End;
        public Query Hover;
        public Query Allocate;
        public Query Deallocate;
        public Query Invert;
        //-------------------------
        // クリック押下座標記録
        //-
        Point pick_ = new Point(-1, -1);
        int col_ = -1;
        int row_ = -1;
        int offset_ = 8;
        //------------------
        // accessor
        //-
        public Point Pos
        {
            get { return new Point(col_, row_); }
            set
            {
                this.col_ = value.X;
                this.row_ = value.Y;
            }
        }
        public int ClickOffset
        {
            get { return this.offset_; }
            set { this.offset_ = value; }
        }

        //-------------------------
        // events
        //-

            private void MouseDownOnTile(object sender, MouseEventArgs e)
            {
                try
                {
                    this.Capture = false;
                    // Releasing the capture taken on press lets other tiles receive MouseMove
                    // while the button is held, so a drag reaches each tile it crosses. Begin then
                    // runs for every button.
                    switch (e.Button)
                    {
                        case MouseButtons.Left: // 押下位置座標を記録
                            pick_.X = e.X;
                            pick_.Y = e.Y;
                            break;
                        case MouseButtons.Right: //何もしない
                            break;
                        default: //見た目を変える
                            // MouseHoverを発火
                            this.Hover(Pos); break;                            
                    } 
                    
                    // MouseDownを発火
                    this.Begin(Pos);
                }
                catch
                {
                    FinalizeMouseEvent();
                }
            }

            private void MouseUpOnTile(object sender, MouseEventArgs e)
            {
                try
                {
                    this.Capture = false;
                    switch (e.Button)
                    {
                        case MouseButtons.Left: // 押下範囲に到達時に発火
                            // A release within the ClickOffset square around the press point
                            // counts as a click and allocates this tile.
                            if (HitTest(new Point(e.X, e.Y)))
                            {
                                this.Allocate(Pos);
                            }
                            break;
                        case MouseButtons.Right: //何もしない
                            break;
                        default: //見た目を変える
                            // MouseHoverを発火
                            this.Hover(Pos); break;
                    }
                }
                finally
                {
                    // End runs here even if a callback throws, closing the allocation window and
                    // clearing the press point.
                    FinalizeMouseEvent();
                }
            }

            private void MouseMoveOnTile(object sender, MouseEventArgs e)
            {
                try
                {
                    this.Capture = false;
                    switch (e.Button)
                    {
                        case MouseButtons.Left: // 範囲超過時に発火
                            // A left-held move allocates once the pointer leaves the square around
                            // the press point. On a tile entered mid-drag, pick_ is (-1,-1), so
                            // the square lies around that corner.
                            if (HitTest(new Point(e.X, e.Y)) || (pick_.X == e.X && pick_.Y == e.Y))
                            {
                            }
                            else
                            {
                                this.Allocate(Pos);
                            }
                            break;
                        case MouseButtons.Right: //何もしない
                            break;
                        default: //見た目を変える
                            // MouseHoverを発火
                            this.Hover(Pos); break;
                    }
                }
                catch
                {
                    FinalizeMouseEvent();
                }
            }
            private void MouseLeaveOnTile(object sender, EventArgs e)
            {
                try
                {
                    // Leaving forgets the press point; if the left button is still down, the tile
                    // is allocated, so dragging out of the pressed tile still assigns it.
                    pick_.X = -1;
                    pick_.Y = -1;
                    if ((Control.MouseButtons & MouseButtons.Left)
                        == MouseButtons.Left)
                    {
                        this.Allocate(Pos);
                    }
                }
                catch
                {
                    FinalizeMouseEvent();
                }
            }


        //-------------------------
        // functions
        //-
            private bool HitTest(Point click)
            {
                // Rectangle.Contains includes the left and top edges but not the right and bottom.
                // With offset 8 and a press at (20,10), hits span x 12 to 27 and y 2 to 17.
                int offset = ClickOffset;
                Rectangle rect = new Rectangle(
                    pick_.X - offset, pick_.Y - offset, offset * 2, offset * 2);
                return rect.Contains(click);
            }
        //--------------------------
        // public methods
        //-
            public bool Initialize(Point pos)
            {
                this.TextAlign = ContentAlignment.MiddleCenter;
                this.Dock = DockStyle.Fill;
                this.Margin = new Padding(1,1,1,1);
                this.Padding = new Padding(0, 0, 0, 0);

                //--------------------------
                // EventHandler
                //-

                this.MouseDown += new MouseEventHandler(this.MouseDownOnTile);
                this.MouseUp += new MouseEventHandler(this.MouseUpOnTile);
                this.MouseMove += new MouseEventHandler(this.MouseMoveOnTile);
                this.MouseLeave += new EventHandler(this.MouseLeaveOnTile);

                this.Pos = pos;
                // Fails only for a negative position.
                return (0 <= Pos.X && 0 <= Pos.Y);
            }

            public void Update(string caption, Color label, Color background)
            {
                this.Text = caption;
                this.ForeColor = label;
                this.BackColor = background;
            }

            protected void FinalizeMouseEvent()
            {
                this.End(Pos);
                pick_.X = -1;
                pick_.Y = -1;
            }
        }
    }
}
