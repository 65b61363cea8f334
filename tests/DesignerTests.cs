/*
 * Each test builds a wrapper over its own temp folder with system number 7 and passes keys and
 * values as pinned NUL-terminated UTF-8. It finds the form through handle and Control.FromHandle,
 * and reads designer7.txt to see what save wrote. The tests cover init, show and hide, kept and
 * refused pairs, the save, modify and load cycle, dfree and Dispose. Dispose deletes the folder
 * with its file.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RoomCombineCtrl;
using Xunit;
using Mic = MicChoiseCtrl.MicChoiseCtrl;

/// <summary>
/// Calls wrapper as the native host does: pointers to NUL-terminated bytes, in a work folder of
/// its own.
/// </summary>
public unsafe class DesignerTests : IDisposable
{
    /// <summary>
    /// Matches the dset, dadd, ddel and dnotify signatures, so Pass can call any of them the same
    /// way.
    /// </summary>
    delegate bool Call(sbyte* key, sbyte* data);

    /// <summary>
    /// A new name for each test class instance, so no test sees another test's designer file.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "designer-" + Guid.NewGuid().ToString("N"));

    readonly wrapper designer;

    public DesignerTests()
    {
        Directory.CreateDirectory(dir);
        designer = Create();
    }

    public void Dispose()
    {
        designer.Dispose();
        Directory.Delete(dir, true);
    }

    static byte[] Bytes(string text)
    {
        return Encoding.UTF8.GetBytes(text + "\0");
    }

    wrapper Create()
    {
        // The path bytes stay pinned only while the constructor runs.
        fixed (byte* path = Bytes(dir))
        {
            return new wrapper(null, 7, (sbyte*)path);
        }
    }

    static bool Pass(Call call, string key, string value)
    {
        fixed (byte* k = Bytes(key), v = Bytes(value))
        {
            return call((sbyte*)k, (sbyte*)v);
        }
    }

    static Form Window(wrapper designer)
    {
        uint handle = 0;
        Assert.True(designer.handle(&handle));
        // The handle comes back as a uint and is widened to a pointer for FromHandle, which gives
        // the form itself.
        return (Form)Control.FromHandle(new IntPtr(handle));
    }

    static T Part<T>(wrapper designer, string name) where T : Control
    {
        return (T)Window(designer).Controls[name];
    }

    string[] File7()
    {
        return File.ReadAllLines(Path.Combine(dir, "designer7.txt"));
    }

    [Fact]
    public void InitMakesTheWindowWithBothControls()
    {
        Assert.True(designer.init());

        Assert.IsType<RoomCombine>(Part<Control>(designer, "RoomCombine"));
        Assert.IsType<Mic>(Part<Control>(designer, "MicChoiseCtrl"));
    }

    [Fact]
    public void ShowAndHideTheWindowFoundByItsHandle()
    {
        designer.init();

        Assert.True(designer.show());
        Assert.True(Window(designer).Visible);
        Assert.True(designer.hide());
        Assert.False(Window(designer).Visible);
    }

    [Fact]
    public void SetAddDelAndNotifyReachTheControls()
    {
        designer.init();

        Assert.True(Pass(designer.dset, "RoomCombine.Rows", "3"));
        Assert.True(Pass(designer.dadd, "RoomCombine.Panel_Background", "255, 0, 0"));
        Assert.True(Pass(designer.dnotify, "MicChoiseCtrl.EnableMicCount", "2"));
        Assert.True(Pass(designer.dset, "RoomCombine.Rows", "2"));
        Assert.True(Pass(designer.ddel, "RoomCombine.Panel_Background", ""));

        var room = Part<RoomCombine>(designer, "RoomCombine");
        Assert.Equal(2, Mouse.Surface(room).RowCount);
        Assert.Equal(System.Drawing.Color.Red.ToArgb(), room.Panel_Background.ToArgb());
        Assert.Equal(new[] { 1, 1 }, Part<Mic>(designer, "MicChoiseCtrl").GetMicInfo());
        // Rows went from 3 to 2 in one kept pair. Panel_Background was added and then dropped,
        // though the panel stays red. notify kept no pair. The two enabled mics, both on room 1,
        // give "Mic=1,1".
        designer.save();
        Assert.Equal(new[] { "RoomCombine.Rows=2", "Mic=1,1" }, File7());
    }

    [Fact]
    public void RefusedKeysAndValuesAreNotKept()
    {
        designer.init();
        Pass(designer.dset, "RoomCombine.Rows", "3");

        // An unknown control, an unknown property, a key without a dot, a value that does not
        // convert, add on a kept key and del on a key never kept all give false and leave the kept
        // pair alone.
        Assert.False(Pass(designer.dset, "Nothing.Rows", "3"));
        Assert.False(Pass(designer.dset, "RoomCombine.Nothing", "3"));
        Assert.False(Pass(designer.dset, "RoomCombine", "3"));
        Assert.False(Pass(designer.dset, "RoomCombine.Cols", "three"));
        Assert.False(Pass(designer.dadd, "RoomCombine.Rows", "4"));
        Assert.False(Pass(designer.ddel, "RoomCombine.Cols", ""));

        Assert.Equal(3, Mouse.Surface(Part<RoomCombine>(designer, "RoomCombine")).RowCount);
        designer.save();
        // With no click, the mic info is empty here, so the line is "Mic=".
        Assert.Equal(new[] { "RoomCombine.Rows=3", "Mic=" }, File7());
    }

    [Fact]
    public void SaveWritesThePairsAndResultsAndLoadSetsThemAgain()
    {
        designer.init();
        Assert.False(designer.modify());
        Pass(designer.dset, "RoomCombine.Rows", "3");
        // The drag makes one room of (0,0) and (1,0); the click gives Mic1 room 2.
        Mouse.Drag(Part<RoomCombine>(designer, "RoomCombine"), new System.Drawing.Point(0, 0), new System.Drawing.Point(1, 0));
        Mouse.Click(Part<Mic>(designer, "MicChoiseCtrl"), 2, 1);
        Assert.True(designer.modify());

        Assert.True(designer.save());
        Assert.False(designer.modify());
        var lines = File7();
        Assert.Equal(3, lines.Length);
        Assert.Equal("RoomCombine.Rows=3", lines[0]);
        // The order of a room's tiles is not fixed, so both orders pass.
        Assert.Contains(lines[1], new[] { "Room1=0,0 1,0", "Room1=1,0 0,0" });
        Assert.Equal("Mic=2", lines[2]);

        // A second wrapper on the same folder and number reads the file. Only the Rows pair is
        // applied, since set refuses the Room and Mic lines.
        using (var other = Create())
        {
            other.init();
            Assert.True(other.load());
            Assert.Equal(3, Mouse.Surface(Part<RoomCombine>(other, "RoomCombine")).RowCount);
        }
        File.Delete(Path.Combine(dir, "designer7.txt"));
        Assert.False(designer.load());
    }

    [Fact]
    public void DfreeLeavesAnEmptySlotAndDisposeClosesTheWindow()
    {
        designer.init();
        var window = Window(designer);
        sbyte* slot = null;

        // dfree on a null slot succeeds and leaves the slot null.
        Assert.True(designer.dfree(&slot));
        Assert.True(slot == null);

        designer.Dispose();
        Assert.True(window.IsDisposed);
        // A second Dispose must not throw.
        designer.Dispose();
    }
}
