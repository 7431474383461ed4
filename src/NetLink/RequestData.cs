/*
 * Holds everything an Encode call builds for one request, tagged with the caller's Guid and
 * Callback so that an error can be matched to its request.
 */
using System;
using System.Collections.Generic;

namespace Com.Zenvalor.Phoebe.NetLink
{
    /// <summary>
    /// A request for the caller to send: head, text parts and file parts.
    /// </summary>
    public class RequestData
    {
        public Guid guid;
        public Callback CallbackFunc;
        /// <summary>
        /// These are created with the object, so the head and both part lists start out empty
        /// rather than null, and encoders can fill them directly.
        /// </summary>
        public HttpHead httpHead = new HttpHead();
        public List<byte[]> RequestDataTexts = new List<byte[]>();
        public List<RequestFile> RequestDataFiles = new List<RequestFile>();
        public bool UsingFile;
        public bool SendOf;
        public TransType TransportType;
        public int Width;
        public int Height;
        public long aid;
        public long pid;
        public string OfMd5;

        public RequestData(Guid clGuid, Callback clCallback)
        {
            guid = clGuid;
            CallbackFunc = clCallback;
        }
    }
}
