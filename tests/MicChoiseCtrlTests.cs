/*
 * Checks the mic choice grid, whose columns after the header are rooms and whose rows after the
 * header are mics. The tests cover header texts, one room per mic by click or drag, cells disabled
 * by the enable counts, ResetMic and the order of GetMicInfo. They also cover colour properties
 * and the tiles rebuilt when layout properties change on a shown control.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Mic = MicChoiseCtrl.MicChoiseCtrl;

public class MicChoiseCtrlTests
{
    [Fact]
    public void GridHasAHeaderRowOfRoomsAndAHeaderColumnOfMics()
    {
        var mic = new Mic();
        var surface = Mouse.Surface(mic);
        // One header column plus eight rooms, and one header row plus sixteen mics.
        Assert.Equal(9, surface.ColumnCount);
        Assert.Equal(17, surface.RowCount);
        Assert.Equal(new[] { "Room", "1", "8", "Mic1", "Mic16" },
            new[] { Mouse.Tile(mic, 0, 0).Text, Mouse.Tile(mic, 1, 0).Text, Mouse.Tile(mic, 8, 0).Text, Mouse.Tile(mic, 0, 1).Text, Mouse.Tile(mic, 0, 16).Text });

        // Without the header row the grid loses a row, and row 0 holds plain cells.
        mic.ShowHeader = false;
        Assert.Equal(16, Mouse.Surface(mic).RowCount);
        Assert.Equal("", Mouse.Tile(mic, 1, 0).Text);

        mic.ShowColumn = false;
        Assert.Equal(8, Mouse.Surface(mic).ColumnCount);
        Assert.Equal("", Mouse.Tile(mic, 0, 1).Text);
    }

    [Fact]
    public void ClickOrDragGivesEachMicOneRoom()
    {
        var mic = new Mic();
        // Column 3 of row 2 gives room 3; the info has a single entry here.
        Mouse.Click(mic, 3, 2);
        Assert.Equal(new[] { 3 }, mic.GetMicInfo());
        Assert.Equal(mic.Choise_Room3, Mouse.Tile(mic, 3, 2).BackColor);

        // A second room in the same row replaces the first, whose cell goes back to Neutral.
        Mouse.Click(mic, 5, 2);
        Assert.Equal(new[] { 5 }, mic.GetMicInfo());
        Assert.Equal(mic.Neutral, Mouse.Tile(mic, 3, 2).BackColor);

        // A drag down column 1 puts the mics of rows 1 to 3 in room 1 and clears the earlier
        // choice of room 5.
        Mouse.Drag(mic, new Point(1, 1), new Point(1, 2), new Point(1, 3));
        Assert.Equal(new[] { 1, 1, 1 }, mic.GetMicInfo());
        Assert.Equal(mic.Neutral, Mouse.Tile(mic, 5, 2).BackColor);
    }

    [Fact]
    public void EnableCountsDisableTheCellsBeyondAndFillEmptyRows()
    {
        var mic = new Mic();
        Mouse.Click(mic, 3, 2);

        // Mics without a room get the first; mic 2 keeps room 3.
        mic.EnableMicCount = 4;
        Assert.Equal(new[] { 1, 3, 1, 1 }, mic.GetMicInfo());
        // Row 5 lies beyond the four enabled mics, so its cells show Disable.
        Assert.Equal(mic.Disable, Mouse.Tile(mic, 2, 5).BackColor);

        // Room 3 is gone, so mic 2 falls back to the first.
        mic.EnableRoomCount = 2;
        Assert.Equal(new[] { 1, 1, 1, 1 }, mic.GetMicInfo());
        Assert.Equal(mic.Disable, Mouse.Tile(mic, 3, 1).BackColor);

        // Clicks on disabled cells, column 3 beyond two rooms and row 5 beyond four mics, change
        // neither the info nor the colour.
        Mouse.Click(mic, 3, 1);
        Mouse.Click(mic, 2, 5);
        Assert.Equal(new[] { 1, 1, 1, 1 }, mic.GetMicInfo());
        Assert.Equal(mic.Disable, Mouse.Tile(mic, 2, 5).BackColor);
    }

    [Fact]
    public void ResetMicGivesEveryMicTheFirstRoom()
    {
        var mic = new Mic();
        Mouse.Click(mic, 3, 2);
        Mouse.Click(mic, 5, 4);

        mic.ResetMic();

        Assert.Equal(Enumerable.Repeat(1, 16), mic.GetMicInfo());
        Assert.Equal(mic.Neutral, Mouse.Tile(mic, 3, 2).BackColor);
    }

    [Fact]
    public void MicInfoGivesTheRoomOfEachEnabledMic()
    {
        var mic = new Mic();
        Mouse.Click(mic, 4, 3);
        // Click (4,3) gives mic 3 room 4. Enabling three mics gives mics 1 and 2 room 1. Click
        // (2,1) then moves mic 1 to room 2, which gives 2, 1, 4.
        mic.EnableMicCount = 3;
        Mouse.Click(mic, 2, 1);

        Assert.Equal(new[] { 2, 1, 4 }, mic.GetMicInfo());
    }

    [Fact]
    public void ColourPropertiesPaintTheirCells()
    {
        var mic = new Mic();
        mic.Choise_Room2 = Color.Red;
        mic.Disable = Color.Gray;
        mic.Header = Color.Green;
        // With seven rooms enabled, column 8 is disabled and takes the Disable colour; column 0 is
        // the header column.
        mic.EnableRoomCount = 7;

        Mouse.Click(mic, 2, 1);

        Assert.Equal(Color.Red, Mouse.Tile(mic, 2, 1).BackColor);
        Assert.Equal(Color.Gray, Mouse.Tile(mic, 8, 1).BackColor);
        Assert.Equal(Color.Green, Mouse.Tile(mic, 0, 1).BackColor);
    }

    [Fact]
    public void RebuildOnAShownControlReplacesEveryTile()
    {
        using (var form = new Form()) {
            var mic = new Mic();
            form.Controls.Add(mic);
            // Shown, so the rebuild runs on a control that has a window.
            form.Show();
            Mouse.Click(mic, 3, 2);
            var old = Mouse.Surface(mic).Controls.Cast<Control>().ToArray();

            mic.Rows = 6;
            mic.Cols = 4;
            mic.Panel_Background = Color.Black;

            Assert.All(old, tile => Assert.True(tile.IsDisposed));
            var surface = (Mic.Surface)Mouse.Surface(mic);
            // Cols 4 and Rows 6, plus the header column and row, give 5 columns, 7 rows and 35
            // tiles. The earlier choice is gone afterwards.
            Assert.Equal(new[] { 5, 7, 35 }, new[] { surface.ColumnCount, surface.RowCount, surface.Controls.Count });
            Assert.Equal(Color.Black, surface.background_);
            Assert.Equal(new[] { "4", "Mic6" }, new[] { Mouse.Tile(mic, 4, 0).Text, Mouse.Tile(mic, 0, 6).Text });
            Assert.Empty(mic.GetMicInfo());
        }
    }
}
