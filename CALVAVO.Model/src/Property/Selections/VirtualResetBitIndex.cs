using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.Model.Property.Selections
{
    /// <summary>
    /// The reset bit of the industrial-Ethernet reset word that drives a virtual non-safety input, from 0 to 15.
    /// </summary>
    public class VirtualResetBitIndex : Selection<int>
    {
        public VirtualResetBitIndex()
            : base(PropertyType.SELECTION_VIRTUAL_RESET_BITINDEX)
        {
        }

        /// <summary>
        /// The bits no virtual non-safety input of the project holds yet, lowest first.
        /// </summary>
        public static IEnumerable<int> AvailableValues(Project project)
        {
            var used = new HashSet<int>(from input in project.VirtualNonSafetyInputs
                                        let property = input.Properties.VirtualResetBitIndex
                                        where property != null
                                        select property.Value);
            return Enumerable.Range(0, 16).Where(bit => !used.Contains(bit));
        }

        public override Base CreateCopy()
        {
            return new VirtualResetBitIndex() { _Value = this._Value };
        }
    }
}
