/*
 * Hosts a form with a room-combining grid and a mic-choice grid, and keeps an ordered list of
 * "control.property" pairs that are applied to those controls through each property's type
 * converter. set and add keep a pair only once it applies, del drops a kept pair, and notify
 * applies a value without keeping it. save writes the pairs plus the Room and Mic lines to
 * designer<system number>.txt in the work folder, and load feeds that file's lines back through
 * set. modify compares a fresh build of that text with the text last loaded or saved. show, hide,
 * handle, save and modify use the form that init creates, so init comes first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Designer
{
    /// <summary>
    /// The designer window with its two controls, the kept "control.property" pairs and the
    /// designer file in the work folder.
    /// </summary>
    public class DesignerMain : IDisposable
    {
        private IObject m_pOwner;

        /// <summary>
        /// Goes into the file name: system number 7 gives designer7.txt.
        /// </summary>
        private int m_systemNo;

        private string m_workPath;

        private Form m_form;

        /// <summary>
        /// Holds only pairs that applied, in the order their keys were first set. A set on a kept
        /// key replaces the pair in place, so the saved file keeps that first-set order.
        /// </summary>
        private List<KeyValuePair<string, string>> m_pairs = new List<KeyValuePair<string, string>>();

        // The text last loaded or saved; modify compares against it.
        private string m_lastText;

        public DesignerMain(IObject owner, int system_no, string workPath)
        {
            m_pOwner = owner;
            m_systemNo = system_no;
            m_workPath = workPath;
        }

        public bool init()
        {
            m_form = new Form();
            m_form.Text = "Designer";
            m_form.ClientSize = new Size(480, 640);

            MicChoiseCtrl.MicChoiseCtrl mic = new MicChoiseCtrl.MicChoiseCtrl();
            // Apply and BuildText find each control on the form by this Name, so a key must start
            // with it, as in "MicChoiseCtrl.EnableMicCount".
            mic.Name = "MicChoiseCtrl";
            mic.Dock = DockStyle.Fill;

            RoomCombineCtrl.RoomCombine room = new RoomCombineCtrl.RoomCombine();
            room.Name = "RoomCombine";
            room.Height = 240;
            room.Dock = DockStyle.Top;

            // The filling control goes in first, so the docked one keeps its place at the top.
            m_form.Controls.Add(mic);
            m_form.Controls.Add(room);

            // Built from the fresh controls, so modify gives false right after init until
            // something changes.
            m_lastText = BuildText();
            return true;
        }

        public bool show()
        {
            m_form.Show();
            return true;
        }

        public bool hide()
        {
            m_form.Hide();
            return true;
        }

        public int handle()
        {
            // Reading Handle creates the native window if it does not exist yet, so this works
            // before show.
            return m_form.Handle.ToInt32();
        }

        public bool set(string key, string value)
        {
            // The value is applied before it is kept, so a refused control, property or value
            // returns false and leaves the list as it was.
            if (!Apply(key, value))
            {
                return false;
            }
            int index = IndexOf(key);
            if (index < 0)
            {
                m_pairs.Add(new KeyValuePair<string, string>(key, value));
            }
            else
            {
                // Replacing at the found index keeps the key's place: setting Rows to 3 and then
                // to 2 leaves one line, RoomCombine.Rows=2, where the first one was.
                m_pairs[index] = new KeyValuePair<string, string>(key, value);
            }
            return true;
        }

        public bool add(string key, string value)
        {
            // A key that is already kept gives false even with a new value; a new key goes through
            // set and must apply to be kept.
            if (IndexOf(key) >= 0)
            {
                return false;
            }
            return set(key, value);
        }

        public bool del(string key, string value)
        {
            // Only the kept pair goes: the control keeps the value it was given, and the value
            // argument is not read. A key that was never kept gives false.
            int index = IndexOf(key);
            if (index < 0)
            {
                return false;
            }
            m_pairs.RemoveAt(index);
            return true;
        }

        public bool notify(string key, string value)
        {
            // Applied but not kept, so save writes no pair line for it, though its effect can
            // still reach the Mic line, as EnableMicCount does.
            return Apply(key, value);
        }

        public bool save()
        {
            string text = BuildText();
            try
            {
                // Overwrites any earlier file. An IOException gives false and leaves m_lastText as
                // it was, so modify still reports the change.
                File.WriteAllText(FilePath(), text, Encoding.UTF8);
            }
            catch (IOException)
            {
                return false;
            }
            m_lastText = text;
            return true;
        }

        public bool load()
        {
            string path = FilePath();
            // A missing file gives false and changes nothing.
            if (!File.Exists(path))
            {
                return false;
            }
            string text = File.ReadAllText(path, Encoding.UTF8);
            foreach (string line in text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The Room and Mic lines name no control, so set refuses them.
                int equal = line.IndexOf('=');
                // Splits at the first '=', so a value may itself hold '='. A line with no '=', or
                // one that starts with it, is skipped. "RoomCombine.Rows=3" gives the key
                // "RoomCombine.Rows" and the value "3".
                if (equal > 0)
                {
                    set(line.Substring(0, equal), line.Substring(equal + 1));
                }
            }
            // The file text as read, refused lines included, becomes the base that modify compares
            // against.
            m_lastText = text;
            return true;
        }

        public bool modify()
        {
            // A plain text comparison, so setting a value back to what was saved makes this false
            // again.
            return BuildText() != m_lastText;
        }

        public void Dispose()
        {
            // The field is cleared, so a second Dispose does nothing.
            if (m_form != null)
            {
                m_form.Dispose();
                m_form = null;
            }
        }

        /// <summary>
        /// Sets "control.property" on the window's control from the value's text. False when the
        /// control or property is unknown or the value does not convert.
        /// </summary>
        private bool Apply(string key, string value)
        {
            int dot = key.IndexOf('.');
            // No dot, or a dot in first place, gives false, so "RoomCombine" alone and ".Rows"
            // both fail. Before init there is no form to set on.
            if (m_form == null || dot <= 0)
            {
                return false;
            }
            // The form's string indexer looks only at the form's direct children and gives null
            // for an unknown name.
            Control control = m_form.Controls[key.Substring(0, dot)];
            if (control == null)
            {
                return false;
            }
            // With ignoreCase false, the property name must match in case.
            PropertyDescriptor property = TypeDescriptor.GetProperties(control).Find(key.Substring(dot + 1), false);
            if (property == null || property.IsReadOnly)
            {
                return false;
            }
            try
            {
                // The property type's converter parses the text under the invariant culture: "3"
                // becomes an int, and "255, 0, 0" becomes red for a Color. Any exception from
                // parsing or from the setter, such as "three" for an int, gives false.
                property.SetValue(control, property.Converter.ConvertFromString(null, CultureInfo.InvariantCulture, value));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        private int IndexOf(string key)
        {
            // An ordinal, case-sensitive match on the key; -1 when the key is absent.
            return m_pairs.FindIndex(pair => pair.Key == key);
        }

        private string FilePath()
        {
            return Path.Combine(m_workPath, "designer" + m_systemNo + ".txt");
        }

        /// <summary>
        /// The text that save writes: the kept pairs, then the rooms and the microphones.
        /// </summary>
        private string BuildText()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in m_pairs)
            {
                text.AppendLine(pair.Key + "=" + pair.Value);
            }
            RoomCombineCtrl.RoomCombine room = (RoomCombineCtrl.RoomCombine)m_form.Controls["RoomCombine"];
            // Rooms are written in ascending key order, each numbered one above its key. Key 0
            // with tiles (0,0) and (1,0) gives "Room1=0,0 1,0", with the tiles in the order
            // GetRoomInfo lists them.
            foreach (KeyValuePair<int, List<Point>> entry in room.GetRoomInfo().OrderBy(entry => entry.Key))
            {
                text.AppendLine("Room" + (entry.Key + 1) + "=" + string.Join(" ", entry.Value.Select(pos => pos.X + "," + pos.Y)));
            }
            MicChoiseCtrl.MicChoiseCtrl mic = (MicChoiseCtrl.MicChoiseCtrl)m_form.Controls["MicChoiseCtrl"];
            // Always written, after the rooms; an empty mic list gives "Mic=".
            text.AppendLine("Mic=" + string.Join(",", mic.GetMicInfo()));
            return text.ToString();
        }
    }
}
