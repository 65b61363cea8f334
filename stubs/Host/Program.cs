// Stands in for the native host program, which is not part of this project: it creates the wrapper
// as the host does and passes it the commands read from standard input.
using System;
using System.Text;
using System.Threading;
using System.Windows.Forms;

public static class Program
{
    private static Designer.IObject m_pObject;

    [STAThread]
    public static unsafe int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.Error.WriteLine("usage: Host.exe WORKDIR SYSTEM_NO");
            return 2;
        }
        fixed (byte* workPath = Bytes(args[0]))
        {
            m_pObject = new wrapper(null, int.Parse(args[1]), (sbyte*)workPath);
        }
        WindowsFormsSynchronizationContext ui = new WindowsFormsSynchronizationContext();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null && (line = line.Trim()) != "quit")
            {
                ui.Send(state => Run(line), null);
            }
            ui.Send(state => Application.ExitThread(), null);
        });
        reader.IsBackground = true;
        reader.Start();
        Application.Run();
        ((IDisposable)m_pObject).Dispose();
        return 0;
    }

    private static byte[] Bytes(string text)
    {
        return Encoding.UTF8.GetBytes(text + "\0");
    }

    private static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 3);
        string result;
        try
        {
            result = Answer(words);
        }
        catch (Exception e)
        {
            result = e.GetType().Name + ": " + e.Message;
        }
        Console.WriteLine(words[0] + ": " + result);
    }

    private static unsafe string Answer(string[] words)
    {
        switch (words[0])
        {
            case "init": return m_pObject.init().ToString();
            case "load": return m_pObject.load().ToString();
            case "save": return m_pObject.save().ToString();
            case "modify": return m_pObject.modify().ToString();
            case "show": return m_pObject.show().ToString();
            case "hide": return m_pObject.hide().ToString();
            case "handle":
                uint handle = 0;
                m_pObject.handle(&handle);
                return handle.ToString();
            case "set":
            case "add":
            case "del":
            case "notify":
                if (words.Length < 3)
                {
                    return "usage: " + words[0] + " KEY VALUE";
                }
                fixed (byte* key = Bytes(words[1]), value = Bytes(words[2]))
                {
                    sbyte* k = (sbyte*)key;
                    sbyte* v = (sbyte*)value;
                    bool done = words[0] == "set" ? m_pObject.dset(k, v)
                        : words[0] == "add" ? m_pObject.dadd(k, v)
                        : words[0] == "del" ? m_pObject.ddel(k, v)
                        : m_pObject.dnotify(k, v);
                    return done.ToString();
                }
            default: return "unknown command";
        }
    }
}
