/*
 * Tracks which room each grid tile belongs to and decides the number and colours each room is
 * shown with. Tile mouse events arrive through Begin, Allocate, Deallocate, Invert and End.
 * RoomInfo holds each tile's real room, ColorInfo holds each room's set of tiles and its top-left
 * tile, and Presentment maps real room numbers to display slots that can be re-sorted by position
 * or swapped by hand. Every redraw goes through UpdateTile, which asks Presentment for caption and
 * colours and hands them to the Update delegate. Initialize must run before any event handler,
 * since it creates the tile grid, the per-room sets and Presentment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Collections;


// 部屋割りの頭脳（部屋割りの割り当て状況を管理する）
namespace RoomCombineCtrl {
    public partial class RoomCombine {

        // 知性クラス
        public class Intellectual  {

            // 状態の列挙
            public enum Group {
                /// <summary>
                /// Values 0 to 7 are real room numbers and index every per-room array. limit (8) is
                /// the room count, neutral (9) marks an unassigned tile or a room with no slot, and
                /// sentry (10) sizes the colour tables so that neutral has an entry.
                /// </summary>
                room1 = 0,      // 部屋１
                room2,          // 部屋２
                room3,          // 部屋３
                room4,          // 部屋４
                room5,          // 部屋５
                room6,          // 部屋６
                room7,          // 部屋７
                room8,          // 部屋８
                limit,          // 部屋数の境界
                neutral,        // 未割当
                sentry,         // 番兵
            };


            // 位置通知デリゲート
            public delegate void UpdateView(Point pos);


            // 部屋の順番制御のクラス
            public class Presentment {

                // 並び順変更を比較するクラス
                public class PositionComparer : IComparer {

                    // コンストラクタ
                    public PositionComparer(Presentment owner) {
                        owner_ = owner;
                    }

                    // X, Yがオブジェクトより大きい場合1、等しければ0、小さければ-1を返す
                    // x が y を超えているなら、値は正です。x が y に等しいなら、値は 0 です。x が y より小さいなら、値は負です。
                    public int Compare(Object x, Object y) {
                        // Array.Sort in SortOrder passes Store elements; anything else is
                        // rejected.
                        if (!(x is Presentment.Store))
                            throw new ArgumentException( "Store型でなければなりません。", "x" );
                        if (!(y is Presentment.Store))
                            throw new ArgumentException( "Store型でなければなりません。", "y" );

                        Point p1 = ((Presentment.Store) x).Position;
                        Point p2 = ((Presentment.Store) y).Position;

                        // 部屋が割り当てられていない場合
                        if ((p1.X == -1) || (p1.Y == -1)) {
                            // A Store with X or Y of -1 has no position. When neither side has
                            // one, they are ordered by real room, so unused slots stay in
                            // ascending real-room order.
                            if ((p2.X == -1) || (p2.Y == -1)) {
                                var mid1 = ((Presentment.Store) x).GetRealRoom();
                                var mid2 = ((Presentment.Store) y).GetRealRoom();
                                if (mid1 < mid2) {
                                    return -1;
                                } else if (mid1 > mid2) {
                                    return 1;
                                }
                                return 0;
                            }
                        }

                        // 新たな部屋が割り当てられた場合
                        if ((p1.X == -1) || (p1.Y == -1)) {
                            // Here exactly one side lacks a position, and the positioned one sorts
                            // first, so rooms on screen take the low display numbers.
                            return 1;
                        } else if ((p2.X == -1) || (p2.Y == -1)) {
                            return -1;
                        }

                        // 左上からの距離
                        if (p1.X + p1.Y > p2.X + p2.Y) {
                            // Positioned rooms are ordered by X+Y, the diagonal distance from the
                            // top-left tile; (0,1), with sum 1, comes before (2,0), with sum 2.
                            return 1;
                        } else if (p1.X + p1.Y < p2.X + p2.Y) {
                            return -1;
                        }
                        // 左右からの距離
                        else if (p1.X < p2.X) {
                            // On equal sums the larger X sorts first: (2,0) and (0,2) both sum to
                            // 2, and (2,0) is placed ahead.
                            return 1;
                        } else if (p1.X > p2.X) {
                            return -1;
                        }

                        return 0;
                    }

                    // 親のインスタンス
                    public Presentment owner_;

                }


                // 部屋の表示位置安定化用の情報格納クラス
                public class Store {

                    // プロパティ
                    public Point Position {
                        get {
                            return pos_;
                        }
                        set {
                            pos_ = value;
                        }
                    }

                    // コンストラクタ
                    public Store(int room) {
                        // real_ is fixed for the life of the Store; only its index in the slot
                        // array and its Position change.
                        real_ = room;
                    }


                    // 真の部屋番号を返す
                    public int GetRealRoom() {
                        return real_;
                    }


                    // 真の部屋番号
                    protected int real_ = (int) Group.neutral;

                    // 表示位置
                    protected Point pos_ = new Point(-1, -1);
                }


                // コンストラクタ
                public Presentment(Intellectual owner) {
                    // オーナーを設定
                    owner_ = owner;
                    // メモリ確保
                    infos_ = new Store[(int) Group.limit];
                    // Slot i starts out holding real room i, so before any sort or swap the
                    // display number equals the real number.
                    for( var index=0; index < (int) Group.limit; ++index ) {
                        infos_[index] = new Store(index);
                    }
                }


                // 初期化
                public bool Initialize() {
                    // メモリ解放
                    if( infos_ != null ) {
                        for( var index = 0; index < (int) Group.limit; ++index ) {
                            infos_[index] = null;
                        }
                    }
                    // メモリ確保
                    infos_ = new Store[(int) Group.limit];
                    // Rebuilding the slots discards every stored position and swap, returning all
                    // rooms to identity order.
                    for( var index = 0; index < (int) Group.limit; ++index ) {
                        infos_[index] = new Store(index);
                    }

                    return true;

                }


                // 部屋の文字情報を返す
                public string GetCaption( int room ) {
                    var order = GetDisplyIndex(room);
                    // A real room with no slot gives neutral and an empty caption; otherwise the
                    // caption is the 1-based display slot, so real room 4 held in slot 0 reads
                    // "1".
                    var text = ((int) Group.neutral == order ) ? "" : (order + 1).ToString();
                    return text;
                }


                // 部屋の文字情報を返す
                public string GetCaption(Point pos) {
                    // Reads the tile's real room from the owner's grid; pos must lie inside the
                    // grid.
                    var selected = owner_.infos_[pos.X, pos.Y].Assign;
                    return GetCaption(selected);
                }


                // 部屋の文字色情報を返す
                public Color GetTextColor(int room) {
                    var index = GetDisplyIndex(room);
                    // Colours are picked by display slot, not by real room, so a room takes the
                    // colour that belongs to the number it is shown with; an unassigned tile maps
                    // to neutral (9) and gets the neutral colour.
                    return owner_.labels_[index];
                }


                // 部屋の文字色情報を返す
                public Color GetTextColor(Point pos) {
                    var selected = owner_.infos_[pos.X, pos.Y].Assign;
                    return GetTextColor(selected);
                }


                // 部屋の背景色情報を返す
                public Color GetBkColor(int room) {
                    var index = GetDisplyIndex(room);
                    return owner_.colors_[index];
                }


                // 部屋の背景色情報を返す
                public Color GetBkColor(Point pos) {
                    var selected = owner_.infos_[pos.X, pos.Y].Assign;
                    return GetBkColor(selected);
                }


                // 部屋の表示位置情報を返す
                public Point GetPosition( int room ) {

                    // Gives (-1,-1) for a room whose position was never set or has been cleared.
                    return infos_[GetDisplyIndex(room)].Position;

                }


                // 部屋の表示位置情報を記憶する、未割当時はなにもしない
                public void SetPosition( int room ) {
                    // Called with whatever the tile ended up assigned to, so a failed allocation
                    // (neutral) leaves the stored positions unchanged.
                    if (room != (int) Group.neutral) {
                        // The stored point is the room's top-left tile as kept by
                        // ColorInfo.SetLeftTop, which the comparer later uses for ordering.
                        Point leftTop = owner_.colorful_[room].GetLeftTop();
                        var  index = GetDisplyIndex(room);
                        infos_[index].Position = leftTop;
                    }
                }


                // 部屋の表示位置情報をクリアする
                public void ClearPosition(int room) {
                    var index = GetDisplyIndex(room);
                    infos_[index].Position = new Point(-1, -1);
                }


                // 番兵位置情報を退避位置に移動するか、ソートする
                public void SetStuffPosition(int room) {
                    // Runs only when automatic sorting is off. The removed room's slot is moved
                    // toward the end, so the rooms after it move up one display number.
                    if (!owner_.NumberingMode && !(owner_.IsValidSort)) {
                        // For neutral the start index is 9, already past the array, so nothing
                        // moves.
                        for (var index = GetDisplyIndex(room); index + 1 < (int) Group.limit; ++index) {
                            var mid = infos_[index + 1].Position;
                            var hit = (mid.X != -1) && (mid.Y != -1);
                            // The slot is pushed past each following slot that still has a
                            // position; past unpositioned slots it moves only while its real room
                            // is larger. Example: with slots [A(pos), B(cleared), C(pos),
                            // D(none)], B swaps with C and then swaps with D only if B's real room
                            // exceeds D's.
                            hit |= (!hit && (infos_[index + 0].GetRealRoom() > infos_[index + 1].GetRealRoom()));
                            if (hit) {
                                Utilities.Swap(ref infos_[index + 0], ref infos_[index + 1]);
                            }
                        }
                    }
                }


                // 割り当て状況を更新する
                public void Refresh() {
                    // 部屋番号を手動で割り当てるモードでなければ
                    if (!owner_.NumberingMode) {
                        // In manual numbering mode slots are never re-sorted, so the order set by
                        // Swap is kept.
                        if (owner_.IsValidSort) {
                            SortOrder();
                        }
                    }

                    // Every tile of every room is redrawn, because a sort or swap can change the
                    // caption and colours of tiles that were not touched.
                    UpdateTiles();

                }


                // マウスアップ時に部屋の割り当て状況をタイルに反映する
                protected void UpdateTiles() {
                    for (var index = 0; index < (int) Group.limit; ++index) {
                        var info = owner_.colorful_[index];
                        UpdateView query = (search) => {
                            owner_.UpdateTile(search);
                        };
                        // Only registered tiles are redrawn; tiles reset to neutral are redrawn by
                        // RoomDeallocate's own callback.
                        info.Refreshes( query );
                    }
                }


                // 表示位置の通番を返す
                public int GetDisplyIndex(int real) {
                    // Linear search over the 8 slots; a value held by no Store, such as neutral,
                    // returns neutral.
                    var result = (int) Group.neutral;
                    for (var index = 0; index < (int) Group.limit; ++index) {
                        if (real == infos_[index].GetRealRoom()) {
                            result = index;
                            break;
                        }
                    }

                    return result;
                }


                // 位置情報のソートを行う
                protected void SortOrder() {

                    // 部屋の順序決定関数を生成し
                    var comparer = new PositionComparer(this);
                    // Reorders the slots in place. Each Store keeps its real room and position;
                    // only its index changes, and with it the room's shown number and colour.
                    System.Array.Sort(infos_, comparer);

                }


                // 要素を入れ替える（未割当時はなにもしない）
                public void Swap( int room1, int room2) {
                    // room1 and room2 are display slot indices here, not real rooms. A neutral
                    // first index, from an empty tile clicked in numbering mode, skips the swap.
                    if (room1 != (int) Group.neutral) {
                        Utilities.Swap(ref infos_[room1], ref infos_[room2]);
                    }
                }



                // 親クラス
                protected Intellectual owner_;

                // 表示位置情報制御用
                protected Store[] infos_;
            }


            // タイル情報格納クラス
            public class RoomInfo {

                // コンストラクタ
                public RoomInfo() {
                }

                /// <summary>
                /// Real room 0-7 of the tile, or neutral when it is unassigned.
                /// </summary>
                public int Assign {
                    get {
                        return assign_;
                    }
                    set {
                        assign_ = value;
                    }
                }


                // 割り当てのインデックス
                protected int assign_ = (int) Group.neutral;
            }


            // 部屋ごとの登録位置情報を管理するクラス
            public class ColorInfo {

                // コンストラクタ
                public ColorInfo() {
                }

                // 登録されていたら
                public bool IsEmpty() {
                    // True when no tile is registered for this room.
                    return (room_.Count  <= 0);
                }


                // 周辺のタイルのどれかが登録されていたら
                public bool IsUsed( Point pos ) {
                    // A registered tile to the left, right, above or below pos makes the result
                    // false, which RoomAllocate reads as "may join". With no such neighbour the
                    // result is true only if the room already has tiles. So a room holding "1,1"
                    // accepts (1,2) but not (3,3), and an empty room accepts any tile.
                    if( room_.Contains(String.Format(LOCATE, pos.X - 1, pos.Y))) {
                        return false;
                    }
                    if (room_.Contains(String.Format(LOCATE, pos.X + 1, pos.Y))) {
                        return false;
                    }
                    if (room_.Contains(String.Format(LOCATE, pos.X, pos.Y - 1))) {
                        return false;
                    }
                    if (room_.Contains(String.Format(LOCATE, pos.X, pos.Y + 1))) {
                        return false;
                    }

                    return (room_.Count > 0);
                }


                // 左端上端座標を返す
                public Point GetLeftTop() {
                    return lefttop_;
                }


                // 左端上端座標を設定する
                protected void SetLeftTop( Point pos ) {
                    // The stored point is replaced when pos is no further right and no lower, or
                    // when none is stored. With (2,1) stored, (1,0) replaces it but (1,3) does
                    // not, so the result depends on attach order.
                    if((pos.X <= lefttop_.X && pos.Y <= lefttop_.Y) || (lefttop_.X == -1 && lefttop_.Y == -1)) {
                        lefttop_ = pos;
                    }
                }


                // 左端上端座標をクリアする
                protected void ClearLeftTop() {
                    lefttop_.X = -1;
                    lefttop_.Y = -1;
                }


                // タイルを登録する
                public bool Attach(Point pos) {
                    // Tiles are keyed as "x,y" strings; Add returns false when the tile is already
                    // registered.
                    var set = String.Format(LOCATE, pos.X, pos.Y);
                    SetLeftTop(pos);
                    return room_.Add(set);
                }


                // 登録を削除する
                public void Detachs( UpdateView Update ) {
                    // Clearing the top-left first lets the next Attach set it afresh.
                    ClearLeftTop();
                    // The set is copied before removal, because a HashSet cannot be modified while
                    // it is being enumerated.
                    var set = new string[room_.Count];
                    room_.CopyTo(set);
                    for (var index = 0; index < set.Length; ++index) {
                        var mid = set[index];
                        if (room_.Contains(mid)) {
                            if (room_.Remove(mid)) {
                                var position = mid.Split(DELIMIT);
                                // Each removed key is parsed back into a point and passed to the
                                // callback, which in RoomDeallocate resets the tile to neutral and
                                // redraws it.
                                var pos = new Point(int.Parse(position[0]), int.Parse(position[1]));
                                Update( pos );
                            }
                        }
                    }
                }


                // 登録を再描画する
                public void Refreshes( UpdateView Update ) {

                    // Uses the same key parsing as Detachs, but the tiles stay registered.
                    var set = new string[room_.Count];
                    room_.CopyTo(set);
                    for (var index = 0; index < set.Length; ++index) {
                        var mid = set[index];
                        if (room_.Contains(mid)) {
                            var position = mid.Split(DELIMIT);
                            var pos = new Point(int.Parse(position[0]), int.Parse(position[1]));
                            Update( pos );
                        }
                    }
                }


                // 登録されている位置情報を返す
                public Point[] GetPositions() {

                    // The order follows the HashSet's enumeration order, not grid order.
                    var result = new Point[room_.Count];

                    var set = new string[room_.Count];
                    room_.CopyTo(set);
                    for (var index = 0; index < set.Length; ++index) {
                        var mid = set[index];
                        if (room_.Contains(mid)) {
                            var position = mid.Split(DELIMIT);
                            result[index] = new Point(int.Parse(position[0]), int.Parse(position[1]));
                        }
                    }

                    return result;

                }



                // 位置情報の書式と区切り文字
                private readonly static string LOCATE = "{0},{1}";
                private static readonly char DELIMIT = ',';

                // 配置位置を管理する集合体
                HashSet<string> room_ = new HashSet<string>();

                // 左端上端座標
                Point lefttop_ = new Point(-1, -1);

            }


            // コンストラクタ
            public Intellectual() {

                // ラベル色の初期化
                if (labels_ == null) {
                    // Both tables are sized by sentry (11), so index neutral (9) is valid; index
                    // limit (8) is not set by the defaults and stays an empty Color.
                    labels_ = new Color[(int) Group.sentry];
                    SetDefaultTextColors(labels_);
                }

                // 部屋割りの機能サポートのための部屋の色情報の初期化
                if (colors_ == null) {
                    colors_ = new Color[(int) Group.sentry];
                    SetDefaultBkColors(colors_);
                }

            }


            // 初期化
            public bool Initialize(int cols, int rows) {

                // 部屋ごとの配置されたタイル上のインデックスを記録していく
                colorful_ = new ColorInfo[(int) Group.limit];
                // Each call discards all tiles registered per room and all tile assignments.
                for( var room = 0;room < (int) Group.limit; ++room ) {
                    colorful_[room] = new ColorInfo();
                }

                // 割り当て数の初期化
                infos_ = new RoomInfo[cols, rows];
                // infos_ is indexed [col,row], matching Point.X and Point.Y.
                for( var col = 0; col < cols; ++col ) {
                    for( var row = 0;row < rows; ++row ) {
                        infos_[col,row] = new RoomInfo();
                    }
                }

                // 初めて作った時
                if (express_ == null) {

                    // Presentment is kept across later calls, so display slots and stored
                    // positions survive a grid rebuild.
                    express_ = new Presentment(this);

                }

                return true;

            }


            // デフォルトのラベル色情報
            protected void SetDefaultTextColors(Color[] colors) {
                colors[(int) Group.neutral]  = Color.FromArgb(0xff, 0xff, 0xdd);        // 薄クリーム
                colors[(int) Group.room1]    = Color.FromArgb(0xd2, 0x69, 0x1e);        // チョコレート
                colors[(int) Group.room2]    = Color.FromArgb(0x8b, 0x00, 0x00);        // ダークレッド
                colors[(int) Group.room3]    = Color.FromArgb(0x4b, 0x00, 0x82);        // インディゴ
                colors[(int) Group.room4]    = Color.FromArgb(0x00, 0x00, 0xcd);        // ミディアムブルー
                colors[(int) Group.room5]    = Color.FromArgb(0x69, 0x69, 0x69);        // ディムグレー
                colors[(int) Group.room6]    = Color.FromArgb(0x77, 0x88, 0x99);        // ライトスレートグレー
                colors[(int) Group.room7]    = Color.FromArgb(0x00, 0x64, 0x00);        // ダークグリーン
                colors[(int) Group.room8]    = Color.FromArgb(0x8b, 0x45, 0x13);        // サドルブラウン
            }


            // デフォルトの背景色情報
            protected void SetDefaultBkColors(Color[] colors) {
                colors[(int) Group.neutral]  = Color.FromArgb(0xff, 0xff, 0xdd);        // 薄クリーム
                colors[(int) Group.room1]    = Color.FromArgb(0xff, 0xc0, 0xcb);        // ピンク
                colors[(int) Group.room2]    = Color.FromArgb(0xee, 0x82, 0xee);        // バイオレット
                colors[(int) Group.room3]    = Color.FromArgb(0x7b, 0x68, 0xee);        // ミディアムスレートブルー
                colors[(int) Group.room4]    = Color.FromArgb(0x1e, 0x90, 0xff);        // ドジャーブルー
                colors[(int) Group.room5]    = Color.FromArgb(0xdd, 0xdd, 0xff);        // ライトブルー
                colors[(int) Group.room6]    = Color.FromArgb(0xad, 0xd8, 0xe6);        // ライトブルー２
                colors[(int) Group.room7]    = Color.FromArgb(0x98, 0xfb, 0x98);        // ペールグリーン
                colors[(int) Group.room8]    = Color.FromArgb(0xda, 0xa5, 0x20);        // ゴールデンロッド
            }


            // タイル内マウスダウン
            public void Begin(Point pos) {
                // 選択状態の部屋のインデックスを記録する
                selected_ = infos_[pos.X, pos.Y].Assign;

                // 部屋の割り当てを開始する
                allocating_ = true;

                // By now selected_ holds the pressed tile's room, or neutral for an empty tile.
                // allocating_ enables Allocate, Deallocate and Invert until End, so a drag from a
                // room extends that room and a drag from an empty tile starts the next empty room.
                express_.Refresh();

            }


            // タイル内マウスアップ
            public void End(Point pos) {

                // 部屋の割り当てを終了する
                allocating_ = false;

                // End runs after every mouse release through Tile.FinalizeMouseEvent. NextRoom
                // then resets selected_ to the first room with no tiles, or to neutral if all
                // eight are in use.
                express_.Refresh();

                // 次のスタートを映出
                NextRoom();

            }


            // タイル内におけるマウスホバー
            public void Hover(Point pos) {
            }


            // タイル内におけるマウス移動
            public void Allocate(Point pos) {

                // Called for each tile a drag moves over or leaves. It does nothing in numbering
                // mode, or after RoomAllocate has stopped the drag.
                if (allocating_) {
                    // 部屋番号を手動で割り当てるモードでなければ
                    if (!NumberingMode) {
                        RoomAllocate(pos);
                        // タイルを更新する
                        UpdateTile(pos);
                    }
                }

            }


            // タイル内の割り当て削除
            public void Deallocate(Point pos) {
                if (allocating_) {
                    // 部屋番号を手動で割り当てるモードでなければ
                    if (!NumberingMode) {
                        RoomDeallocate(pos);
                    }
                }

            }


            // タイル内マウスアップ
            public void Invert(Point pos) {
                // Reached on a left release inside the click margin while Begin's allocating_ is
                // still set. An assigned tile removes its whole room and an empty tile is
                // allocated; in numbering mode the click renumbers instead.
                if(allocating_) {

                    // 部屋番号を手動で割り当てるモードでなければ
                    if (!NumberingMode) {

                        // 部屋が表示されている場合
                        if (infos_[pos.X, pos.Y].Assign != (int) Group.neutral) {
                            Deallocate(pos);
                        } else {
                            Allocate(pos);
                        }

                    } else {

                        RoomNumbering(pos);
                    }
                }
            }


            // 部屋のキャプションテキストを返す（Binding interface）
            public string GetCaption(Point pos) {

                int room = infos_[pos.X, pos.Y].Assign;
                // Uses the real room rather than the display slot; RoomCombine calls it when tiles
                // are created.
                return (room == (int) Group.neutral ) ? "" : (room + 1).ToString();

            }


            // 部屋の文字色情報取得
            public Color GetTextColor( Group value ) {
                // value indexes the colour table directly, so room1 here is the colour for display
                // slot 0, whichever real room that slot holds.
                return labels_[(int) value];
            }


            // 部屋の文字色情報設定
            public void SetTextColor( Group value, Color color ) {
                labels_[(int) value] = color;
            }


            // 部屋の背景色情報取得
            public Color GetBkColor ( Group value ) {
                return colors_[(int) value];
            }


            // 部屋の背景色情報設定
            public void SetBkColor( Group value, Color color ) {
                colors_[(int) value] = color;
            }


            // 次の空き部屋をスタートにする
            protected void NextRoom() {
                selected_ = (int) Group.neutral;
                // 選択されていない部屋を見つける
                for( var cntr = 0; cntr < GetRoomCount(); ++cntr ) {
                    // Rooms 0-7 are scanned in order. With all eight in use, selected_ stays
                    // neutral and RoomAllocate assigns nothing.
                    if( colorful_[cntr].IsEmpty() ) {
                        selected_ = cntr;
                        break;
                    }
                }
            }


            // 選択状態となっている部屋を返す
            protected int GetSelectedRoom() {
                return selected_;
            }


            // 有効な部屋数を返す
            protected int GetRoomCount() {
                // Always 8, which is also the modulus used in RoomAllocate.
                return (int) Group.limit;
            }


            // タイルの再描画(デリゲート経由)                                     *** Delegate
            protected void UpdateTile( Point pos ) {

                // Caption and colours come from Presentment, so they follow the display order
                // rather than the real room.
                var background = express_.GetBkColor(pos);
                var label = express_.GetTextColor(pos);

                // Update must be set before any tile is redrawn, as RoomCombine.CreateSurface
                // does.
                Update(pos, express_.GetCaption(pos), label, background);

            }


            // 画面上に表示されている部屋をカウントする
            public int GetEnableRoomCount() {

                var cntr = 0;
                for(var index = 0; index < (int) Group.limit; ++index) {
                    if (!colorful_[index].IsEmpty() ) {
                        ++cntr;
                    }
                }

                return cntr;
            }


            // 実情報の部屋番号から表示の部屋番号を返す
            public int GetDisplyRoom( int room ) {
                return express_.GetDisplyIndex(room);
            }

            // 登録されている位置情報を返す
            public Point[] GetPositions(int room) {
                return colorful_[room].GetPositions();
            }


            // 割り当て状況をクリアする
            public void ClearAllcateTiles () {

                // 部屋ごとの処理
                for (var room = 0; room < (int)Group.limit; ++room) {
                    // Each non-empty room is cleared by replaying a click. Begin at the room's
                    // stored top-left tile selects the room, Deallocate removes all its tiles, and
                    // End resets the selection.
                    if (!colorful_[room].IsEmpty()) {

                        // 表示位置の情報を返す
                        var leftTop = express_.GetPosition(room);
                        // A room with no stored position is skipped and keeps its tiles.
                        if (leftTop.X != -1 || leftTop.Y != -1) {
                            Begin(leftTop);
                            Deallocate(leftTop);
                            End(leftTop);
                        }
                    }
                }

                // 表示デコレーターを初期化する
                express_.Initialize();
            }


            // 部屋のタイルを割り当てる
            protected void RoomAllocate( Point pos ) {

                // 対象の部屋が割り当てられていなければ
                if (infos_[pos.X, pos.Y].Assign == (int) Group.neutral) {
                    // 選択状態の部屋番号が記録されていない場合、次の空き部屋を探す
                    if( infos_[pos.X,pos.Y].Assign == GetSelectedRoom() ) {
                         NextRoom();
                    }

                    // 選択された部屋番号が記録されていれば
                    if ( GetSelectedRoom() != (int) Group.neutral) {
                        // Only the selected room is tried. After a miss, mid becomes selected+1
                        // mod 8, which differs from selected, so the loop ends; for example,
                        // selected 2 gives mid 3 and the loop exits.
                        var mid = GetSelectedRoom();
                        do {
                            // IsUsed is false when the room is empty or already touches pos, which
                            // is exactly when pos may join it.
                            if (!colorful_[mid].IsUsed(pos)) {
                                infos_[pos.X, pos.Y].Assign = mid;
                                break;
                            }
                            mid = ((++mid) % GetRoomCount());
                        } while (mid == GetSelectedRoom());

                        // 割り当てる部屋の位置情報を記録する
                        if (infos_[pos.X, pos.Y].Assign != (int) Group.neutral) {
                            var room = colorful_[infos_[pos.X, pos.Y].Assign];
                            room.Attach(pos);
                        } else {
                            // A tile that cannot join stops the drag, so further Allocate calls do
                            // nothing until the next Begin.
                            allocating_ = false;
                        }
                    }

                }

                // This runs even when the tile was already assigned, which refreshes that room's
                // stored top-left point.
                express_.SetPosition( infos_[pos.X,pos.Y].Assign );

            }


            // 部屋のタイルの割り当てを削除する
            protected void RoomDeallocate(Point pos) {

                // タイル状態のアップデート
                UpdateView resetTile = search => {
                    // The grid entry is reset before the redraw, so UpdateTile shows the neutral
                    // caption and colour.
                    infos_[search.X, search.Y].Assign = (int)Group.neutral;
                    UpdateTile(search);
                };

                // Neutral (clicked on an empty tile) is 9, so no room is detached and no position
                // cleared.
                var room = infos_[pos.X, pos.Y].Assign;
                if (room < (int)Group.limit) {
                    var info = colorful_[room];
                    info.Detachs(resetTile);
                    express_.ClearPosition(room);
                }

                // The room is passed even when it is neutral; SetStuffPosition then finds no slot
                // and does nothing.
                express_.SetStuffPosition(room);

                // Re-sorts and redraws the remaining rooms, whose shown numbers may shift.
                express_.Refresh();

            }


            // 部屋番号を割り当てる
            protected void RoomNumbering(Point pos) {

                // Converts the clicked tile's real room to its display slot, which Swap then
                // exchanges with slot numbering_.
                var room = express_.GetDisplyIndex(infos_[pos.X, pos.Y].Assign);
                express_.Swap(room, numbering_);
                var count = GetEnableRoomCount();
                // numbering_ advances modulo the number of shown rooms. With 3 rooms, successive
                // clicks give display numbers 1, 2, 3 and then wrap to 1. A click on an empty tile
                // still advances it.
                numbering_ = (count > 0) ? ((++numbering_) % count) : 0;

                express_.Refresh();

            }


            // 部屋を自動割り当て用の番号をクリアする
            public void  ClearAutoNumbering() {
                // Restarts manual numbering at display slot 0 without moving any slot.
                numbering_ = 0;
            }



            // 部屋番号のカスタマイズを可能にする
            bool arbitrarily_ = false;
            /// <summary>
            /// In this mode tiles are neither allocated nor removed; Invert renumbers rooms
            /// instead.
            /// </summary>
            public bool NumberingMode { get { return arbitrarily_; } set { arbitrarily_ = value; } }
            // 部屋の順番の固定化
            bool sortoder_ = true;
            /// <summary>
            /// When true, Refresh re-sorts slots by position; when false, removed rooms are moved
            /// to the end by SetStuffPosition.
            /// </summary>
            public bool IsValidSort { get { return sortoder_; } set { sortoder_ = value; } }


            // ラベル色情報
            private Color[] labels_;

            // 背景色情報
            private Color[] colors_;

            // 利用者による部屋割り
            private ColorInfo[] colorful_;

            // 配置する部屋番号
            private RoomInfo[,] infos_;


            // 状態制御（ドラッグ中かどうか）
            private bool allocating_ = false;


            // 部屋制御
            private int selected_ = 0;                          // 選択されている部屋番号（スタート）
            /// <summary>
            /// Next display slot that RoomNumbering will fill.
            /// </summary>
            private int numbering_ = 0;                         // 割り当て順番号を割り振る

            // 表示制御を委任する
            Presentment  express_;


            // 頭脳デリゲート
            public Responsive Update;

        }

    }

}
