namespace Com.Zenvalor.Phoebe.NetLink
{
    /// <summary>
    /// One file part of a request: the file sent and the form head that goes before it.
    /// </summary>
    public class RequestFile
    {
        public string FileName;
        public byte[] ContentInfo;
    }
}
