/*
 * Holds a status, a PicItem list, a creation time and a boolean flag; CreatTime is
 * DateTime.MinValue when not set.
 */
using System;
using System.Collections.Generic;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct GetPPAppmtTypePicIndexResult
    {
        public ServerAPIStatus Status;
        public List<PicItem> PictureItems;
        public DateTime CreatTime;
        public bool Result;
    }
}
