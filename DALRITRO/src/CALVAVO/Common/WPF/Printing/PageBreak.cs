/*
 * Three page-break placements; Bottom is the zero value, so it is the default.
 */
namespace CALVAVO.Common.WPF.Printing
{
   public enum PageBreak
   {
      Bottom,
      Top,
      Both
   }
}
