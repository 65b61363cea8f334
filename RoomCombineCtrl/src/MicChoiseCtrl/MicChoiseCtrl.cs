/*
 * A WinForms user control for choosing one room column per mic row, built from an Intellectual
 * that holds the cell state, a Surface panel and one Tile per cell. Initialize creates or reuses
 * the Intellectual with a grid sized from Cols, Rows and the header flags, then builds the Surface
 * and binds Intellectual.Update to it. It then adds tiles whose mouse callbacks call into the
 * Intellectual and lays out every cell. Property setters funnel into OnPropertyChanged, which
 * either rebuilds the surface or only re-lays out cells and refills assignments.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace MicChoiseCtrl
{
    public partial class MicChoiseCtrl : UserControl
    {
        // マウスイベント・ビュー更新用デリゲート設定
        Intellectual maven_;
        Surface surface_;
        IContainer components;

        /// <summary>
        /// These counts leave out the headers; the Intellectual grid and the Surface add one column
        /// or row per enabled header, so 8 by 16 becomes 9 by 17 with both on.
        /// </summary>
        int rowCount_ = 16; // デフォルト行数/表示マイク数(1～)
        int colCount_ = 8;  // デフォルト列数/表示部屋数(1～)
        public Color surfaceBackgraund_ = Color.FromArgb(238, 238, 238);
        public int clickMargin_ = 8;
        //--------------
        // ctor / dtor
        //-

        public MicChoiseCtrl()
        {
            // Builds the grid from the default sizes; a failure is only written to the console.
            if (!Initialize())
            {
                System.Console.WriteLine("コントロールの初期化に失敗しました。");
            }
        }

        //--------------------------
        // コントロール初期公開プロパティ
        //-

        [Category("Panel"), Description("部屋情報（カラム）の表示/非表示を設定する。")]
        public bool ShowColumn
        {
            get { return maven_.ColHeader; } 
            set
            {
                maven_.ColHeader = value;
                // Toggling a header changes the grid dimensions, so the Rows key is passed to
                // force a full rebuild.
                OnPropertyChanged("Rows");
            }
        }

        [Category("Panel"), Description("マイク情報（ヘッダー）の表示/非表示を設定する。")]
        public bool ShowHeader
        {
            get { return maven_.RowHeader; } 
            set
            {
                maven_.RowHeader = value;
                OnPropertyChanged("Rows");
            }
        }
        
        [Category("Panel"), Description("表示する部屋数（列）を設定する。")]
        public int Cols
        {
            get { return this.colCount_; }
            set
            {
                this.colCount_ = value;
                OnPropertyChanged("Cols"); 
            }
        }
        
        [Category("Panel"), Description("表示するマイク数（行）を設定する。")]
        public int Rows
        {
            get { return this.rowCount_; }
            set
            {
                this.rowCount_ = value;
                OnPropertyChanged("Rows"); 
            }
        }

        [Category("Panel"), Description("背景色（枠線の色）を設定する。")]
        public Color Panel_Background
        {
            get { return this.surfaceBackgraund_; }
            set { surfaceBackgraund_ = value; OnPropertyChanged("Backgraund"); }
        }

        [Category("Room"), Description("有効な部屋数（1～8）を設定する。")]
        public int EnableRoomCount
        {
            get { return maven_.RoomCount; }
            set
            {
                maven_.RoomCount = value;
                OnPropertyChanged("EnableRow");
            }
        }

        [Category("Room"), Description("選択できるマイクの本数（1～16）を設定する。")]
        public int EnableMicCount
        {
            get { return maven_.MicCount; }
            set
            {
                maven_.MicCount = value;
                OnPropertyChanged("EnableMic");
            }
        }

        [Category("Tile"), Description("クリック時の遊び量を設定する。")]
        public int ClickMargin
        {
            get { return clickMargin_; }
            set
            {
                clickMargin_ = value;
                OnPropertyChanged("Clickoffset");
            }
        }

        /// <summary>
        /// The Tile colour properties write straight into the Intellectual colour tables without a
        /// repaint; tiles show a new colour after the next layout change or rebuild.
        /// </summary>
        [Category("Tile"), Description("左上の背景色を設定する。")]
        public Color Title
        {
            get { return maven_.GetBkColor(Intellectual.Group.title); }
            set { maven_.SetBkColor(Intellectual.Group.title, value); }
        }

        [Category("Tile"), Description("カラムの背景色を設定する。")]
        public Color Column
        {
            get { return maven_.GetBkColor(Intellectual.Group.column); }
            set { maven_.SetBkColor(Intellectual.Group.column, value); }
        }

        [Category("Tile"), Description("ヘッダーの背景色を設定する。")]
        public Color Header
        {
            get { return maven_.GetBkColor(Intellectual.Group.header); }
            set { maven_.SetBkColor(Intellectual.Group.header, value); }
        }

        [Category("Tile"), Description("選択中の背景色を設定する。")]
        public Color Choise
        {
            get { return maven_.GetBkColor(Intellectual.Group.choise); }
            set { maven_.SetBkColor(Intellectual.Group.choise, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋１）を設定する。")]
        public Color Choise_Room1
        {
            get { return maven_.GetBkColor(Intellectual.Group.room1); }
            set { maven_.SetBkColor(Intellectual.Group.room1, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋２）を設定する。")]
        public Color Choise_Room2
        {
            get { return maven_.GetBkColor(Intellectual.Group.room2); }
            set { maven_.SetBkColor(Intellectual.Group.room2, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋３）を設定する。")]
        public Color Choise_Room3
        {
            get { return maven_.GetBkColor(Intellectual.Group.room3); }
            set { maven_.SetBkColor(Intellectual.Group.room3, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋４）を設定する。")]
        public Color Choise_Room4
        {
            get { return maven_.GetBkColor(Intellectual.Group.room4); }
            set { maven_.SetBkColor(Intellectual.Group.room4, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋５）を設定する。")]
        public Color Choise_Room5
        {
            get { return maven_.GetBkColor(Intellectual.Group.room5); }
            set { maven_.SetBkColor(Intellectual.Group.room5, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋６）を設定する。")]
        public Color Choise_Room6
        {
            get { return maven_.GetBkColor(Intellectual.Group.room6); }
            set { maven_.SetBkColor(Intellectual.Group.room6, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋７）を設定する。")]
        public Color Choise_Room7
        {
            get { return maven_.GetBkColor(Intellectual.Group.room7); }
            set { maven_.SetBkColor(Intellectual.Group.room7, value); }
        }

        [Category("Tile"), Description("選択中の背景色（部屋８）を設定する。")]
        public Color Choise_Room8
        {
            get { return maven_.GetBkColor(Intellectual.Group.room8); }
            set { maven_.SetBkColor(Intellectual.Group.room8, value); }
        }

        [Category("Tile"), Description("未選択の背景色を設定する。")]
        public Color Neutral
        {
            get { return maven_.GetBkColor(Intellectual.Group.neutral); }
            set { maven_.SetBkColor(Intellectual.Group.neutral, value); }
        }

        [Category("Tile"), Description("無効の背景色を設定する。")]
        public Color Disable
        {
            get { return maven_.GetBkColor(Intellectual.Group.disable); }
            set { maven_.SetBkColor(Intellectual.Group.disable, value); }
        }

        [Category("Tile"), Description("左上の文字色を設定する。")]
        public Color Title_Text
        {
            get { return maven_.GetTextColor(Intellectual.Group.title); }
            set { maven_.SetTextColor(Intellectual.Group.title, value); }
        }

        [Category("Tile"), Description("カラムの文字色を設定する。")]
        public Color Column_Text
        {
            get { return maven_.GetTextColor(Intellectual.Group.column); }
            set { maven_.SetTextColor(Intellectual.Group.column, value); }
        }

        [Category("Tile"), Description("ヘッダーの文字色を設定する。")]
        public Color Header_Text
        {
            get { return maven_.GetTextColor(Intellectual.Group.header); }
            set { maven_.SetTextColor(Intellectual.Group.header, value); }
        }

        //------------------
        // 各種プロパティ変更時により適用
        //-
        protected void OnPropertyChanged(string name)
        {
            // The key sets the scope of the change. Size, header, background and click-margin
            // changes rebuild the whole surface, which resets all assignments. The enable counts
            // only reclassify cells and refill rows, and unknown keys do nothing.
            switch (name)
            {
                case "Cols":
                case "Rows":
                case "Backgraund":
                case "Clickoffset":
                    if (!RecreateSurface())
                        System.Console.WriteLine("コントロールの再構築に失敗しました。");
                    break;
                // Changing the room count can disable the column a row was using, so every row
                // whose first data cell is unassigned is given room1 again.
                case "EnableRow": 
                    maven_.SetLeyout();
                    maven_.SetDefaultMic(); // 到達可能なセルの割当を行う。  
                    break;
                // The mic count only enables or disables rows, so existing choices stay and only
                // rows with nothing assigned get room1.
                case "EnableMic": 
                    maven_.SetLeyout();
                    maven_.SetInfillMic();  // 空白の列の割当を行う。  
                    break;
                default: break;
            }
        }

        //-------------------------
        // protected virtual  methods
        //-

        protected bool RecreateSurface()
        {
            // Surfaceのコントロール群を明示的に解放
            foreach (Control ctrl in new System.Collections.ArrayList(surface_.Controls))
            {
                // The loop walks a copy because disposing a child control removes it from its
                // parent's Controls, which would break enumeration of the live collection.
                ctrl.Dispose();
            }
            surface_.Controls.Clear();
            surface_.ColumnCount = 0;
            surface_.RowCount = 0;
            // Disposing the surface also detaches it from this control, so Initialize can add a
            // fresh one; maven_ is kept and reused.
            surface_.Dispose();

            // SurfaceとTileのコントロールを再生成
            return Initialize();
        }

        //--------------------------
        // protected methods
        //-  

        //------------------
        // レイアウト初期化
        //-
        protected bool Initialize()
        {
            bool succeeded = false;
            // Order matters here. The Intellectual must exist before CreateSurface reads its
            // header flags and binds Update, and tiles need it for captions and callbacks.
            // SetLeyout comes last because its repaints find tiles in the surface through that
            // delegate.
            maven_ = CreateIntellectual();
            Surface surface = CreateSurface();
            if (OverlayTiles(surface))
            {
                this.Controls.Add(surface);
                surface_ = surface;
                succeeded = true;
            }
            // Repaints every cell, replacing the placeholder caption and colour each tile got at
            // creation.
            maven_.SetLeyout();
            return succeeded;
        }

        //------------------
        // Intellectual 生成
        //-
        protected Intellectual CreateIntellectual()
        {
            // Reusing the instance keeps the header flags, enabled counts and colours across a
            // rebuild, while Initialize gives it a new all-neutral grid.
            Intellectual maven = maven_ == null ? new Intellectual() : maven_;

            int cols = Cols + ((maven.ColHeader) ? 1 : 0);
            int rows = Rows + ((maven.RowHeader) ? 1 : 0);
            maven.Initialize(cols, rows);
            return maven;
        }

        //------------------
        // Surface 生成
        //-
        protected Surface CreateSurface()
        {
            // The background colour is fixed when the surface is constructed, which is why a
            // Panel_Background change rebuilds it.
            Surface surface = new Surface(Panel_Background);
            surface.Initialize(Cols + ((maven_.ColHeader) ? 1 : 0),
                Rows + ((maven_.RowHeader) ? 1 : 0));
            surface.Size = this.Size;

            // Rebinds repaints to this surface, so after a rebuild the old surface no longer
            // receives them.
            maven_.Update = surface.Update;

            return surface;
        }

        //------------------
        // Tile 生成・配置
        //-
        protected bool OverlayTiles(Surface surface)
        {
            int rows = Rows + ((maven_.RowHeader) ? 1 : 0);
            for (int r = 0; r < rows; r++)
            {
                int cols = Cols + ((maven_.ColHeader) ? 1 : 0);
                for (int c = 0; c < cols; c++)
                {
                    // Placing each tile at its (column, row) cell lets Surface.GetTile find it by
                    // the same Point the Intellectual uses.
                    surface.Controls.Add(CreateTile(new Point(c, r)), c, r);
                }
            }
            return true;
        }

        //------------------
        // Tile 生成
        //-
        protected Tile CreateTile(Point pos)
        {
            Tile tile = new Tile();
            tile.Initialize(pos);

            tile.Text = maven_.GetCaption(pos);
            // This placeholder background lasts until SetLeyout repaints the tile.
            tile.BackColor = Color.FromArgb(0xFF, 0xFF, 0xDD);

            // Every tile calls the one shared Intellectual and passes its own Pos, which is how
            // allocating_ spans a drag across tiles.
            tile.Begin = maven_.Begin;
            tile.End = maven_.End;
            tile.Hover = maven_.Hover;
            tile.Allocate = maven_.Allocate;
            tile.Deallocate = maven_.Deallocate;
            tile.Invert = maven_.Invert;

            return tile;
        }
        //-------------------------
        // public methods
        //-
        public int[] GetMicInfo() { return maven_.GetSelectedMic(); }
        /// <summary>
        /// Gives room1 to rows whose first data cell is unassigned, without re-running the layout.
        /// </summary>
        public void ResetMic() { maven_.SetDefaultMic(); }
        //-------------------------
        // protected overrided methods for IDispose start
        //-  
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //-------------------------
        // icomponent to fix inherited error
        //-
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }

    /// <summary>
    /// The signature that Intellectual.Update and Surface.Update share: the caption and colours to
    /// show at one grid cell.
    /// </summary>
    public delegate void Responsive(Point pos, string caption, Color label, Color background);

    /// <summary>
    /// Tile callbacks, each given the tile's grid position.
    /// </summary>
    public delegate void Query(Point pos);
}
