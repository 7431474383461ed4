/*
 * Pairs an integer width and height, both zero when the struct is default-constructed.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct EncodeSize
    {
        public int width;
        public int height;
    }
}
