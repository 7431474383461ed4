/*
 * Holds a ServerAPIStatus and the token string produced by a login attempt.
 */
namespace Com.Zenvalor.Phoebe.ServerAPI
{
    public struct LoginResult
    {
        public ServerAPIStatus Status;
        public string Token;
    }
}
