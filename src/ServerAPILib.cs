/*
 * Builds outgoing RequestData objects for an album, print and picture-browsing service, and turns
 * the matching ResponseData back into status and result objects. Encoders set the HTTP method, the
 * host path and the Authorization header. They add body parts: XML parsed from fixed templates,
 * gbk-encoded multipart form parts, or URL-encoded print data. Upload encoders have
 * ToThumbnailImage write resized copies, hash them with MD5 and drop file parts the server is told
 * to match by hash. Decoders unzip and decode the body, check the first <code> through
 * GetGlobalError, then read their own fields; list decoders run returned script through one shared
 * JScript engine.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Xml;
using System.Web;
using System.Runtime.InteropServices;

using Com.Zenvalor.Phoebe.NetLink;

using Com.Zenvalor.Phoebe.PhoebeGlobal;

using System.IO.Compression;
using Microsoft.JScript;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    /// <summary>
    /// Every member is static, and no per-request state is kept between calls; the only shared
    /// mutable object is the JScript engine in _engine. Some encoders receive an existing
    /// RequestData: they report failures through its CallbackFunc and return false. The encoders
    /// that build a new RequestData return it without any try block, so their exceptions reach the
    /// caller directly.
    /// </summary>
    public static class ServerAPILib
    {
        // 帐相关的操作的URL
        private const string m_sUrl = "photo.example/papi/";

        // 相册上传相关使用的HostName，不经过统一的代理处理
        private const string m_sUploadUrl = "upload.photo.example/";

        /// <summary>
        /// Host of the print service; the print, order, product-check, anonymous-user and
        /// single-photo upload encoders append their action paths and query strings to it.
        /// </summary>
        private const string m_sYXPUrl = "print.example/";

        // 源代码
        private const string m_sSource = "phoebe-1.0";
        /// <summary>
        /// Host used only by EncodePostUserMessage, which appends the caller's path to it
        /// unchanged.
        /// </summary>
        private const string m_sLogURL = "ephoto.example/";

        /// <summary>
        /// Host for the album list request and for the static picture group pages built by the two
        /// PPAppmt encoders.
        /// </summary>
        private const string m_sPPURL = "pp.blog.example/";

        /// <summary>
        /// Turns every escaped &lt; and &gt; in a serialized document back into raw characters
        /// across the whole string, not only inside CDATA. A '&lt;' typed into a text node such as
        /// a password therefore also goes out unescaped. Ampersand escapes are left as they are.
        /// Callers apply it to OuterXml just before UTF-8 encoding.
        /// </summary>
        private static string XmlReplace(string sXml)
        {
            sXml = sXml.Replace("&lt;", "<");
            sXml = sXml.Replace("&gt;", ">");

            return sXml;
        }

        /// <summary>
        /// Worked example: "a]]&gt;b" becomes "&lt;![CDATA[a]]]]&gt;&lt;![CDATA[&gt;b]]&gt;", which
        /// an XML parser reads back as a]]&gt;b. A null text gives an empty section, because
        /// concatenating null adds nothing. Callers assign the result to InnerXml, so the markup is
        /// parsed into a CDATA node rather than escaped as text.
        /// </summary>
        private static string CDataXml(string sText)
        {
            // A "]]>" in the text would end the section early, so it is split across two sections.
            return ("<![CDATA[" + sText).Replace("]]>", "]]]]><![CDATA[>") + "]]>";
        }


        /// <summary>
        /// Reads the stream to its end into buffer, in chunks of at most 100 bytes, and returns how
        /// many bytes were stored; bytes past that count are leftover. The buffer is passed by ref
        /// because it may be replaced by a larger array. Callers must therefore use their own
        /// variable after the call and copy only the first returned count of bytes.
        /// </summary>
        private static int ReadAllBytesFromStream(Stream stream, ref byte[] buffer)
        {
            // Use this method is used to read all bytes from a stream.
            int offset = 0;
            // totalCount always equals offset, since both grow by the size of each read.
            int totalCount = 0;
            while (true)
            {
                // Doubles the array before a read could run past its end. Worked example: with the
                // 102400-byte buffer used by GetXmlDocument, once offset reaches 102301 the sum
                // 102401 exceeds the length. The buffer then grows to 204800 bytes, and
                // Array.Resize keeps the data already read.
                if (offset + 100 > buffer.Length)
                {
                    Array.Resize(ref buffer, buffer.Length * 2);
                }
                // Read may return fewer than 100 bytes at any time. Only a return of 0 marks the
                // end of the stream, so short reads simply continue the loop.
                int bytesRead = stream.Read(buffer, offset, 100);
                if (bytesRead == 0)
                {
                    break;
                }
                offset += bytesRead;
                totalCount += bytesRead;
            }
            return totalCount;
        }

        /// <summary>
        /// Hashes the whole file with MD5 and returns lowercase hex text. Any failure, such as a
        /// missing or locked file, returns null instead of throwing. Upload encoders put the result
        /// straight into an md5 form field, where a null becomes an empty value through string
        /// concatenation.
        /// </summary>
        private static string GetPhotoMd5(string imagePath)
        {
            FileStream fs = null;
            string photoMd5;
            try
            {
                // FileShare.Read lets other readers keep the file open while it is being hashed.
                fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read, FileShare.Read);

                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(fs);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // The "x2" format pads each byte to two lowercase digits, so byte 10 becomes
                    // "0a" and every 16-byte hash becomes exactly 32 characters.
                    sb.Append(retVal[i].ToString("x2"));
                }
                photoMd5 = sb.ToString();
            }
            catch (Exception)
            {
                // Returning from the catch still runs the finally block, so the stream is closed
                // on failure as well.
                return null;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return photoMd5;
        }

        /// <summary>
        /// Creates a new request that posts the given hashes as one comma-separated UTF-8 body to
        /// the anonymous md5exist path of the upload host, with no Authorization header. Worked
        /// example: hashes a, b and c produce the body "a,b,c". With an empty list md5s stays null,
        /// and Encoding.UTF8.GetBytes throws ArgumentNullException on null, so callers need to pass
        /// at least one hash.
        /// </summary>
        public static RequestData EncodeCheckMd5Exsit(Guid clGuid, Callback clCallback, List<string> md5List)
        {
            RequestData  clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUploadUrl + "anony/md5exist";
            string md5s = null;
            for (int i = 0; i < md5List.Count; i++)
            {
                // The first hash is appended to the null string, which C# concatenation treats as
                // empty; every later hash gets a leading comma.
                if (i == 0)
                {
                    md5s += md5List[i];
                }
                else
                {
                    md5s += "," + md5List[i];
                }
            }
            // The hashes go out as a bare body, with no form field name and no content type set
            // here.
            clRequestData.RequestDataTexts.Add(Encoding.UTF8.GetBytes(md5s));

            // UsingFile stays false for requests without file parts; the upload encoders that
            // attach files set it to true.
            clRequestData.UsingFile = false;

            return clRequestData;
        }

        /// <summary>
        /// Fills the caller's RequestData with a URL-encoded form post of the print data, carried
        /// as the single field xml. The token is sent as the raw Authorization value, without the
        /// token="..." wrapper the album requests use. The user name appears as both the u and the
        /// h query value. Any exception is reported through the callback as
        /// PhoebeEncodeMessageFailed, and the method returns false.
        /// </summary>
        public static bool EncodeSendPrintPhotoInfo(RequestData clRequestData, string sUserName, string sToken, string sSendData)
        {
            try
            {
                // HttpUtility.UrlEncode writes spaces as '+' and encodes a literal '+' as "%2b",
                // so the following Replace only rewrites plus signs that came from spaces. Worked
                // example: "a b+c" becomes "a+b%2bc" and then "a%20b%2bc".
                sSendData = "xml=" + System.Web.HttpUtility.UrlEncode(sSendData);
                sSendData = sSendData.Replace("+", "%20");
                clRequestData.httpHead.HTTPMethod = "POST";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "printapi.do?action=addProducts090813&u=" + sUserName + "&h=" + sUserName;
                clRequestData.httpHead.HTTPAuthorization = sToken;

                // After URL-encoding the text is plain ASCII, so encoding it as UTF-8 yields the
                // same bytes.
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.UTF8.GetBytes(sSendData));

                clRequestData.UsingFile = false;
                // The form content type matches the xml=... body built above.
                clRequestData.httpHead.HTTPContentType = "application/x-www-form-urlencoded";
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same body and form encoding as EncodeSendPrintPhotoInfo. The query names the fixed
        /// h=yxpuser account with no u value. The Authorization header carries the given anonymous
        /// id as anony="...", inserted between the quotes without escaping.
        /// </summary>
        public static bool EncodeAnonymouesSendPrintPhotoInfo(RequestData clRequestData, string sAnonymouesUser, string sSendData)
        {
            try
            {
                sSendData = "xml=" + System.Web.HttpUtility.UrlEncode(sSendData);
                sSendData = sSendData.Replace("+", "%20");
                clRequestData.httpHead.HTTPMethod = "POST";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "printapi.do?action=addProducts090813&h=yxpuser";
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.UTF8.GetBytes(sSendData));

                clRequestData.UsingFile = false;
                clRequestData.httpHead.HTTPContentType = "application/x-www-form-urlencoded";
                clRequestData.httpHead.HTTPAuthorization = "anony=\"" + sAnonymouesUser + "\"";
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Prepares a GET for order status. User name, host account and pPhoto are placed in the
        /// query string as given, without URL-encoding, so callers must pass values already fit for
        /// a URL. No body is added, yet the form content type is still set, and the token goes out
        /// as the raw Authorization value.
        /// </summary>
        public static bool EncodeGetOrderStatus(RequestData clRequestData, string sUserName, string sToken, string pPhoto)
        {
            try
            {
                clRequestData.httpHead.HTTPMethod = "GET";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "printapi.do?action=getOrders090813&u=" + sUserName + "&h=" + sUserName + "&pphoto=" + pPhoto;
                clRequestData.httpHead.HTTPAuthorization = sToken;
                clRequestData.UsingFile = false;
                clRequestData.httpHead.HTTPContentType = "application/x-www-form-urlencoded";
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anonymous form of EncodeGetOrderStatus. h=yxpuser replaces the user values and the
        /// Authorization header carries anony="id" instead of the token. pPhoto is appended
        /// unescaped.
        /// </summary>
        public static bool EncodeAnonymouesGetOrderStatus(RequestData clRequestData, string sAnonymouesUser, string pPhoto)
        {
            try
            {
                clRequestData.httpHead.HTTPMethod = "GET";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "printapi.do?action=getOrders090813&h=yxpuser&pphoto=" + pPhoto;
                clRequestData.UsingFile = false;
                clRequestData.httpHead.HTTPContentType = "application/x-www-form-urlencoded";
                clRequestData.httpHead.HTTPAuthorization = "anony=\"" + sAnonymouesUser + "\"";
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same shape as EncodeGetOrderStatus except for the checkProducts action. GetXmlDocument
        /// strips the first &lt;desc&gt; element from any reply tagged with TransType.CheckProducts
        /// before parsing it.
        /// </summary>
        public static bool EncodeCheckProducts(RequestData clRequestData, string sUserName, string sToken, string pPhoto)
        {
            try
            {
                clRequestData.httpHead.HTTPMethod = "GET";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "printapi.do?action=checkProducts&u=" + sUserName + "&h=" + sUserName + "&pphoto=" + pPhoto;
                clRequestData.httpHead.HTTPAuthorization = sToken;
                clRequestData.UsingFile = false;
                clRequestData.httpHead.HTTPContentType = "application/x-www-form-urlencoded";
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anonymous form of EncodeCheckProducts: h=yxpuser and an anony="id" Authorization header
        /// take the place of the user and token.
        /// </summary>
        public static bool EncodeAnonymouesCheckProducts(RequestData clRequestData, string sAnonymouesUser, string pPhoto)
        {
            try
            {
                clRequestData.httpHead.HTTPMethod = "GET";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "printapi.do?action=checkProducts&h=yxpuser&pphoto=" + pPhoto;
                clRequestData.UsingFile = false;
                clRequestData.httpHead.HTTPContentType = "application/x-www-form-urlencoded";
                clRequestData.httpHead.HTTPAuthorization = "anony=\"" + sAnonymouesUser + "\"";
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns the single selected image in RequestDataFiles[0] into a multipart upload of up to
        /// five files: of plus the mf, sf, tf and qf copies, each paired with an md5 text field.
        /// ToThumbnailImage writes the copies into the temp folder under the application data path.
        /// The method then adds gbk text parts, sets the upload path, and finally drops file parts
        /// that the md5notupload field names. Resizer errors are reported with the resizer's own
        /// code, and any later exception as PhoebeEncodeMessageFailed; both return false.
        /// </summary>
        public static bool EncodeUploadPhoto(RequestData clRequestData, string sUserName, string sToken, bool IsSynUpload,
                                             bool IsQuickUpload, WaterMarkParam waterMarkParam)
        {
            string[] encodeFiles = null;
            EncodeSize[] encodeSize = null;

            int TempIndex = 0;
            // threeFile is passed on to the resizer and also decides, together with IsQuickUpload,
            // whether of is replaced by encodeFiles[0].
            bool threeFile = false;

            // Keeps the original path, because RequestDataFiles[0].FileName may be replaced by a
            // resized copy below and photodesc must still use the name of the file the caller
            // gave.
            string strFile = clRequestData.RequestDataFiles[0].FileName;

            // && binds tighter than ||, so this reads as (Width and Height both set) or (not a
            // quick upload, extension not exactly ".gif", and a watermark given). The extension
            // test is case-sensitive, so "a.GIF" counts as not gif. In this case one extra first
            // size is requested.
            if (clRequestData.Width != 0 && clRequestData.Height != 0 || (!IsQuickUpload && Path.GetExtension(clRequestData.RequestDataFiles[0].FileName) != ".gif" && waterMarkParam != null))
            {
                threeFile = true;
                // TempIndex shifts the mf, sf, tf and qf lookups by one slot, past encodeFiles[0],
                // which this branch sends as the of file.
                TempIndex = 1;
                encodeFiles = new string[5];
                encodeSize = new EncodeSize[5];
                // Entry 0 carries the caller's size; the remaining entries are the fixed pairs
                // 750, 240, 130 and 75, the same four that the other branch requests.
                encodeSize[0].width = clRequestData.Width;
                encodeSize[0].height = clRequestData.Height;
                encodeSize[1].width = 750;
                encodeSize[1].height = 750;
                encodeSize[2].width = 240;
                encodeSize[2].height = 240;
                encodeSize[3].width = 130;
                encodeSize[3].height = 130;
                encodeSize[4].width = 75;
                encodeSize[4].height = 75;
            }
            else
            {
                // Without the extra first size only four copies are requested and TempIndex stays
                // 0. Unless this is a quick upload, the caller's original file stays in
                // RequestDataFiles[0] as the of part.
                encodeFiles = new string[4];
                encodeSize = new EncodeSize[4];
                encodeSize[0].width = 750;
                encodeSize[0].height = 750;
                encodeSize[1].width = 240;
                encodeSize[1].height = 240;
                encodeSize[2].width = 130;
                encodeSize[2].height = 130;
                encodeSize[3].width = 75;
                encodeSize[3].height = 75;
                // Outside quick uploads the untouched original may be sent, so its size is checked
                // first with zero width and height. Any code other than PhoebeEncodeFileSuccess
                // goes to the error callback, and the method returns before anything is added to
                // the request.
                if (!IsQuickUpload)
                {
                    ErrorCode result = ToThumbnailImage.AccordWithSizeLimit(clRequestData.RequestDataFiles[0].FileName, 0, 0);
                    if (result != ErrorCode.PhoebeEncodeFileSuccess)
                    {
                        clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, result, clRequestData);
                        return false;
                    }
                }
            }

            // ow and oh fill the wh field of normal uploads, while qurl_width and qurl_height fill
            // it for quick uploads. exifInfo is filled through ref and later sent as the exif
            // field.
            int ow, oh, qurl_width, qurl_height;
            string exifInfo = "";
            ErrorCode errorCode = ErrorCode.PhoebeEncodeFileSuccess;
            // On failure the resizer returns null and sets errorCode; at that point no form part
            // has been added to the request yet.
            encodeFiles = ToThumbnailImage.EncodeThumbnailImages(clRequestData.guid, clRequestData.RequestDataFiles[0].FileName,
                                                             PhoebeGlobalUtil.GetAppDataPath() + "\\temp\\", encodeSize,
                                                             out ow, out oh, out qurl_width,
                                                             out qurl_height, out errorCode, threeFile, waterMarkParam, false, ref exifInfo);

            // The resizer's errorCode is passed to the callback unchanged, not replaced with
            // PhoebeEncodeMessageFailed.
            if (encodeFiles == null)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, errorCode, clRequestData);
                return false;
            }

            try
            {
                string formHead;
                // Each text part holds its Content-Disposition header, a blank line and the value,
                // all encoded with gbk. aid is taken from the request object.
                formHead = "Content-Disposition: form-data; name=\"aid\"\r\n\r\n" + clRequestData.aid.ToString();
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // Both threeFile and quick uploads send encodeFiles[0] as the of file; otherwise
                // the caller's original path stays in place.
                if (threeFile || IsQuickUpload)
                {
                    clRequestData.RequestDataFiles[0].FileName = encodeFiles[0];
                }
                // Worked example for wh: a normal upload whose resizer reports 4000 by 3000 sends
                // "4000;3000", while a quick upload sends the qurl pair instead.
                if (!IsQuickUpload)
                {
                    formHead = "Content-Disposition: form-data; name=\"wh\"\r\n\r\n" + ow.ToString() + ";" + oh.ToString();
                    clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));
                }
                else
                {
                    formHead = "Content-Disposition: form-data; name=\"wh\"\r\n\r\n" + qurl_width.ToString() + ";" + qurl_height.ToString();
                    clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));
                }

                string ofsocketMd5 = null;
                // A hash already stored in OfMd5 is reused; only a null or empty value makes the
                // method hash encodeFiles[0].
                if (clRequestData.OfMd5 != "" && clRequestData.OfMd5 != null)
                {
                    ofsocketMd5 = clRequestData.OfMd5;
                }
                else
                {
                    ofsocketMd5 = GetPhotoMd5(encodeFiles[0]);
                }

                // The of part's header names the path now in RequestDataFiles[0], so after the
                // replacement above it names the resized copy.
                clRequestData.RequestDataFiles[0].ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"of\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");

                // ofmd5 stays in the body even when the of file part is removed at the end.
                formHead = "Content-Disposition: form-data; name=\"ofmd5\"\r\n\r\n" + ofsocketMd5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // mid
                string mf_md5 = null;
                // mf uses slot TempIndex, which pairs with the 750 entry of encodeSize. When that
                // path is the same as the of file, the of hash is reused instead of reading the
                // file again. Reuse is skipped only when the of hash is the empty string, so a
                // null hash is reused as it is.
                if (encodeFiles[TempIndex] == clRequestData.RequestDataFiles[0].FileName && ofsocketMd5 != "")
                {
                    mf_md5 = ofsocketMd5;
                }
                else
                {
                    mf_md5 = GetPhotoMd5(encodeFiles[TempIndex]);
                }
                RequestFile requestFile1 = new RequestFile();
                requestFile1.FileName = encodeFiles[TempIndex];
                // Each derived part puts the of file's path in its filename parameter, not its own
                // path; the bytes sent come from requestFile1.FileName.
                requestFile1.ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"mf\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");
                clRequestData.RequestDataFiles.Add(requestFile1);

                formHead = "Content-Disposition: form-data; name=\"mfmd5\"\r\n\r\n" + mf_md5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // small
                string sf_md5 = null;
                // sf uses slot TempIndex + 1, which pairs with the 240 entry of encodeSize, and
                // follows the same hash reuse rule as mf.
                if (encodeFiles[TempIndex + 1] == clRequestData.RequestDataFiles[0].FileName && ofsocketMd5 != "")
                {
                    sf_md5 = ofsocketMd5;
                }
                else
                {
                    sf_md5 = GetPhotoMd5(encodeFiles[TempIndex + 1]);
                }
                RequestFile requestFile2 = new RequestFile();
                requestFile2.FileName = encodeFiles[TempIndex + 1];
                requestFile2.ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"sf\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");
                clRequestData.RequestDataFiles.Add(requestFile2);

                formHead = "Content-Disposition: form-data; name=\"sfmd5\"\r\n\r\n" + sf_md5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // thumb
                string tf_md5 = null;
                // tf uses slot TempIndex + 2, which pairs with the 130 entry of encodeSize, with
                // the same hash reuse rule.
                if (encodeFiles[TempIndex + 2] == clRequestData.RequestDataFiles[0].FileName && ofsocketMd5 != "")
                {
                    tf_md5 = ofsocketMd5;
                }
                else
                {
                    tf_md5 = GetPhotoMd5(encodeFiles[TempIndex + 2]);
                }
                RequestFile requestFile3 = new RequestFile();
                requestFile3.FileName = encodeFiles[TempIndex + 2];
                requestFile3.ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"tf\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");
                clRequestData.RequestDataFiles.Add(requestFile3);

                formHead = "Content-Disposition: form-data; name=\"tfmd5\"\r\n\r\n" + tf_md5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // qurl
                string qf_md5 = null;
                // qf uses slot TempIndex + 3, which pairs with the 75 entry of encodeSize, with
                // the same hash reuse rule.
                if (encodeFiles[TempIndex + 3] == clRequestData.RequestDataFiles[0].FileName && ofsocketMd5 != "")
                {
                    qf_md5 = ofsocketMd5;
                }
                else
                {
                    qf_md5 = GetPhotoMd5(encodeFiles[TempIndex + 3]);
                }
                RequestFile requestFile4 = new RequestFile();
                requestFile4.FileName = encodeFiles[TempIndex + 3];
                requestFile4.ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"qf\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");
                clRequestData.RequestDataFiles.Add(requestFile4);

                formHead = "Content-Disposition: form-data; name=\"qfmd5\"\r\n\r\n" + qf_md5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));


                // filename2desc is always "true". photodesc carries the original file name without
                // its extension; for example, C:\pics\beach.jpg gives beach.
                formHead = "Content-Disposition: form-data; name=\"filename2desc\"\r\n\r\ntrue";
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                formHead = "Content-Disposition: form-data; name=\"photodesc\"\r\n\r\n" + Path.GetFileNameWithoutExtension(strFile);
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // sitefrom is fixed to phoebe as a form field for every upload.
                formHead = "Content-Disposition: form-data; name=\"sitefrom\"\r\n\r\nphoebe";
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // exif carries whatever text the resizer wrote into exifInfo, or an empty value if
                // it wrote nothing.
                formHead = "Content-Disposition: form-data; name=\"exif\"\r\n\r\n" + exifInfo;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                clRequestData.httpHead.HTTPMethod = "POST";
                // Unlike the print requests, the token here is wrapped as token="...".
                clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";
                clRequestData.httpHead.HTTPHost = m_sUploadUrl + sUserName + "/app/upload?sitefrom=phoebe";
                // UsingFile true marks that RequestDataFiles carries file parts for this request.
                clRequestData.UsingFile = true;

                // Synchronous uploads add the pid part and post to the uploadsync path; all others
                // post to the upload path.
                if (IsSynUpload)
                {
                    formHead = "Content-Disposition: form-data; name=\"pid\"\r\n\r\n" + clRequestData.pid.ToString();
                    clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));
                    clRequestData.httpHead.HTTPHost = m_sUploadUrl + sUserName + "/app/uploadsync";
                }
                else
                {
                    clRequestData.httpHead.HTTPHost = m_sUploadUrl + sUserName + "/app/upload";
                }
                // After the four Add calls the mf part sits at index 1 when the request arrived
                // with one file. If of and mf share a path on a normal upload without SendOf, both
                // are removed and md5notupload lists "of;mf". If they share a path in any other
                // case, only of is removed. If they differ on a normal upload without SendOf, of
                // is removed and md5notupload lists "of". The md5 fields stay in the body in every
                // case.
                if (clRequestData.RequestDataFiles[0].FileName == clRequestData.RequestDataFiles[1].FileName && !IsQuickUpload && !clRequestData.SendOf)
                {
                    //of和mf相同
                    clRequestData.RequestDataFiles.RemoveAt(0);
                    // This second RemoveAt(0) removes mf, which moved to index 0 when the first
                    // call removed of.
                    clRequestData.RequestDataFiles.RemoveAt(0);
                    formHead = "Content-Disposition: form-data; name=\"md5notupload\"\r\n\r\nof;mf";
                    clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));
                }
                else if (clRequestData.RequestDataFiles[0].FileName == clRequestData.RequestDataFiles[1].FileName)
                {
                    //only one md5
                    clRequestData.RequestDataFiles.RemoveAt(0);
                }
                else if (!IsQuickUpload && !clRequestData.SendOf)
                {
                    //of没上传
                    clRequestData.RequestDataFiles.RemoveAt(0);
                    formHead = "Content-Disposition: form-data; name=\"md5notupload\"\r\n\r\nof";
                    clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));
                }
                return true;
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
        }

        /// <summary>
        /// Creates a new request that posts the given photo ids as one comma-separated gbk form
        /// part named photoids to the finishbatch path, tagged with
        /// TransType.DisplayUploadInfoOnBlog. Worked example: ids 11 and 12 give the value "11,12".
        /// An empty list still sends the part with an empty value, because formHead already holds
        /// the header.
        /// </summary>
        public static RequestData EncodeDisplayUploadInfoOnBlog(Guid guid, Callback callback, string sUserName, string sToken, List<Int64>     clPhotoId)
        {
            RequestData requestData = new RequestData(guid, callback);

            requestData.TransportType = TransType.DisplayUploadInfoOnBlog;

            string formHead = "Content-Disposition: form-data; name=\"photoids\"\r\n\r\n";
            for (int i = 0; i < clPhotoId.Count; i++)
            {
                if (i == 0)
                {
                    formHead += clPhotoId[i];
                }
                else
                {
                    formHead += "," + clPhotoId[i];
                }
            }
            requestData.RequestDataTexts.Add(Encoding.GetEncoding("gbk").GetBytes(formHead));

            requestData.httpHead.HTTPHost = m_sUploadUrl + sUserName + "/finishbatch?sitefrom=phoebe";
            requestData.httpHead.HTTPMethod = "POST";
            requestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            // This is the only encoder in the class that sets the multipart/form-data content type
            // itself.
            requestData.httpHead.HTTPContentType = "multipart/form-data";
            return requestData;
        }

        /// <summary>
        /// Prepares an upload of RequestDataFiles[0], unchanged, as the form file file1 to the
        /// print service. Content type and extension come from the file's first two bytes, not from
        /// its name. The raw token is the Authorization value. A failed byte check only leaves type
        /// and extension empty; other exceptions reach the callback as PhoebeEncodeMessageFailed.
        /// </summary>
        public static bool EncodeUploadSinglePhoto(RequestData clRequestData, string sUserName, string sToken)
        {
            try
            {
                string type = "";
                string fileName = clRequestData.RequestDataFiles[0].FileName;
                string fileExtension = "";
                //get extension according to pic.
                FileStream tempStream = null;
                BinaryReader tempStreamReader = null;
                string bit = null;
                byte tempByte;
                try
                {
                    // FileShare.Read allows other readers to keep the file open while its first
                    // bytes are read.
                    tempStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    tempStreamReader = new BinaryReader(tempStream);
                    // Each byte is turned into its decimal text and the two texts are joined with
                    // no separator. Worked example: bytes 71 and 73 give "71" + "73" = "7173",
                    // which the checks below treat as gif. A file shorter than two bytes makes
                    // ReadByte throw, and the empty catch below leaves the type unset.
                    tempByte = tempStreamReader.ReadByte();
                    bit = tempByte.ToString();
                    tempByte = tempStreamReader.ReadByte();
                    bit += tempByte.ToString();
                    // The reader and stream are closed and set to null as soon as the bytes are
                    // read. The finally block, which also runs after an exception, then sees null
                    // and does not close them a second time.
                    if (tempStreamReader != null)
                    {
                        tempStreamReader.Close();
                        tempStreamReader = null;
                    }
                    if (tempStream != null)
                    {
                        tempStream.Close();
                        tempStream = null;
                    }
                    // From here an unrecognized header leaves type null and fileExtension empty.
                    // The part then gets an empty Content-Type value and a filename without any
                    // extension.
                    type = null;
                    if (bit == "255216" || bit == "7173" || bit == "13780")
                    {
                        if (bit == "255216")
                        {
                            type = "image/jpeg";
                            fileExtension = ".jpg";
                        }
                        else if (bit == "7173")
                        {
                            type = "image/gif";
                            fileExtension = ".gif";
                        }
                        else if (bit == "13780")
                        {
                            type = "image/png";
                            fileExtension = ".png";
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (tempStreamReader != null)
                    {
                        tempStreamReader.Close();
                        tempStreamReader = null;
                    }
                    if (tempStream != null)
                    {
                        tempStream.Close();
                        tempStream = null;
                    }
                };

                // The filename is the base name plus the detected extension. Worked example:
                // "holiday.jpeg" whose bytes match the jpeg check is sent as "holiday.jpg" with
                // Content-Type image/jpeg.
                clRequestData.RequestDataFiles[0].ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"file1\"; filename=\""
                    + Path.GetFileNameWithoutExtension(clRequestData.RequestDataFiles[0].FileName) + fileExtension + "\"\r\nContent-Type: "
                    + type + "\r\n\r\n");

                clRequestData.httpHead.HTTPMethod = "POST";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "upload.do?u=" + sUserName + "&h=" + sUserName;

                // The raw token is the Authorization value, as in the other print-service
                // requests, and the user name fills both u and h.
                clRequestData.httpHead.HTTPAuthorization = sToken;
                clRequestData.UsingFile = true;
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Anonymous form of EncodeUploadSinglePhoto. It uses the same first-two-byte check and the
        /// same file1 part, posted with h=yxpuser and an anony="id" Authorization header.
        /// </summary>
        public static bool EncodeAnonymouseUploadSinglePhoto(RequestData clRequestData, string anonymouseUser)
        {
            try
            {
                string type = null;
                string fileName = clRequestData.RequestDataFiles[0].FileName;
                string fileExtension = "";
                //get extension according to pic.
                FileStream tempStream = null;
                BinaryReader tempStreamReader = null;
                string bit = null;
                byte tempByte;
                try
                {
                    tempStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    tempStreamReader = new BinaryReader(tempStream);
                    tempByte = tempStreamReader.ReadByte();
                    bit = tempByte.ToString();
                    tempByte = tempStreamReader.ReadByte();
                    bit += tempByte.ToString();
                    if (tempStreamReader != null)
                    {
                        tempStreamReader.Close();
                        tempStreamReader = null;
                    }
                    if (tempStream != null)
                    {
                        tempStream.Close();
                        tempStream = null;
                    }
                    type = null;
                    // Same two-byte decimal checks and results as in EncodeUploadSinglePhoto.
                    if (bit == "255216" || bit == "7173" || bit == "13780")
                    {
                        if (bit == "255216")
                        {
                            type = "image/jpeg";
                            fileExtension = ".jpg";
                        }
                        else if (bit == "7173")
                        {
                            type = "image/gif";
                            fileExtension = ".gif";
                        }
                        else if (bit == "13780")
                        {
                            type = "image/png";
                            fileExtension = ".png";
                        }
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (tempStreamReader != null)
                    {
                        tempStreamReader.Close();
                        tempStreamReader = null;
                    }
                    if (tempStream != null)
                    {
                        tempStream.Close();
                        tempStream = null;
                    }
                }
                clRequestData.RequestDataFiles[0].ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"file1\"; filename=\""
                    + Path.GetFileNameWithoutExtension(clRequestData.RequestDataFiles[0].FileName) + fileExtension + "\"\r\nContent-Type: "
                    + type + "\r\n\r\n");

                clRequestData.httpHead.HTTPMethod = "POST";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "upload.do?h=yxpuser";

                clRequestData.httpHead.HTTPAuthorization = "anony=\"" + anonymouseUser + "\"";

                clRequestData.UsingFile = true;
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Anonymous multipart upload with three files instead of five: of from encodeFiles[0], mf
        /// from [1] and tf from [2]. The sizes requested are the caller's Width and Height, then
        /// 750 and 130. No watermark is passed, no md5notupload field is added, and no
        /// Authorization header is set here. The only removal is of, when it has the same path as
        /// mf.
        /// </summary>
        public static bool EncodeAnonymousUpload(RequestData clRequestData)
        {
            string[] encodeFiles = new string[3];
            EncodeSize[] encodeSize = new EncodeSize[3];
            encodeSize[0].width = clRequestData.Width;
            encodeSize[0].height = clRequestData.Height;
            encodeSize[1].width = 750;
            encodeSize[1].height = 750;
            encodeSize[2].width = 130;
            encodeSize[2].height = 130;

            int ow, oh, qurl_width, qurl_height;
            string exifInfo = "";
            ErrorCode errorCode = ErrorCode.PhoebeEncodeFileSuccess;
            // threeFile is always passed as true with a null watermark, whatever the file type.
            encodeFiles = ToThumbnailImage.EncodeThumbnailImages(clRequestData.guid, clRequestData.RequestDataFiles[0].FileName,
                                PhoebeGlobalUtil.GetAppDataPath() + "\\temp\\", encodeSize,
                                out ow, out oh, out qurl_width,
                                out qurl_height, out errorCode, true, null, false, ref exifInfo);

            if (encodeFiles == null)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, errorCode, clRequestData);
                return false;
            }

            try
            {
                string formHead;
                formHead = "Content-Disposition: form-data; name=\"aid\"\r\n\r\n" + clRequestData.aid.ToString();
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // The of part always names encodeFiles[0] here, so no OfMd5 or SendOf value is
                // consulted.
                clRequestData.RequestDataFiles[0].FileName = encodeFiles[0];

                // The of hash is always computed here, unlike EncodeUploadPhoto, which can reuse
                // OfMd5.
                string ofsocketMd5 = GetPhotoMd5(encodeFiles[0]);

                clRequestData.RequestDataFiles[0].ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"of\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");

                formHead = "Content-Disposition: form-data; name=\"ofmd5\"\r\n\r\n" + ofsocketMd5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                string mf_md5 = null;
                // Unlike EncodeUploadPhoto there is no empty-hash check: an equal path always
                // reuses the of hash, even a null one.
                if (encodeFiles[1] == clRequestData.RequestDataFiles[0].FileName)
                {
                    mf_md5 = ofsocketMd5;
                }
                else
                {
                    mf_md5 = GetPhotoMd5(encodeFiles[1]);
                }
                RequestFile requestFile1 = new RequestFile();
                requestFile1.FileName = encodeFiles[1];
                // As in EncodeUploadPhoto, the filename parameter of every part names the of file.
                requestFile1.ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"mf\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");
                clRequestData.RequestDataFiles.Add(requestFile1);

                formHead = "Content-Disposition: form-data; name=\"mfmd5\"\r\n\r\n" + mf_md5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));


                string tf_md5 = null;
                if (encodeFiles[2] == clRequestData.RequestDataFiles[0].FileName)
                {
                    tf_md5 = ofsocketMd5;
                }
                else
                {
                    tf_md5 = GetPhotoMd5(encodeFiles[2]);
                }
                RequestFile requestFile3 = new RequestFile();
                requestFile3.FileName = encodeFiles[2];
                requestFile3.ContentInfo = System.Text.Encoding.GetEncoding("gbk").GetBytes("Content-Disposition: form-data; name=\"tf\"; filename=\"" + clRequestData.RequestDataFiles[0].FileName + "\"\r\n\r\n");
                clRequestData.RequestDataFiles.Add(requestFile3);

                formHead = "Content-Disposition: form-data; name=\"tfmd5\"\r\n\r\n" + tf_md5;
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                formHead = "Content-Disposition: form-data; name=\"sitefrom\"\r\n\r\nphoebe";
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                // wh always uses the qurl pair here, never ow and oh.
                formHead = "Content-Disposition: form-data; name=\"wh\"\r\n\r\n" + qurl_width.ToString() + ";" + qurl_height.ToString();
                clRequestData.RequestDataTexts.Add(System.Text.Encoding.GetEncoding("gbk").GetBytes(formHead));

                clRequestData.httpHead.HTTPMethod = "POST";
                // The path goes to the anony area of the upload host; no pid part is added and
                // there is no synchronous variant.
                clRequestData.httpHead.HTTPHost = m_sUploadUrl + "anony/app/upload?sitefrom=phoebe";
                clRequestData.UsingFile = true;

                // Only the duplicate of part is removed, and no md5notupload part is added.
                if (clRequestData.RequestDataFiles[0].FileName == clRequestData.RequestDataFiles[1].FileName)
                {
                    //of和mf相同
                    clRequestData.RequestDataFiles.RemoveAt(0);
                }
                return true;
            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
        }

        /// <summary>
        /// Prepares a bodyless GET for the genAnony action of the print service under h=yxpuser,
        /// with no Authorization header.
        /// </summary>
        public static bool EncodeGetAnonymousUser(RequestData clRequestData)
        {
            try
            {
                clRequestData.httpHead.HTTPMethod = "GET";
                clRequestData.httpHead.HTTPHost = m_sYXPUrl + "printapi.do?action=genAnony&h=yxpuser";

            }
            catch (Exception)
            {
                clRequestData.CallbackFunc.ExecuteErrorDelegate(clRequestData.guid, ErrorCode.PhoebeEncodeMessageFailed, clRequestData);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a new request that posts a UTF-8 XML login document to the clientlogin path of
        /// the account host, with no Authorization header. The user name, password and a source
        /// element are appended under &lt;login&gt; of a fixed template. DecodeLogin looks for code
        /// 1 and a &lt;token&gt; element in the reply.
        /// </summary>
        public static RequestData EncodeLogin(Guid clGuid, Callback clCallback, string sUserName, string sPassword)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "clientlogin";

            // The document's first child is the XML declaration and its last child the <zenvalor>
            // root. LastChild.LastChild therefore lands on the empty <login> element; adding
            // elements after <login> in the template would change that path.
            XmlDocument clXmlDocument = new XmlDocument();

            // 创建头
            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><login></login></zenvalor>");

            // 查找到<Login>
            XmlNode clXmlNode = clXmlDocument.LastChild.LastChild;

            XmlElement clXmlElement;

            // 创建登录信息
            clXmlElement = clXmlDocument.CreateElement("user");

            // CreateTextNode escapes markup characters, and this body does not go through
            // XmlReplace, so user name and password arrive as literal text.
            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sUserName));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("password");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPassword));

            clXmlNode.AppendChild(clXmlElement);

            // 源代码
            clXmlElement = clXmlDocument.CreateElement("source");

            // This source value differs from the phoebe-1.0 text in the template header; both are
            // sent.
            clXmlElement.AppendChild(clXmlDocument.CreateTextNode("Phoebe"));

            clXmlNode.AppendChild(clXmlElement);

            clRequestData.RequestDataTexts.Add(Encoding.UTF8.GetBytes(clXmlDocument.OuterXml));

            clRequestData.UsingFile = false;

            return clRequestData;
        }

        public static RequestData EncodeLogout(Guid clGuid, Callback clCallback, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "clientlogout";

            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            return clRequestData;
        }

        /// <summary>
        /// Bodyless GET to the user path on the picture host rather than the account host, sent
        /// with the token.
        /// </summary>
        public static RequestData EncodeAlubumList(Guid clGuid, Callback clCallback, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sPPURL + "user/" + sUserName;

            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            return clRequestData;
        }

        /// <summary>
        /// Creates a new request that posts a UTF-8 XML album definition to the user path of the
        /// account host. Name and description go in as CDATA and auth carries the numeric value of
        /// eAuth. A password element is added only for AuthType.password, and an AuthType outside
        /// the three cases adds no auth element. XmlReplace runs on the serialized text before
        /// encoding.
        /// </summary>
        public static RequestData EncodeAddAlubum(Guid clGuid, Callback clCallback, string sAlbumName, string sAlbumDesc,
            AuthType eAuth, string sPassword, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName;

            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            XmlDocument clXmlDocument = new XmlDocument();

            // ChildNodes[1] of the root is <albums>, since <source> is child 0, and its FirstChild
            // is the empty <album> that receives the fields. The delete, modify and other-index
            // encoders use the same lookup on the same template.
            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><albums><album></album></albums></zenvalor>");

            // 查找到<album>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            XmlElement clXmlElement;

            clXmlElement = clXmlDocument.CreateElement("name");

            // InnerXml parses the CDATA markup into a CDATA node, so the name text is not escaped
            // on output.
            clXmlElement.InnerXml = CDataXml(sAlbumName);

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("desc");

            clXmlElement.InnerXml = CDataXml(sAlbumDesc);

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("auth");

            switch (eAuth)
            {
                case AuthType.everybody:
                    // The text is the integer value of the enum member, unlike edittype in
                    // EncodeModifyAlbumProperties, which sends the member name.
                    clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.everybody).ToString()));

                    clXmlNode.AppendChild(clXmlElement);

                    break;
                case AuthType.password:
                    clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.password).ToString()));

                    clXmlNode.AppendChild(clXmlElement);

                    clXmlElement = clXmlDocument.CreateElement("password");

                    clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPassword));

                    clXmlNode.AppendChild(clXmlElement);

                    break;
                case AuthType.friend:
                    clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.friend).ToString()));

                    clXmlNode.AppendChild(clXmlElement);

                    break;
            }
            String strXML = clXmlDocument.OuterXml;
            // Serialization comes first, then XmlReplace, so any &lt; or &gt; that XmlDocument
            // wrote for text nodes, such as in the password, becomes a raw character again.
            strXML = XmlReplace(strXML);
            clRequestData.RequestDataTexts.Add(Encoding.UTF8.GetBytes(strXML));

            clRequestData.UsingFile = false;

            return clRequestData;
        }

        /// <summary>
        /// Posts the album id inside the shared album template to the delete path. The body is
        /// encoded without XmlReplace, and UsingFile is left at the constructor's default.
        /// </summary>
        public static RequestData EncodeDeleteAlubum(Guid clGuid, Callback clCallback, Int64 lAlbumId, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/delete";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            XmlDocument clXmlDocument = new XmlDocument();

            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><albums><album></album></albums></zenvalor>");

            // 查找到<album>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            XmlElement clXmlElement = clXmlDocument.CreateElement("id");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(lAlbumId.ToString()));

            clXmlNode.AppendChild(clXmlElement);

            clRequestData.RequestDataTexts.Add(Encoding.UTF8.GetBytes(clXmlDocument.OuterXml));

            return clRequestData;
        }

        /// <summary>
        /// Builds the update body for one album: id and edittype always, then fields chosen by
        /// sEditType. updatemeta sends name, desc, auth and a password element for every auth
        /// choice. updatename, updatedesc and updateauth send one field each, with updateauth
        /// adding password only for AuthType.password. updatecover sends lCoverId in an updatecover
        /// element. Any other EditType sends only id and edittype.
        /// </summary>
        public static RequestData EncodeModifyAlbumProperties(Guid clGuid, Callback clCallback, EditType sEditType, Int64 lCoverId, Int64 lAlbumId,
            string sAlbumName, string sAlbumDesc, AuthType eAuth, string sPassword, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/update";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            XmlDocument clXmlDocument = new XmlDocument();

            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><albums><album></album></albums></zenvalor>");

            // 查找到<album>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            XmlElement clXmlElement = clXmlDocument.CreateElement("id");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(lAlbumId.ToString()));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("edittype");

            // ToString gives the member name, so EditType.updatename sends the text "updatename",
            // while auth below sends integer values.
            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sEditType.ToString()));

            clXmlNode.AppendChild(clXmlElement);

            if (EditType.updatemeta == sEditType)
            {
                clXmlElement = clXmlDocument.CreateElement("name");

                clXmlElement.InnerXml = CDataXml(sAlbumName);

                clXmlNode.AppendChild(clXmlElement);

                clXmlElement = clXmlDocument.CreateElement("desc");

                clXmlElement.InnerXml = CDataXml(sAlbumDesc);

                clXmlNode.AppendChild(clXmlElement);

                clXmlElement = clXmlDocument.CreateElement("auth");

                switch (eAuth)
                {
                    case AuthType.everybody:

                        clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.everybody).ToString()));

                        clXmlNode.AppendChild(clXmlElement);

                        break;
                    case AuthType.password:

                        clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.password).ToString()));

                        clXmlNode.AppendChild(clXmlElement);

                        break;
                    case AuthType.friend:

                        clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.friend).ToString()));

                        clXmlNode.AppendChild(clXmlElement);

                        break;
                }

                clXmlElement = clXmlDocument.CreateElement("password");

                clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPassword));

                clXmlNode.AppendChild(clXmlElement);


            }
            else if (EditType.updatename == sEditType)
            {
                clXmlElement = clXmlDocument.CreateElement("name");

                clXmlElement.InnerXml = CDataXml(sAlbumName);

                clXmlNode.AppendChild(clXmlElement);
            }
            else if (EditType.updatedesc == sEditType)
            {
                clXmlElement = clXmlDocument.CreateElement("desc");

                clXmlElement.InnerXml = CDataXml(sAlbumDesc);

                clXmlNode.AppendChild(clXmlElement);
            }
            else if (EditType.updateauth == sEditType)
            {
                clXmlElement = clXmlDocument.CreateElement("auth");

                switch (eAuth)
                {
                    case AuthType.everybody:

                        clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.everybody).ToString()));

                        clXmlNode.AppendChild(clXmlElement);

                        break;
                    case AuthType.password:

                        clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.password).ToString()));

                        clXmlNode.AppendChild(clXmlElement);

                        clXmlElement = clXmlDocument.CreateElement("password");

                        clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPassword));

                        clXmlNode.AppendChild(clXmlElement);

                        break;
                    case AuthType.friend:

                        clXmlElement.AppendChild(clXmlDocument.CreateTextNode(((int)AuthType.friend).ToString()));

                        clXmlNode.AppendChild(clXmlElement);

                        break;
                }
            }
            else if (EditType.updatecover == sEditType)
            {
                clXmlElement = clXmlDocument.CreateElement("updatecover");

                clXmlElement.AppendChild(clXmlDocument.CreateTextNode(lCoverId.ToString()));

                clXmlNode.AppendChild(clXmlElement);
            }
            String strXML = clXmlDocument.OuterXml;
            strXML = XmlReplace(strXML);
            clRequestData.RequestDataTexts.Add(Encoding.UTF8.GetBytes(strXML));

            return clRequestData;
        }

        /// <summary>
        /// Bodyless GET for one of the user's albums; the album id is part of the path and the
        /// token travels in the header.
        /// </summary>
        public static RequestData EncodeGetPrivateAlbumPhotoIndex(Guid clGuid, Callback clCallback, Int64 lAlbumId, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            // The album id is written in decimal into the path.
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/albumindex/" + lAlbumId.ToString();
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            return clRequestData;
        }

        /// <summary>
        /// GET for another user's album index with no Authorization header. Album id, password and
        /// capchakey travel in an XML body instead, so the id appears both in the path and in the
        /// body.
        /// </summary>
        public static RequestData EncodeGetOtherPrivateAlbumPhotoIndexUrl(Guid clGuid, Callback clCallback, Int64 lAlbumId, string sUserName, string sPassword, string sCapChaKey)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/othalbumindex/" + lAlbumId.ToString();

            XmlDocument clXmlDocument = new XmlDocument();

            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><albums><album></album></albums></zenvalor>");

            // 查找到<album>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            XmlElement clXmlElement = clXmlDocument.CreateElement("id");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(System.Convert.ToString(lAlbumId)));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("password");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPassword));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("capchakey");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sCapChaKey));

            clXmlNode.AppendChild(clXmlElement);

            clRequestData.RequestDataTexts.Add(Encoding.UTF8.GetBytes(clXmlDocument.OuterXml));

            return clRequestData;
        }

        /// <summary>
        /// Posts the photo order for one album, with seqtype carrying the integer value of
        /// photoSeqType. Only PhotoSeqType.customed fills customseqtype, with the ids joined by
        /// semicolons: 5, 9 and 2 give "5;9;2". For other types result stays null and customseqtype
        /// carries no ids. This template takes its source text from m_sSource, while the other
        /// templates spell the same value inline.
        /// </summary>
        public static RequestData EncodeModifyPhotosSeq(Guid clGuid, Callback clCallback, Int64 lAlbumId, PhotoSeqType photoSeqType,
            List<Int64> clPhotoIdList, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            // System.Convert.ToString writes the album id in plain decimal for the path.
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/albumid/" + System.Convert.ToString(lAlbumId) + "/seq";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            string result = null;
            if (photoSeqType == PhotoSeqType.customed)
            {
                for (int i = 0; i < clPhotoIdList.Count; i++)
                {
                    if (i == 0)
                    {
                        result += clPhotoIdList[i];
                    }
                    else
                    {
                        result += ";" + clPhotoIdList[i];
                    }
                }
            }

            XmlDocument clXmlDocument = new XmlDocument();

            string sXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>";
            sXml += ServerAPILib.m_sSource + "</source><photos><photo><seqtype></seqtype>";
            sXml += "<customseqtype></customseqtype></photo></photos></zenvalor>";

            clXmlDocument.LoadXml(sXml);

            // GetElementsByTagName finds elements by name anywhere in the document; in this
            // template each name occurs once, so [0] is the only match.
            clXmlDocument.GetElementsByTagName("seqtype")[0].InnerText = System.Convert.ToString((int)photoSeqType);

            clXmlDocument.GetElementsByTagName("customseqtype")[0].InnerText = result;

            clRequestData.RequestDataTexts.Add(System.Text.Encoding.UTF8.GetBytes(clXmlDocument.OuterXml));

            return clRequestData;
        }

        /// <summary>
        /// Applies one description to several photos. The ids are joined with commas into a single
        /// id element, unlike the semicolons in EncodeModifyPhotosSeq, and the description goes in
        /// as CDATA before XmlReplace runs. An empty list leaves the id element without ids.
        /// </summary>
        public static RequestData EncodeModifyPhotosDesc(Guid clGuid, Callback clCallback, Int64 lAlbumId, List<string> clPhotoList,
             string sPhotoDesc, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/albumid/" + lAlbumId + "/update";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            XmlDocument clXmlDocument = new XmlDocument();

            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><photos><photo></photo></photos></zenvalor>");

            // 查找到<photo>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            string strPhotoIds = null;
            // The ids are joined exactly as given; worked example: "3" and "4" give "3,4".
            for (int i = 0; i < clPhotoList.Count; i++)
            {
                if (i == 0)
                {
                    strPhotoIds += clPhotoList[i];
                }
                else
                {
                    strPhotoIds += "," + clPhotoList[i];
                }
            }

            XmlElement clXmlElement = clXmlDocument.CreateElement("id");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(strPhotoIds));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("desc");

            clXmlElement.InnerXml = CDataXml(sPhotoDesc);

            clXmlNode.AppendChild(clXmlElement);

            String strXML = clXmlDocument.OuterXml;
            strXML = XmlReplace(strXML);
            clRequestData.RequestDataTexts.Add(System.Text.Encoding.UTF8.GetBytes(strXML));

            return clRequestData;
        }

        /// <summary>
        /// The ids arrive as one preformatted string and are written into the id element unchanged;
        /// no separator is checked here.
        /// </summary>
        public static RequestData EncodeDeletePhoto(Guid clGuid, Callback clCallback, Int64 lAlbumId, string sPhotoIds, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/albumid/" + lAlbumId + "/delete";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            XmlDocument clXmlDocument = new XmlDocument();

            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><photos><photo></photo></photos></zenvalor>");

            // 查找到<photo>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            XmlElement clXmlElement = clXmlDocument.CreateElement("id");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPhotoIds));

            clXmlNode.AppendChild(clXmlElement);

            clRequestData.RequestDataTexts.Add(System.Text.Encoding.UTF8.GetBytes(clXmlDocument.OuterXml));

            return clRequestData;
        }

        /// <summary>
        /// Source and destination album ids go into the &lt;album&gt; element, and the photo ids
        /// into the &lt;photo&gt; element, of a template that has both &lt;albums&gt; and
        /// &lt;photos&gt;. &lt;photos&gt; is the root's last child, so
        /// LastChild.LastChild.FirstChild reaches &lt;photo&gt;.
        /// </summary>
        public static RequestData EncodeMovePhoto(Guid clGuid, Callback clCallback, Int64 lSrcAlbumId, Int64 lDestAlbumId, string sPhotoIds, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/movephoto";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            XmlDocument clXmlDocument = new XmlDocument();

            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><albums><album></album></albums><photos><photo></photo></photos></zenvalor>");

            // 查找到<album>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            // 查找到<photo>
            XmlNode clXmlNode1 = clXmlDocument.LastChild.LastChild.FirstChild;

            XmlElement clXmlElement = clXmlDocument.CreateElement("srcalbumid");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(lSrcAlbumId.ToString()));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("destalbumid");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(lDestAlbumId.ToString()));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("id");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPhotoIds));

            clXmlNode1.AppendChild(clXmlElement);

            clRequestData.RequestDataTexts.Add(System.Text.Encoding.UTF8.GetBytes(clXmlDocument.OuterXml));

            return clRequestData;
        }

        /// <summary>
        /// Same body as EncodeMovePhoto, posted to the copyphoto path; only the path differs.
        /// </summary>
        public static RequestData EncodeCopyPhoto(Guid clGuid, Callback clCallback, Int64 lSrcAlbumId, Int64 lDestAlbumId, string sPhotoIds, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "POST";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/copyphoto";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            XmlDocument clXmlDocument = new XmlDocument();

            clXmlDocument.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor><source>phoebe-1.0</source><albums><album></album></albums><photos><photo></photo></photos></zenvalor>");

            // 查找到<album>
            XmlNode clXmlNode = clXmlDocument.LastChild.ChildNodes[1].FirstChild;

            // 查找到<photo>
            XmlNode clXmlNode1 = clXmlDocument.LastChild.LastChild.FirstChild;

            XmlElement clXmlElement = clXmlDocument.CreateElement("srcalbumid");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(lSrcAlbumId.ToString()));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("destalbumid");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(lDestAlbumId.ToString()));

            clXmlNode.AppendChild(clXmlElement);

            clXmlElement = clXmlDocument.CreateElement("id");

            clXmlElement.AppendChild(clXmlDocument.CreateTextNode(sPhotoIds));

            clXmlNode1.AppendChild(clXmlElement);

            clRequestData.RequestDataTexts.Add(System.Text.Encoding.UTF8.GetBytes(clXmlDocument.OuterXml));

            return clRequestData;
        }

        /// <summary>
        /// Bodyless GET for the signed-in user's album index, sent with the token.
        /// </summary>
        public static RequestData EncodeGetAlbumIndexUrl(Guid clGuid, Callback clCallback, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/userindex";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            return clRequestData;
        }

        /// <summary>
        /// Variant for another user: the othuserindex path and no Authorization header.
        /// </summary>
        public static RequestData EncodeGetOtherAlbumIndexUrl(Guid clGuid, Callback clCallback, string sUserName)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/othuserindex";

            return clRequestData;
        }

        /// <summary>
        /// GET whose whole path is the caller's extendURL appended to the log host, so any query
        /// text must already be encoded by the caller. The request is tagged with
        /// TransType.PostUserMessage.
        /// </summary>
        public static RequestData EncodePostUserMessage(Guid clGuid, string extendURL, Callback clCallBack)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallBack);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sLogURL + extendURL;
            clRequestData.TransportType = TransType.PostUserMessage;

            return clRequestData;
        }

        /// <summary>
        /// Both ids are strings placed directly into the path, as
        /// updatecover/albumid/{album}/photoid/{photo}; DecodeUpdateAlbumCover treats only code 1
        /// as success.
        /// </summary>
        public static RequestData EncodeUpdateAlbumCover(Guid clGuid, Callback clCallback, string sUserName, string sAlbumId, string sPhotoId, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/updatecover/" + "albumid/" + sAlbumId + "/photoid/" + sPhotoId;
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";
            return clRequestData;
        }

        /// <summary>
        /// DecodeGetSapceUseInfo reads totalspace, usedspace, remainingspace, newUser and
        /// exceedUser from the reply to this GET.
        /// </summary>
        public static RequestData EncodeGetSpaceUseInfo(Guid clGuid, Callback clCallback, string sUserName, string sToken)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sUrl + "user/" + sUserName + "/uploadinfo";
            clRequestData.httpHead.HTTPAuthorization = "token=\"" + sToken + "\"";

            return clRequestData;
        }

        /// <summary>
        /// Maps each PicType to the folder code used in picture-group paths; a type not listed here
        /// returns null. The folderId branch of DecodeGetPPAppmtTypePicGroupIndex maps the same
        /// thirteen codes back to type names, so changing one table needs the matching change in
        /// the other.
        /// </summary>
        public static string PicTypeToTypeCode(PicType picType)
        {
            string picTypeCode = null;
            if (picType == PicType.Character)
            {
                picTypeCode = "10";
            }
            else if (picType == PicType.View)
            {
                picTypeCode = "11";
            }
            else if (picType == PicType.City)
            {
                picTypeCode = "24";
            }
            else if (picType == PicType.Humanities)
            {
                picTypeCode = "16";
            }
            else if (picType == PicType.SelfPhoto)
            {
                picTypeCode = "184";
            }
            else if (picType == PicType.Children)
            {
                picTypeCode = "25";
            }
            else if (picType == PicType.Cate)
            {
                picTypeCode = "28";
            }
            else if (picType == PicType.DaWu)
            {
                picTypeCode = "26";
            }
            else if (picType == PicType.LOMO)
            {
                picTypeCode = "27";
            }
            else if (picType == PicType.Pet)
            {
                picTypeCode = "30";
            }
            else if (picType == PicType.Animal)
            {
                picTypeCode = "20";
            }
            else if (picType == PicType.Insect)
            {
                picTypeCode = "33";
            }
            else if (picType == PicType.Plant)
            {
                picTypeCode = "18";
            }
            return picTypeCode;
        }

        /// <summary>
        /// Builds the path of a static listing page on the picture host. A null list requests
        /// "all"; otherwise the codes are joined with underscores. Worked example: View and Pet on
        /// page 2 with 20 per page give folder_subscription/11_30/2_20.html. An empty list leaves
        /// the type segment empty, and a type without a code adds nothing between its underscores.
        /// </summary>
        public static RequestData EncodeGetPPAppmtTypePicGroupIndex(Guid clGuid, Callback clCallback,
            List<PicType> picTypeList, int pageNumber, int numberPerPage)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";
            // picTypeListAll starts null, which += treats as empty, so the first code needs no
            // leading underscore.
            string picTypeListAll = null;
            string picTypeCode = null;
            if (picTypeList == null)
            {
                picTypeListAll = "all";
            }
            else
            {
                for (int i = 0; i < picTypeList.Count; i++)
                {
                    picTypeCode = PicTypeToTypeCode(picTypeList[i]);
                    if (i == 0)
                    {
                        picTypeListAll += picTypeCode;
                    }
                    else
                    {
                        picTypeListAll += "_" + picTypeCode;
                    }
                }
            }

            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sPPURL + "js/pub/folder_subscription/" +
                picTypeListAll + "/" + pageNumber + "_" + numberPerPage + ".html";

            return clRequestData;
        }

        /// <summary>
        /// Bodyless GET of the static page for one picture group, named by its id.
        /// </summary>
        public static RequestData EncodeGetPPAppmtTypePicIndex(Guid clGuid, Callback clCallback, Int64 picGroupId)
        {
            RequestData clRequestData = null;

            clRequestData = new RequestData(clGuid, clCallback);

            clRequestData.httpHead.HTTPMethod = "GET";

            clRequestData.httpHead.HTTPHost = ServerAPILib.m_sPPURL + "pub/picture_group_item/" +
                System.Convert.ToString(picGroupId) + ".html";

            return clRequestData;
        }

        /// <summary>
        /// First step shared by the XML decoders. It gunzips the body when Content-Encoding is
        /// exactly "gzip", decodes it as gbk when the charset says so and as UTF-8 otherwise, then
        /// strips one &lt;desc&gt; element for some transport types and parses the result. Any
        /// failure, including invalid XML, returns null, and each caller turns that into its own
        /// failure result. The finally block closes both streams either way.
        /// </summary>
        private static XmlDocument GetXmlDocument(ResponseData responseData)
        {
            XmlDocument xmlDocument = new XmlDocument();

            MemoryStream ms = null;
            GZipStream gzipStream = null;
            string temp = null;
            byte[] temBuffer = null;
            try
            {
                // The header is compared exactly, so "GZIP" or "gzip, deflate" is treated as an
                // uncompressed body.
                if (responseData.httpHead.ContentEncoding == "gzip")
                {
                    ms = new MemoryStream(responseData.ResponseDataArray);
                    gzipStream = new GZipStream(ms, CompressionMode.Decompress);
                    // 解压缩后的XML数据应该一般都比较小
                    byte[] bytes = new byte[102400];
                    // The 100 KiB starting buffer grows inside ReadAllBytesFromStream as needed,
                    // so bytes is used as handed back by ref; only its first byteLeng bytes are
                    // real data and get copied out.
                    int byteLeng = ReadAllBytesFromStream(gzipStream, ref bytes);

                    temBuffer = new byte[byteLeng];
                    Array.Copy(bytes, temBuffer, byteLeng);
                }
                else
                {
                    // Uncompressed bodies are decoded straight from ResponseDataArray without a
                    // copy.
                    temBuffer = responseData.ResponseDataArray;
                }
                // The charset test ignores case, so "GBK" and "gbk" both select gbk; a missing
                // charset means UTF-8.
                if (responseData.httpHead.CharacterSet != null &&
                    responseData.httpHead.CharacterSet.ToLower() == "gbk")
                {
                    temp = Encoding.GetEncoding("gbk").GetString(temBuffer);
                }
                else
                {
                    temp = Encoding.UTF8.GetString(temBuffer);
                }
                // For these transport types the first <desc>...</desc> span is cut out of the raw
                // text before parsing. Worked example: "<r><desc>x</desc><code>1</code></r>"
                // becomes "<r><code>1</code></r>", where + 7 skips the seven characters of
                // "</desc>". Only the first pair is removed, and only when both tags are found.
                if (responseData.TransportType == TransType.GetAlbumsList
                    || responseData.TransportType == TransType.GetPhotosList
                    || responseData.TransportType == TransType.GetPPAppmtTypePicGroupIndex
                    || responseData.TransportType == TransType.GetPPAppmtTypePicIndex
                    || responseData.TransportType == TransType.CheckProducts)
                {
                    int startIndex = temp.IndexOf("<desc>");
                    int endIndex = temp.IndexOf("</desc>");
                    if (startIndex != -1 && endIndex != -1)
                    {
                        temp = temp.Substring(0, startIndex) +
                            temp.Substring(endIndex + 7);
                    }
                }
                xmlDocument.LoadXml(temp);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
                if (ms != null)
                {
                    ms.Close();
                }
            }
            return xmlDocument;
        }

        /// <summary>
        /// Compares the first &lt;code&gt; element anywhere in the document with a fixed list of
        /// error codes and returns the matching status. ServerAPIStatus.Null means no listed code
        /// matched, including codes such as 1 or 999, or that there is no &lt;code&gt; at all.
        /// Decoders then go on to read their own codes. Because this check runs first, a listed
        /// code here wins over any meaning a decoder gives the same number.
        /// </summary>
        private static ServerAPIStatus GetGlobalError(XmlDocument xmlDocument)
        {
            XmlNode node = null;
            try
            {
                // XmlNodeList returns null rather than throwing when index 0 is missing, so a
                // document without <code> takes the node == null branch.
                node = xmlDocument.GetElementsByTagName("code")[0];
            }
            catch (Exception)
            {
                return ServerAPIStatus.LocalXMLParseException;
            }
            if (node == null)
            {
                return ServerAPIStatus.Null;
            }
            string responseCode = node.InnerText;
            // Codes are compared as exact text, so a value with surrounding whitespace does not
            // match any entry and the method returns Null.
            if (responseCode == "400")
            {
                return ServerAPIStatus.RequestError;
            }
            if (responseCode == "401")
            {
                return ServerAPIStatus.UserMigratedError;
            }
            if (responseCode == "403")
            {
                return ServerAPIStatus.UserForbiddenError;
            }
            if (responseCode == "404")
            {
                return ServerAPIStatus.HostNameNotFound;
            }
            if (responseCode == "500")
            {
                return ServerAPIStatus.ServerInternalError;
            }
            if (responseCode == "506")
            {
                return ServerAPIStatus.AccessDeniedMostlyCausedByTokenExpired;
            }
            if (responseCode == "507")
            {
                return ServerAPIStatus.DataOperationError;
            }
            if (responseCode == "508")
            {
                return ServerAPIStatus.NoSuchMethodError;
            }
            if (responseCode == "509")
            {
                return ServerAPIStatus.XMLParseException;
            }
            if (responseCode == "510")
            {
                return ServerAPIStatus.IllegalKeywordException;
            }
            return ServerAPIStatus.Null;
        }

        /// <summary>
        /// Returns the text of the value child of every &lt;md5&gt; element, in document order,
        /// without any GetGlobalError check. An unparsable body or one with no &lt;md5&gt; elements
        /// yields null rather than an empty list. An &lt;md5&gt; without a value child also yields
        /// null, because the missing child makes the indexer return null and reading InnerText
        /// throws.
        /// </summary>
        public static List<string> DecodeMd5List(ResponseData responseData)
        {
            List<string> md5list = null;
            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                return null;
            }
            try
            {
                XmlNodeList md5XmlList = xmlDocument.GetElementsByTagName("md5");
                if (md5XmlList.Count == 0)
                {
                    return null;
                }

                md5list = new List<string>();

                string md5_i = null;

                // 读取所有的md5项
                for (int i = 0; i < md5XmlList.Count; i++)
                {
                    //取出md5值
                    md5_i = md5XmlList[i]["value"].InnerText;

                    md5list.Add(md5_i);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return md5list;
        }

        /// <summary>
        /// Maps the reply to a LoginResult. Parse failures give LocalXMLParseException and listed
        /// global errors are returned as they are. Code 1 gives Success plus the text of the first
        /// &lt;token&gt;. The remaining login codes map to their own statuses, and anything
        /// unlisted becomes LoginUnknownError. A success reply without &lt;token&gt; throws inside
        /// the try and ends as LocalXMLParseException with a null token.
        /// </summary>
        public static LoginResult DecodeLogin(ResponseData responseData)
        {
            LoginResult loginResult = new LoginResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                loginResult.Status = ServerAPIStatus.LocalXMLParseException;
                return loginResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                loginResult.Status = output;
                return loginResult;
            }
            try
            {
                string responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {
                    loginResult.Status = ServerAPIStatus.Success;
                    loginResult.Token = xmlDocument.GetElementsByTagName(
                        "token")[0].InnerText;
                }
                else if (responseCode == "401")
                {
                    loginResult.Status = ServerAPIStatus.UrlExpErrorOrParamValueIllegal;
                }
                else if (responseCode == "412")
                {
                    loginResult.Status = ServerAPIStatus.PwdWrongTimesExceedSix;
                }
                else if (responseCode == "420")
                {
                    loginResult.Status = ServerAPIStatus.AccountNoExsit;
                }
                else if (responseCode == "422")
                {
                    loginResult.Status = ServerAPIStatus.AccountLocked;
                }
                else if (responseCode == "460")
                {
                    loginResult.Status = ServerAPIStatus.PwdWrong;
                }
                else if (responseCode == "500")
                {
                    loginResult.Status = ServerAPIStatus.UrsServerInternalError;
                }
                else if (responseCode == "503")
                {
                    loginResult.Status = ServerAPIStatus.UrsServerMaintenance;
                }
                else
                {
                    loginResult.Status = ServerAPIStatus.LoginUnknownError;
                }
            }
            catch (Exception)
            {
                loginResult.Status = ServerAPIStatus.LocalXMLParseException;
                loginResult.Token = null;
                return loginResult;
            }
            return loginResult;
        }

        /// <summary>
        /// Returns Success only for code 1, and Failed for any other code that GetGlobalError does
        /// not list. With no &lt;code&gt; in the reply, GetGlobalError returns Null and the lookup
        /// below yields a null node. Reading InnerText then throws, and the catch returns
        /// LocalXMLParseException.
        /// </summary>
        public static ServerAPIStatus DecodeLogout(ResponseData responseData)
        {
            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                return ServerAPIStatus.LocalXMLParseException;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                return output;
            }
            string responseCode = null;
            try
            {
                responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
            }
            catch (Exception)
            {
                return ServerAPIStatus.LocalXMLParseException;
            }
            if (responseCode == "1")
            {
                return ServerAPIStatus.Success;
            }
            return ServerAPIStatus.Failed;
        }

        /// <summary>
        /// Success is decided by the presence of an &lt;id&gt; element, not by &lt;code&gt;. With
        /// no &lt;id&gt;, responseCode stays null, Status is Failed, and Convert.ToInt64(null)
        /// returns 0, so Id is 0. With an &lt;id&gt;, the first &lt;albumjs&gt; text becomes
        /// AlbumJsURL. A missing &lt;albumjs&gt; or a non-numeric id throws, and the catch resets
        /// Status, AlbumJsURL and Id.
        /// </summary>
        public static AddAlbumResult DecodeAddAlbum(ResponseData responseData)
        {
            AddAlbumResult addResult = new AddAlbumResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                addResult.Status = ServerAPIStatus.LocalXMLParseException;
                return addResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                addResult.Status = output;
                return addResult;
            }
            string responseCode = null;
            try
            {
                XmlNodeList xmlNodeList = xmlDocument.GetElementsByTagName("id");
                if (xmlNodeList.Count == 0)
                {
                    addResult.Status = ServerAPIStatus.Failed;
                    addResult.AlbumJsURL = null;
                }
                else
                {
                    responseCode = xmlNodeList[0].InnerText;
                    addResult.AlbumJsURL = xmlDocument.GetElementsByTagName("albumjs")[0].InnerText;
                    addResult.Status = ServerAPIStatus.Success;
                }
                addResult.Id = System.Convert.ToInt64(responseCode);
            }
            catch (Exception)
            {
                addResult.Status = ServerAPIStatus.LocalXMLParseException;
                addResult.AlbumJsURL = null;
                addResult.Id = 0;
                return addResult;
            }
            return addResult;
        }

        /// <summary>
        /// Code 1 means success and returns the first &lt;albumjs&gt; text. Any other code left by
        /// the global check is Failed with a null URL, and a success reply without &lt;albumjs&gt;
        /// ends as LocalXMLParseException.
        /// </summary>
        public static DeleteAlbumResult DecodeDeleteAlbum(ResponseData responseData)
        {
            DeleteAlbumResult deleteResult = new DeleteAlbumResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                deleteResult.Status = ServerAPIStatus.LocalXMLParseException;
                return deleteResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                deleteResult.Status = output;
                return deleteResult;
            }
            string responseCode = null;
            try
            {
                responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {
                    deleteResult.Status = ServerAPIStatus.Success;
                    deleteResult.AlbumJsURL = xmlDocument.GetElementsByTagName(
                        "albumjs")[0].InnerText;
                }
                else
                {
                    deleteResult.Status = ServerAPIStatus.Failed;
                    deleteResult.AlbumJsURL = null;
                }
            }
            catch (Exception)
            {
                deleteResult.Status = ServerAPIStatus.LocalXMLParseException;
                deleteResult.AlbumJsURL = null;
                return deleteResult;
            }
            return deleteResult;
        }

        /// <summary>
        /// Same rules as DecodeDeleteAlbum: code 1 with &lt;albumjs&gt; succeeds, and any other
        /// code is Failed.
        /// </summary>
        public static ModifyAlbumPropertiesResult DecodeModifyAlbumProperties(ResponseData responseData)
        {
            ModifyAlbumPropertiesResult modifyResult = new ModifyAlbumPropertiesResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                modifyResult.Status = ServerAPIStatus.LocalXMLParseException;
                return modifyResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                modifyResult.Status = output;
                return modifyResult;
            }
            string responseCode = null;
            try
            {
                responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {
                    modifyResult.Status = ServerAPIStatus.Success;
                    modifyResult.AlbumJsURL = xmlDocument.GetElementsByTagName(
                        "albumjs")[0].InnerText;
                }
                else
                {
                    modifyResult.Status = ServerAPIStatus.Failed;
                    modifyResult.AlbumJsURL = null;
                }
            }
            catch (Exception)
            {
                modifyResult.Status = ServerAPIStatus.LocalXMLParseException;
                modifyResult.AlbumJsURL = null;
                return modifyResult;
            }
            return modifyResult;
        }

        private static string AnalysisURL(string shortURL)
        {
            if (shortURL.IndexOf("http://") != -1)
            {
                    shortURL = shortURL.Substring(7);
            }

            int firstWPosition = -1;

            // The backslash is tried first, so a slash is only used when the text has no backslash
            // at all.
            firstWPosition = shortURL.IndexOf("\\");

            if (-1 == firstWPosition)
            {
                firstWPosition = shortURL.IndexOf("/");
            }

            if (shortURL.Substring(0, firstWPosition).IndexOf("img") != -1)
            {
                return shortURL;
            }

            string picNo = shortURL.Substring(0, firstWPosition);

            string picAdd = shortURL.Substring(firstWPosition, shortURL.Length - firstWPosition);

            string picResult = "img" + picNo + ".ph.img.example";

            return picResult + picAdd;

        }

        /// <summary>
        /// Success here is code 999, not 1 as in the album decoders. The id, the original size and
        /// five image addresses are then read, each address passed through AnalysisURL. Codes 0 to
        /// 24 map one to one onto UploadPhotoError statuses, and anything else becomes
        /// UploadPhotoErrorUnknownException. Any exception, such as a missing element or a number
        /// Convert cannot read, resets every field and reports LocalXMLParseException.
        /// </summary>
        public static UploadPhotosResult DecodeUploadPhoto(ResponseData responseData)
        {
            UploadPhotosResult uploadResult = new UploadPhotosResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                uploadResult.Status = ServerAPIStatus.LocalXMLParseException;
                return uploadResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                uploadResult.Status = output;
                return uploadResult;
            }

            try
            {

                String uploadCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;

                if (uploadCode == "999")
                {
                    uploadResult.Status = ServerAPIStatus.Success;

                    uploadResult.Id = System.Convert.ToInt64(xmlDocument.GetElementsByTagName("id")[0].InnerText);

                    uploadResult.Ow = System.Convert.ToInt32(xmlDocument.GetElementsByTagName("ow")[0].InnerText);

                    uploadResult.Oh = System.Convert.ToInt32(xmlDocument.GetElementsByTagName("oh")[0].InnerText);

                    uploadResult.Ourl = AnalysisURL(xmlDocument.GetElementsByTagName("ourl")[0].InnerText);

                    uploadResult.Murl = AnalysisURL(xmlDocument.GetElementsByTagName("murl")[0].InnerText);

                    uploadResult.Surl = AnalysisURL(xmlDocument.GetElementsByTagName("surl")[0].InnerText);

                    uploadResult.Turl = AnalysisURL(xmlDocument.GetElementsByTagName("turl")[0].InnerText);

                    uploadResult.SquareUrl = AnalysisURL(xmlDocument.GetElementsByTagName("squareurl")[0].InnerText);
                }
                else if (uploadCode == "0")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoSizeLimitExceeded;
                }
                else if (uploadCode == "1")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorInvalidContentType;
                }
                else if (uploadCode == "2")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorIOErrorInLocalFileUpload;
                }
                else if (uploadCode == "3")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorSizeLimitExceed;
                }
                else if (uploadCode == "4")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorUnsupportedEncoding;
                }
                else if (uploadCode == "5")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorAlbumNotExist;
                }
                else if (uploadCode == "6")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPackageFormatError;
                }
                else if (uploadCode == "7")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorAlbumSizeLimitExceeded;
                }
                else if (uploadCode == "8")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoCountDayLimitExceeded;
                }
                else if (uploadCode == "9")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoSizeDayLimitExceeded;
                }
                else if (uploadCode == "10")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoCountMonthLimitExceeded;
                }
                else if (uploadCode == "11")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoSizeMonthLimitExceeded;
                }
                else if (uploadCode == "12")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorFileFormatError;
                }
                else if (uploadCode == "13")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorSIDError;
                }
                else if (uploadCode == "14")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorTheTemporaryUploadFileNotFound;
                }
                else if (uploadCode == "15")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorMD5Error;
                }
                else if (uploadCode == "16")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorUFSInsertError;
                }
                else if (uploadCode == "17")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorCacheCommitError;
                }
                else if (uploadCode == "18")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorRolePermissionError;
                }
                else if (uploadCode == "19")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorheadPortraitFileSizeError;
                }
                else if (uploadCode == "20")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoNotExsit;
                }
                else if (uploadCode == "21")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoKeyWordError;
                }
                else if (uploadCode == "22")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorTotalSpaceLimitExceeded;
                }
                else if (uploadCode == "23")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorNewUserSizeMonthLimitExceeded;
                }
                else if (uploadCode == "24")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorAccountForbidden;
                }
                else
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorUnknownException;
                }
            }
            catch (Exception)
            {
                uploadResult.Status = ServerAPIStatus.LocalXMLParseException;
                uploadResult.Id = 0;
                uploadResult.Ow = 0;
                uploadResult.Oh = 0;
                uploadResult.Ourl = null;
                uploadResult.Murl = null;
                uploadResult.Surl = null;
                uploadResult.Turl = null;
                uploadResult.SquareUrl = null;
                return uploadResult;
            }
            return uploadResult;
        }

        /// <summary>
        /// Same code table as DecodeUploadPhoto, but a success reads only ow, oh and the ourl, murl
        /// and turl addresses. On an exception the sizes are set to -1 instead of 0.
        /// </summary>
        public static AnonymousUploadPhotosResult DecodeAnonymousUploadPhoto(ResponseData responseData)
        {
            AnonymousUploadPhotosResult uploadResult = new AnonymousUploadPhotosResult();
            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                uploadResult.Status = ServerAPIStatus.LocalXMLParseException;
                return uploadResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                uploadResult.Status = output;
                return uploadResult;
            }
            try
            {

                String uploadCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;

                if (uploadCode == "999")
                {
                    uploadResult.Status = ServerAPIStatus.Success;
                    uploadResult.Ow = System.Convert.ToInt32(xmlDocument.GetElementsByTagName("ow")[0].InnerText);

                    uploadResult.Oh = System.Convert.ToInt32(xmlDocument.GetElementsByTagName("oh")[0].InnerText);

                    uploadResult.Ourl = AnalysisURL(xmlDocument.GetElementsByTagName("ourl")[0].InnerText);

                    uploadResult.Murl = AnalysisURL(xmlDocument.GetElementsByTagName("murl")[0].InnerText);

                    uploadResult.Turl = AnalysisURL(xmlDocument.GetElementsByTagName("turl")[0].InnerText);
                }
                else if (uploadCode == "0")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoSizeLimitExceeded;
                }
                else if (uploadCode == "1")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorInvalidContentType;
                }
                else if (uploadCode == "2")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorIOErrorInLocalFileUpload;
                }
                else if (uploadCode == "3")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorSizeLimitExceed;
                }
                else if (uploadCode == "4")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorUnsupportedEncoding;
                }
                else if (uploadCode == "5")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorAlbumNotExist;
                }
                else if (uploadCode == "6")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPackageFormatError;
                }
                else if (uploadCode == "7")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorAlbumSizeLimitExceeded;
                }
                else if (uploadCode == "8")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoCountDayLimitExceeded;
                }
                else if (uploadCode == "9")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoSizeDayLimitExceeded;
                }
                else if (uploadCode == "10")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoCountMonthLimitExceeded;
                }
                else if (uploadCode == "11")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoSizeMonthLimitExceeded;
                }
                else if (uploadCode == "12")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorFileFormatError;
                }
                else if (uploadCode == "13")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorSIDError;
                }
                else if (uploadCode == "14")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorTheTemporaryUploadFileNotFound;
                }
                else if (uploadCode == "15")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorMD5Error;
                }
                else if (uploadCode == "16")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorUFSInsertError;
                }
                else if (uploadCode == "17")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorCacheCommitError;
                }
                else if (uploadCode == "18")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorRolePermissionError;
                }
                else if (uploadCode == "19")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorheadPortraitFileSizeError;
                }
                else if (uploadCode == "20")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoNotExsit;
                }
                else if (uploadCode == "21")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorPhotoKeyWordError;
                }
                else if (uploadCode == "22")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorTotalSpaceLimitExceeded;
                }
                else if (uploadCode == "23")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorNewUserSizeMonthLimitExceeded;
                }
                else if (uploadCode == "24")
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorAccountForbidden;
                }
                else
                {
                    uploadResult.Status = ServerAPIStatus.UploadPhotoErrorUnknownException;
                }
            }
            catch (Exception)
            {
                uploadResult.Status = ServerAPIStatus.LocalXMLParseException;
                uploadResult.Ow = -1;
                uploadResult.Oh = -1;
                uploadResult.Ourl = null;
                uploadResult.Murl = null;
                uploadResult.Turl = null;
                return uploadResult;
            }
            return uploadResult;
        }

        /// <summary>
        /// Returns the text of the first &lt;image&gt; element, or null when the body cannot be
        /// parsed or has none. GetGlobalError is not called, so an error reply without
        /// &lt;image&gt; also yields null.
        /// </summary>
        public static String DecodeUploadSinglePhoto(ResponseData responseData)
        {
            String uploadUrl = null;

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                return null;
            }

            try
            {

                uploadUrl = xmlDocument.GetElementsByTagName("image")[0].InnerText;
            }
            catch (Exception)
            {
                return null;
            }
            return uploadUrl;
        }

        /// <summary>
        /// Returns the whole body as text, gunzipped when Content-Encoding is gzip and always
        /// decoded as UTF-8, without parsing XML or checking any code. It returns null only when
        /// decompression or decoding throws.
        /// </summary>
        public static String DecodeGetAnonymousUser(ResponseData responseData)
        {
            MemoryStream ms = null;
            GZipStream gzipStream = null;
            string temp = null;
            try
            {
                if (responseData.httpHead.ContentEncoding == "gzip")
                {
                    ms = new MemoryStream(responseData.ResponseDataArray);
                    gzipStream = new GZipStream(ms, CompressionMode.Decompress);
                    // 解压缩后的XML数据应该一般都比较小
                    byte[] bytes = new byte[102400];
                    int byteLeng = ReadAllBytesFromStream(gzipStream, ref bytes);

                    byte[] temBuffer = new byte[byteLeng];
                    Array.Copy(bytes, temBuffer, byteLeng);
                    temp = Encoding.UTF8.GetString(temBuffer);
                }
                else
                {
                    temp = Encoding.UTF8.GetString(responseData.ResponseDataArray);
                }
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
                if (ms != null)
                {
                    ms.Close();
                }
            }
            return temp;
        }

        /// <summary>
        /// Same decision as DecodeLogout: listed global errors pass through, code 1 is Success and
        /// every other code is Failed.
        /// </summary>
        public static ServerAPIStatus DecodeModifyPhotosSeq(ResponseData responseData)
        {
            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                return ServerAPIStatus.LocalXMLParseException;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                return output;
            }
            string responseCode = null;
            try
            {
                responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
            }
            catch (Exception)
            {
                return ServerAPIStatus.LocalXMLParseException;
            }
            if (responseCode == "1")
            {
                return ServerAPIStatus.Success;
            }
            return ServerAPIStatus.Failed;
        }

        /// <summary>
        /// Code 1 gives Success and the first &lt;photojs&gt; text; any other code gives Failed and
        /// leaves PhotoJsURL unset.
        /// </summary>
        public static ModifyPhotoPropertiesResult DecodeModifyPhotosDesc(ResponseData responseData)
        {
            ModifyPhotoPropertiesResult modifyResult = new ModifyPhotoPropertiesResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                modifyResult.Status = ServerAPIStatus.LocalXMLParseException;
                return modifyResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                modifyResult.Status = output;
                return modifyResult;
            }
            string responseCode = null;
            try
            {
                responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {
                    modifyResult.Status = ServerAPIStatus.Success;
                    modifyResult.PhotoJsURL = xmlDocument.GetElementsByTagName(
                        "photojs")[0].InnerText;
                }
                else
                {
                    modifyResult.Status = ServerAPIStatus.Failed;
                }
            }
            catch (Exception)
            {
                modifyResult.Status = ServerAPIStatus.LocalXMLParseException;
                modifyResult.PhotoJsURL = null;
                return modifyResult;
            }
            return modifyResult;
        }

        /// <summary>
        /// Same rules as DecodeModifyPhotosDesc: code 1 with &lt;photojs&gt; succeeds, and any
        /// other code is Failed.
        /// </summary>
        public static DeletePhotosResult DecodeDeletePhoto(ResponseData responseData)
        {
            DeletePhotosResult deleteResult = new DeletePhotosResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                deleteResult.Status = ServerAPIStatus.LocalXMLParseException;
                return deleteResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                deleteResult.Status = output;
                return deleteResult;
            }
            string responseCode = null;
            try
            {
                responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {
                    deleteResult.Status = ServerAPIStatus.Success;
                    deleteResult.PhotoJsURL = xmlDocument.GetElementsByTagName(
                        "photojs")[0].InnerText;
                }
                else
                {
                    deleteResult.Status = ServerAPIStatus.Failed;
                }
            }
            catch (Exception)
            {
                deleteResult.Status = ServerAPIStatus.LocalXMLParseException;
                deleteResult.PhotoJsURL = null;
                return deleteResult;
            }
            return deleteResult;
        }

        /// <summary>
        /// On code 1 all four of srcphotojs, desphotojs, srcalbum and desalbum must exist. If any
        /// one is missing, the catch replaces the Success already set with LocalXMLParseException
        /// and clears all four.
        /// </summary>
        public static MovePhotosResult DecodeMovePhoto(ResponseData responseData)
        {
            MovePhotosResult moveResult = new MovePhotosResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                moveResult.Status = ServerAPIStatus.LocalXMLParseException;
                return moveResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                moveResult.Status = output;
                return moveResult;
            }
            try
            {

                String moveCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (moveCode == "1")
                {
                    moveResult.Status = ServerAPIStatus.Success;
                    moveResult.SrcPhotoJsURL = xmlDocument.GetElementsByTagName("srcphotojs")[0].InnerText;
                    moveResult.DesPhotoJsURL = xmlDocument.GetElementsByTagName("desphotojs")[0].InnerText;
                    moveResult.SrcAlbum = xmlDocument.GetElementsByTagName("srcalbum")[0].InnerText;
                    moveResult.DesAlbum = xmlDocument.GetElementsByTagName("desalbum")[0].InnerText;
                }
                else
                {
                    moveResult.Status = ServerAPIStatus.Failed;
                }
            }
            catch (Exception)
            {
                moveResult.Status = ServerAPIStatus.LocalXMLParseException;
                moveResult.SrcPhotoJsURL = null;
                moveResult.DesPhotoJsURL = null;
                moveResult.DesAlbum = null;
                moveResult.SrcAlbum = null;
                return moveResult;
            }
            return moveResult;
        }

        /// <summary>
        /// Like DecodeMovePhoto, but reads a single &lt;photojs&gt; plus the two album texts.
        /// </summary>
        public static CopyPhotosResult DecodeCopyPhoto(ResponseData responseData)
        {
            CopyPhotosResult copyResult = new CopyPhotosResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                copyResult.Status = ServerAPIStatus.LocalXMLParseException;
                return copyResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                copyResult.Status = output;
                return copyResult;
            }
            try
            {
                String copyCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (copyCode == "1")
                {
                    copyResult.Status = ServerAPIStatus.Success;
                    copyResult.PhotoJsURL = xmlDocument.GetElementsByTagName("photojs")[0].InnerText;
                    copyResult.SrcAlbum = xmlDocument.GetElementsByTagName("srcalbum")[0].InnerText;
                    copyResult.DesAlbum = xmlDocument.GetElementsByTagName("desalbum")[0].InnerText;
                }
                else
                {
                    copyResult.Status = ServerAPIStatus.Failed;
                }
            }
            catch (Exception)
            {
                copyResult.Status = ServerAPIStatus.LocalXMLParseException;
                copyResult.PhotoJsURL = null;
                copyResult.DesAlbum = null;
                copyResult.SrcAlbum = null;
                return copyResult;
            }
            return copyResult;
        }

        /// <summary>
        /// On code 1 it returns the first &lt;albumjs&gt; text and the album order from
        /// &lt;albumseq&gt;. Values 0 to 8 map to the AlbumSeqType members in the order listed, a
        /// value outside that range leaves SeqType unassigned, and a missing &lt;albumseq&gt; means
        /// customed. A non-numeric &lt;albumseq&gt; throws, and the catch reports
        /// LocalXMLParseException with createTimeDesc.
        /// </summary>
        public static GetAlbumIndexUrlResult DecodeGetAlbumIndexUrl(ResponseData responseData)
        {
            GetAlbumIndexUrlResult albumUrlResult = new GetAlbumIndexUrlResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                albumUrlResult.Status = ServerAPIStatus.LocalXMLParseException;
                return albumUrlResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            // HostNameNotFound, which GetGlobalError returns for code 404, is let through so that
            // the code can be read below as UserNotExsit; the other listed errors still return at
            // once.
            if (output != ServerAPIStatus.Null && output != ServerAPIStatus.HostNameNotFound)
            {
                albumUrlResult.Status = output;
                return albumUrlResult;
            }
            try
            {
                string responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {

                    albumUrlResult.Status = ServerAPIStatus.Success;
                    albumUrlResult.AlbumIndexUrl = xmlDocument.GetElementsByTagName(
                        "albumjs")[0].InnerText;
                    XmlNodeList seqTypeNodelist = xmlDocument.GetElementsByTagName("albumseq");
                    if (seqTypeNodelist.Count != 0)
                    {
                        int k = System.Convert.ToInt32(xmlDocument.GetElementsByTagName("albumseq")[0].InnerText);
                        if (k == 0)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.createTimeDesc;
                        }
                        else if (k == 1)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.createTimeAsc;
                        }
                        else if (k == 2)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.photoNumDesc;
                        }
                        else if (k == 3)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.photoNumAsc;
                        }
                        else if (k == 4)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.albumNameDesc;
                        }
                        else if (k == 5)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.albumNameAsc;
                        }
                        else if (k == 6)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.lastModifyTimeDesc;
                        }
                        else if (k == 7)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.lastModifyTimeAsc;
                        }
                        else if (k == 8)
                        {
                            albumUrlResult.SeqType = AlbumSeqType.customed;
                        }
                    }
                    else
                    {
                        albumUrlResult.SeqType = AlbumSeqType.customed;
                    }
                }
                else if (responseCode == "404")
                {
                    albumUrlResult.Status = ServerAPIStatus.UserNotExsit;
                }
                else
                {
                    albumUrlResult.Status = ServerAPIStatus.Failed;
                }
            }
            catch (Exception)
            {
                albumUrlResult.Status = ServerAPIStatus.LocalXMLParseException;
                albumUrlResult.AlbumIndexUrl = null;
                albumUrlResult.SeqType = AlbumSeqType.createTimeDesc;
                return albumUrlResult;
            }
            return albumUrlResult;
        }

        /// <summary>
        /// Code 1 gives Success with the first &lt;photojs&gt; text as PhotoJs; any other code
        /// gives Failed.
        /// </summary>
        public static GetPrivateAlbumPhotoIndexResult DecodeGetPrivateAlbumPhotoIndex(ResponseData responseData)
        {
            GetPrivateAlbumPhotoIndexResult getIndexResult = new GetPrivateAlbumPhotoIndexResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                getIndexResult.Status = ServerAPIStatus.LocalXMLParseException;
                return getIndexResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                getIndexResult.Status = output;
                return getIndexResult;
            }
            try
            {
                string responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {
                    getIndexResult.Status = ServerAPIStatus.Success;
                    getIndexResult.PhotoJs = xmlDocument.GetElementsByTagName(
                        "photojs")[0].InnerText;
                }
                else
                {
                    getIndexResult.Status = ServerAPIStatus.Failed;
                }
            }
            catch (Exception)
            {
                getIndexResult.Status = ServerAPIStatus.LocalXMLParseException;
                getIndexResult.PhotoJs = null;
                return getIndexResult;
            }
            return getIndexResult;
        }

        /// <summary>
        /// Same decision as DecodeLogout: code 1 is Success and any other code not caught by the
        /// global check is Failed.
        /// </summary>
        public static ServerAPIStatus DecodeUpdateAlbumCover(ResponseData responseData)
        {
            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                return ServerAPIStatus.LocalXMLParseException;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                return output;
            }
            string responseCode = null;
            try
            {
                responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
            }
            catch (Exception)
            {
                return ServerAPIStatus.LocalXMLParseException;
            }
            if (responseCode == "1")
            {
                return ServerAPIStatus.Success;
            }
            return ServerAPIStatus.Failed;
        }

        public static GetSpaceUseInfoResult DecodeGetSapceUseInfo(ResponseData responseData)
        {
            GetSpaceUseInfoResult getIndexResult = new GetSpaceUseInfoResult();

            XmlDocument xmlDocument = GetXmlDocument(responseData);
            if (xmlDocument == null)
            {
                getIndexResult.Status = ServerAPIStatus.LocalXMLParseException;
                return getIndexResult;
            }
            ServerAPIStatus output = GetGlobalError(xmlDocument);
            if (output != ServerAPIStatus.Null)
            {
                getIndexResult.Status = output;
                return getIndexResult;
            }
            try
            {
                string responseCode = xmlDocument.GetElementsByTagName("code")[0].InnerText;
                if (responseCode == "1")
                {
                    getIndexResult.Status = ServerAPIStatus.Success;
                    string totalSpaceStr = xmlDocument.GetElementsByTagName("totalspace")[0].InnerText;
                    getIndexResult.TotalSpace = System.Convert.ToDouble(totalSpaceStr);
                    string usedSpaceStr = xmlDocument.GetElementsByTagName("usedspace")[0].InnerText;
                    getIndexResult.UsedSpace = System.Convert.ToDouble(usedSpaceStr);
                    string remaininingSpaceStr = xmlDocument.GetElementsByTagName("remainingspace")[0].InnerText;
                    getIndexResult.RemainingSpace = System.Convert.ToDouble(remaininingSpaceStr);
                    // A flag is false only for the exact text "false"; "False", "0" or an empty
                    // element all give true.
                    if (xmlDocument.GetElementsByTagName("newUser")[0].InnerText == "false")
                    {
                        getIndexResult.NewUser = false;
                    }
                    else
                    {
                        getIndexResult.NewUser = true;
                    }
                    if (xmlDocument.GetElementsByTagName("exceedUser")[0].InnerText == "false")
                    {
                        getIndexResult.ExceedUser = false;
                    }
                    else
                    {
                        getIndexResult.ExceedUser = true;
                    }
                }
                else
                {
                    getIndexResult.Status = ServerAPIStatus.Failed;
                }
            }
            catch (Exception)
            {
                getIndexResult.Status = ServerAPIStatus.LocalXMLParseException;
                getIndexResult.TotalSpace = 0;
                getIndexResult.UsedSpace = 0;
                getIndexResult.RemainingSpace = 0;
                getIndexResult.NewUser = false;
                getIndexResult.ExceedUser = false;
                return getIndexResult;
            }
            return getIndexResult;
        }

        /// <summary>
        /// Reads a picture-group listing by plain text search rather than a JSON parser. Starting
        /// at "pictureItemArray":, each span between a '{' and the next '}' becomes one item, up to
        /// the end of the text, so later brace pairs are read as items too. Each item is searched
        /// for every key in _picGourpIndexkeyWords, and totalRecordNumber is read last. If
        /// "pictureItemArray" is absent, IndexOf("{", -1) throws and the catch reports
        /// LocalXMLParseException.
        /// </summary>
        public static GetPPAppmtTypePicGroupIndexResult DecodeGetPPAppmtTypePicGroupIndex(ResponseData responseData)
        {
            GetPPAppmtTypePicGroupIndexResult getIndexResult = new GetPPAppmtTypePicGroupIndexResult();

            // The catch sets PictureItems to null, so a reply that fails partway returns no items
            // at all rather than the ones already read.
            getIndexResult.PictureItems = new List<PicGroupItem>();

            MemoryStream ms = null;
            GZipStream gzipStream = null;
            string temp = null;
            try
            {

                if (responseData.httpHead.ContentEncoding == "gzip")
                {
                    ms = new MemoryStream(responseData.ResponseDataArray);
                    gzipStream = new GZipStream(ms, CompressionMode.Decompress);
                    // 解压缩后的XML数据应该一般都比较小
                    byte[] bytes = new byte[1048576];
                    int byteLeng = ReadAllBytesFromStream(gzipStream, ref bytes);

                    byte[] temBuffer = new byte[byteLeng];
                    Array.Copy(bytes, temBuffer, byteLeng);
                    temp = Encoding.UTF8.GetString(temBuffer);
                }
                else
                {
                    temp = Encoding.UTF8.GetString(responseData.ResponseDataArray);
                }

                int startStrPos = 0;
                int endStrPos = 0;
                int startStrPos2 = 0;

                PicGroupItem picGroupItem = new PicGroupItem();

                string temStr = null;

                List<string> matchtedStrList = new List<string>();

                startStrPos = temp.IndexOf("\"pictureItemArray\":");
                startStrPos = temp.IndexOf("{", startStrPos);

                // Nesting is not tracked: each slice ends at the first '}' after its '{'.
                while (startStrPos != -1)
                {
                    startStrPos++;
                    endStrPos = temp.IndexOf("}", startStrPos);
                    matchtedStrList.Add(temp.Substring(startStrPos, endStrPos - startStrPos));
                    // Searching for the next '{' from the closing brace moves past the slice just
                    // taken, and -1 ends the loop.
                    startStrPos = temp.IndexOf("{", endStrPos);
                }

                foreach (string str in matchtedStrList)
                {
                    // i is compared below with PicGourpIndexInfoIndex values, so each enum value
                    // must equal the position of its key in _picGourpIndexkeyWords. Each key is
                    // searched from the start of the item, and every key is expected in every
                    // item.
                    for (int i = 0; i < _picGourpIndexkeyWords.Length; i++)
                    {
                        startStrPos = 0;
                        startStrPos2 = str.IndexOf(_picGourpIndexkeyWords[i], startStrPos);

                        startStrPos = startStrPos2 + _picGourpIndexkeyWords[i].Length;

                        // A quoted value runs to the next quote; an unquoted one runs to the next
                        // comma or, for the last field, to the end of the slice. Worked example:
                        // in the slice 'liked":12,"title":"a\/b' the liked value is 12 and the
                        // title value is a\/b, which the Replace below turns into a/b.
                        if (str[startStrPos] == '"')
                        {
                            startStrPos++;
                            endStrPos = str.IndexOf("\"", startStrPos);
                        }
                        else
                        {
                            endStrPos = str.IndexOf(",", startStrPos);
                            if (endStrPos == -1)
                            {
                                endStrPos = str.Length;
                            }
                        }
                        temStr = str.Substring(startStrPos, endStrPos - startStrPos);

                        // Trim removes spaces around unquoted values before they reach Convert.
                        temStr = temStr.Trim();

                        if (i == (int)PicGourpIndexInfoIndex.createTime)
                        {
                            // Convert.ToDateTime parses using the current culture, so the accepted
                            // date forms depend on the machine's settings.
                            picGroupItem.CreatTime = System.Convert.ToDateTime(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.nickName)
                        {
                            picGroupItem.NickName = temStr.Replace("\\/", "/");
                            picGroupItem.NickName = ChangeStrToFinalWord(picGroupItem.NickName);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.liked)
                        {
                            picGroupItem.Liked = System.Convert.ToInt32(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.recommended)
                        {
                            // Convert.ToBoolean accepts "true" or "false" in any letter case; any
                            // other text throws and fails the whole listing.
                            picGroupItem.Recommended = System.Convert.ToBoolean(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.usernameWithSuffix)
                        {
                            picGroupItem.UserNameWithSuffix = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.commentCount)
                        {
                            picGroupItem.CommentCount = System.Convert.ToInt32(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.pictureGroupSize)
                        {
                            picGroupItem.PictrueGroupSize = System.Convert.ToInt32(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.location3)
                        {
                            picGroupItem.Location3 = temStr.Replace("\\/", "/");
                            picGroupItem.Location3 = ChangeStrToFinalWord(picGroupItem.Location3);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.userName)
                        {
                            picGroupItem.UserName = temStr.Replace("\\/", "/");
                            picGroupItem.UserName = ChangeStrToFinalWord(picGroupItem.UserName);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.title)
                        {
                            picGroupItem.Title = temStr.Replace("\\/", "/");
                            picGroupItem.Title = ChangeStrToFinalWord(picGroupItem.Title);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.location2)
                        {
                            picGroupItem.Location2 = temStr.Replace("\\/", "/");
                            picGroupItem.Location2 = ChangeStrToFinalWord(picGroupItem.Location2);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.selected)
                        {
                            picGroupItem.Selected = System.Convert.ToBoolean(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.pic480Url)
                        {
                            picGroupItem.Pic480Url = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.pic75Url)
                        {
                            picGroupItem.Pic75Url = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.userId)
                        {
                            picGroupItem.UserID = System.Convert.ToInt64(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.folderName)
                        {
                            picGroupItem.FolderName = temStr.Replace("\\/", "/");
                            picGroupItem.FolderName = ChangeStrToFinalWord(picGroupItem.FolderName);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.pictureGroupLink)
                        {
                            picGroupItem.PictureGroupLink = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.folderLink)
                        {
                            picGroupItem.FolderLink = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.pic240Url)
                        {
                            picGroupItem.Pic240Url = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.clickCount)
                        {
                            picGroupItem.ClickCount = System.Convert.ToInt32(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.pictureGroupId)
                        {
                            picGroupItem.PictureGroupId = System.Convert.ToInt64(temStr);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.cameraBrand)
                        {
                            picGroupItem.CameraBrand = temStr.Replace("\\/", "/");
                            picGroupItem.CameraBrand = ChangeStrToFinalWord(picGroupItem.CameraBrand);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.cameraModel)
                        {
                            picGroupItem.CameraModel = temStr.Replace("\\/", "/");
                            picGroupItem.CameraModel = ChangeStrToFinalWord(picGroupItem.CameraModel);
                        }
                        else if (i == (int)PicGourpIndexInfoIndex.folderId)
                        {
                            // The folder code is turned back into the PicType member name as text,
                            // mirroring PicTypeToTypeCode; an unknown code leaves Type unset.
                            temStr = temStr.Replace("\\/", "/");
                            if (temStr == "10")
                            {
                                picGroupItem.Type = "Character";
                            }
                            else if (temStr == "11")
                            {
                                picGroupItem.Type = "View";
                            }
                            else if (temStr == "24")
                            {
                                picGroupItem.Type = "City";
                            }
                            else if (temStr == "16")
                            {
                                picGroupItem.Type = "Humanities";
                            }
                            else if (temStr == "184")
                            {
                                picGroupItem.Type = "SelfPhoto";
                            }
                            else if (temStr == "25")
                            {
                                picGroupItem.Type = "Children";
                            }
                            else if (temStr == "28")
                            {
                                picGroupItem.Type = "Cate";
                            }
                            else if (temStr == "26")
                            {
                                picGroupItem.Type = "DaWu";
                            }
                            else if (temStr == "27")
                            {
                                picGroupItem.Type = "LOMO";
                            }
                            else if (temStr == "30")
                            {
                                picGroupItem.Type = "Pet";
                            }
                            else if (temStr == "20")
                            {
                                picGroupItem.Type = "Animal";
                            }
                            else if (temStr == "33")
                            {
                                picGroupItem.Type = "Insect";
                            }
                            else if (temStr == "18")
                            {
                                picGroupItem.Type = "Plant";
                            }
                        }
                    }
                    getIndexResult.PictureItems.Add(picGroupItem);
                }

                // The key "totalRecordNumber" with its two quotes and colon is 20 characters long,
                // so + 20 lands on the first character of the value. An unquoted value with no
                // following comma ends at the next '}'.
                startStrPos = temp.IndexOf("\"totalRecordNumber\":");

                startStrPos = startStrPos + 20;

                if (temp[startStrPos] == '"')
                {
                    startStrPos++;
                    endStrPos = temp.IndexOf("\"", startStrPos);
                }
                else
                {
                    endStrPos = temp.IndexOf(",", startStrPos);
                    if (endStrPos == -1)
                    {
                        endStrPos = temp.IndexOf("}", startStrPos);
                    }
                }
                temStr = temp.Substring(startStrPos, endStrPos - startStrPos);
                getIndexResult.TotalRecordNumber = System.Convert.ToInt32(temStr);

                // Status becomes Success only after every item and the total have been read; any
                // earlier exception goes to the catch instead.
                getIndexResult.Status = ServerAPIStatus.Success;
            }
            catch (Exception)
            {
                getIndexResult.Status = ServerAPIStatus.LocalXMLParseException;
                getIndexResult.PictureItems = null;
                getIndexResult.TotalRecordNumber = 0;

                return getIndexResult;
            }
            finally
            {
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
                if (ms != null)
                {
                    ms.Close();
                }
            }
            return getIndexResult;
        }

        /// <summary>
        /// Reads one picture group page the same way as DecodeGetPPAppmtTypePicGroupIndex. It takes
        /// brace slices after "data":, keyed by _picIndexkeyWords and PicIndexInfoIndex, then reads
        /// the top-level result flag and createTime. result must be true or false in any letter
        /// case, and createTime is parsed with Convert.ToDateTime under the current culture.
        /// </summary>
        public static GetPPAppmtTypePicIndexResult DecodeGetPPAppmtTypePicIndex(ResponseData responseData)
        {
            GetPPAppmtTypePicIndexResult getIndexResult = new GetPPAppmtTypePicIndexResult();

            getIndexResult.PictureItems = new List<PicItem>();

            MemoryStream ms = null;
            GZipStream gzipStream = null;
            string temp = null;
            try
            {
                if (responseData.httpHead.ContentEncoding == "gzip")
                {
                    ms = new MemoryStream(responseData.ResponseDataArray);
                    gzipStream = new GZipStream(ms, CompressionMode.Decompress);
                    // 解压缩后的XML数据应该一般都比较小
                    byte[] bytes = new byte[1048576];
                    int byteLeng = ReadAllBytesFromStream(gzipStream, ref bytes);

                    byte[] temBuffer = new byte[byteLeng];
                    Array.Copy(bytes, temBuffer, byteLeng);
                    temp = Encoding.UTF8.GetString(temBuffer);
                }
                else
                {
                    temp = Encoding.UTF8.GetString(responseData.ResponseDataArray);
                }

                int startStrPos = 0;
                int endStrPos = 0;
                int startStrPos2 = 0;

                PicItem picItem = new PicItem();

                string temStr = null;

                List<string> matchtedStrList = new List<string>();

                startStrPos = temp.IndexOf("\"data\":");
                startStrPos = temp.IndexOf("{", startStrPos);

                while (startStrPos != -1)
                {
                    startStrPos++;
                    endStrPos = temp.IndexOf("}", startStrPos);
                    matchtedStrList.Add(temp.Substring(startStrPos, endStrPos - startStrPos));
                    startStrPos = temp.IndexOf("{", endStrPos);
                }

                foreach (string str in matchtedStrList)
                {
                    for (int i = 0; i < _picIndexkeyWords.Length; i++)
                    {
                        startStrPos = 0;
                        startStrPos2 = str.IndexOf(_picIndexkeyWords[i], startStrPos);

                        startStrPos = startStrPos2 + _picIndexkeyWords[i].Length;

                        if (str[startStrPos] == '"')
                        {
                            startStrPos++;
                            endStrPos = str.IndexOf("\"", startStrPos);
                        }
                        else
                        {
                            endStrPos = str.IndexOf(",", startStrPos);
                            if (endStrPos == -1)
                            {
                                endStrPos = str.Length;
                            }
                        }
                        temStr = str.Substring(startStrPos, endStrPos - startStrPos);

                        temStr = temStr.Trim();

                        if (i == (int)PicIndexInfoIndex.pic480Url)
                        {
                            picItem.Pic480Url = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicIndexInfoIndex.pic75Url)
                        {
                            picItem.Pic75Url = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicIndexInfoIndex.pictureGroupId)
                        {
                            picItem.PictureGroupId = System.Convert.ToInt64(temStr);
                        }
                        else if (i == (int)PicIndexInfoIndex.pictureGroupItemId)
                        {
                            picItem.PictureGroupItemId = System.Convert.ToInt64(temStr);
                        }
                        else if (i == (int)PicIndexInfoIndex.pic240Url)
                        {
                            picItem.Pic240Url = temStr.Replace("\\/", "/");
                        }
                        else if (i == (int)PicIndexInfoIndex.cameraBrand)
                        {
                            picItem.CameraBrand = temStr.Replace("\\/", "/");
                            picItem.CameraBrand = ChangeStrToFinalWord(picItem.CameraBrand);
                        }
                        else if (i == (int)PicIndexInfoIndex.cameraModel)
                        {
                            picItem.CameraModel = temStr.Replace("\\/", "/");
                            picItem.CameraModel = ChangeStrToFinalWord(picItem.CameraModel);
                        }
                    }
                    getIndexResult.PictureItems.Add(picItem);
                }

                // The key "result" with quotes and colon is nine characters long, and createTime
                // with quotes and colon thirteen, so the offsets land on each value. Both searches
                // cover the whole text from its start, so the first occurrence of each key wins.
                startStrPos = temp.IndexOf("\"result\":");
                startStrPos = startStrPos + 9;
                if (temp[startStrPos] == '"')
                {
                    startStrPos++;
                    endStrPos = temp.IndexOf("\"", startStrPos);
                }
                else
                {
                    endStrPos = temp.IndexOf(",", startStrPos);
                    if (endStrPos == -1)
                    {
                        // Without a following comma the result value runs to the end of the text,
                        // while createTime below falls back to the next '}'.
                        endStrPos = temp.Length;
                    }
                }
                temStr = temp.Substring(startStrPos, endStrPos - startStrPos);
                getIndexResult.Result = System.Convert.ToBoolean(temStr);

                startStrPos = temp.IndexOf("\"createTime\":");
                startStrPos = startStrPos + 13;
                if (temp[startStrPos] == '"')
                {
                    startStrPos++;
                    endStrPos = temp.IndexOf("\"", startStrPos);
                }
                else
                {
                    endStrPos = temp.IndexOf(",", startStrPos);
                    if (endStrPos == -1)
                    {
                        endStrPos = temp.IndexOf("}", startStrPos);
                    }
                }
                temStr = temp.Substring(startStrPos, endStrPos - startStrPos);
                getIndexResult.CreatTime = System.Convert.ToDateTime(temStr);

                getIndexResult.Status = ServerAPIStatus.Success;
            }
            catch (Exception)
            {
                getIndexResult.Status = ServerAPIStatus.LocalXMLParseException;
                getIndexResult.PictureItems = null;
                getIndexResult.Result = false;
                getIndexResult.CreatTime = DateTime.MinValue;
                return getIndexResult;
            }
            finally
            {
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
                if (ms != null)
                {
                    ms.Close();
                }
            }
            return getIndexResult;
        }

        public static string ChangeStrToFinalWord(string str)
        {
            if (str.IndexOf("\\u") != -1)
            {
                return PhoebeGlobalUtil.GetStringFromUtf8Str(str);
            }
            else if (str.IndexOf("&#") != -1)
            {
                return PhoebeGlobalUtil.GetStringFromUnicodeStr(str);
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// Variant used for the album and photo lists. Empty text gives an empty string, and the
        /// host part is kept only when it starts with a digit. s chooses between two fixed image
        /// domains, with 3 giving the first one. Worked example: "12/a.jpg" with s = 3 becomes
        /// "img12", the first domain, then "/a.jpg". Any exception, such as text with no separator,
        /// returns an empty string instead of failing the list.
        /// </summary>
        private static string AnalysisURL(string shortURL, int s)
        {
            if (shortURL.IndexOf("http://") != -1)
            {
                shortURL = shortURL.Substring(7);
            }

            int firstWPosition = -1;
            string picNo = null;
            string picAdd = null;
            string picResult = null;
            if (shortURL == "")
            {
                return string.Empty;
            }
            try
            {
                firstWPosition = shortURL.IndexOf("\\");

                if (-1 == firstWPosition)
                {
                    firstWPosition = shortURL.IndexOf("/");
                }

                if (shortURL.Substring(0, firstWPosition).IndexOf("img") != -1)
                {
                    return shortURL;
                }

                // A host starting with a letter is dropped entirely, so "x/a.jpg" becomes just
                // "img", the domain, and "/a.jpg".
                if (shortURL[0] >= '0' && shortURL[0] <= '9')
                {
                    picNo = shortURL.Substring(0, firstWPosition);
                }
                else
                {
                    picNo = "";
                }

                picAdd = shortURL.Substring(firstWPosition, shortURL.Length - firstWPosition);

                picResult = null;
                if (s == 3)
                {
                    picResult = "img" + picNo + ".ph.img.example";
                }
                else
                {
                    picResult = "img" + picNo + ".bimg.img.example";
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
            return picResult + picAdd;
        }

        /// <summary>
        /// Decodes a script reply as GB18030 and splits it at the "var g_a$" declarations. None
        /// means Failed. A single one is read as the order string or the album array, depending on
        /// whether an 's' appears between the end of the prefix and the first '='. Two or more send
        /// everything before the last declaration to the engine for Sort and the rest to
        /// GetAlbumInfos. The reply's &lt;code&gt; is never consulted.
        /// </summary>
        public static GetAlbumsListResult DecodeGetAlbumsList(ResponseData responseData, AlbumSeqType albumSeqType)
        {
            GetAlbumsListResult albumListResult = new GetAlbumsListResult();
            MemoryStream ms = null;
            GZipStream gzipStream = null;
            string temp = null;
            try
            {
                if (responseData.httpHead.ContentEncoding == "gzip")
                {
                    ms = new MemoryStream(responseData.ResponseDataArray);
                    gzipStream = new GZipStream(ms, CompressionMode.Decompress);
                    // 解压缩后的XML数据应该一般都比较小
                    byte[] bytes = new byte[1048576];
                    int byteLeng = ReadAllBytesFromStream(gzipStream, ref bytes);
                    byte[] temBuffer = new byte[byteLeng];
                    Array.Copy(bytes, temBuffer, byteLeng);
                    // Script replies are decoded as GB18030 whatever the charset header says,
                    // unlike GetXmlDocument.
                    temp = Encoding.GetEncoding("GB18030").GetString(temBuffer);
                }
                else
                {
                    temp = Encoding.GetEncoding("GB18030").GetString(responseData.ResponseDataArray);
                }

                int firSubIndex = temp.IndexOf("var g_a$");
                if (firSubIndex == -1)
                {
                    albumListResult.decodeJsStatus = ServerAPIStatus.Failed;
                }
                else if (firSubIndex != -1 && (temp.IndexOf("var g_a$", firSubIndex + 8) == -1))
                {
                    int start = firSubIndex + 8;
                    // The third IndexOf argument is a count, first '=' position minus start plus
                    // one, so the search covers the name up to and including that '='. Worked
                    // example: start 8 with '=' at 12 gives a count of 5, covering positions 8 to
                    // 12.
                    if (temp.IndexOf("s", start, temp.IndexOf("=") - start + 1) != -1)
                    {
                        // JScriptEvaluate runs the whole text in _engine and the result is cast to
                        // string; a non-string result makes the cast throw, and the catch marks
                        // the result Failed.
                        albumListResult.Sort = (string)Microsoft.JScript.Eval.JScriptEvaluate(temp, _engine);
                        albumListResult.AlbumInfos = null;
                    }
                    else
                    {
                        albumListResult.Sort = null;
                        albumListResult.AlbumInfos = GetAlbumInfos(albumListResult.AlbumInfos, temp);
                    }
                    albumListResult.decodeJsStatus = ServerAPIStatus.Success;
                }
                else
                {
                    // LastIndexOf splits at the final declaration, so with three or more
                    // declarations all but the last are evaluated together for Sort.
                    int secSubIndex = temp.LastIndexOf("var g_a$");
                    string subStringJs = temp.Substring(0, secSubIndex);
                    albumListResult.Sort = (string)Microsoft.JScript.Eval.JScriptEvaluate(subStringJs, _engine);
                    subStringJs = temp.Substring(secSubIndex);
                    albumListResult.AlbumInfos = GetAlbumInfos(albumListResult.AlbumInfos, subStringJs);
                    albumListResult.decodeJsStatus = ServerAPIStatus.Success;
                }

                // Local re-sorting needs AlbumInfos; when only the order string was decoded it is
                // null, the foreach throws and the catch marks the result Failed. The id list and
                // the compare list are filled in the same order, so index i of each refers to the
                // same album.
                if (albumSeqType != AlbumSeqType.customed)
                {
                    List<Int64> albumIdList = new List<Int64>();
                    if (albumSeqType == AlbumSeqType.albumNameDesc || albumSeqType == AlbumSeqType.albumNameAsc)
                    {
                        List<string> compareValueList = new List<string>();
                        foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                        {
                            albumIdList.Add(temInfo.Id);
                            compareValueList.Add(temInfo.Name);
                        }
                        if (albumSeqType == AlbumSeqType.albumNameDesc)
                        {
                            ServerAPILib.SortIdByStringValue(albumIdList, compareValueList, false);
                        }
                        else
                        {
                            ServerAPILib.SortIdByStringValue(albumIdList, compareValueList, true);
                        }
                    }
                    else
                    {
                        // Each of the six time and count types fills compareValueList exactly
                        // once, because each if and else-if pair tests different values. A type
                        // matching none leaves the list empty and the ids in their original order.
                        List<Int64> compareValueList = new List<long>();
                        foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                        {
                            albumIdList.Add(temInfo.Id);
                        }
                        if (albumSeqType == AlbumSeqType.lastModifyTimeDesc)
                        {
                            foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                            {
                                compareValueList.Add(temInfo.Ut);
                            }
                            ServerAPILib.SortIdByLongValue(albumIdList, compareValueList, false);
                        }
                        else if (albumSeqType == AlbumSeqType.lastModifyTimeAsc)
                        {
                            foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                            {
                                compareValueList.Add(temInfo.Ut);
                            }
                            ServerAPILib.SortIdByLongValue(albumIdList, compareValueList, true);
                        }
                        if (albumSeqType == AlbumSeqType.photoNumDesc)
                        {
                            foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                            {
                                compareValueList.Add(temInfo.Count);
                            }
                            ServerAPILib.SortIdByLongValue(albumIdList, compareValueList, false);
                        }
                        else if (albumSeqType == AlbumSeqType.photoNumAsc)
                        {
                            foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                            {
                                compareValueList.Add(temInfo.Count);
                            }
                            ServerAPILib.SortIdByLongValue(albumIdList, compareValueList, true);
                        }
                        if (albumSeqType == AlbumSeqType.createTimeDesc)
                        {
                            foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                            {
                                compareValueList.Add(temInfo.T);
                            }
                            ServerAPILib.SortIdByLongValue(albumIdList, compareValueList, false);
                        }
                        else if (albumSeqType == AlbumSeqType.createTimeAsc)
                        {
                            foreach (AlbumInfo temInfo in albumListResult.AlbumInfos)
                            {
                                compareValueList.Add(temInfo.T);
                            }
                            ServerAPILib.SortIdByLongValue(albumIdList, compareValueList, true);
                        }
                    }
                    // Sort is rebuilt as the ids with a ';' after each. Worked example: ids 7, 8,
                    // 9 with Ut 30, 10, 20 sorted ascending give "8;9;7;". An empty album list
                    // leaves Sort null.
                    albumListResult.Sort = null;
                    foreach (Int64 temInt in albumIdList)
                    {
                        albumListResult.Sort += System.Convert.ToString(temInt) + ";";
                    }
                }
            }
            catch (Exception)
            {
                albumListResult.decodeJsStatus = ServerAPIStatus.Failed;
                albumListResult.AlbumInfos = null;
                albumListResult.Sort = null;
            }
            finally
            {
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
                if (ms != null)
                {
                    ms.Close();
                }
            }
            return albumListResult;
        }

        /// <summary>
        /// Evaluates the script to a JScript array and copies each element's named properties into
        /// AlbumInfo entries through System.Convert. Fields are assigned directly on the elements
        /// of a new array, which needs AlbumInfo to be a value type, since a new array of a class
        /// type holds nulls. A non-object element fails the cast and throws to the caller's catch.
        /// </summary>
        private static AlbumInfo[] GetAlbumInfos(AlbumInfo[] albumInfos, string subStringJs)
        {
            Microsoft.JScript.ArrayObject temAlbumObject =
                (Microsoft.JScript.ArrayObject)Microsoft.JScript.Eval.JScriptEvaluate(subStringJs, _engine);
            // length comes back as a script number and is converted to int for the loop bound.
            int albumsNum = System.Convert.ToInt32(temAlbumObject.length);
            albumInfos = new AlbumInfo[albumsNum];
            Microsoft.JScript.JSObject tempJsObject = null;
            for (int i = 0; i < albumsNum; i++)
            {
                tempJsObject = (Microsoft.JScript.JSObject)temAlbumObject[i];
                albumInfos[i].Id = System.Convert.ToInt64(tempJsObject["id"]);
                albumInfos[i].Name = System.Convert.ToString(tempJsObject["name"]);
                albumInfos[i].S = System.Convert.ToInt32(tempJsObject["s"]);
                albumInfos[i].Desc = System.Convert.ToString(tempJsObject["desc"]);
                albumInfos[i].St = (PhotoSeqType)System.Convert.ToInt32(tempJsObject["st"]);
                albumInfos[i].Au = System.Convert.ToInt32(tempJsObject["au"]);
                albumInfos[i].Count = System.Convert.ToInt32(tempJsObject["count"]);
                albumInfos[i].T = System.Convert.ToInt64(tempJsObject["t"]);
                albumInfos[i].Ut = System.Convert.ToInt64(tempJsObject["ut"]);
                // Both addresses use the album's own s value, converted a few lines above, so S
                // must be set before them.
                albumInfos[i].Curl = AnalysisURL(System.Convert.ToString(tempJsObject["curl"]), albumInfos[i].S);
                albumInfos[i].Surl = AnalysisURL(System.Convert.ToString(tempJsObject["surl"]), albumInfos[i].S);
                albumInfos[i].Dmt = System.Convert.ToInt64(tempJsObject["dmt"]);
                albumInfos[i].Alc = System.Convert.ToInt32(tempJsObject["alc"]);
                albumInfos[i].Comm = System.Convert.ToString(tempJsObject["comm"]);
                albumInfos[i].Comdmt = System.Convert.ToInt64(tempJsObject["comdmt"]);
                albumInfos[i].Kw = System.Convert.ToString(tempJsObject["kw"]);
                albumInfos[i].Purl = System.Convert.ToString(tempJsObject["purl"]);
            }
            return albumInfos;
        }

        /// <summary>
        /// Splits the reply the same way as DecodeGetAlbumsList, using the "var g_p$" prefix and
        /// PhotoInfo entries. Local re-sorting covers description order through the string sort and
        /// upload time through T. Any other non-customed type leaves the ids in list order before
        /// Sort is rebuilt.
        /// </summary>
        public static GetPhotosListResult DecodeGetPhotosList(ResponseData responseData, PhotoSeqType photoSeqType)
        {
            GetPhotosListResult photoListResult = new GetPhotosListResult();
            MemoryStream ms = null;
            GZipStream gzipStream = null;
            string temp = null;
            try
            {
                if (responseData.httpHead.ContentEncoding == "gzip")
                {
                    ms = new MemoryStream(responseData.ResponseDataArray);
                    gzipStream = new GZipStream(ms, CompressionMode.Decompress);
                    // 解压缩后的XML数据应该一般都比较小
                    byte[] bytes = new byte[1048576];
                    int byteLeng = ReadAllBytesFromStream(gzipStream, ref bytes);
                    byte[] temBuffer = new byte[byteLeng];
                    Array.Copy(bytes, temBuffer, byteLeng);
                    temp = Encoding.GetEncoding("GB18030").GetString(temBuffer);
                }
                else
                {
                    temp = Encoding.GetEncoding("GB18030").GetString(responseData.ResponseDataArray);
                }
                int firSubIndex = temp.IndexOf("var g_p$");
                if (firSubIndex == -1)
                {
                    photoListResult.decodeJsStatus = ServerAPIStatus.Failed;
                }
                else if (firSubIndex != -1 && (temp.IndexOf("var g_p$", firSubIndex + 8) == -1))
                {
                    int start = firSubIndex + 8;
                    // Same name test as in DecodeGetAlbumsList: the count covers the text from
                    // after the prefix up to and including the first '='.
                    if (temp.IndexOf("s", start, temp.IndexOf("=") - start + 1) != -1)
                    {
                        photoListResult.Sort = (string)Microsoft.JScript.Eval.JScriptEvaluate(temp, _engine);
                        photoListResult.PhotoInfos = null;
                    }
                    else
                    {
                        photoListResult.Sort = null;
                        photoListResult.PhotoInfos = GetPhotoInfos(photoListResult.PhotoInfos, temp);
                    }
                    photoListResult.decodeJsStatus = ServerAPIStatus.Success;
                }
                else
                {
                    int secSubIndex = temp.LastIndexOf("var g_p$");
                    string subStringJs = temp.Substring(0, secSubIndex);
                    photoListResult.Sort = (string)Microsoft.JScript.Eval.JScriptEvaluate(subStringJs, _engine);
                    subStringJs = temp.Substring(secSubIndex);
                    photoListResult.PhotoInfos = GetPhotoInfos(photoListResult.PhotoInfos, subStringJs);
                    photoListResult.decodeJsStatus = ServerAPIStatus.Success;
                }
                if (photoSeqType != PhotoSeqType.customed)
                {
                    List<Int64> photoIdList = new List<Int64>();
                    // descAsc sorts the descriptions ascending and descDesc descending, both
                    // through localeCompare.
                    if (photoSeqType == PhotoSeqType.descAsc || photoSeqType == PhotoSeqType.descDesc)
                    {
                        List<string> compareValueList = new List<string>();
                        foreach (PhotoInfo temInfo in photoListResult.PhotoInfos)
                        {
                            photoIdList.Add(temInfo.Id);
                            compareValueList.Add(temInfo.Desc);
                        }
                        if (photoSeqType == PhotoSeqType.descAsc)
                        {
                            ServerAPILib.SortIdByStringValue(photoIdList, compareValueList, true);
                        }
                        else
                        {
                            ServerAPILib.SortIdByStringValue(photoIdList, compareValueList, false);
                        }
                    }
                    else
                    {
                        List<Int64> compareValueList = new List<Int64>();
                        foreach (PhotoInfo temInfo in photoListResult.PhotoInfos)
                        {
                            photoIdList.Add(temInfo.Id);
                        }
                        if (photoSeqType == PhotoSeqType.uploadTimeDesc)
                        {
                            foreach (PhotoInfo temInfo in photoListResult.PhotoInfos)
                            {
                                compareValueList.Add(temInfo.T);
                            }
                            ServerAPILib.SortIdByLongValue(photoIdList, compareValueList, false);
                        }
                        else if (photoSeqType == PhotoSeqType.uploadTimeAsc)
                        {
                            foreach (PhotoInfo temInfo in photoListResult.PhotoInfos)
                            {
                                compareValueList.Add(temInfo.T);
                            }
                            ServerAPILib.SortIdByLongValue(photoIdList, compareValueList, true);
                        }
                    }
                    photoListResult.Sort = null;
                    foreach (Int64 temInt in photoIdList)
                    {
                        photoListResult.Sort += System.Convert.ToString(temInt) + ";";
                    }
                }
            }
            catch (Exception)
            {
                photoListResult.decodeJsStatus = ServerAPIStatus.Failed;
                photoListResult.PhotoInfos = null;
                photoListResult.Sort = null;
            }
            finally
            {
                if (gzipStream != null)
                {
                    gzipStream.Close();
                }
                if (ms != null)
                {
                    ms.Close();
                }
            }
            return photoListResult;
        }

        /// <summary>
        /// Copies each script object's properties into PhotoInfo entries in place, like
        /// GetAlbumInfos. S is read before the five addresses because AnalysisURL picks the domain
        /// from it. The comment text comes from the property named com, not comm as in the album
        /// list.
        /// </summary>
        private static PhotoInfo[] GetPhotoInfos(PhotoInfo[] photoInfos, string subStringJs)
        {
            Microsoft.JScript.ArrayObject temPhotoObject =
                (Microsoft.JScript.ArrayObject)Microsoft.JScript.Eval.JScriptEvaluate(subStringJs, _engine);
            int photosNum = System.Convert.ToInt32(temPhotoObject.length);
            photoInfos = new PhotoInfo[photosNum];
            Microsoft.JScript.JSObject tempJsObject = null;
            for (int i = 0; i < photosNum; i++)
            {
                tempJsObject = (Microsoft.JScript.JSObject)temPhotoObject[i];
                photoInfos[i].Id = System.Convert.ToInt64(tempJsObject["id"]);
                photoInfos[i].S = System.Convert.ToInt32(tempJsObject["s"]);
                photoInfos[i].Ourl = AnalysisURL(System.Convert.ToString(tempJsObject["ourl"]), photoInfos[i].S);
                photoInfos[i].Ow = System.Convert.ToInt32(tempJsObject["ow"]);
                photoInfos[i].Oh = System.Convert.ToInt32(tempJsObject["oh"]);
                photoInfos[i].Murl = AnalysisURL(System.Convert.ToString(tempJsObject["murl"]), photoInfos[i].S);
                photoInfos[i].Surl = AnalysisURL(System.Convert.ToString(tempJsObject["surl"]), photoInfos[i].S);
                photoInfos[i].Turl = AnalysisURL(System.Convert.ToString(tempJsObject["turl"]), photoInfos[i].S);
                photoInfos[i].Qurl = AnalysisURL(System.Convert.ToString(tempJsObject["qurl"]), photoInfos[i].S);
                photoInfos[i].Desc = System.Convert.ToString(tempJsObject["desc"]);
                photoInfos[i].T = System.Convert.ToInt64(tempJsObject["t"]);
                photoInfos[i].Comm = System.Convert.ToString(tempJsObject["com"]);
                photoInfos[i].Comdmt = System.Convert.ToInt64(tempJsObject["comdmt"]);
                photoInfos[i].Exif = System.Convert.ToString(tempJsObject["exif"]);
                photoInfos[i].Kw = System.Convert.ToString(tempJsObject["kw"]);
            }
            return photoInfos;
        }

        /// <summary>
        /// Sorts compareValueList in place, ascending when ascOrDesc is true, and applies every
        /// swap to albumeIdList at the same indexes so each id stays with its value. Each outer
        /// pass settles position i by swapping with any later value that belongs before it, so the
        /// cost grows with the square of the count. Equal values are never swapped, and both lists
        /// must be the same length.
        /// </summary>
        private static void SortIdByLongValue(List<Int64> albumeIdList, List<Int64> compareValueList, bool ascOrDesc)
        {
            Int64 temp;
            if (ascOrDesc)
            {
                for (int i = 0; i < compareValueList.Count; i++)
                {
                    for (int j = i + 1; j < compareValueList.Count; j++)
                    {
                        // Worked example, ascending: values 30, 10, 20 become 10, 30, 20 at i = 0,
                        // then 10, 20, 30 at i = 1, with the ids moving in step.
                        if (compareValueList[i] > compareValueList[j])
                        {
                            temp = compareValueList[i];
                            compareValueList[i] = compareValueList[j];
                            compareValueList[j] = temp;
                            temp = albumeIdList[i];
                            albumeIdList[i] = albumeIdList[j];
                            albumeIdList[j] = temp;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < compareValueList.Count; i++)
                {
                    for (int j = i + 1; j < compareValueList.Count; j++)
                    {
                        if (compareValueList[i] < compareValueList[j])
                        {
                            temp = compareValueList[i];
                            compareValueList[i] = compareValueList[j];
                            compareValueList[j] = temp;
                            temp = albumeIdList[i];
                            albumeIdList[i] = albumeIdList[j];
                            albumeIdList[j] = temp;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same exchange sort over strings, using JScript localeCompare: ascending swaps when the
        /// earlier string compares as 1, descending when it compares as -1. Strings that compare as
        /// 0 are not swapped.
        /// </summary>
        private static void SortIdByStringValue(List<Int64> albumeIdList, List<string> compareValueList, bool ascOrDesc)
        {
            string temp;
            Int64 temp2;
            if (ascOrDesc)
            {
                for (int i = 0; i < compareValueList.Count; i++)
                {
                    for (int j = i + 1; j < compareValueList.Count; j++)
                    {
                        if (Microsoft.JScript.StringPrototype.localeCompare(compareValueList[i], compareValueList[j]) == 1)
                        {
                            temp = compareValueList[i];
                            compareValueList[i] = compareValueList[j];
                            compareValueList[j] = temp;
                            temp2 = albumeIdList[i];
                            albumeIdList[i] = albumeIdList[j];
                            albumeIdList[j] = temp2;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < compareValueList.Count; i++)
                {
                    for (int j = i + 1; j < compareValueList.Count; j++)
                    {
                        if (Microsoft.JScript.StringPrototype.localeCompare(compareValueList[i], compareValueList[j]) == -1)
                        {
                            temp = compareValueList[i];
                            compareValueList[i] = compareValueList[j];
                            compareValueList[j] = temp;
                            temp2 = albumeIdList[i];
                            albumeIdList[i] = albumeIdList[j];
                            albumeIdList[j] = temp2;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the index at which insertValue keeps an already sorted list sorted: the first
        /// value greater than it when ascending, or less than it when descending, or Count if there
        /// is none. Equal values stay before the new one. Worked example: ascending 1, 3, 5 with 3
        /// returns 2, and descending 5, 3, 1 with 3 also returns 2.
        /// </summary>
        public static int InsertId(List<Int64> compareValueList, long insertValue, bool ascOrDesc)
        {
            int i;
            if (ascOrDesc)
            {
                for (i = 0; i < compareValueList.Count; i++)
                {
                    if (compareValueList[i] > insertValue)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (i = 0; i < compareValueList.Count; i++)
                {
                    if (compareValueList[i] < insertValue)
                    {
                        break;
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// String version using localeCompare. The ascending search stops at the first value not
        /// compared as -1, so the new value goes before equal ones, unlike the numeric overload,
        /// which places it after them. The descending search stops at the first value not compared
        /// as 1.
        /// </summary>
        public static int InsertId(List<string> compareValueList, string insertValue, bool ascOrDesc)
        {
            int i;
            if (ascOrDesc)
            {
                for (i = 0; i < compareValueList.Count; i++)
                {
                    if (Microsoft.JScript.StringPrototype.localeCompare(compareValueList[i], insertValue) != -1)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (i = 0; i < compareValueList.Count; i++)
                {
                    if (Microsoft.JScript.StringPrototype.localeCompare(compareValueList[i], insertValue) != 1)
                    {
                        break;
                    }
                }
            }
            return i;
        }

        /// <summary>
        /// Keys searched in each picture-group item, with quotes and colon included so a match ends
        /// right where the value starts. A key's position is the number PicGourpIndexInfoIndex must
        /// use for it, so reordering entries means reordering that enum the same way.
        /// </summary>
        private static string[] _picGourpIndexkeyWords =
        {"\"createTime\":",
        "\"nickname\":",
        "\"liked\":",
        "\"recommended\":",
        "\"usernameWithSuffix\":",
        "\"commentCount\":",
        "\"pictureGroupSize\":",
        "\"location3\":",
        "\"username\":",
        "\"title\":",
        "\"location2\":",
        "\"selected\":",
        "\"pic480Url\":",
        "\"pic75Url\":",
        "\"userId\":",
        "\"folderName\":",
        "\"pictureGroupLink\":",
        "\"folderLink\":",
        "\"pic240Url\":",
        "\"clickCount\":",
        "\"pictureGroupId\":",
        "\"cameraBrand\":",
        "\"cameraModel\":",
        "\"folderId\":"};

        /// <summary>
        /// Keys for the items of a single picture group, paired with PicIndexInfoIndex by position
        /// in the same way.
        /// </summary>
        private static string[] _picIndexkeyWords =
        {"\"pic480Url\":",
        "\"pic75Url\":",
        "\"pictureGroupId\":",
        "\"pictureGroupItemId\":",
        "\"pic240Url\":",
        "\"cameraBrand\":",
        "\"cameraModel\":"};

        /// <summary>
        /// One engine, created once with the class, serves every JScript evaluation in the
        /// decoders; nothing in this class resets it between calls.
        /// </summary>
        private static Microsoft.JScript.Vsa.VsaEngine _engine = Microsoft.JScript.Vsa.VsaEngine.CreateEngine();
    }
}
