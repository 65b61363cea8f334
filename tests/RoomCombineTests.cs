/*
 * Checks the room grid, 4 by 4 tiles by default, where a drag across adjoining tiles or a click on
 * an empty tile makes a room. A click on a room removes it, and there are at most eight rooms. The
 * tests also cover numbering by position or by drawing order, renumbering in NumberingMode,
 * GetRoomInfo keys and tiles, Clear in both modes and the tiles rebuilt when layout properties
 * change. Mouse raises the tiles' own events, and Texts reads their labels, where an empty label
 * means the tile is in no room.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RoomCombineCtrl;
using Xunit;

public class RoomCombineTests
{
    static string[] Texts(RoomCombine room, params Point[] cells)
    {
        // Labels of the given (column, row) cells, in the order given.
        return cells.Select(cell => Mouse.Tile(room, cell.X, cell.Y).Text).ToArray();
    }

    [Fact]
    public void GridIsFourByFourInTheTileAndRoomColours()
    {
        var room = new RoomCombine();
        room.Room1_Background = Color.Red;
        room.Room1_Text = Color.Blue;

        var surface = (RoomCombine.Surface)Mouse.Surface(room);
        Assert.Equal(4, surface.ColumnCount);
        Assert.Equal(4, surface.RowCount);
        Assert.Equal(16, surface.Controls.Count);
        // The surface takes Panel_Background, and every tile starts in Tiles_Background.
        Assert.Equal(room.Panel_Background, surface.background_);
        Assert.All(surface.Controls.Cast<RoomCombine.Tile>(), tile => Assert.Equal(room.Tiles_Background, tile.BackColor));

        // A one-tile room numbered 1 takes the Room1 colours set above.
        Mouse.Click(room, 2, 2);
        Assert.Equal(Color.Red, Mouse.Tile(room, 2, 2).BackColor);
        Assert.Equal(Color.Blue, Mouse.Tile(room, 2, 2).ForeColor);
    }

    [Fact]
    public void DragAcrossNeighboursMakesOneNumberedRoom()
    {
        var room = new RoomCombine();
        // The path (0,0), (1,0), (1,1) steps only to neighbours, so all three tiles join room 1
        // and (0,1) stays out.
        Mouse.Drag(room, new Point(0, 0), new Point(1, 0), new Point(1, 1));

        Assert.Equal(1, room.GetRoomCount());
        Assert.Equal(new[] { "1", "1", "1", "" }, Texts(room, new Point(0, 0), new Point(1, 0), new Point(1, 1), new Point(0, 1)));

        // A release near the top-left corner of a tile the drag entered is no click on it.
        var corner = new RoomCombine();
        Mouse.Raise(Mouse.Tile(corner, 0, 0), "OnMouseDown", 20, 20);
        Mouse.Raise(Mouse.Tile(corner, 0, 0), "OnMouseMove", 40, 40);
        Mouse.Raise(Mouse.Tile(corner, 1, 0), "OnMouseMove", 40, 40);
        Mouse.Raise(Mouse.Tile(corner, 1, 0), "OnMouseUp", 2, 2);
        // Both tiles stay in room 1 after the release at (2,2).
        Assert.Equal(new[] { "1", "1" }, Texts(corner, new Point(0, 0), new Point(1, 0)));
    }

    [Fact]
    public void DragStopsAtATileThatDoesNotTouchTheRoom()
    {
        var room = new RoomCombine();
        // (2,0) does not adjoin (0,0), so the drag stops there. (1,0) adjoins but comes after the
        // stop and stays out, which leaves room 1 as (0,0) alone.
        Mouse.Drag(room, new Point(0, 0), new Point(2, 0), new Point(1, 0));

        Assert.Equal(1, room.GetRoomCount());
        Assert.Equal(new[] { "1", "", "" }, Texts(room, new Point(0, 0), new Point(2, 0), new Point(1, 0)));
    }

    [Fact]
    public void ClickMakesAOneTileRoomAndClickOnARoomRemovesIt()
    {
        var room = new RoomCombine();
        Mouse.Drag(room, new Point(0, 0), new Point(1, 0));
        // A click on an empty tile makes a one-tile room, numbered 2 because (3,3) comes after
        // (0,0).
        Mouse.Click(room, 3, 3);
        Assert.Equal(2, room.GetRoomCount());
        Assert.Equal("2", Mouse.Tile(room, 3, 3).Text);

        // A click on either tile of room 1 removes the whole room. (3,3) becomes room 1, and (1,0)
        // returns to the tile colour.
        Mouse.Click(room, 0, 0);

        Assert.Equal(1, room.GetRoomCount());
        Assert.Equal(new[] { "", "", "1" }, Texts(room, new Point(0, 0), new Point(1, 0), new Point(3, 3)));
        Assert.Equal(room.Tiles_Background, Mouse.Tile(room, 1, 0).BackColor);

        // Removing during a press on an empty tile removes nothing.
        var tile = (RoomCombine.Tile)Mouse.Tile(room, 2, 2);
        Mouse.Raise(tile, "OnMouseDown", 20, 20);
        tile.Deallocate(tile.Pos);
        // Room 1 at (3,3) keeps its label.
        Assert.Equal(new[] { "1" }, Texts(room, new Point(3, 3)));
    }

    [Fact]
    public void NoMoreThanEightRooms()
    {
        var room = new RoomCombine();
        for (var cell = 0; cell < 9; ++cell) {
            // Cells 0 to 8 in row order: cell % 4 is the column and cell / 4 is the row, so the
            // ninth click lands on (0,2) and is refused.
            Mouse.Click(room, cell % 4, cell / 4);
        }

        Assert.Equal(8, room.GetRoomCount());
        Assert.Equal("", Mouse.Tile(room, 0, 2).Text);
    }

    [Fact]
    public void RoomsAreNumberedByPositionOrWithoutSortByTheOrderDrawn()
    {
        var sorted = new RoomCombine();
        var drawn = new RoomCombine { Sort_Enable = false };
        foreach (var room in new[] { sorted, drawn }) {
            Mouse.Click(room, 3, 3);
            Mouse.Click(room, 0, 0);
            Mouse.Click(room, 2, 0);
        }

        // Sorted numbers follow row order, (0,0), (2,0), (3,3); unsorted numbers follow the
        // clicks.
        Assert.Equal(new[] { "3", "1", "2" }, Texts(sorted, new Point(3, 3), new Point(0, 0), new Point(2, 0)));
        Assert.Equal(new[] { "1", "2", "3" }, Texts(drawn, new Point(3, 3), new Point(0, 0), new Point(2, 0)));

        // Removing the first room drawn moves the later ones up a number.
        Mouse.Click(drawn, 3, 3);
        Assert.Equal(new[] { "1", "2" }, Texts(drawn, new Point(0, 0), new Point(2, 0)));
    }

    [Fact]
    public void NumberingModeNumbersRoomsInClickOrder()
    {
        var room = new RoomCombine();
        Mouse.Click(room, 0, 0);
        Mouse.Click(room, 2, 0);
        Mouse.Click(room, 0, 2);

        // In NumberingMode a click on a room numbers it in click order, and a click on an empty
        // tile such as (3,3) makes no room.
        room.NumberingMode = true;
        Mouse.Click(room, 0, 2);
        Mouse.Click(room, 0, 0);
        Mouse.Click(room, 2, 0);
        Mouse.Click(room, 3, 3);

        Assert.Equal(new[] { "1", "2", "3", "" }, Texts(room, new Point(0, 2), new Point(0, 0), new Point(2, 0), new Point(3, 3)));
        Assert.Equal(3, room.GetRoomCount());
    }

    [Fact]
    public void RoomInfoGivesEachRoomsTilesByNumber()
    {
        var room = new RoomCombine();
        Mouse.Click(room, 3, 3);
        Mouse.Drag(room, new Point(0, 0), new Point(0, 1));

        var info = room.GetRoomInfo();

        Assert.Equal(2, room.GetRoomCount());
        // Keys start at 0 for room 1. (3,3) was made first but gets key 1, since rooms number by
        // position. A room's tiles come in no fixed order, so they are sorted by Y before the
        // check.
        Assert.Equal(new[] { 0, 1 }, info.Keys.OrderBy(key => key));
        Assert.Equal(new[] { new Point(0, 0), new Point(0, 1) }, info[0].OrderBy(pos => pos.Y));
        Assert.Equal(new[] { new Point(3, 3) }, info[1]);
    }

    [Fact]
    public void ClearRemovesEveryRoom()
    {
        var room = new RoomCombine();
        Mouse.Drag(room, new Point(0, 0), new Point(1, 0));
        Mouse.Click(room, 3, 3);

        room.Clear();

        Assert.Equal(0, room.GetRoomCount());
        Assert.Empty(room.GetRoomInfo());
        Assert.Equal(new[] { "", "", "" }, Texts(room, new Point(0, 0), new Point(1, 0), new Point(3, 3)));
        // After Clear, numbering starts again at 1.
        Mouse.Click(room, 2, 2);
        Assert.Equal("1", Mouse.Tile(room, 2, 2).Text);
    }

    [Fact]
    public void ClearInNumberingModeRestartsTheNumbering()
    {
        var room = new RoomCombine();
        Mouse.Click(room, 0, 0);
        Mouse.Click(room, 2, 0);
        Mouse.Click(room, 0, 2);
        room.NumberingMode = true;
        Mouse.Click(room, 2, 0);

        // In NumberingMode, Clear keeps the three rooms but restarts the numbering, so the next
        // click numbers (0,2) as 1.
        room.Clear();
        Mouse.Click(room, 0, 2);

        Assert.Equal(3, room.GetRoomCount());
        Assert.Equal("1", Mouse.Tile(room, 0, 2).Text);
    }

    [Fact]
    public void RebuildOnAShownControlReplacesEveryTile()
    {
        using (var form = new Form()) {
            var room = new RoomCombine();
            form.Controls.Add(room);
            form.Show();
            Mouse.Click(room, 0, 0);
            var old = Mouse.Surface(room).Controls.Cast<Control>().ToArray();

            room.Rows = 3;
            room.Cols = 5;
            room.Tiles_Background = Color.White;
            // Each change rebuilds the grid: 5 columns by 3 rows give 15 new white tiles, each
            // with a ClickOffset of 2, and no rooms.
            room.ClickMargin = 2;

            Assert.All(old, tile => Assert.True(tile.IsDisposed));
            var surface = Mouse.Surface(room);
            Assert.Equal(new[] { 5, 3, 15 }, new[] { surface.ColumnCount, surface.RowCount, surface.Controls.Count });
            Assert.All(surface.Controls.Cast<RoomCombine.Tile>(), tile => Assert.Equal(Color.White, tile.BackColor));
            Assert.Equal(2, ((RoomCombine.Tile)Mouse.Tile(room, 4, 2)).ClickOffset);
            Assert.Equal(0, room.GetRoomCount());
        }
    }
}
