/*
 * Holds a ServerAPIStatus and the album script URL string for an album deletion.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct DeleteAlbumResult
    {
        public ServerAPIStatus Status;
        public string AlbumJsURL;
    }
}
