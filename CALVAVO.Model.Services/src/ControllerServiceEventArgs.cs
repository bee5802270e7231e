/*
 * Event data carrying one ResultCode, exposed as both a readonly field and a property.
 */
namespace CALVAVO.Model.Services
{
	using System;
	using CALVAVO.GaldeNo;

	public class ControllerServiceEventArgs : EventArgs
	{
		public readonly ResultCode _ResultCode;

		public ControllerServiceEventArgs( ResultCode resultCode )
		{
			_ResultCode = resultCode;
		}

		public ResultCode ResultCode
		{
			get { return _ResultCode; }
		}
	}

}
