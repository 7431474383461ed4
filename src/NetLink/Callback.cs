/*
 * Wraps the handler that receives an encode error together with the request's Guid and its
 * RequestData.
 */
using System;
using Com.Zenvalor.Phoebe.PhoebeGlobal;

namespace Com.Zenvalor.Phoebe.NetLink
{
    /// <summary>
    /// Hands an encode error back to the caller's handler.
    /// </summary>
    public class Callback
    {
        private Action<Guid, ErrorCode, RequestData> _errorDelegate;

        public Callback(Action<Guid, ErrorCode, RequestData> errorDelegate)
        {
            _errorDelegate = errorDelegate;
        }

        public void ExecuteErrorDelegate(Guid clGuid, ErrorCode errorCode, RequestData clRequestData)
        {
            // A Callback built with a null delegate drops every error without throwing.
            if (_errorDelegate != null)
            {
                _errorDelegate(clGuid, errorCode, clRequestData);
            }
        }
    }
}
