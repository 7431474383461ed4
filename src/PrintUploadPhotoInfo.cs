/*
 * Plain value struct of print-upload parameters: count, type, version, DPI, image size and
 * position, three photo URLs, and a CorpX, CorpY, CorpWidth, CorpHeight rectangle.
 */
using System;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct PrintUploadPhotoInfo
    {
        public int Count;
        public int Type;
        /// <summary>
        /// A double, so exact equality checks on it can fail after arithmetic.
        /// </summary>
        public double Version;
        public int PrintDpi;
        public int ImageWidth;
        public int ImageHeight;
        public int ImageX;
        public int ImageY;
        public string BigPhotoURL;
        public string MediumPhotoURL;
        public string SmallPhotoURL;
        public int CorpX;
        public int CorpY;
        public int CorpWidth;
        public int CorpHeight;
        public int Param;
    }
}
