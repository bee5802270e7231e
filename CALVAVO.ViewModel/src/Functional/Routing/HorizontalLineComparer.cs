using System.Collections.Generic;
using System.Linq;

namespace CALVAVO.ViewModel.Functional.Routing
{
    using CALVAVO.Common.Geometry;
    using CALVAVO.Model.Functional;
    using CALVAVO.Model.Property;

    /// <summary>
    /// Sorts all "connection"s (<see cref="OutputNode"/>) horizontally all
    /// routed to or from a horizontal line.
    /// </summary>
    public class HorizontalLineComparer : Comparer<CALVAVO.Model.Property.OutputNode>
    {
        /// <summary>
        /// Routing row to use as comparison.
        /// </summary>
        private readonly int _routingRow;

        /// <summary>
        /// Page to whose connections are supposed to be compared.
        /// </summary>
        private readonly Page _page;

        /// <summary>
        /// Used logger.
        /// </summary>
        private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(RouteAreas));

        /// <summary>
        /// Initializes a new instance of the <see cref="HorizontalLineComparer"/> class.
        /// </summary>
        /// <param name="routingRow">Routing row to use as comparison.</param>
        /// <param name="page">Page to whose connections are supposed to be compared.</param>
        public HorizontalLineComparer(int routingRow, Page page)
        {
            _routingRow = routingRow;
            _page = page;

            // The logger name carries the page index and routing row so debug output can be
            // enabled per line; it replaces the logger set in the field initializer.
            string loggerName = string.Format("{0}.{1}.{2}", typeof(HorizontalLineComparer).FullName, _page.Project.FunctionalPages.IndexOf(_page), _routingRow);
            _log = log4net.LogManager.GetLogger(loggerName);
        }

        /// <summary>
        /// Compares x and y.
        /// </summary>
        public override int Compare(OutputNode x, OutputNode y)
        {
            int result = CompareLogic(x, y);

            // Guarded so the names are only built when debug logging is on, since Compare runs
            // many times per sort.
            if (_log.IsDebugEnabled)
            {
                string xName = x.Owner.Parent.FullName;
                string yName = y.Owner.Parent.FullName;
                _log.DebugFormat("{0} {2} {1}", xName, yName, result > 0 ? ">" : result < 0 ? "<" : "==");
            }

            return result;
        }

        /// <summary>
        /// Logic of comparison method
        /// </summary>
        private int CompareLogic(OutputNode x, OutputNode y)
        {
            if (x == y)
            {
                return 0;
            }

            int result;
            // A connection whose owner has its master location on this page is looked up by its
            // parent's entry, otherwise by the connection itself.
            PageEntry pageEntryX = x.Owner.MasterLocation.Value.Page == _page
              ? new PageEntry(x.Owner.Parent) : new PageEntry(x);

            PageEntry pageEntryY = y.Owner.MasterLocation.Value.Page == _page
              ? new PageEntry(y.Owner.Parent) : new PageEntry(y);

            int rowX, colX, rowY, colY;
            bool hasEntryX = _page.HasEntry(pageEntryX, out rowX, out colX);
            bool hasEntryY = _page.HasEntry(pageEntryY, out rowY, out colY);

            // bool.CompareTo orders false before true, so connections with no entry on this page
            // sort ahead of placed ones; when either lacks an entry the row and column values are
            // not used.
            result = hasEntryX.CompareTo(hasEntryY);
            if (result != 0)
            {
                return result;
            }

            Coordinate coordX = RouteAreaVM.FromModelRowCol(rowX, colX);
            Coordinate coordY = RouteAreaVM.FromModelRowCol(rowY, colY);

            int mayConsiderX, mayConsiderY;

            mayConsiderX = coordX.Row.CompareTo(_routingRow);
            mayConsiderY = coordY.Row.CompareTo(_routingRow);

            // Each side is -1, 0 or 1 for above, on or below the routing row, so connections above
            // the line come first, then those on it, then those below.
            result = mayConsiderX.CompareTo(mayConsiderY);
            if (result != 0)
            {
                return result;
            }

            // Negated so that higher columns come first, giving a right-to-left order across the
            // line.
            result = -coordX.Column.CompareTo(coordY.Column);
            if (result != 0)
            {
                return result;
            }

            // Ties on side and column fall back to the raw model row, not the converted coordinate
            // row.
            result = rowX.CompareTo(rowY);

            return result;
        }
    }
}
