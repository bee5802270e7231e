/*
 * Holds no state or rules; its only member is an empty public constructor.
 */
using CALVAVO.Model.NonSafetyInput;

namespace CALVAVO.Model.Rules
{
    public class ManualResetInputs
    {
        public ManualResetInputs()
        {
        }
    }
}
