/*
 * Runs one photo-upload encode for the file named as the only argument and prints the resulting
 * request: method and host, then each text part, then each file part, while the Callback prints
 * any error code it receives. Exit codes are 2 for a wrong argument count, 1 when encoding returns
 * false and 0 otherwise.
 */
using System;
using System.IO;
using System.Text;
using Com.Zenvalor.Phoebe.NetLink;
using Com.Zenvalor.Phoebe.ServerAPI;

namespace Com.Zenvalor.Phoebe.Example
{
    /// <summary>
    /// Encodes the upload of the photo named on the command line and prints the request that a
    /// caller would send.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("usage: Example.exe PHOTO");
                return 2;
            }
            RequestData requestData = new RequestData(Guid.NewGuid(),
                new Callback((guid, errorCode, request) => Console.WriteLine("error: " + errorCode)));
            requestData.RequestDataFiles.Add(new RequestFile { FileName = args[0] });
            if (!ServerAPILib.EncodeUploadPhoto(requestData, "demo", "demo-token", false, false, null))
            {
                return 1;
            }
            Console.WriteLine(requestData.httpHead.HTTPMethod + " " + requestData.httpHead.HTTPHost);
            foreach (byte[] text in requestData.RequestDataTexts)
            {
                // Parts are read as GBK, and the blank line between a part's form head and its
                // value is shown as " = " so that each part fits on one line.
                Console.WriteLine("text part: " + Encoding.GetEncoding("gbk").GetString(text).Replace("\r\n\r\n", " = "));
            }
            foreach (RequestFile file in requestData.RequestDataFiles)
            {
                Console.WriteLine("file part: " + Encoding.GetEncoding("gbk").GetString(file.ContentInfo).Trim() + " (" + new FileInfo(file.FileName).Length + " bytes)");
            }
            return 0;
        }
    }
}
