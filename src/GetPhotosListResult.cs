/*
 * Holds a decoding status, a sort string and a PhotoInfo array that is null until assigned.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct GetPhotosListResult
    {
        public ServerAPIStatus decodeJsStatus;
        public string Sort;
        public PhotoInfo[] PhotoInfos;
    }
}
