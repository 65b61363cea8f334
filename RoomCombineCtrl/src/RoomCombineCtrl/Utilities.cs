/*
 * Generic Swap exchanges two variables through ref, beside Query and Responsive delegates shaped
 * like those in MicChoiseCtrl.
 */
using System.Drawing;

namespace RoomCombineCtrl
{
    public class Utilities
    {
        public static void Swap<T>(ref T a, ref T b)
        {
            T tmp = a;
            a = b;
            b = tmp;
        }
    }

    public delegate void Query(Point pos);

    public delegate void Responsive(Point pos, string caption, Color label, Color background);
}
