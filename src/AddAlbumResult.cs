/*
 * Holds a ServerAPIStatus with an album script URL string and a long album id.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct AddAlbumResult
    {
        public ServerAPIStatus Status;
        public string AlbumJsURL;
        public long Id;
    }
}
