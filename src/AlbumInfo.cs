/*
 * Plain value struct of album fields; GetAlbumsListResult carries an array of them.
 */
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.ServerAPI
{
    /// <summary>
    /// Being a struct, each copy is independent, so edits to an array element must go through its
    /// index, not a foreach variable.
    /// </summary>
    public struct AlbumInfo
    {
        public long Id;
        public string Name;
        public string Desc;
        public int S;
        public PhotoSeqType St;
        public int Au;
        public int Count;
        public long T;
        public long Ut;
        public string Curl;
        public string Surl;
        public long Dmt;
        public int Alc;
        public string Comm;
        public long Comdmt;
        public string Kw;
        public string Purl;
    }
}
