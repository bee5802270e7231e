/*
 * Severity of a checklist entry: either a warning or an error.
 */
namespace CALVAVO.Model
{
  public enum CheckListEntryType
  {
    WARNING,
    ERROR
  }
}
