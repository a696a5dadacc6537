using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using ZarinPal.Strategy.Interface;

namespace ZarinPal.Context
{
    /// <summary>
    /// Runs whichever IRequest strategy it is given. Payment creates a new context for every
    /// request.
    /// </summary>
    internal class RequestContext
    {
        private readonly IRequest _strategy;

        public RequestContext(IRequest strategy)
        {
            _strategy = strategy;
        }

        public async Task<Dto.Response.Payment.Request> Request()
        {
            return await _strategy.Request();
        }

        #region Dispose

        // Flag: Has Dispose already been called?
        private bool _disposed = false;
        // Instantiate a SafeHandle instance.
        private readonly SafeHandle handle = new SafeFileHandle(IntPtr.Zero, true);

        // Public implementation of Dispose pattern callable by consumers.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here, so the handle is disposed at most once.
            if (_disposed)
                return;

            if (disposing)
            {
                // This runs only on an explicit Dispose, not when disposing is false.
                handle.Dispose();
            }
            _disposed = true;
        }

        #endregion
    }
}
