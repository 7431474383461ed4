namespace Com.Zenvalor.Phoebe.ServerAPI
{
    /// <summary>
    /// One member for each entry of ServerAPILib._picIndexkeyWords, in the same order.
    /// </summary>
    public enum PicIndexInfoIndex { pic480Url, pic75Url, pictureGroupId, pictureGroupItemId, pic240Url, cameraBrand, cameraModel };
}
