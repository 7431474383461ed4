/*
 * Holds a status, a long id, two ints and five URL strings for an uploaded photo, adding Id, Surl
 * and SquareUrl to AnonymousUploadPhotosResult's fields.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct UploadPhotosResult
    {
        public ServerAPIStatus Status;
        public long Id;
        public int Ow;
        public int Oh;
        public string Ourl;
        public string Murl;
        public string Surl;
        public string Turl;
        public string SquareUrl;
    }
}
