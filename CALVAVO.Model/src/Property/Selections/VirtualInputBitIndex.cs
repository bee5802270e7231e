using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The input bit of the industrial-Ethernet input word that drives a virtual non-safety input, from 0 to 63.
    /// </summary>
    public class VirtualInputBitIndex : Selection<int>
    {
        public VirtualInputBitIndex()
            : base(PropertyType.SELECTION_VIRTUAL_INPUT_BITINDEX)
        {
        }

        /// <summary>
        /// The bits no virtual non-safety input of the project holds yet, lowest first.
        /// </summary>
        public static IEnumerable<int> AvailableValues(Project project)
        {
            var used = new HashSet<int>(from input in project.VirtualNonSafetyInputs
                                        let property = input.Properties.VirtualInputBitIndex
                                        where property != null
                                        select property.Value);
            return Enumerable.Range(0, 64).Where(bit => !used.Contains(bit));
        }

        public override Base CreateCopy()
        {
            return new VirtualInputBitIndex() { _Value = this._Value };
        }
    }
}
