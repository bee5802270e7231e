namespace LORVATIA.Comm
{
	/// <summary>
	/// Abstract base class for requests made of the device.
	/// </summary>
	public abstract class Request
	{
		#region Fields

		/// <summary>
		/// Milliseconds; ReceiveResponse uses it as the wait for the first byte of the response.
		/// </summary>
		private const int DEFAULT_REQUEST_TIMEOUT_PERIOD = 500;

		#endregion Fields

		#region Methods

		/// <summary>
		/// Allows the request to be represented as a string.
		/// </summary>
		/// <returns>The request as a string.</returns>
		public override abstract string ToString();

		#endregion Methods

		#region Properties

		/// <summary>
		/// Gets the timeout to use when reading a response.
		/// </summary>
		public virtual int Timeout
		{
			get
			{
				return DEFAULT_REQUEST_TIMEOUT_PERIOD;
			}
		}

		#endregion Properties
	}

	/// <summary>
	/// Abstract class that are Requests that have responses that can be read into the class type.
	/// </summary>
	/// <typeparam name="R">The type of response this request creates.</typeparam>
	public abstract class Request<R> : Request
		where R : Response
	{
		#region Methods

		/// <summary>
		/// Converts a string in the response format into a response type.
		/// </summary>
		/// <param name="response">A string in the response format.</param>
		/// <returns>The response corresponding to the string.</returns>
		public abstract R GetResponse(string response);

		#endregion Methods
	}
}
