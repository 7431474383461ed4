namespace Com.Zenvalor.Phoebe.ServerAPI
{
    /// <summary>
    /// One member for each entry of ServerAPILib._picGourpIndexkeyWords, in the same order.
    /// </summary>
    public enum PicGourpIndexInfoIndex
    {
        createTime, nickName, liked, recommended, usernameWithSuffix, commentCount, pictureGroupSize, location3,
        userName, title, location2, selected, pic480Url, pic75Url, userId, folderName, pictureGroupLink,
        folderLink, pic240Url, clickCount, pictureGroupId, cameraBrand, cameraModel, folderId
    };
}
