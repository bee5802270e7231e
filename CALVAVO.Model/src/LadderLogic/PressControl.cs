/*
 * Ladder element that stands for a press control function block, labelled with that block's full
 * name.
 */
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
namespace CALVAVO.Model.LadderLogic
{
    public class PressControl : Element
    {
        public PressControl(FunctionBlock.PressControl pressControl) : base(pressControl)
        {
            _TextID = pressControl.FullName;        
        }
    }
}
