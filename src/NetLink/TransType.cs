namespace Com.Zenvalor.Phoebe.NetLink
{
    /// <summary>
    /// The first member is what a new ResponseData holds; GetXmlDocument cuts desc out of the list answers.
    /// </summary>
    public enum TransType { DisplayUploadInfoOnBlog, PostUserMessage, GetAlbumsList, GetPhotosList, GetPPAppmtTypePicGroupIndex, GetPPAppmtTypePicIndex, CheckProducts };
}
