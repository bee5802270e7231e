/*
 * Holds a channel index, node type and name given to the constructor. The index and type can be
 * changed later, but the name has only a getter, so it stays as constructed.
 */
namespace CALVAVO.Model
{
    public class ISDInput
    {
        private int _channelIndex;
        private IsdNodeType _nodeType;
        private string _nodeName;

        public ISDInput(int index, IsdNodeType type, string name)
        {
            _channelIndex = index;
            _nodeType = type;
            _nodeName = name;
        }

        public int ChannelIndex
        {
            get { return _channelIndex; }
            set { _channelIndex = value; }
        }

        public IsdNodeType NodeType
        {
            get { return _nodeType; }
            set {_nodeType = value; }
        }

        public string NodeName
        {
            get { return _nodeName; }
        }
    }
}
