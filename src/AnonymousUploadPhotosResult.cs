/*
 * Holds a ServerAPIStatus, two ints and three URL strings for an anonymous upload, a subset of
 * UploadPhotosResult's fields.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct AnonymousUploadPhotosResult
    {
        public ServerAPIStatus Status;
        public int Ow;
        public int Oh;
        public string Ourl;
        public string Murl;
        public string Turl;
    }
}
