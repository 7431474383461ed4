namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    /// <summary>
    /// Encode errors handed to the Callback; PhoebeEncodeFileSuccess is ERROR_UPLOADPHOTO_SUCCESS under another name.
    /// </summary>
    public enum ErrorCode
    {
        ERROR_UPLOADPHOTO_SUCCESS,
        ERROR_UPLOADPHOTO_PARAGRAMERROR,
        ERROR_UPLOADPHOTO_FILEIOERROR,
        ERROR_UPLOADPHOTO_NOTIMAGE,
        ERROR_UPLOADPHOTO_OVERSIZE,
        ERROR_UPLOADPHOTO_DEFAULT,
        ERROR_UPLOADPHOTO_UNKONWERROR,
        PhoebeEncodeMessageFailed,
        PhoebeEncodeFileSuccess = ERROR_UPLOADPHOTO_SUCCESS,
    }
}
