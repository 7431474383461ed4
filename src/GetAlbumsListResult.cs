/*
 * Holds a decoding status, a sort string and an AlbumInfo array that is null until assigned.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct GetAlbumsListResult
    {
        public ServerAPIStatus decodeJsStatus;
        public string Sort;
        public AlbumInfo[] AlbumInfos;
    }
}
