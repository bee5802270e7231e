namespace LORVATIA.Comm
{
    /// <summary>
    /// A parsed reply from the device; Response&lt;T&gt; adds its typed data.
    /// </summary>
    public interface Response
    {
    }
}
