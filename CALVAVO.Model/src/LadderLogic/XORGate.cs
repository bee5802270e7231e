/*
 * Defines ladder elements for logic blocks. An XOR gate records the names of its connected inputs,
 * and the set-reset flip-flops carry set and reset input names supplied by their creator. Each
 * element takes its block's full name as its text.
 */
using System;
using System.Collections.Generic;

using CALVAVO.Model.Element;
using CALVAVO.Model.LogicBlock;
namespace CALVAVO.Model.LadderLogic
{
    public class XORGate:Element
    {
        private List<string> _InputNames = new List<string>();
        public XORGate(XOR xorGate) :base(xorGate)
        {
            _TextID = xorGate.FullName;
            // A missing primary input node throws instead of producing a gate with no inputs.
            if (xorGate.Properties.InputNodePrimary == null)
            {
                throw new Exception("Input node missing for ladder logic XOR block ");
            }
            // Each name is the FullName of the Parent of the source node's Owner, with ^ in front
            // when the connection is inverted. For example, IN1 connected normally and IN2
            // connected inverted give "IN1" and "^IN2", in the order ConnectedSources yields them.
            foreach (Property.InputNode.Source source in xorGate.Properties.InputNodePrimary.ConnectedSources)
            {
                if (source.Polarity == NodePolarity.Inverted)
                {
                    _InputNames.Add("^" + source.Node.Owner.Parent.FullName);
                }
                else
                {
                    _InputNames.Add(source.Node.Owner.Parent.FullName);
                }
            }
        }
        public List<string> InputNames
        {
            get { return _InputNames; }
        }
    }
    public class FlipFlop : Element
    {
        private readonly string _SetInputName;
        private readonly string _ResetInputName;
        /// <summary>
        /// Protected, so only the SR and RS subclasses construct it. The input names are stored as
        /// passed and are not read from the block.
        /// </summary>
        protected FlipFlop(CALVAVO.Model.Element.LogicBlock flipFlop, string setInputName, string resetInputName)
            : base(flipFlop)
        {
            _TextID = flipFlop.FullName;
            _SetInputName = setInputName;
            _ResetInputName = resetInputName;
        }
        public string SetInputName
        {
            get { return _SetInputName; }
        }
        public string ResetInputName
        {
            get { return _ResetInputName; }
        }
    }
    public class SRFlipFlop : FlipFlop
    {
        public SRFlipFlop(LogicBlock.SRFlipFlop srFlipFlop, string setInputName, string resetInputName)
            : base(srFlipFlop, setInputName, resetInputName)
        {
        }
    }
    public class RSFlipFlop : FlipFlop
    {
        public RSFlipFlop(LogicBlock.RSFlipFlop rsFlipFlop, string setInputName, string resetInputName)
            : base(rsFlipFlop, setInputName, resetInputName)
        {
        }
    }
}
