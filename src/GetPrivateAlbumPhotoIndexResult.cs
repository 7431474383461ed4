/*
 * Holds a ServerAPIStatus and the photo script string for a private album's photo index.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct GetPrivateAlbumPhotoIndexResult
    {
        public ServerAPIStatus Status;
        public string PhotoJs;
    }
}
