namespace CALVAVO.Model.FunctionBlock
{
    /// <summary>
    /// Tracks the link to a child block; Not_Connected is zero, so it is the default.
    /// Disconnected is the same state under the other spelling callers use.
    /// </summary>
    public enum ChildFunctionBlockConnectionState
    {
        Not_Connected = 0,
        Disconnected = 0,
        Connecting = 1,
        Connected = 2
    }
}
