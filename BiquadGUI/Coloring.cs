/*
 * Maps a zero-based index to a plot colour and inverts colours. Indexes 0 to 19 each get a fixed
 * named colour, and any other index, including a negative one, gets a random RGB colour.
 */
namespace ControlConsole
{
    using System;
    using System.Windows.Media;

    public class Coloring
    {
        public static Color GetColor(int index)
        {
            // The switch is on index + 1, so index 0 gives Blue, index 5 gives Orange and index 19
            // gives LimeGreen.
            switch (index + 1)
            {
                case 1: return Colors.Blue;
                case 2: return Colors.Green;
                case 3: return Colors.Yellow;
                case 4: return Colors.Pink;
                case 5: return Colors.Aqua;
                case 6: return Colors.Orange;
                case 7: return Colors.Brown;
                case 8: return Colors.LightBlue;
                case 9: return Colors.LightCoral;
                case 10: return Colors.LightCyan;
                case 11: return Colors.LightGoldenrodYellow;
                case 12: return Colors.LightGray;
                case 13: return Colors.LightGreen;
                case 14: return Colors.LightPink;
                case 15: return Colors.LightSalmon;
                case 16: return Colors.LightSeaGreen;
                case 17: return Colors.Gold;
                case 18: return Colors.Magenta;
                case 19: return Colors.Olive;
                case 20: return Colors.LimeGreen;
                default:
                    // The seed is the millisecond part of the current time, so it falls in 0 to
                    // 999.
                    Random rand = new Random(DateTime.Now.Millisecond);
                    // Next(0, 256) excludes its upper bound, so each channel is 0 to 255 and the
                    // byte cast never truncates.
                    Color c = Color.FromRgb((byte)rand.Next(0, 256), (byte)rand.Next(0, 256), (byte)rand.Next(0, 256));
                    while (c.B < 15 && c.G < 15 && c.B == 128 && c.G == 128 && c.R == 128 && (c != Colors.Black) && (c != Colors.White))
                    {
                        c = Color.FromRgb((byte)rand.Next(0, 256), (byte)rand.Next(0, 256), (byte)rand.Next(0, 256));
                    }

                    return c;
            }
        }

        /// <summary>
        /// Inverts each channel as 255 minus the original, so (10, 200, 255) becomes (245, 55, 0).
        /// Alpha is set to 255 whatever the input alpha was.
        /// </summary>
        public static Color Invert(Color originalColor)
        {
            Color invertedColor = new Color()
            {
                R = (byte)(255 - originalColor.R),
                G = (byte)(255 - originalColor.G),
                B = (byte)(255 - originalColor.B),
                A = 255,
            };

            return invertedColor;
        }
    }
}
