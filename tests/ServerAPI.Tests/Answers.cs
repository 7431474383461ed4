using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Com.Zenvalor.Phoebe.NetLink;

namespace Com.Zenvalor.Phoebe.ServerAPI.Tests
{
    /// <summary>
    /// Plays the caller: makes the ResponseData that the service's answer would arrive as, and
    /// reads back what an Encode call left in a RequestData.
    /// </summary>
    internal static class Answers
    {
        public static ResponseData Xml(string body)
        {
            return Text("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor>" + body + "</zenvalor>", Encoding.UTF8);
        }

        public static ResponseData Text(string text, Encoding encoding)
        {
            ResponseData responseData = new ResponseData();
            responseData.ResponseDataArray = encoding.GetBytes(text);
            return responseData;
        }

        public static ResponseData Gzipped(ResponseData responseData)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gzip = new GZipStream(ms, CompressionMode.Compress))
            {
                gzip.Write(responseData.ResponseDataArray, 0, responseData.ResponseDataArray.Length);
            }
            responseData.ResponseDataArray = ms.ToArray();
            responseData.httpHead.ContentEncoding = "gzip";
            return responseData;
        }

        public static string Body(RequestData requestData)
        {
            return Encoding.UTF8.GetString(requestData.RequestDataTexts.Single());
        }

        /// <summary>
        /// The form parts as name and value, from the "Content-Disposition" heads in GBK.
        /// </summary>
        public static string[] Parts(RequestData requestData)
        {
            return requestData.RequestDataTexts
                .Select(t => Encoding.GetEncoding("gbk").GetString(t).Replace("Content-Disposition: form-data; name=\"", "").Replace("\"\r\n\r\n", "="))
                .ToArray();
        }
    }
}
