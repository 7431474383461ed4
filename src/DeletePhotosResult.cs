/*
 * Holds a ServerAPIStatus and the photo script URL string for a photo deletion.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct DeletePhotosResult
    {
        public ServerAPIStatus Status;
        public string PhotoJsURL;
    }
}
