namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    /// <summary>
    /// Album order; the numbers are the server's albumseq values.
    /// </summary>
    public enum AlbumSeqType
    {
        createTimeDesc = 0,
        createTimeAsc = 1,
        photoNumDesc = 2,
        photoNumAsc = 3,
        albumNameDesc = 4,
        albumNameAsc = 5,
        lastModifyTimeDesc = 6,
        lastModifyTimeAsc = 7,
        customed = 8,
    }
}
