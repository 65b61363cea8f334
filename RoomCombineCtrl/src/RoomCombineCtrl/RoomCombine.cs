/*
 * Hosts the room-assignment grid as a WinForms user control. It owns one Intellectual holding the
 * assignment state and one Surface holding a Tile per cell, wiring each tile's mouse delegates to
 * the Intellectual and the Intellectual's Update delegate to the surface. Changing grid size,
 * click margin or background colours rebuilds the surface and resets all assignments, while mode
 * and per-room colour properties pass straight through to the Intellectual. Results are read back
 * through GetRoomCount and GetRoomInfo, keyed by display number.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

// 部屋割りの割り当て状況を表示するコントロール
namespace RoomCombineCtrl {

    // メインコントロール
    public partial class RoomCombine : UserControl {

        // 行数プロパティ
        [Category("Panel"), Description("表示する部屋割りの行数を設定する。")]
        public int Rows { get { return rowCount_; } set { rowCount_ = value; OnPropertyChanged("Rows"); } }

        // 列数プロパティ
        [Category("Panel"), Description("表示する部屋割りの列数を設定する。")]
        public int Cols { get { return colCount_; } set { colCount_ = value; OnPropertyChanged("Cols"); } }

        // 番号づけモードプロパティ
        [Category("Panel"), Description("部屋番号を手動で割り当てるモードを有効にする。")]
        public bool NumberingMode { get { return maven_.NumberingMode; } set { maven_.NumberingMode = value; } }

        // 部屋並び替えプロパティ
        [Category("Panel"), Description("部屋番号を自動で割り振る機能を有効にする。")]
        public bool Sort_Enable { get { return maven_.IsValidSort; } set { maven_.IsValidSort = value; } }

        // 背景色プロパティ
        [Category("Panel"), Description("背景色（枠線の色）を設定する。")]
        public Color Panel_Background { get { return surfaceBackgraund_; } set { surfaceBackgraund_ = value; OnPropertyChanged("Backgraund");} }

        // 遊びプロパティ
        [Category("Tile"), Description("クリック時の遊び量を設定する。")]
        public int ClickMargin { get { return clickMargin_; } set { clickMargin_ = value; OnPropertyChanged("Clickoffset"); } }

        // 背景色１プロパティ
        [Category("Tile"), Description("部屋（未割当）の背景色を設定する。")]
        public Color Tiles_Background { get { return tileBackgraund_; } set { tileBackgraund_ = value; OnPropertyChanged("Backgraund"); } }

        // 部屋１背景色プロパティ
        [Category("Tile"), Description("部屋１の背景色を設定する。")]
        public Color Room1_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room1); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room1, value); } }

        // 部屋２背景色プロパティ
        [Category("Tile"), Description("部屋２の背景色を設定する。")]
        public Color Room2_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room2); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room2, value); } }

        // 部屋３背景色プロパティ
        [Category("Tile"), Description("部屋３の背景色を設定する。")]
        public Color Room3_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room3); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room3, value); } }

        // 部屋４背景色プロパティ
        [Category("Tile"), Description("部屋４の背景色を設定する。")]
        public Color Room4_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room4); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room4, value); } }

        // 部屋５背景色プロパティ
        [Category("Tile"), Description("部屋５の背景色を設定する。")]
        public Color Room5_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room5); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room5, value); } }

        // 部屋６背景色プロパティ
        [Category("Tile"), Description("部屋６の背景色を設定する。")]
        public Color Room6_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room6); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room6, value); } }

        // 部屋７背景色プロパティ
        [Category("Tile"), Description("部屋７の背景色を設定する。")]
        public Color Room7_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room7); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room7, value); } }

        // 部屋８背景色プロパティ
        [Category("Tile"), Description("部屋８の背景色を設定する。")]
        public Color Room8_Background { get { return maven_.GetBkColor(RoomCombine.Intellectual.Group.room8); } set { maven_.SetBkColor(RoomCombine.Intellectual.Group.room8, value); } }

        // 部屋１文字色プロパティ
        [Category("Tile"), Description("部屋１の文字色を設定する。")]
        public Color Room1_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room1); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room1, value); } }

        // 部屋２文字色プロパティ
        [Category("Tile"), Description("部屋２の文字色を設定する。")]
        public Color Room2_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room2); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room2, value); } }

        // 部屋３文字色プロパティ
        [Category("Tile"), Description("部屋３の文字色を設定する。")]
        public Color Room3_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room3); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room3, value); } }

        // 部屋４文字色プロパティ
        [Category("Tile"), Description("部屋４の文字色を設定する。")]
        public Color Room4_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room4); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room4, value); } }

        // 部屋５文字色プロパティ
        [Category("Tile"), Description("部屋５の文字色を設定する。")]
        public Color Room5_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room5); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room5, value); } }

        // 部屋６文字色プロパティ
        [Category("Tile"), Description("部屋６の文字色を設定する。")]
        public Color Room6_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room6); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room6, value); } }

        // 部屋７文字色プロパティ
        [Category("Tile"), Description("部屋７の文字色を設定する。")]
        public Color Room7_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room7); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room7, value); } }

        // 部屋８文字色プロパティ
        [Category("Tile"), Description("部屋８の文字色を設定する。")]
        public Color Room8_Text { get { return maven_.GetTextColor(RoomCombine.Intellectual.Group.room8); } set { maven_.SetTextColor(RoomCombine.Intellectual.Group.room8, value); } }


        // コンストラクタ
        public RoomCombine() {
            // Runs with the default 4 × 4 grid; properties set later by the designer rebuild
            // through OnPropertyChanged.
            if( !Initialize() ) {
                Console.WriteLine( "コントロールの初期化に失敗しました。" );
            }
        }


        // プロパティ変更時のイベント
        protected void OnPropertyChanged(string name) {
            // Only these names trigger a rebuild, and both Panel_Background and Tiles_Background
            // pass "Backgraund". A rebuild clears every assignment.
            switch ( name ) {
            case "Backgraund":                      // 背景色変更時
            case "Rows":                            // 行数変更時
            case "Cols":                            // 列数変更時
            case "Clickoffset":                     // 遊び量変更時
                if (!RecreateSurface()) {           // コントロールを再構築する
                    Console.WriteLine("コントロールの再構築に失敗しました。");
                }
                break;
            }
        }


        // コントロール再構築
        protected bool RecreateSurface() {
            // サーフェース上の全コントロールを廃棄し、初期化し、初期化する
            foreach (Control control in new System.Collections.ArrayList(surface_.Controls)) {
                // Tiles are copied into a list first, because disposing a child control removes it
                // from the Controls collection being enumerated.
                control.Dispose();
            }
            surface_.Controls.Clear();
            surface_.ColumnCount = 0;
            surface_.RowCount = 0;
            surface_.Dispose();
            // Initialize reuses the existing Intellectual, so colours and modes survive, but
            // assignments are reset.
            return Initialize();
        }


        // コントロール初期化処理
        protected bool Initialize() {

            // surface_ is set only when the tiles have been laid out; OverlayTiles as written
            // always returns true.
            var result = false;

            // 知性を生成する
            maven_ = CreateIntellectual();

            // サーフェースを生成する
            var surface = CreateSurface();

            // タイルを表面に敷き詰める
            if( OverlayTiles(surface) ) {
                // コントロールにサーフェースを追加
                Controls.Add(surface);

                // コントロールのサーフェースを設定
                surface_ = surface;
                result = true;
            }

            return result;

        }


        // 知性を生成する
        protected Intellectual CreateIntellectual() {

            // On a rebuild the existing instance is reused, keeping custom room colours and
            // Presentment's display slots.
            var intellectual = (maven_ == null) ? new Intellectual() : maven_;
            // Applies Tiles_Background as the neutral tile colour before the grid is created.
            intellectual.SetBkColor(Intellectual.Group.neutral, Tiles_Background);
            intellectual.Initialize(Cols, Rows);

            return intellectual;

        }


        // サーフェースを生成する
        protected Surface CreateSurface() {

            // サーフェースのインスタンスを生成し
            var surface = new Surface(Panel_Background);
            // Needs maven_ to be set already, since its Update delegate is bound to this surface
            // below; Initialize therefore creates the Intellectual first.
            surface.Initialize(Cols, Rows);
            // Combined with the anchors set in Surface.Initialize, this keeps the surface sized
            // with the control.
            surface.Size = Size;

            // 知性にデリゲートを登録する
            maven_.Update = surface.Update;

            return surface;

        }


        // サーフェースにタイルを敷き詰める
        protected bool OverlayTiles(Surface surface) {

            for( var row = 0; row < Rows; ++row ) {
                for( var col = 0; col < Cols; ++col ) {
                    // Points are (col,row), matching both the TableLayoutPanel cell and the
                    // Intellectual's [col,row] grid.
                    surface.Controls.Add(CreateTile(new Point(col, row)), col, row);
                }

            }

            return true;

        }


        // サーフェース上に敷き詰めるタイルを生成する
        protected Tile CreateTile( Point pos ) {

            // タイルのインスタンスを生成し
            var tile = new Tile();
            tile.Initialize(pos);

            // タイルに知性を登録する
            tile.Text = maven_.GetCaption(pos);
            // All tiles start neutral after Initialize, so the caption is empty and the colour is
            // the neutral background.
            tile.BackColor = maven_.GetBkColor(Intellectual.Group.neutral);
            tile.ClickOffset = ClickMargin;
            // Each mouse delegate is bound to the current Intellectual; a rebuild creates new
            // tiles, so the bindings stay current.
            tile.Begin    = maven_.Begin;
            tile.End      = maven_.End;
            tile.Hover    = maven_.Hover;
            tile.Allocate = maven_.Allocate;
            tile.Deallocate = maven_.Deallocate;
            tile.Invert = maven_.Invert;

            return tile;

        }


        // 部屋の数を返す
        public int GetRoomCount () {
            // Counts the rooms that have at least one tile.
            return maven_.GetEnableRoomCount();
        }


        // 部屋１から順に登録された部屋の位置情報群を返す
        public Dictionary<int, List<Point>> GetRoomInfo() {

            var dict = new Dictionary<int, List<Point>>();
            // Keys are 0-based display slots from GetDisplyRoom, not real rooms; for example, real
            // room 3 shown as number 1 is stored under key 0. Rooms without tiles are left out.
            for( var room = 0; room < (int) Intellectual.Group.limit; ++room) {

                // 部屋の位置情報を取得し
                var position = new List<Point>();
                position.AddRange(maven_.GetPositions(room));

                // 位置情報が登録されていたら
                if( position.Count > 0 ) {
                    // 辞書に追加する
                    dict[maven_.GetDisplyRoom(room)] = position;
                }
            }

            return dict;
        }


        // 割り当て状況をクリアする
        public void Clear () {

            // 部屋番号を手動で割り当てるモードの場合は
            if (NumberingMode) {
                // In numbering mode only the numbering counter restarts; tiles and display order
                // are kept.
                maven_.ClearAutoNumbering();

            } else {
                maven_.ClearAllcateTiles();

            }
        }


        // 知性
        private Intellectual maven_;

        // サーフェース
        private Surface surface_;

        // 行数・列数
        private int rowCount_ = 4;
        private int colCount_ = 4;

        // 背景色（枠線の色）
        public Color surfaceBackgraund_ = Color.FromArgb(0xee, 0xee, 0xee);

        // クリックの遊び
        public int clickMargin_ = 8;

        // 部屋（未割当）の背景色
        public Color tileBackgraund_ = Color.FromArgb(0xff, 0xff, 0xdd);


        #region Windows フォーム デザイナーで生成されたコード

        private IContainer components = null;

        // コンポーネント終了操作
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RoomCombine";
            this.ResumeLayout(false);

        }

        #endregion

    }
}
