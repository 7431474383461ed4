/*
 * Plain value struct describing one picture group entry, collected in the PictureItems list of
 * GetPPAppmtTypePicGroupIndexResult.
 */
using System;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct PicGroupItem
    {
        public string Type;
        /// <summary>
        /// DateTime.MinValue when the field was never set.
        /// </summary>
        public DateTime CreatTime;
        public int ClickCount;
        public string NickName;
        /// <summary>
        /// Shares its name and long type with PicItem.PictureGroupId.
        /// </summary>
        public long PictureGroupId;
        public int Liked;
        public bool Recommended;
        public string UserNameWithSuffix;
        public int CommentCount;
        /// <summary>
        /// Field names such as PictrueGroupSize are used as written, so any rename must reach every
        /// reference.
        /// </summary>
        public int PictrueGroupSize;
        public string Location3;
        public string UserName;
        public string Title;
        public string Location2;
        public string CameraBrand;
        public string CameraModel;
        public bool Selected;
        /// <summary>
        /// Pic480Url, Pic75Url and Pic240Url are three separate URL strings, each null until
        /// assigned.
        /// </summary>
        public string Pic480Url;
        public string Pic75Url;
        public long UserID;
        public string FolderName;
        public string PictureGroupLink;
        public string FolderLink;
        public string Pic240Url;
    }
}
