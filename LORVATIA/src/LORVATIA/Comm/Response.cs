namespace LORVATIA.Comm
{
    /// <summary>
    /// A response that carries typed data.
    /// </summary>
    /// <typeparam name="T">The type of the response data.</typeparam>
    public interface Response<T> : Response
    {
        /// <summary>
        /// Gets the response data.
        /// </summary>
        T Data { get; }
    }
}
