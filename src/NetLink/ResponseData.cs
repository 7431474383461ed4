namespace Com.Zenvalor.Phoebe.NetLink
{
    /// <summary>
    /// The service's answer as the caller received it.
    /// </summary>
    public class ResponseData
    {
        public HttpHead httpHead = new HttpHead();
        public byte[] ResponseDataArray;
        public TransType TransportType;
    }
}
