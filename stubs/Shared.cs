// Stand-in for ACT!'s SDK (Act.Shared.Collections and Act.Shared.Images), which can't be had.
using System.Drawing;

namespace Act.Shared.Collections
{
    public class Pair<TFirst, TSecond>
    {
        public Pair(TFirst first, TSecond second)
        {
            this.First = first;
            this.Second = second;
        }

        public TFirst First { get; }

        public TSecond Second { get; }
    }
}

namespace Act.Shared.Images
{
    public static class ImageManager
    {
        // ACT!'s art can't be had: every name gives a blank 16x16 placeholder.
        public static Icon GetIcon(string name)
        {
            using (var blank = new Bitmap(16, 16))
            {
                return Icon.FromHandle(blank.GetHicon());
            }
        }
    }
}
