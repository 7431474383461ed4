/*
 * Builds ResponseData answers for the decoders from XML, from raw text or as a gzipped copy. It
 * also parses the RequestData an encoder filled, either reading its single text part as an XML
 * document or reading its form parts by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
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
            // Wraps the body in a UTF-8 declaration and the zenvalor root, the shape the XML
            // decoders read.
            return Text("<?xml version=\"1.0\" encoding=\"utf-8\"?><zenvalor>" + body + "</zenvalor>", Encoding.UTF8);
        }

        public static ResponseData Text(string text, Encoding encoding)
        {
            // The head fields stay null, so decoders see neither a charset nor a content encoding
            // unless a test sets them.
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
            // ToArray is read only after the gzip stream is disposed, because disposal writes the
            // end of the gzip data; the same ResponseData is changed and returned.
            responseData.ResponseDataArray = ms.ToArray();
            responseData.httpHead.ContentEncoding = "gzip";
            return responseData;
        }

        public static string Body(RequestData requestData)
        {
            // Single throws unless the request has exactly one text part.
            return Encoding.UTF8.GetString(requestData.RequestDataTexts.Single());
        }

        public static XmlDocument Document(RequestData requestData)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(Body(requestData));
            return document;
        }

        /// <summary>
        /// The text parts by name, and the file parts' names, from their GBK form heads.
        /// </summary>
        public static Dictionary<string, string> Parts(RequestData requestData)
        {
            // Singleline lets the value run across line breaks to the end of the part; a repeated
            // part name makes ToDictionary throw.
            return requestData.RequestDataTexts
                .Select(t => Regex.Match(Encoding.GetEncoding("gbk").GetString(t), "name=\"(.*?)\"\r\n\r\n(.*)", RegexOptions.Singleline))
                .ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        }

        public static string[] FileParts(RequestData requestData)
        {
            return requestData.RequestDataFiles
                .Select(f => Regex.Match(Encoding.GetEncoding("gbk").GetString(f.ContentInfo), "name=\"(.*?)\"").Groups[1].Value)
                .ToArray();
        }
    }
}
