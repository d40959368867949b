using System;
using System.Drawing;
using System.IO;

namespace GALNOTIA.Properties
{
    /// <summary>
    /// The program's pictures. The status lights are drawn here: a green and a red disc.
    /// </summary>
    internal class Resources
    {
        private static Icon _green1;
        private static Icon _red;

        /// <summary>Status light for a live connection.</summary>
        internal static Icon green1
        {
            get { return _green1 ?? (_green1 = Light(Color.FromArgb(0, 170, 0))); }
        }

        /// <summary>Status light for a lost connection.</summary>
        internal static Icon Red
        {
            get { return _red ?? (_red = Light(Color.FromArgb(210, 0, 0))); }
        }

        /// <summary>
        /// A 16x16 icon of a disc in the colour, written as an icon file (32-bit image with its
        /// mask) and read back, so it does not depend on native icon handles.
        /// </summary>
        private static Icon Light(Color color)
        {
            const int size = 16;
            var pixels = new byte[size * size * 4];
            var mask = new byte[size * 4];
            double centre = (size - 1) / 2.0, radius = size / 2.0 - 1;
            for (int y = 0; y < size; y++)
            {
                for (int x = 0; x < size; x++)
                {
                    double distance = Math.Sqrt((x - centre) * (x - centre) + (y - centre) * (y - centre));
                    // Icon rows are stored bottom-up.
                    int at = ((size - 1 - y) * size + x) * 4;
                    if (distance <= radius)
                    {
                        // Lighter towards the top left, so the disc looks like a lamp.
                        double shade = 1.0 - 0.35 * ((x + y) / (2.0 * size));
                        pixels[at] = (byte)Math.Min(255, color.B * shade + 40 * (1 - shade));
                        pixels[at + 1] = (byte)Math.Min(255, color.G * shade + 40 * (1 - shade));
                        pixels[at + 2] = (byte)Math.Min(255, color.R * shade + 40 * (1 - shade));
                        pixels[at + 3] = 255;
                    }
                    else
                    {
                        mask[(size - 1 - y) * 4 + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
                }
            }
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // Icon directory with one entry.
            writer.Write((short)0);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write((byte)size);
            writer.Write((byte)size);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(40 + pixels.Length + mask.Length);
            writer.Write(6 + 16);
            // Bitmap header: the height counts the image and its mask.
            writer.Write(40);
            writer.Write(size);
            writer.Write(size * 2);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(0);
            writer.Write(pixels.Length + mask.Length);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(pixels);
            writer.Write(mask);
            writer.Flush();
            stream.Position = 0;
            return new Icon(stream);
        }
    }
}
