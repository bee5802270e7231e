
/*
 * Enumerates the four shapes a routed line can take and four orientation cases.
 */
namespace CALVAVO.ViewModel.Functional.Routing
{
    public enum LineShape { AllLeft, Slash, Backslash, AllRight }
    public enum Orientation { NoOverlap, Crosses, MustGoLeft, MustGoRight };
}
