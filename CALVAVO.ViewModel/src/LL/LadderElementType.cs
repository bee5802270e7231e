namespace CALVAVO.ViewModel.LL
{
    /// <summary>
    /// How a ladder cell that shows a model element is drawn.
    /// </summary>
    public enum LadderElementType
    {
        COIL_RELAY,
        COIL_RELAY_CONTACT,
        COIL_RELAY_INVERTED_CONTACT
    }
}
