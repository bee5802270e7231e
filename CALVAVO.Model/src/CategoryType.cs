/*
 * Lists the categories used to group items, each with display text held in a Description
 * attribute. NON_SAFETY_INPUT and VIRTUAL_NON_SAFETY_INPUT share the text "Non-Safety Inputs", so
 * the text alone does not tell them apart. PROJECT has no Description.
 */
namespace CALVAVO.Model
{
	public enum CategoryType
	{
		[System.ComponentModel.Description("Base Module")]
		BASE_MODULE,
      [System.ComponentModel.Description("Input Modules")]
      INPUT_MODULE,
      [System.ComponentModel.Description("Output Modules")]
      OUTPUT_MODULE,
      [System.ComponentModel.Description("I/O Modules")]
      IO_MODULE,
      [System.ComponentModel.Description("Safety Inputs")]
		SAFETY_INPUT,
      [System.ComponentModel.Description("Non-Safety Inputs")]
      NON_SAFETY_INPUT,
      [System.ComponentModel.Description("Status Outputs")]
		STATUS_OUTPUT,
      [System.ComponentModel.Description("Virtual Status Outputs")]
      VIRTUAL_STATUS_OUTPUT,
      [System.ComponentModel.Description("Safety Outputs")]
      SAFETY_OUTPUT,
      [System.ComponentModel.Description("Logic Blocks")]
      LOGIC_BLOCK,
      [System.ComponentModel.Description("Function Blocks")]
      FUNCTION_BLOCK,
      [System.ComponentModel.Description("Non-Safety Inputs")]
      VIRTUAL_NON_SAFETY_INPUT,
      
      PROJECT,
   }
}
