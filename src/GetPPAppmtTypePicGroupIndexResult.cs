/*
 * Holds a status, a list of PicGroupItem entries and an int total record count; the list is null
 * until assigned.
 */
using System.Collections.Generic;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct GetPPAppmtTypePicGroupIndexResult
    {
        public ServerAPIStatus Status;
        public List<PicGroupItem> PictureItems;
        public int TotalRecordNumber;
    }
}
