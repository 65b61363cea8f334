/*
 * Exposes a managed DesignerMain to a native caller through the IObject interface. The constructor
 * stores the native parent pointer and builds the DesignerMain, passing in itself, the system
 * number and the work path. The lifecycle calls (init through hide) forward to the designer and
 * return its bool as a one-byte value. The d-prefixed calls turn a key and a zero-terminated UTF-8
 * buffer into strings before forwarding. Nothing may be forwarded after Dispose, because
 * m_pDesigner is then null.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using Designer;

public class wrapper : Designer.IObject, IDisposable
{
    private unsafe IObject* m_pParent;

    private DesignerMain m_pDesigner;

    public unsafe wrapper(IObject* pParent, int system_no, sbyte* pWorkPath)
    {
        m_pParent = pParent;
        // new string(sbyte*) reads up to the first zero byte and decodes with the default code
        // page, not UTF-8.
        m_pDesigner = new DesignerMain(this, system_no, new string(pWorkPath));
    }
    private void ReleaseDesigner()
    {
        // Nulling the field after disposal makes a second release do nothing.
        DesignerMain designer = m_pDesigner;
        if (designer != null)
        {
            designer.Dispose();
            m_pDesigner = null;
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool init()
    {
        return m_pDesigner.init();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool load()
    {
        return m_pDesigner.load();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool save()
    {
        return m_pDesigner.save();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool modify()
    {
        return m_pDesigner.modify();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool show()
    {
        return m_pDesigner.show();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool hide()
    {
        return m_pDesigner.hide();
    }

    /// <summary>
    /// Writes the designer's int handle into the caller's 32-bit slot, so the caller must supply
    /// four writable bytes; always returns true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool handle(uint* handle)
    {
        *(int*)handle = m_pDesigner.handle();
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool dnotify(sbyte* key, sbyte* data)
    {
        // Only data is decoded as UTF-8; the key uses the default code page.
        string id = new string(key);
        string value;
        int length = 0;

        // Counts the bytes before the terminator: "ab\0" gives 2, and an empty buffer gives an
        // empty value.
        while (data[length] != 0)
        {
            length++;
        }
        value = new string(data, 0, length, Encoding.UTF8);
        m_pDesigner.notify(id, value);

        // Reports success whatever notify did.
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool dadd(sbyte* key, sbyte* data)
    {
        string id = new string(key);
        string value;
        bool ret;
        int length = 0;

        while (data[length] != 0)
        {
            length++;
        }
        value = new string(data, 0, length, Encoding.UTF8);
        ret = m_pDesigner.add(id, value);

        return ret;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool ddel(sbyte* key, sbyte* data)
    {
        string id = new string(key);
        string value;
        bool ret;
        int length = 0;

        while (data[length] != 0)
        {
            length++;
        }
        value = new string(data, 0, length, Encoding.UTF8);
        ret = m_pDesigner.del(id, value);

        return ret;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool dset(sbyte* key, sbyte* data)
    {
        string id = new string(key);
        string value;
        bool ret;
        int length = 0;

        while (data[length] != 0)
        {
            length++;
        }
        value = new string(data, 0, length, Encoding.UTF8);
        ret = m_pDesigner.set(id, value);

        return ret;
    }


    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool dfree(sbyte** data)
    {
        // The first 32 bits at data are taken as the block; zero means there is nothing to
        // release.
        uint block = (uint)*(int*)data;
        if (block != 0)
        {
            // The slot is cleared afterwards, so calling dfree again on it skips this branch.
            Module1.kf(block);

            *(int*)data = 0;
        }

        return true;
    }


    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        // The designer is released only through explicit disposal.
        if (disposing)
        {
            ReleaseDesigner();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
