/*
 * Holds a ServerAPIStatus, an album index URL string and the AlbumSeqType for that index.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct GetAlbumIndexUrlResult
    {
        public ServerAPIStatus Status;
        public string AlbumIndexUrl;
        public AlbumSeqType SeqType;
    }
}
