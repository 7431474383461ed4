/*
 * Holds a ServerAPIStatus and the album script URL string after an album property change.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct ModifyAlbumPropertiesResult
    {
        public ServerAPIStatus Status;
        public string AlbumJsURL;
    }
}
