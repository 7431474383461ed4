/*
 * Holds a status, total, used and remaining space as doubles, plus new-user and exceeded-user
 * flags.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct GetSpaceUseInfoResult
    {
        public ServerAPIStatus Status;
        public double TotalSpace;
        public double UsedSpace;
        /// <summary>
        /// Stored as its own field, not computed here from TotalSpace and UsedSpace.
        /// </summary>
        public double RemainingSpace;
        public bool NewUser; 
        public bool ExceedUser;
    }
}
