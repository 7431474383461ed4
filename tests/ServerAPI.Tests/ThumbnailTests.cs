/*
 * Exercises ToThumbnailImage on pictures made by Pictures. It checks thumbnail encoding with its
 * output names, sizes and EXIF text, the scaling rule in GetWidthAndHeight, the byte limits in
 * AccordWithSizeLimit and the JPEG copy made by ChangeToBmp. Encode wraps the long
 * EncodeThumbnailImages signature and fails the test unless the error code is success.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Com.Zenvalor.Phoebe.PhoebeGlobal;
using Xunit;

namespace Com.Zenvalor.Phoebe.ServerAPI.Tests
{
    public class ThumbnailTests
    {
        private static string[] Encode(string photo, EncodeSize[] sizes, out int width, out int height, ref string exif)
        {
            int mWidth, mHeight;
            ErrorCode errorCode;
            // The unused outputs and flags are fixed here, so each test sees only the sizes, paths
            // and EXIF string.
            string[] paths = ToThumbnailImage.EncodeThumbnailImages(Guid.NewGuid(), photo, Pictures.Folder + "/", sizes,
                out width, out height, out mWidth, out mHeight, out errorCode, false, null, false, ref exif);
            Assert.Equal(ErrorCode.ERROR_UPLOADPHOTO_SUCCESS, errorCode);
            return paths;
        }

        [Fact]
        public void ThumbnailsByThemselves()
        {
            EncodeSize[] sizes = { new EncodeSize { width = 240, height = 240 }, new EncodeSize { width = 75, height = 75 } };
            int width, height;
            string exif = "";
            string photo = Pictures.SaveWithCamera("camera.jpg", "Canon", "EOS 5D");
            // The 320x240 source reports the original width and height, and each output path ends
            // with its box as _width_height.
            string[] paths = Encode(photo, sizes, out width, out height, ref exif);
            Assert.Equal(320, width);
            Assert.Equal(240, height);
            Assert.EndsWith("_240_240", paths[0]);
            Assert.EndsWith("_75_75", paths[1]);
            // The 240 box fits the picture inside it, so 320x240 becomes 240x180, while the 75 box
            // gives a full 75x75 square.
            Assert.Equal(new Size(240, 180), Pictures.SizeOf(paths[0]));
            Assert.Equal(new Size(75, 75), Pictures.SizeOf(paths[1]));
            Assert.Contains("Make:'Canon',", exif);
            Assert.Contains("Model:'EOS 5D',", exif);
            // Tags absent from the EXIF still appear, with an empty value.
            Assert.Contains("FNumber:'',", exif);

            // exif is passed by ref, so it is reset before the next photo; a JPEG without EXIF
            // leaves it empty.
            exif = "";
            Encode(Pictures.Save("plain.jpg", 320, 240, ImageFormat.Jpeg), sizes, out width, out height, ref exif);
            Assert.Equal("", exif);

            string small = Pictures.Save("small.gif", 200, 100, ImageFormat.Gif);
            // A 200x100 picture is already within the 240 box, so the first path returned is the
            // source file itself.
            Assert.Equal(small, Encode(small, sizes, out width, out height, ref exif)[0]);
        }

        [Fact]
        public void GetWidthAndHeightFitsAndCovers()
        {
            int width = 1000, height = 500;
            // 1000x500 in a 240x240 box: the long side fits, giving 240x120.
            ToThumbnailImage.GetWidthAndHeight(ref width, ref height, 240, 240);
            Assert.Equal(new Size(240, 120), new Size(width, height));
            width = 300; height = 200;
            // In the 75 box the short side sets the scale instead. 300x200 gives 112x75
            // (300*75/200 = 112.5, truncated), and 200x3000 gives 75x1125.
            ToThumbnailImage.GetWidthAndHeight(ref width, ref height, 75, 75);
            Assert.Equal(new Size(112, 75), new Size(width, height));
            width = 200; height = 3000;
            ToThumbnailImage.GetWidthAndHeight(ref width, ref height, 75, 75);
            Assert.Equal(new Size(75, 1125), new Size(width, height));
            width = 100; height = 50;
            // A picture already within the box is not enlarged.
            ToThumbnailImage.GetWidthAndHeight(ref width, ref height, 240, 240);
            Assert.Equal(new Size(100, 50), new Size(width, height));
        }

        [Fact]
        public void AccordWithSizeLimitHoldsEachSizeToItsBytes()
        {
            string file = Path.Combine(Pictures.Folder, "bytes.jpg");
            // 300001 zero bytes, so only the file length is judged. It is refused for the 240 and
            // 75 boxes and accepted for 750 and for 0,0.
            File.WriteAllBytes(file, new byte[300001]);
            Assert.Equal(ErrorCode.ERROR_UPLOADPHOTO_OVERSIZE, ToThumbnailImage.AccordWithSizeLimit(file, 240, 240));
            Assert.Equal(ErrorCode.ERROR_UPLOADPHOTO_OVERSIZE, ToThumbnailImage.AccordWithSizeLimit(file, 75, 75));
            Assert.Equal(ErrorCode.ERROR_UPLOADPHOTO_SUCCESS, ToThumbnailImage.AccordWithSizeLimit(file, 750, 750));
            Assert.Equal(ErrorCode.ERROR_UPLOADPHOTO_SUCCESS, ToThumbnailImage.AccordWithSizeLimit(file, 0, 0));
            // 15728641 bytes, one byte past 15 MiB, is refused even for 0,0. A missing file gives
            // an IO error rather than an oversize.
            File.WriteAllBytes(file, new byte[15728641]);
            Assert.Equal(ErrorCode.ERROR_UPLOADPHOTO_OVERSIZE, ToThumbnailImage.AccordWithSizeLimit(file, 0, 0));
            Assert.Equal(ErrorCode.ERROR_UPLOADPHOTO_FILEIOERROR, ToThumbnailImage.AccordWithSizeLimit(file + ".gone", 0, 0));
        }

        [Fact]
        public void ChangeToBmpWritesAJpegCopy()
        {
            string name = "scan-" + Guid.NewGuid().ToString("N");
            using (Bitmap bitmap = new Bitmap(64, 48))
            {
                // The BMP is written to the working directory under a relative name and is deleted
                // at the end.
                bitmap.Save(name + ".bmp", ImageFormat.Bmp);
            }
            string copy = ToThumbnailImage.ChangeToBmp(name + ".bmp", Pictures.Folder + "/");
            Assert.Equal(Pictures.Folder + "/" + name + ".jpg", copy);
            using (Image image = Image.FromFile(copy))
            {
                Assert.Equal(ImageFormat.Jpeg, image.RawFormat);
                Assert.Equal(new Size(64, 48), image.Size);
            }
            // A second conversion does not overwrite the first copy; it adds _01 to the name.
            Assert.Equal(Pictures.Folder + "/" + name + "_01.jpg", ToThumbnailImage.ChangeToBmp(name + ".bmp", Pictures.Folder + "/"));
            File.Delete(name + ".bmp");
        }
    }
}
