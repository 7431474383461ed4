/*
 * Plain value struct for one picture: its group and item ids, three URL strings, and camera brand
 * and model.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct PicItem
    {
        public long PictureGroupId;
        public string Pic480Url;
        public string Pic75Url;
        /// <summary>
        /// A long, kept apart from PictureGroupId, which this item shares with its PicGroupItem.
        /// </summary>
        public long PictureGroupItemId;
        public string Pic240Url;
        public string CameraBrand;
        public string CameraModel;
    }
}
