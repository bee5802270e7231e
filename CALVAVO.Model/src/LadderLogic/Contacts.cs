using CALVAVO.Model.Element;

namespace CALVAVO.Model.LadderLogic
{
    /// <summary>
    /// Contact of a single channel input, labelled with the input's full name. An inverted
    /// contact is normally closed.
    /// </summary>
    public class SingleContact : Element
    {
        private readonly bool _IsInverted;

        public SingleContact(Base input, bool isInverted = false) : base(input)
        {
            _TextID = input.FullName;
            _IsInverted = isInverted;
        }

        public bool IsInverted
        {
            get { return _IsInverted; }
        }
    }

    /// <summary>
    /// Pair of contacts of a dual channel input, drawn in one cell.
    /// </summary>
    public class DualContact : Element
    {
        public DualContact(Base input) : base(input)
        {
            _TextID = input.FullName;
        }
    }

    /// <summary>
    /// Normally closed pair of contacts of a dual channel input.
    /// </summary>
    public class DualInvertedContact : Element
    {
        public DualInvertedContact(Base input) : base(input)
        {
            _TextID = input.FullName;
        }
    }

    /// <summary>
    /// Contact of an internal coil relay (the output of a block or a safety output), labelled
    /// with the coil's text so the contact and its coil can be matched.
    /// </summary>
    public class CoilRelayContact : Element
    {
        public CoilRelayContact(string textID, Base parent) : base(parent)
        {
            _TextID = textID;
        }

        public virtual bool IsInverted
        {
            get { return false; }
        }
    }

    /// <summary>
    /// Normally closed contact of an internal coil relay.
    /// </summary>
    public class CoilRelayInvertedContact : CoilRelayContact
    {
        public CoilRelayInvertedContact(string textID, Base parent) : base(textID, parent)
        {
        }

        public override bool IsInverted
        {
            get { return true; }
        }
    }
}
