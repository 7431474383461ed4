namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    /// <summary>
    /// WordOrPicPath is the text of a text watermark, or the path of a watermark picture.
    /// </summary>
    public class WaterMarkParam
    {
        public WATERMARKTYPE WatermarkType;
        public string WordOrPicPath;
    }
}
