/*
 * Carries one ResultCode to event handlers through both a public readonly field and a property.
 */
using System;

namespace CALVAVO.GaldeNo
{
    public class ResultEventArgs : EventArgs
    {
        public readonly ResultCode _ResultCode;

        public ResultEventArgs(ResultCode resultCode)
        {
            _ResultCode = resultCode;
        }

        public ResultCode ResultCode => _ResultCode;
    }
}
