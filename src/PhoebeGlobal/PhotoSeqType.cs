namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    /// <summary>
    /// Photo order, sent and read as its number.
    /// </summary>
    public enum PhotoSeqType
    {
        uploadTimeDesc = 0,
        uploadTimeAsc = 1,
        descDesc = 2,
        descAsc = 3,
        customed = 4,
    }
}
