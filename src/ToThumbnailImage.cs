/*
 * Generates a set of resized thumbnail files from one image file, with an optional watermark. Each
 * output file's byte size is checked against per-size limits, and a few EXIF fields can be read
 * from the source as one text string. EncodeThumbnailImages drives the work: it decodes the source
 * once and picks one pixel format and one encoder for all outputs. For each requested size it
 * computes the target dimensions with GetWidthAndHeight, then either reuses the source file or
 * renders a new file through ToThumbnailImages and SaveImage, and validates the result with
 * AccordWithSizeLimit. Failures are reported through an ErrorCode out parameter with a null
 * return, and besides the size constants the only static state is the encoder list read once.
 * ChangeToBmp is a separate helper that rewrites an image file as JPEG under a name that is not
 * yet taken.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Web;
using System.Runtime.InteropServices;
using Com.Zenvalor.Phoebe.PhoebeGlobal;
using System.IO;


namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public static class ToThumbnailImage
    {
        #region Private Fields

        /// <summary>
        /// Byte-size ceilings checked by AccordWithSizeLimit. The first four apply only to requests
        /// of exactly 75x75, 130x130, 240x240 and 750x750 respectively, and OfSizeLimit (15728640
        /// bytes, that is 15 × 1024 × 1024) applies to every file checked.
        /// </summary>
        private const int SquareThumbnailSizeLimit = 100000;
        private const int TinyThumbnailSizeLimit = 200000;
        private const int SmallThumbnailSizeLimit = 300000;
        private const int MediumThumbnailSizeLimit = 800000;
        private const int OfSizeLimit = 15728640;

        /// <summary>
        /// Encoders installed in GDI+, read once at type initialisation and searched by
        /// GetCodecInfo on every call.
        /// </summary>
        private static ImageCodecInfo[] CodecInfo = ImageCodecInfo.GetImageEncoders();

        #endregion Private Fields

        #region Public Methods

        #region 一键生成多尺寸缩略图

        /// <summary>
        /// Returns one output path per entry of encodeSizes, in the same order, or null with
        /// errorCode explaining the failure. Entry 0 also sets mPhotoWidth and mPhotoHeight. When
        /// specialSize is true, entry 0 is rendered at its exact width and height (or at the source
        /// size when both are 0) instead of being fitted. Pass a non-null exif to have it replaced
        /// by the extracted EXIF text.
        /// </summary>
        public static String[] EncodeThumbnailImages(Guid clGuid, String sourceImagePath, String thumbnailImagePosition, EncodeSize[] encodeSizes, out int sourImageWidth, out int sourImageheight, out int mPhotoWidth, out int mPhotoHeight, out ErrorCode errorCode, bool specialSize, WaterMarkParam waterMarkParam,bool waterMarkWidthLimit, ref String exif)
        {
            string srcExt = null;
            int width = 0;
            int height = 0;
            sourImageWidth = 0;
            sourImageheight = 0;
            mPhotoWidth = 0;
            mPhotoHeight = 0;
            FileStream sourceFileStream = null;
            String encodeImagePath  = null;
            String[] encodeImagePaths = null;
            Image sourceImage = null;
            errorCode = ErrorCode.ERROR_UPLOADPHOTO_SUCCESS;
                        
            try
            {
                #region 读取素材图片
                try
                {
                    // FileShare.ReadWrite allows opening a file that another handle has open for
                    // writing. The stream stays open until the finally block because an Image
                    // created from a stream needs that stream for its whole lifetime.
                    sourceFileStream = new System.IO.FileStream(sourceImagePath, System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.ReadWrite);
                    try
                    {
                        sourceImage = Image.FromStream(sourceFileStream);
                    }
                    catch (ArgumentException)
                    {
                        // Image.FromStream throws ArgumentException when the data is not a
                        // decodable image.
                        errorCode = ErrorCode.ERROR_UPLOADPHOTO_PARAGRAMERROR;
                        
                        return null;    
                    }
                    sourImageWidth = sourceImage.Width;
                    sourImageheight = sourceImage.Height;

                    //获取原始图片格式
                    String formart = GetImageFormat(sourceImage);
                    // Only JPEG, PNG, GIF and BMP sources are accepted; srcExt then records the
                    // source type for the reuse decisions below.
                    if (formart == null)
                    {                   
                        errorCode = ErrorCode.ERROR_UPLOADPHOTO_PARAGRAMERROR;
                        return null; //不支持其他格式的图片
                    }
                    if (formart == "image/jpeg")
                    {
                        srcExt = ".jpg";
                    }
                    else if (formart == "image/png")
                    {
                        srcExt = ".png";
                    }
                    else if (formart == "image/gif")
                    {
                        srcExt = ".gif";
                    }
                    else if (formart == "image/bmp")
                    {
                        srcExt = ".bmp";
                    }
                    #endregion

                    #region 获取缩略图路径
                    // k always equals i when a path is stored, because every iteration either
                    // stores exactly one path or returns.
                    encodeImagePaths = new String[encodeSizes.Length];
                    int k = 0;

                    #region Pixelformat and mimetype
                    //获取生成的缩略图的图片格式
                    PixelFormat pixelFormat;
                    // Sources with an alpha channel keep their pixel format. Any other format,
                    // including indexed ones, is drawn into 24bpp RGB, because Graphics.FromImage
                    // cannot draw onto an indexed bitmap.
                    if ((sourceImage.PixelFormat != PixelFormat.Format32bppArgb) && 
                        (sourceImage.PixelFormat != PixelFormat.Format32bppPArgb) &&
                        (sourceImage.PixelFormat != PixelFormat.Format64bppArgb) &&
                        (sourceImage.PixelFormat != PixelFormat.Format64bppPArgb))
                    {
                        pixelFormat = PixelFormat.Format24bppRgb;
                    }
                    else
                    {
                        pixelFormat = sourceImage.PixelFormat;
                    }
                    //根据缩略图的像素格式重新设置生成的缩略图的格式，进而的到缩略图的Codec
                    if ((pixelFormat == PixelFormat.Format24bppRgb) || (formart == "image/bmp"))
                    {
                        formart = "image/jpeg";
                    }
                    else
                    {
                        formart = "image/png";
                    }
                    ImageCodecInfo encodeImageCodecInfo = GetCodecInfo(formart);
                    #endregion
                    for (int i = 0; i < encodeSizes.Length; i++)
                    {
                        #region 调整尺寸
                        // Each iteration restarts from the full source size because
                        // GetWidthAndHeight rewrites width and height in place.
                        width = sourceImage.Width;
                        height = sourceImage.Height;
                        // The requested width and height are used as given here, so the aspect
                        // ratio can change when they do not match the source.
                        if (i == 0 && specialSize==true)
                        {
                            if (encodeSizes[i].width == 0 && encodeSizes[i].height == 0)
                            {
                                width = sourImageWidth;
                                height = sourImageheight;
                            }
                            else
                            {
                                width = encodeSizes[i].width;
                                height = encodeSizes[i].height;
                            }
                        }
                        else
                        {
                            // Example: a 1000x500 source with a 240x240 entry becomes 240x120;
                            // with a 75x75 entry it becomes 150x75, which ToThumbnailImages later
                            // crops to a centred 75x75.
                            GetWidthAndHeight(ref width, ref height, encodeSizes[i].width, encodeSizes[i].height);
                        }
                        // These report entry 0's computed size, before any 75x75 crop.
                        if (i == 0)
                        {
                            mPhotoWidth = width;
                            mPhotoHeight = height;
                        }
                        #endregion

                        # region 设置缩略图Quality and 否最小缩略图,及目的路径

                        bool bsmallest;
                        // Only a final entry of exactly 75x75 is treated as the square thumbnail
                        // that gets centre-cropped.
                        if (i == encodeSizes.Length - 1 && encodeSizes[i].width == 75 && encodeSizes[i].height == 75)
                        {
                            bsmallest = true;
                        }
                        else
                        {
                            bsmallest = false;
                        }
                        #endregion

                        #region 生成临时缩略图
                        bool encodeFlag = true;
                        // The source already fits inside the requested box at the size it is to
                        // be rendered (for entry 0 with specialSize, exactly), so the source file
                        // itself may be reused as this thumbnail. Reuse is skipped when a
                        // watermark must be drawn (non-GIF sources only), for the smallest square,
                        // and for BMP sources. Those cases always need re-encoding.
                        if (sourImageWidth <= (encodeSizes[i]).width && sourImageheight <= (encodeSizes[i]).height && sourImageWidth == width && sourImageheight == height)
                        {
                            if ((srcExt != ".gif" && waterMarkParam == null) || srcExt == ".gif")
                            {
                                if (!bsmallest && srcExt!=".bmp")
                                {
                                    encodeImagePath = sourceImagePath;
                                    if (i == 0 && specialSize == true)
                                    {
                                        // With 0, 0 only the general OfSizeLimit applies.
                                        errorCode = AccordWithSizeLimit(encodeImagePath, 0, 0);
                                    }
                                    else
                                    {
                                        errorCode = AccordWithSizeLimit(encodeImagePath, encodeSizes[i].width, encodeSizes[i].height);
                                    }
                                    // An oversize result does not abort here: encodeFlag stays
                                    // true, so a new file is encoded below and checked again.
                                    if (errorCode == ErrorCode.ERROR_UPLOADPHOTO_SUCCESS)
                                    {
                                        encodeFlag = false;
                                    }
                                    else if (errorCode == ErrorCode.ERROR_UPLOADPHOTO_FILEIOERROR || errorCode == ErrorCode.ERROR_UPLOADPHOTO_UNKONWERROR)
                                    {//文件未找到、未知错误
                                        return null;
                                    }
                                }
                            }
                        }
                        if (encodeFlag == true)
                        {
                            // The output path has no extension and is built by plain
                            // concatenation, so thumbnailImagePosition must already end with a
                            // separator or prefix. The same clGuid and size always give the same
                            // path.
                            encodeImagePath = (thumbnailImagePosition + clGuid.ToString() + "_" + encodeSizes[i].width + "_" + encodeSizes[i].height);
                            // The source MIME type, not the output one, is passed so that
                            // ToThumbnailImages can skip watermarking for GIF sources; quality is
                            // fixed at 95.
                            errorCode = ToThumbnailImages(sourceImage, encodeImagePath, width, height, GetImageFormat(sourceImage), 95, bsmallest, waterMarkParam, pixelFormat, encodeImageCodecInfo,waterMarkWidthLimit);
                            if (errorCode != ErrorCode.ERROR_UPLOADPHOTO_SUCCESS)
                            {
                                return null;
                            }
                        }
                        #endregion 

                        #region 裁剪缩略图
                        // Every path, whether reused or newly encoded, is size-checked here; any
                        // failure ends the whole batch with null.
                        if (i == 0 && specialSize == true)
                        {
                            errorCode = AccordWithSizeLimit(encodeImagePath, 0, 0);
                        }
                        else
                        {
                            errorCode = AccordWithSizeLimit(encodeImagePath, encodeSizes[i].width, encodeSizes[i].height);
                        }
                        if (errorCode != ErrorCode.ERROR_UPLOADPHOTO_SUCCESS) return null;
                        #endregion 裁剪
                        encodeImagePaths[k++] = encodeImagePath;

                    }//for  
                     #region   GetExif

                    // EXIF is read from the decoded source, not from the thumbnails. Re-encoding
                    // through GDI+ does not copy these property items to the output files.
                    // libgdiplus keeps no property items for an image read from a stream, so the
                    // source file is read again by name for them.
                    if(exif !=null)
                        using (Image exifImage = Image.FromFile(sourceImagePath))
                            exif =GetExif(exifImage);
                    #endregion

                }
                #endregion
                #region Catch  
                catch (FileNotFoundException)
                {
                    // This handler is reached only because it comes before the IOException catch,
                    // from which FileNotFoundException derives.
                    errorCode = ErrorCode.ERROR_UPLOADPHOTO_FILEIOERROR;
                    return null;//文件未找到
                }
                catch (IOException)
                {
                    errorCode = ErrorCode.ERROR_UPLOADPHOTO_NOTIMAGE;
                    return null;//IO错误
                }
                catch (Exception)
                {
                    errorCode = ErrorCode.ERROR_UPLOADPHOTO_UNKONWERROR;
                    return null;
                }
                #endregion Catch
            }//try
            finally
            {
                // Runs on every exit, including the early returns inside the try, so the stream
                // and the decoded image are released whichever path is taken.
                if (sourceFileStream != null)
                {
                    sourceFileStream.Close();
                }
                if (sourceImage != null)
                {
                    sourceImage.Dispose();
                }
            }
            return encodeImagePaths;
        }
        /// <summary>
        /// Scales the whole source into a new bitmap of the given size and pixel format,
        /// centre-crops the 75x75 square case, watermarks the final-size bitmap and saves it with
        /// the shared codec. Exceptions from drawing or saving become error codes. The passed Image
        /// stays owned by the caller.
        /// </summary>
        private static ErrorCode ToThumbnailImages(Image image, String thumbnailImagePath, int thumbnailImageWidth, int thumbnailImageHeight, String mimeType, long encodeQuality, bool isSmallest, WaterMarkParam waterMarkParam, PixelFormat pixelFormat, ImageCodecInfo imageCodeInfo,bool waterMarkWidthLimit)
        {
            int sourceImageWidth = image.Width;
            int sourceImageHeight = image.Height;
            Image tmpImage = null;
            Image thumbnailImage = null;
            Graphics graphic = null;
            try
            {
                #region 生成并保存缩略图
                thumbnailImage = new Bitmap(thumbnailImageWidth, thumbnailImageHeight, pixelFormat);
                graphic = Graphics.FromImage(thumbnailImage);
                // Clearing to white first means transparent or partly transparent source pixels
                // are composited over white.
                graphic.Clear(Color.White);
                graphic.SmoothingMode = SmoothingMode.HighQuality;
                graphic.CompositingQuality = CompositingQuality.HighQuality;
                graphic.InterpolationMode = InterpolationMode.High;
                // DrawImage stretches the full source to this rectangle; the aspect ratio is kept
                // only because the caller already chose matching dimensions.
                graphic.DrawImage(image, new Rectangle(0, 0, thumbnailImageWidth, thumbnailImageHeight));

                if (isSmallest == true)
                {
                    // The crop applies only when one side is exactly 75 and the other is larger,
                    // which is what GetWidthAndHeight returns for a source larger than the 75x75
                    // box. A source already within 75x75 is left uncropped.
                    if ((thumbnailImageWidth == 75 && thumbnailImageHeight > 75) || (thumbnailImageWidth > 75 && thumbnailImageHeight == 75))
                    {
                        int startPointX, startPointY;
                        if (thumbnailImageWidth > thumbnailImageHeight)
                        {
                            // Example: a 150x75 render gives startPointX = (150 - 75) / 2 = 37,
                            // keeping columns 37 to 111.
                            startPointX = (thumbnailImageWidth - 75) / 2;
                            startPointY = 0;
                        }
                        else
                        {
                            startPointX = 0;
                            startPointY = (thumbnailImageHeight - 75) / 2;
                        }
                        tmpImage = (thumbnailImage as Bitmap).Clone(new Rectangle(startPointX, startPointY, 75, 75), pixelFormat);
                        // The uncropped bitmap and its Graphics are replaced, so the watermark
                        // below is drawn on the 75x75 image and the finally block disposes the
                        // clone.
                        thumbnailImage.Dispose();
                        thumbnailImage = tmpImage;
                        graphic.Dispose();
                        graphic = Graphics.FromImage(thumbnailImage);
                        thumbnailImageWidth = 75;
                        thumbnailImageHeight = 75;
                    }
                }
                // GIF sources get no watermark, even though they are re-encoded as JPEG or PNG.
                if (mimeType != "image/gif" && waterMarkParam != null)
                {
                    if (waterMarkParam.WatermarkType == WATERMARKTYPE.WATERMARK_TEXT)
                    {

                        PhoebeGlobalImage.AddWaterMarkText(graphic, waterMarkParam.WordOrPicPath, thumbnailImageWidth, thumbnailImageHeight,waterMarkWidthLimit);
                    }
                    else if (waterMarkParam.WatermarkType == WATERMARKTYPE.WATERMARK_IMAGE)
                    {
                        PhoebeGlobalImage.AddWatermarkImage(graphic, waterMarkParam.WordOrPicPath, thumbnailImageWidth, thumbnailImageHeight);
                    }
                }
                SaveImage(thumbnailImage, thumbnailImagePath, imageCodeInfo, encodeQuality);
                #endregion
            }
            catch (ExternalException)
            {  //gdi+没有运行
                return ErrorCode.ERROR_UPLOADPHOTO_DEFAULT;
            }
            catch (Exception)
            {
                return ErrorCode.ERROR_UPLOADPHOTO_UNKONWERROR;
            }
            finally
            {
                if (thumbnailImage != null)
                {
                    thumbnailImage.Dispose();
                }

                if (graphic != null)
                {
                    graphic.Dispose();
                }
            }
            return ErrorCode.ERROR_UPLOADPHOTO_SUCCESS;
        }
        #region   GetExif

        /// <summary>
        /// Builds a string of Key:'value', pairs for nine EXIF fields; any field not filled from a
        /// matching tag keeps ''. Returns an empty string when none of the recognised tags is
        /// found.
        /// </summary>
        private static String GetExif(Image image)
        {
            String  exifStr=null;
            String exifValue;
            PropertyItem[] myPropertyItems = image.PropertyItems;
            Dictionary<String, String> dict = new Dictionary<String, String>();
            dict["Make:"] = "'',";
            dict["Model:"] = "'',";
            dict["DateTimeOriginal:"] = "'',";
            dict["ISOSpeedRatings:"] = "'',";
            dict["FNumber:"] = "'',";
            dict["ExposureTime:"] = "'',";
            dict["FocalLength:"] = "'',";
            dict["ExposureBiasValue:"] = "'',";
            dict["MaxApertureValue:"] = "'',";//光圈最大值 APEX值
            bool hasExif=false;
            foreach (PropertyItem pItem in myPropertyItems)
            {
                // Type holds the TIFF/EXIF type code, and each tag is matched only under the type
                // checked here; the same tag id stored with a different type is ignored.
                if (pItem.Type == 2)
                {//2,ASCII,长度为字节数，以空字符结尾
                    exifValue = GetValueOfType2(pItem.Value);
                    if (pItem.Id == 0x010F)
                    {//271制造商                     
                        dict["Make:"] = "'" + exifValue + "',";
                        hasExif = true;
                    }
                    else if (pItem.Id == 0x0110)
                    {//272machine model
                        dict["Model:"] = "'" + exifValue + "',";
                        hasExif = true;
                    }
                    else if (pItem.Id == 0x9003)
                    {//原始图像数据生成的日期和时间
                        dict["DateTimeOriginal:"] = "'" + exifValue + "',";
                        hasExif = true;
                    }
                }
                else if (pItem.Type == 3)
                {//3, unsigned short,1*n个字节的unsigned int16
                    exifValue = GetValueOfType3(pItem.Value);
                    if (pItem.Id == 0x8827)
                    {//34855 ISOSpeedRatings
                        dict["ISOSpeedRatings:"] = "'" + exifValue + "',";
                        hasExif = true;
                    }
                }
                else if (pItem.Type == 5)
                {//5, 无符号有理数，每个数8个字节，2*32位无符号整数，第一个是分子，第二个是分母
                    if (pItem.Id == 0x829D)
                    {//光圈
                        // Example: an FNumber of 28/10 gives "F2.8".
                        exifValue = "F" + GetValueOfType5Decimal(pItem.Value);
                        dict["FNumber:"] = "'" + exifValue + "',";
                        hasExif = true;
                    }
                    else if (pItem.Id == 0x829A)
                    {//曝光时间
                        // Example: 10/1000 is reduced to "1/100 sec".
                        exifValue = GetValueOfType5UIntFraction(pItem.Value) + " sec";
                        dict["ExposureTime:"] = "'" + exifValue + "',";
                        hasExif = true;
                    }
                    else if (pItem.Id == 0x920A)
                    {//焦距
                        // Example: 50/1 gives "50.0 mm".
                        exifValue = GetValueOfType5Decimal(pItem.Value) + " mm";
                        dict["FocalLength:"] = "'" + exifValue + "',";
                        hasExif = true;
                    }
                }
                else if (pItem.Type == 10 && pItem.Id == 0x9204)
                {//10, 有符号有理数，每个数8个字节，2 * 32位有符号整数，第一个是分子，第二个是分母
                    //曝光偏差APEX
                    exifValue = GetValueOfType5IntFraction(pItem.Value) + " EV";
                    dict["ExposureBiasValue:"] = "'" + exifValue + "',";
                    hasExif = true;
                }//type if
            }//foreach
            // exifStr starts as null, which string concatenation treats as empty, so the first +=
            // yields just the first pair.
            if (hasExif == true)
            {
                foreach (KeyValuePair<String, String> pair in dict)
                {
                    exifStr += pair.Key + pair.Value;
                }
            }
            else
            {
                exifStr = "";
            }
            return exifStr;
        }

        public static String GetValueOfType2(byte[] b)
        {
            // The last byte is dropped as the NUL terminator that ends EXIF ASCII values. An empty
            // array gives "".
            return System.Text.Encoding.ASCII.GetString(b).Substring(0, Math.Max(b.Length - 1, 0)).Trim();
        }
        /// <summary>
        /// Reads one EXIF SHORT as little-endian: bytes {0x90, 0x01} give 0x0190 = 400. Any length
        /// other than 2 bytes returns "unknow".
        /// </summary>
        private static String GetValueOfType3(byte[] b)
        {
            if (b.Length != 2)
            {
                return "unknow";
            }
            return Convert.ToUInt16((b[1] << 8) | b[0]).ToString();
        }

        /// <summary>
        /// Reads a RATIONAL as two little-endian 32-bit values, numerator first. It then strips
        /// trailing zeros shared by both while each is at least 10: 10/1000 becomes 1/100, while
        /// 15/1000 stays as it is because 15 is not divisible by 10.
        /// </summary>
        private static String GetValueOfType5UIntFraction(byte[] b)
        {
            if (b.Length != 8)
            {
                return "unknow";
            }
            uint den = Convert.ToUInt32((b[7] << 24) | (b[6] << 16) | (b[5] << 8) | b[4]);
            uint num = Convert.ToUInt32((b[3] << 24) | (b[2] << 16) | (b[1] << 8) | b[0]);

            // The division happens only after the check passes, so reduction stops at the first
            // step where either value has a non-zero last digit.
            for (; (num >= 10) && (den >= 10); num /= 10, den /= 10)
            {
                if ((num != (num / 10 * 10)) || (den != (den / 10 * 10)))
                {
                    break;
                }
            }


            return num.ToString() + "/" + den.ToString();
        }

        /// <summary>
        /// Same byte layout read as signed values for SRATIONAL, with no reduction. A zero
        /// numerator gives "0" whatever the denominator, and -1/3 gives "-1/3".
        /// </summary>
        private static String GetValueOfType5IntFraction(byte[] b)
        {
            if (b.Length != 8)
            {
                return "unknow";
            }
            int den = Convert.ToInt32((b[7] << 24) | (b[6] << 16) | (b[5] << 8) | b[4]);
            int num = Convert.ToInt32((b[3] << 24) | (b[2] << 16) | (b[1] << 8) | b[0]);
            if (num == 0)
            {
                return "0";
            }
            return num.ToString() + "/" + den.ToString();
        }

        /// <summary>
        /// Divides in double and formats with one decimal through the current culture, so the
        /// decimal separator depends on the thread culture.
        /// </summary>
        private static String GetValueOfType5Decimal(byte[] b)
        {
            if (b.Length != 8)
            {
                return "unknow";
            }
            uint den = Convert.ToUInt32((b[7] << 24) | (b[6] << 16) | (b[5] << 8) | b[4]);
            uint num = Convert.ToUInt32((b[3] << 24) | (b[2] << 16) | (b[1] << 8) | b[0]);
            return (((double)num / den).ToString("0.0"));
        }

        #endregion

        #endregion 一键生成多尺寸缩略图

        #region 生成单一的缩略图

        /// <summary>
        /// 判断缩略图大小是否符合限制要求
        /// </summary>
        /// <param name="imagePath">缩略图路径</param>
        /// <param name="width">缩略图宽度</param>
        /// <param name="height">缩略图高度</param>
        /// <returns>符合尺寸限制，返回ERROR_UPLOADPHOTO_SUCCESS；不符合尺寸限制，返回ERROR_UPLOADPHOTO_OVERSIZE</returns>
        public static ErrorCode AccordWithSizeLimit(String imagePath, int width, int height)
        {
            try
            {
                // FileInfo itself does not fail for a missing file; reading Length does, with
                // FileNotFoundException, which maps to ERROR_UPLOADPHOTO_FILEIOERROR.
                FileInfo imageFileInfo = new FileInfo(imagePath);
                // The per-size limits apply only when width and height match one of the four
                // squares exactly; 0, 0 or any other size is checked only against OfSizeLimit.
                // Example: a 250000-byte file passes at 240x240 but is oversize at 130x130.
                if ((width == 750 && height == 750 && imageFileInfo.Length > MediumThumbnailSizeLimit) ||
                    (width == 240 && height == 240 && imageFileInfo.Length > SmallThumbnailSizeLimit) ||
                    (width == 130 && height == 130 && imageFileInfo.Length > TinyThumbnailSizeLimit) ||
                    (width == 75 && height == 75 && imageFileInfo.Length > SquareThumbnailSizeLimit))
                {
                    return ErrorCode.ERROR_UPLOADPHOTO_OVERSIZE;
                }
                else if (imageFileInfo.Length > OfSizeLimit)
                {
                    return ErrorCode.ERROR_UPLOADPHOTO_OVERSIZE;
                }
                return ErrorCode.ERROR_UPLOADPHOTO_SUCCESS;
            }
            catch (FileNotFoundException)
            {
                return ErrorCode.ERROR_UPLOADPHOTO_FILEIOERROR;
            }
            catch (Exception)
            {
                return ErrorCode.ERROR_UPLOADPHOTO_UNKONWERROR;
            }


        }

        /// <summary>
        /// 计算缩略图尺寸
        /// </summary>
        public static void GetWidthAndHeight(ref int width, ref int height, int standardWidth, int standartHeight)
        {

            // Sizes already inside the box are returned unchanged.
            if (width <= standardWidth && height <= standartHeight)
            {
                return;
            }
            else
            {
                // For the 75x75 box, the scale comes from the smaller of the two ratios, so one
                // side becomes 75 and the other covers the square. Every other box uses the larger
                // ratio, so the result fits inside it.
                if ((standardWidth == 75 && standartHeight == 75))//按短边裁剪
                {
                    if ((float)width / standardWidth < (float)height / standartHeight)
                    {
                        height = (int)(((float)standardWidth / width) * height);
                        if (height == 0)
                            height = 1;
                        width = standardWidth;
                        return;
                    }
                    else
                    {
                        width = (int)(((float)standartHeight / height) * width);
                        if (width == 0)
                            width = 1;
                        height = standartHeight;
                        return;
                    }
                }
                else
                {
                    if ((float)width / standardWidth > (float)height / standartHeight)
                    {
                        // Results are truncated toward zero and clamped to at least 1. Example:
                        // 4000x20 fitted into 240x240 gives height (240/4000)*20 = 1.2, truncated
                        // to 1, and width 240.
                        height = (int)(((float)standardWidth / width) * height);
                        if (height == 0)
                            height = 1;
                        width = standardWidth;
                        return;
                    }
                    else
                    {
                        width = (int)(((float)standartHeight / height) * width);
                        if (width == 0)
                            width = 1;
                        height = standartHeight;
                        return;
                    }

                }
            }

        }

        /// <summary>
        /// 根据MimeType获取ImageCodecInfo
        /// </summary>
        /// <param name="mimeType">MimeType</param>
        /// <returns>ImageCodecInfo</returns>
        private static ImageCodecInfo GetCodecInfo(String mimeType)
        {
            // Linear search by exact MIME string; returns null when no installed encoder matches.
            foreach (ImageCodecInfo imageCodecInfo in CodecInfo)
            {//循环遍历现有图像格式
                if (imageCodecInfo.MimeType == mimeType)
                {
                    return imageCodecInfo;
                }
            }
            return null;
        }

        #region /*封装的函数*/
        #region 将BMP格式文件转换为JPG格式文件
        /// <summary>
        /// 将BMP格式文件转换为JPG格式文件
        /// </summary>
        /// <param name="sourceImageFullName">原始路径（包含文件名）</param>
        /// <param name="bmpImageDirectoryName">转换后（目的）路径</param>
        /// <returns>转换后的文件路径，为空则发生异常</returns>
        public static String ChangeToBmp(String sourceImageFullName, String bmpImageDirectoryName)
        {
            Image bitmapSourceImage = null;
            String newImagePath;
            try
            {
                //判断文件名是否已经存在
                int pos1 = sourceImageFullName.LastIndexOf("\\") + 1;
                int pos2 = sourceImageFullName.LastIndexOf(".") - 1;
                String imageName = sourceImageFullName.Substring(pos1, pos2 - pos1 + 1);
                // bmpImageDirectoryName is prepended as-is, so it must end with a separator.
                newImagePath = bmpImageDirectoryName + imageName + ".jpg";

                // "_01" is appended repeatedly until the path is free: photo.jpg, then
                // photo_01.jpg, then photo_01_01.jpg, and so on.
                while (File.Exists(newImagePath))
                {
                    imageName = imageName + "_01";
                    newImagePath = bmpImageDirectoryName + imageName + ".jpg";
                }//while
                // The source is decoded by file name and saved with the default JPEG encoder
                // settings, whatever its original format. Any exception yields null, and the
                // finally block disposes the image either way.
                bitmapSourceImage = Image.FromFile(sourceImageFullName);
                bitmapSourceImage.Save(newImagePath, ImageFormat.Jpeg);
            }//try
            catch (Exception)
            {
                return null;
            }//catch
            finally
            {
                if (bitmapSourceImage != null)
                {
                    bitmapSourceImage.Dispose();
                    bitmapSourceImage = null;
                }//if
            }//finally
            return newImagePath;
        }//funciton
        #endregion
        #endregion

        #endregion 生成单一的尺寸

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// 获取原始Image的图像格式
        /// </summary>
        /// <param name="image">原始Image</param>
        /// <returns>图像格式</returns>
        private static String GetImageFormat(Image image)
        {
            // RawFormat reflects the decoded file's container type, not its pixel format. Anything
            // but these four yields null, which EncodeThumbnailImages reports as a parameter
            // error.
            if (image.RawFormat.Equals(ImageFormat.Jpeg))
            {
                return "image/jpeg";
            }
            else if (image.RawFormat.Equals(ImageFormat.Png))
            {
                return "image/png";
            }
            else if (image.RawFormat.Equals(ImageFormat.Gif))
            {
                return "image/gif";
            }
            else if (image.RawFormat.Equals(ImageFormat.Bmp))
            {
                return "image/bmp";
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 保存Image
        /// </summary>
        /// <param name="image">Image</param>
        /// <param name="savePath">保存路径</param>
        /// <param name="ici">MimeType信息</param>
        /// <param name="encodeQuality">图像质量</param>
        private static void SaveImage(Image image, String savePath, ImageCodecInfo ici, long encodeQuality)
        {
            // A single Quality parameter is passed to whichever encoder ici is;
            // EncodeThumbnailImages always supplies 95.
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] =
            new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, encodeQuality);
            image.Save(savePath, ici, parameters);
            if (parameters != null)
            {
                parameters.Dispose();
            }
        }
        #endregion Private Methods
    }
}
