namespace CALVAVO.Model.NonSafetyInput
{
    /// <summary>
    /// An on/off input, physical (OnOff) or virtual (VirtualOnOff).
    /// </summary>
    public interface IOnOff : Element.IInputElement
    {
    }

    /// <summary>
    /// A manual reset input, physical (ManualReset) or virtual (VirtualManualReset).
    /// </summary>
    public interface IManualReset : Element.IInputElement
    {
    }

    /// <summary>
    /// A mute enable input, physical (MuteEnable) or virtual (VirtualMuteEnable).
    /// </summary>
    public interface IMuteEnable : Element.IInputElement
    {
    }

    /// <summary>
    /// A cancel off-delay input, physical (CancelOffDelay) or virtual (VirtualCancelOffDelay).
    /// </summary>
    public interface ICancelOffDelay : Element.IInputElement
    {
    }
}
