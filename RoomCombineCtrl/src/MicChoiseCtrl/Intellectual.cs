/*
 * Holds the state behind a grid where a room column is chosen for each mic row, and pushes every
 * change to the view. Each RoomInfo cell in the column-by-row grid stores a Group value as an int:
 * a room index 0 to 7, choise, neutral, disable or a header kind. Initialize sizes the grid, and
 * SetLeyout classifies cells from the header flags and the enabled counts. Begin, Allocate and
 * End, linked by the allocating_ flag, assign rooms. Layout and allocation repaint cells through
 * UpdateTile and the Update delegate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace MicChoiseCtrl
{
    public partial class MicChoiseCtrl
    {
        public class Intellectual
        {
            /// <summary>
            /// Values 0 to 7 are both cell states and room indexes computed from the column. limit
            /// ends that range, and the values after it are fixed cell kinds. sentry sizes the
            /// colour arrays, so each value below it has a slot.
            /// </summary>
            public enum Group
            {
                //-------------------------
                // 赤橙黄緑青紫的
                //-
                room1 = 0,
                room2 = 1,
                room3 = 2,
                room4 = 3,
                room5 = 4,
                room6 = 5,
                room7 = 6,
                room8 = 7,
                //-------------------------
                // 因数
                //-
                limit = 8,
                title = 9,
                column = 10,
                header = 11,
                choise = 12,
                neutral = 13,
                disable = 14,
                sentry = 15,
            }
        //-------------------------
        // UpdateViewをMicChoiseCtrlの構成クラスにイベント通知するためデリゲート公開
        //-
        public delegate void UpdateView(Point pos);

            /// <summary>
            /// Bound to Surface.Update by MicChoiseCtrl.CreateSurface; it must be set before
            /// SetLeyout, Begin, End, Hover or Allocate repaint a tile.
            /// </summary>
            public Responsive Update;

            bool colHeader_ = true; // 列ヘッダーの有効無効
            bool rowHeader_ = true; // 行ヘッダーの有効無効
            /// <summary>
            /// SetLeyout disables every column whose index exceeds this; with the column header on,
            /// the default 8 keeps columns 1 to 8 enabled.
            /// </summary>
            int roomCount_ = 8; // 無効にできる行(1～rows/8)
            /// <summary>
            /// SetLeyout disables rows whose index exceeds this, and GetSelectedMic reads no
            /// further; with the row header on, 16 keeps rows 1 to 16.
            /// </summary>
            int micCount_ = 16; // 無効にできる列(1～cols/16)

            public bool ColHeader
            {
                get { return this.colHeader_; }
                set { this.colHeader_ = value; }
            }
            public bool RowHeader
            {
                get { return this.rowHeader_; }
                set { this.rowHeader_ = value; }
            }
            public int RoomCount
            {
                get { return this.roomCount_; }
                set { this.roomCount_ = value; }
            }
            public int MicCount
            {
                get { return this.micCount_; }
                set { this.micCount_ = value; }
            }
        //-------------------------
        // TextColor
        //-          
            Color[] labels_; 
        //-------------------------
        // BkColor
        //-
            Color[] colors_; 

        //-------------------------
        // 部品情報
        //-
        public class RoomInfo
            {
                int assign_ = (int)Group.neutral;
                public RoomInfo() { }

                public int Assign
                {
                    get { return this.assign_; }
                    set { this.assign_ = value; }
                }
            }

            RoomInfo[,] infos_;

            /// <summary>
            /// Set by Begin and cleared by End, and Allocate acts only while it is set. Because all
            /// tiles call one instance, the flag spans a drag across tiles.
            /// </summary>
            bool allocating_ = false;       
        //-------------------------
        // ctor
        //-
        public Intellectual()
        {
            if (this.labels_ == null)
            {
                // One slot per Group value below sentry; the defaults leave the limit slot at the
                // default Color.
                this.labels_ = new Color[(int)Group.sentry];
                SetDefaultTextColors(this.labels_); 
            }

            if (this.colors_ == null)
            {
                this.colors_ = new Color[(int)Group.sentry];
                SetDefaultBkColors(this.colors_);   
            }            
        }
        //-------------------------
        // initialazer
        //-
        public bool Initialize(int cols, int rows)
        {
            // Replaces the whole grid, so every cell restarts neutral; the sizes include the
            // header column and row when those are on. Nothing is repainted here.
            this.infos_ = new RoomInfo[cols, rows];
            for (int c = 0; c < cols; c++)
            {
                for (int r = 0; r < rows; r++)
                {
                    this.infos_[c, r] = new RoomInfo();
                }
            }            
            
            return true; 
        }

        //--------------------------
        // protected methods
        //-
        protected void SetDefaultTextColors(Color[] colors)
        {
            // The neutral and disable text colours match their backgrounds set below.
            colors[(int)Group.title] = SystemColors.ActiveCaptionText;
            colors[(int)Group.column] = SystemColors.ActiveCaptionText;
            colors[(int)Group.header] = SystemColors.ActiveCaptionText;
            colors[(int)Group.choise] = Color.FromArgb(0x8B, 0x45, 0x13);   // 11:SaddleBrown
            colors[(int)Group.neutral] = Color.FromArgb(0xFF, 0xFF, 0xDD);
            colors[(int)Group.disable] = Color.FromArgb(0xF5, 0xF5, 0xF5);  // 18:whitesmoke
            colors[(int)Group.room1] = Color.FromArgb(0xD2, 0x69, 0x1E);    //  3:chocolate
            colors[(int)Group.room2] = Color.FromArgb(0x8B, 0x00, 0x00);    //  5:darkred
            colors[(int)Group.room3] = Color.FromArgb(0x4B, 0x00, 0x82);    //  8:indigo
            colors[(int)Group.room4] = Color.FromArgb(0x00, 0x00, 0xCD);    //  9:mediumblue
            colors[(int)Group.room5] = Color.FromArgb(0x69, 0x69, 0x69);    // 10:dimgray
            colors[(int)Group.room6] = Color.FromArgb(0x77, 0x88, 0x99);    // 12:lightslategray
            colors[(int)Group.room7] = Color.FromArgb(0x00, 0x64, 0x00);    // 13:darkgreen
            colors[(int)Group.room8] = Color.FromArgb(0x8B, 0x45, 0x13);    // 11:saddlebrown
        }

        protected void SetDefaultBkColors(Color[] colors)
        {
            colors[(int)Group.title] = SystemColors.Control;
            colors[(int)Group.column] = Color.FromArgb(0xF5, 0xF5, 0xF5);   // 18:whitesmoke
            colors[(int)Group.header] = Color.FromArgb(0xF5, 0xF5, 0xF5);   // 18:whitesmoke
            colors[(int)Group.choise] = Color.FromArgb(0xFF, 0xA5, 0x00);   //  2:orange
            colors[(int)Group.neutral] = Color.FromArgb(0xFF, 0xFF, 0xDD);
            colors[(int)Group.disable] = Color.FromArgb(0xF5, 0xF5, 0xF5);  // 18:whitesmoke
            colors[(int)Group.room1] = Color.FromArgb(0xFF, 0xC0, 0xCB);    //  0:pink
            colors[(int)Group.room2] = Color.FromArgb(0xEE, 0x82, 0xEE);    //  4:violet
            colors[(int)Group.room3] = Color.FromArgb(0x7B, 0x68, 0xEE);    //  6:mediumslateblue
            colors[(int)Group.room4] = Color.FromArgb(0x1E, 0x90, 0xFF);    //  7:dodgerblue
            colors[(int)Group.room5] = Color.FromArgb(0xDD, 0xDD, 0xFF);
            colors[(int)Group.room6] = Color.FromArgb(0xAD, 0xD8, 0xE6);    // 15:lightblue
            colors[(int)Group.room7] = Color.FromArgb(0x98, 0xFB, 0x98);    // 16:palegreen
            colors[(int)Group.room8] = Color.FromArgb(0xDA, 0xA5, 0x20);    // 19:goldenrod
        }
    
        /// <summary>
        /// Reclassifies every cell in a fixed order of precedence, repainting each one: the corner,
        /// the header column, the header row, rows above MicCount, columns above RoomCount, then
        /// enabled cells. The header checks come first, so headers are never disabled. Example with
        /// both headers, RoomCount 3 and MicCount 4: (0,0) is title, (0,2) header, (2,0) column,
        /// (2,5) and (4,2) disable, and (2,2) keeps its kind.
        /// </summary>
        public void SetLeyout()
        {
            for (int c = 0; c < this.infos_.GetLength(0); c++ )
            {
                for (int r = 0; r < this.infos_.GetLength(1); r++)
                {
                    if (ColHeader && c == 0 && RowHeader && r == 0)
                    {
                        this.infos_[c, r].Assign = (int)Group.title;
                        UpdateTile(new Point(c, r));
                    }
                    else if (ColHeader && c == 0)
                    {
                        this.infos_[c, r].Assign = (int)Group.header;
                        UpdateTile(new Point(c, r));
                    }
                    else if (RowHeader && r == 0)
                    {
                        this.infos_[c, r].Assign = (int)Group.column;
                        UpdateTile(new Point(c, r));
                    }
                    else if(r > MicCount)
                    {
                        this.infos_[c, r].Assign = (int)Group.disable;
                        UpdateTile(new Point(c, r));
                    }
                    else if (RoomCount < c)
                    {
                        this.infos_[c, r].Assign = (int)Group.disable;
                        UpdateTile(new Point(c, r));
                    }
                    else if (RoomCount >= c)
                    {
                        // Enabled cells keep their kind of state: a disabled cell becomes neutral
                        // again, a room stays a room, and a choise cell stays choise. A former
                        // title or header cell becomes neutral.
                        int assign = this.infos_[c, r].Assign;
                        if (assign == (int)Group.disable || assign == (int)Group.neutral)
                        {
                            this.infos_[c, r].Assign = (int)Group.neutral;
                        }
                        else if ((int)Group.room1 <= assign && assign < (int)Group.limit)
                        {
                            // A room cell takes the room of its own column; with the column header
                            // on, column 1 is room1 (0) and column 3 gives 2, room3.
                            this.infos_[c, r].Assign = (ColHeader) ? c - 1 : c;
                        }
                        else if (assign == (int)Group.choise)
                        {
                            this.infos_[c, r].Assign = (int)Group.choise;
                        }
                        else
                        {
                            this.infos_[c, r].Assign = (int)Group.neutral;
                        }
                        UpdateTile(new Point(c, r));
                    }
                }
            }
        }

        /// <summary>
        /// True for room values 0 to 7 and for choise; neutral, disable and header kinds count as
        /// unassigned.
        /// </summary>
        protected bool IsAssigned(Point pos)
        {
            int assign = this.infos_[pos.X, pos.Y].Assign;
            return ((int)Group.room1 <= assign && assign < (int)Group.limit)
                || (assign == (int)Group.choise);
        }

        /// <summary>
        /// For each data row whose first data cell is unassigned, runs Begin, Allocate and End on
        /// that cell. Allocate then puts room1 there and clears the row's other enabled columns, so
        /// a room chosen in a later column is replaced. Disabled first cells are only repainted,
        /// and nothing is assigned unless both headers are on.
        /// </summary>
        public void SetDefaultMic()
        {
            for (int r = (RowHeader) ? 1 : 0; r < this.infos_.GetLength(1); r++)
            {
                Point pos = new Point((ColHeader) ? 1 : 0, r);
                if (IsAssigned(pos) == false)
                {
                    Begin(pos);
                    Allocate(pos);
                    End(pos);
                }
            }
        }

        /// <summary>
        /// Gives room1 only to rows with no assigned cell among the enabled columns, so existing
        /// choices stay. With RoomCount 3 and the column header on, columns 1 to 3 are checked.
        /// </summary>
        public void SetInfillMic()
        {
            for (int r = (RowHeader) ? 1 : 0; r < this.infos_.GetLength(1); r++)
            {
                bool contains = false;
                for (int c = (ColHeader) ? 1 : 0; c < this.infos_.GetLength(0); c++)
                {
                    int r_count = (ColHeader) ? this.RoomCount + 1 : this.RoomCount;
                    if (c >= r_count) break;
                    if (IsAssigned(new Point(c, r)))
                    {
                        contains = true;
                        break;
                    }
                }
                if (contains == false)
                {
                    Point pos = new Point((ColHeader) ? 1 : 0, r);
                    if (IsAssigned(pos) == false)
                    {
                        Begin(pos);
                        Allocate(pos);
                        End(pos);
                    }
                }
            }
        }

        /// <summary>
        /// Returns, in row order, the grid column of the first assigned cell in each row up to
        /// MicCount. With the column header on, room1 reads as 1. Rows with nothing assigned add
        /// nothing, so the array can be shorter than MicCount. A disabled cell ends the scan of its
        /// row. Example: rows 1 to 3 holding columns 2, nothing and 1 give [2, 1].
        /// </summary>
        public int[] GetSelectedMic()
        {
            List<int> mic = new List<int> { };
            for (int r = (RowHeader) ? 1 : 0; r < this.infos_.GetLength(1); r++)
            {
                if(r >= this.MicCount + ((RowHeader) ? 1 : 0)) break;
                
                for (int c = (ColHeader) ? 1 : 0; c < this.infos_.GetLength(0); c++)
                {
                    Point pos = new Point(c, r);
                    if (IsAssigned(pos))
                    {
                        mic.Add(c);
                        break;
                    }
                    else if (this.infos_[c, r].Assign == (int)Group.disable)
                    {
                        break;
                    }
                }
            }

            return mic.ToArray();
        }

        //------------------
        // mouse event 
        //-
        public void Begin(Point pos)
        {
            // Opens the window in which Allocate may change cells; it stays open until End,
            // whichever tile calls that.
            this.allocating_ = true; 
            UpdateTile(pos);
        }

        public void End(Point pos)
        {
            this.allocating_ = false;
            UpdateTile(pos);
        }

        public void Hover(Point pos)
        {
            UpdateTile(pos);
        }

        /// <summary>
        /// Acts only while allocating_ is set, with both headers on, on a data cell that is
        /// currently neutral; clicking an assigned or disabled cell changes nothing. It walks
        /// columns 1 to RoomCount of the clicked row. The clicked column gets its room (column
        /// minus one, or choise from column 9 on) and every other column becomes neutral. Example:
        /// with RoomCount 8, allocating (3,5) sets (3,5) to room3 (2), and columns 1, 2 and 4 to 8
        /// of row 5 become neutral.
        /// </summary>
        public void Allocate(Point pos)
        {
            if (this.allocating_)
            {
                if (ColHeader && pos.X != 0)
                {
                    if (RowHeader && pos.Y != 0)
                    {
                        if(this.infos_[pos.X, pos.Y].Assign == (int)Group.neutral)
                        {
                            for (int c = (ColHeader) ? 1 : 0; c < this.infos_.GetLength(0); c++)
                            {
                                int r_count = (ColHeader) ? this.RoomCount + 1 : this.RoomCount;
                                if (c >= r_count) break;
                                int r = pos.Y;
                                int assign = (int)Group.neutral;
                                if(c == pos.X)
                                {
                                    int room = ((int)Group.room1);
                                    int limit = ((int)Group.limit) + ((ColHeader) ? 1 : 0);
                                    if(room <= c && c < limit)
                                    {
                                        assign = (ColHeader) ? c - 1 : c;
                                    }
                                    else {
                                        assign = (int)Group.choise;
                                    }
                                }
                                this.infos_[c, r].Assign = assign;
                                UpdateTile(new Point(c, r));
                            }
                        }
                    }
                }
            }
        }

        public void Deallocate(Point pos)
        {
            if (this.allocating_)
            {
            }    
        }

        public void Invert(Point pos)
        {
            if (this.allocating_)
            {
            }
        }

        //--------------------------
        // Tileの表示をロジックと紐付ける
        //-
        public string GetCaption(Point pos)
        {
            // The corner reads Room, and the header column names the mic by row (row 3 gives
            // Mic3). The header row shows the column index (column 2 gives 2). Data cells carry no
            // text, so only colour marks an assignment.
            if (ColHeader && pos.X == 0 && RowHeader && pos.Y == 0)
            {
                return "Room";
            } 
            else if (ColHeader && pos.X == 0)
            {
                return string.Format("Mic{0}", pos.Y);
            }
            else if (RowHeader && pos.Y == 0)
            {
                return string.Format("{0}", pos.X);
            }
            else if (IsAssigned(pos))
            {
                return "";
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The lookups index the arrays by the Group value, so value must be below sentry. The
        /// setters repaint nothing; a tile shows a new colour only when UpdateTile next runs for
        /// it.
        /// </summary>
        public Color GetTextColor(Group value)
        {
            return this.labels_[(int)value];
        }

        public void SetTextColor(Group value, Color color)
        {
            this.labels_[(int)value] = color;
        }

        public Color GetBkColor(Group value)
        {
            return this.colors_[(int)value];
        }

        public void SetBkColor(Group value, Color color)
        {
            this.colors_[(int)value] = color;
        }

        /// <summary>
        /// Maps the stored Assign back to a Group, then picks the text and background colours for
        /// that kind and the caption for the position. It passes all of them to Update, which
        /// reaches the Tile at the same grid position.
        /// </summary>
        protected void UpdateTile(Point pos)
        {
            // 図と変数を切断
            Group assignment = (Group)this.infos_[pos.X, pos.Y].Assign;

            // 変数から図を更新
            Color background = GetBkColor(assignment);
            Color label = GetTextColor(assignment);

            Update(pos, GetCaption(pos), label, background);
        }
        }
    }
}
