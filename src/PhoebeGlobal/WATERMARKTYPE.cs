/*
 * Chooses whether WaterMarkParam.WordOrPicPath holds text or a picture path.
 */
namespace Com.Zenvalor.Phoebe.PhoebeGlobal
{
    public enum WATERMARKTYPE { WATERMARK_TEXT, WATERMARK_IMAGE };
}
