/*
 * Holds a ServerAPIStatus, a photo script URL, and source and destination album strings for a
 * copy.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct CopyPhotosResult
    {
        public ServerAPIStatus Status;
        public string PhotoJsURL;
        public string SrcAlbum;
        public string DesAlbum;
    }
}
