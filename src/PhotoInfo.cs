/*
 * Plain value struct of per-photo fields; GetPhotosListResult carries an array of them.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct PhotoInfo
    {
        /// <summary>
        /// A long, like the Id in AlbumInfo and UploadPhotosResult.
        /// </summary>
        public long Id;
        public int S;
        public string Ourl;
        public int Ow;
        public int Oh;
        public string Murl;
        public string Surl;
        public string Turl;
        public string Qurl;
        public string Desc;
        public long T;
        public string Comm;
        /// <summary>
        /// Exif data is kept as one string, not split into separate fields.
        /// </summary>
        public string Exif;
        public string Kw;
        public long Comdmt;
    }
}
