namespace Com.Zenvalor.Phoebe.NetLink
{
    /// <summary>
    /// HTTP head fields: the HTTP ones are set on requests, the other two are read from answers.
    /// </summary>
    public class HttpHead
    {
        public string HTTPMethod;
        public string HTTPHost;
        public string HTTPAuthorization;
        public string HTTPContentType;
        public string ContentEncoding;
        public string CharacterSet;
    }
}
