/*
 * Draws plain single-colour test images into a temporary folder for each run, and measures them
 * afterwards. Save writes a filled bitmap in a chosen format, and SaveWithCamera splices a
 * hand-built EXIF block into such a JPEG. SizeOf, MarkedPixels and Md5 read results back for the
 * upload and thumbnail tests. Background is shared so that MarkedPixels can tell drawn marks from
 * the fill.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Com.Zenvalor.Phoebe.ServerAPI.Tests
{
    /// <summary>
    /// Pictures that the tests draw and save themselves, in a folder of their own.
    /// </summary>
    internal static class Pictures
    {
        public static readonly Color Background = Color.FromArgb(40, 90, 160);

        /// <summary>
        /// The folder name carries a new GUID, so each test run writes into a fresh folder and runs
        /// never see each other's files.
        /// </summary>
        public static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "serverapi-tests-" + Guid.NewGuid().ToString("N"))).FullName;

        public static string Save(string name, int width, int height, ImageFormat format)
        {
            string path = Path.Combine(Folder, name);
            using (Bitmap bitmap = new Bitmap(width, height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(Background);
                bitmap.Save(path, format);
            }
            return path;
        }

        /// <summary>
        /// A JPEG whose APP1 segment carries an EXIF IFD with the Make and Model tags.
        /// </summary>
        public static string SaveWithCamera(string name, string make, string model)
        {
            // Reads back a 320x240 JPEG from Save, which is later rewritten under the same name
            // with the EXIF segment inserted.
            byte[] jpeg = File.ReadAllBytes(Save(name, 320, 240, ImageFormat.Jpeg));
            // A little-endian TIFF header whose IFD starts at offset 8. The entries that follow
            // rely on BitConverter producing little-endian bytes, to match the II marker.
            List<byte> tiff = new List<byte>(Encoding.ASCII.GetBytes("II*\0"));
            tiff.AddRange(BitConverter.GetBytes(8));
            tiff.AddRange(BitConverter.GetBytes((short)2));
            // Values follow the IFD: 8 header bytes, a 2-byte entry count, two 12-byte entries and
            // a 4-byte next-IFD offset give 38. For make "Canon" the entry holds count 6 at offset
            // 38, and the model then starts at 44.
            int valueOffset = 8 + 2 + 2 * 12 + 4;
            foreach (var tag in new[] { Tuple.Create((short)0x010F, make), Tuple.Create((short)0x0110, model) })
            {
                tiff.AddRange(BitConverter.GetBytes(tag.Item1));
                // Type 2 is ASCII in TIFF, and the count includes the terminating zero byte.
                tiff.AddRange(BitConverter.GetBytes((short)2));
                tiff.AddRange(BitConverter.GetBytes(tag.Item2.Length + 1));
                tiff.AddRange(BitConverter.GetBytes(valueOffset));
                valueOffset += tag.Item2.Length + 1;
            }
            // A zero next-IFD offset ends the IFD chain.
            tiff.AddRange(BitConverter.GetBytes(0));
            tiff.AddRange(Encoding.ASCII.GetBytes(make + "\0" + model + "\0"));
            byte[] exif = Encoding.ASCII.GetBytes("Exif\0\0").Concat(tiff).ToArray();
            // A JPEG segment length counts its own two length bytes but not the FF E1 marker.
            int length = exif.Length + 2;
            byte[] app1 = new byte[] { 0xFF, 0xE1, (byte)(length >> 8), (byte)length }.Concat(exif).ToArray();
            string path = Path.Combine(Folder, name);
            // The segment goes right after the first two bytes, which are the start-of-image
            // marker.
            File.WriteAllBytes(path, jpeg.Take(2).Concat(app1).Concat(jpeg.Skip(2)).ToArray());
            return path;
        }

        public static Size SizeOf(string path)
        {
            using (Image image = Image.FromFile(path))
            {
                return image.Size;
            }
        }

        /// <summary>
        /// How many pixels of the rectangle are far from the background colour.
        /// </summary>
        public static int MarkedPixels(string path, Rectangle area)
        {
            int marked = 0;
            using (Bitmap bitmap = new Bitmap(path))
            {
                for (int x = area.Left; x < area.Right; x++)
                {
                    for (int y = area.Top; y < area.Bottom; y++)
                    {
                        Color c = bitmap.GetPixel(x, y);
                        // Only a summed channel distance above 90 counts as marked, which leaves
                        // room for JPEG noise around the fill colour.
                        if (Math.Abs(c.R - Background.R) + Math.Abs(c.G - Background.G) + Math.Abs(c.B - Background.B) > 90)
                        {
                            marked++;
                        }
                    }
                }
            }
            return marked;
        }

        public static string Md5(string path)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Lowercase hex, two digits per byte, for comparison with the hashes that the
                // upload requests carry.
                return string.Concat(md5.ComputeHash(File.ReadAllBytes(path)).Select(b => b.ToString("x2")));
            }
        }
    }
}
