/*
 * Base view model for a block placed on the grid of a functional page. Subclasses supply the
 * starting row, starting column and row span, and the column span is fixed at one.
 * BlockedCoordinates turns that rectangle into the list of grid cells the block occupies.
 */
using System.Collections.Generic;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common;
using CALVAVO.Common.Geometry;
using CALVAVO.Language;
using CALVAVO.Model.Functional;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Functional
{
    public abstract class BlockVM : ViewModelBase
    {
        public abstract int VisualRowSpan { get; }
        public abstract int VisualRow { get; }
        public int VisualColumnSpan { get { return 1; } }
        public abstract int VisualColumn { get; }
        protected readonly FunctionalPageVM _parent;
        public FunctionalPageVM Parent { get { return _parent; } }
        public Page Page { get { return _parent.Page; } }

        public BlockVM(FunctionalPageVM parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Yields row-major cells from the current span values, e.g. VisualRow 4, VisualColumn 2,
        /// VisualRowSpan 3 gives (4,2), (5,2), (6,2); because of yield, spans are re-read on each
        /// enumeration.
        /// </summary>
        public IEnumerable<Coordinate> BlockedCoordinates()
        {
            for (int ri = 0; ri < VisualRowSpan; ri++)
            {
                for (int ci = 0; ci < VisualColumnSpan; ci++)
                {
                    yield return new Coordinate(VisualRow + ri, VisualColumn + ci);
                }
            }
        }
    }
}
