/*
 * Holds a ServerAPIStatus and the photo script URL string after a photo property change.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct ModifyPhotoPropertiesResult
    {
        public ServerAPIStatus Status;
        public string PhotoJsURL;
    }
}
