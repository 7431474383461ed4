/*
 * Holds a status, source and destination photo script URLs, and source and destination album
 * strings for a move.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct MovePhotosResult
    {
        public ServerAPIStatus Status;
        public string SrcPhotoJsURL;
        public string DesPhotoJsURL;
        public string SrcAlbum;
        public string DesAlbum;
    }
}
