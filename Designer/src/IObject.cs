using System.Runtime.InteropServices;

namespace Designer
{
    /// <summary>
    /// The calls that the host and the designer objects share. Bools go back to native callers as
    /// a single byte.
    /// </summary>
    public unsafe interface IObject
    {
        [return: MarshalAs(UnmanagedType.U1)]
        bool init();

        [return: MarshalAs(UnmanagedType.U1)]
        bool load();

        [return: MarshalAs(UnmanagedType.U1)]
        bool save();

        [return: MarshalAs(UnmanagedType.U1)]
        bool modify();

        [return: MarshalAs(UnmanagedType.U1)]
        bool show();

        [return: MarshalAs(UnmanagedType.U1)]
        bool hide();

        [return: MarshalAs(UnmanagedType.U1)]
        bool handle(uint* handle);

        [return: MarshalAs(UnmanagedType.U1)]
        bool dnotify(sbyte* key, sbyte* data);

        [return: MarshalAs(UnmanagedType.U1)]
        bool dadd(sbyte* key, sbyte* data);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ddel(sbyte* key, sbyte* data);

        [return: MarshalAs(UnmanagedType.U1)]
        bool dset(sbyte* key, sbyte* data);

        [return: MarshalAs(UnmanagedType.U1)]
        bool dfree(sbyte** data);
    }
}
