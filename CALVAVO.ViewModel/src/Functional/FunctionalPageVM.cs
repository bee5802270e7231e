/*
 * Builds the view model for one functional diagram page. The page's entries become block view
 * models, and the project's connections whose end lies on this page become connection view models.
 * A fixed grid of large and small location buttons is laid out once. SetButtonVisibility
 * recomputes which buttons are uncovered whenever blocks are added, removed or moved, and syncs
 * _visibleButtons with only the differences. Unblocking a route area reroutes every connection,
 * and PageNumber follows the page's position in the project's page list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Common.Geometry;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Functional;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Functional;
using CALVAVO.ViewModel.Functional.Routing;

namespace CALVAVO.ViewModel.Functional
{
    public class FunctionalPageVM : ViewModelBase
    {
        #region Private Fields

        private static readonly ILog _log = LogManager.GetLogger(typeof(FunctionalPageVM));

        private readonly CALVAVO.Model.Project _project;
        private readonly CALVAVO.Model.Functional.Page _page;
        private readonly System.Guid _guid = System.Guid.NewGuid();
        /// <summary>
        /// 1-based position of _page in the project's page list, recomputed by PageNumberSet.
        /// </summary>
        private int _pageNumber;

        /// <summary>
        /// One block view model per page entry, kept in step with _page.Entries by the transform;
        /// exposed as FunctionalElementsVisible.
        /// </summary>
        private readonly IBulkObservableCollection<BlockVM> _pageElements;
        /// <summary>
        /// Location buttons currently uncovered; typed as BlockVM so views can bind to it like the
        /// element list. SetButtonVisibility only adds and removes the difference, so bound views
        /// see incremental changes.
        /// </summary>
        private readonly IBulkObservableCollection<BlockVM> _visibleButtons;

        /// <summary>
        /// One large button per block slot in the interior columns; these are tested first and can
        /// take coordinates away from small buttons.
        /// </summary>
        private readonly IBulkObservableCollection<FunctionalLocationButtonVM> _largeButtons;
        /// <summary>
        /// Single-row buttons: one for every row of column 0 plus three per block slot in the
        /// interior columns.
        /// </summary>
        private readonly IBulkObservableCollection<FunctionalLocationButtonVM> _smallButtons;
        /// <summary>
        /// Narrowed to connections ending on this page; the filter depends on where blocks sit, so
        /// it is reapplied whenever page elements change.
        /// </summary>
        private readonly FilteredBulkObservableCollection<Connection> _functionalConnections;
        private readonly IBulkObservableCollection<ConnectionVM> _connections;
        private readonly CALVAVO.ViewModel.Functional.Routing.RouteAreas _routeAreas;
        /// <summary>
        /// Created on first read of LayoutMap, not in the constructor.
        /// </summary>
        private CALVAVO.ViewModel.Functional.Routing.LayoutMap _layoutMap;

        #endregion

        public FunctionalPageVM(Model.Project project, Model.Functional.Page page)
        {
            _project = project;
            _page = page;

            // Derives the initial 1-based page number; the subscription at the end of the
            // constructor keeps it current afterwards.
            PageNumberSet();

            _routeAreas = new CALVAVO.ViewModel.Functional.Routing.RouteAreas(this, this.MessengerInstance);

            // Each route area is watched so that unblocking one can trigger rerouting of this
            // page's connections.
            foreach (CALVAVO.ViewModel.Functional.Routing.RouteAreaVM routeArea in _routeAreas)
            {
                routeArea.PropertyChanged += routeArea_PropertyChanged;
            }

            // CreateBlock picks the view model subclass for each entry, including entries added
            // later.
            _pageElements = _page.Entries.CreateTransform(o => CreateBlock(o), (o, e) => e);

            // A connection belongs to the page of its end block's master location, so a connection
            // from a block on page 1 to a block on page 2 appears only in page 2's view model.
            _functionalConnections = project.FunctionalConnections.CreateFilteredCopy(conn => conn.End.Owner.MasterLocation.Value.Page == _page);

            _connections = _functionalConnections.CreateTransform<Model.Functional.Connection, ConnectionVM>(fc => new ConnectionVM(this, fc), null);
            // Connection view models dropped from the collection, for example when ReapplyFilter
            // removes a connection, are disposed here.
            _connections.CollectionChangedBulk += (s, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (ConnectionVM vm in e.OldItems)
                    {
                        vm.Dispose();
                    }
                }
            };

            // Blocks already present are hooked individually, because the bulk handler only sees
            // later additions.
            _pageElements.CollectionChangedBulk += PageElements_CollectionChangedBulk;
            foreach (BlockVM pageElement in _pageElements)
            {
                pageElement.PropertyChanged += PageElement_PropertyChanged;
            }

            _largeButtons = new BulkObservableCollection<FunctionalLocationButtonVM>();
            _smallButtons = new BulkObservableCollection<FunctionalLocationButtonVM>();

            // Column 0 gets one small button per row and no large buttons.
            for (int row = 0; row < CALVAVO.Model.Constants.FUNCTIONAL_DIAGRAM_ROWS; row++)
            {
                _smallButtons.Add(new FunctionalLocationButtonVM(this, row, 0, false));
            }

            // Only columns 1 through COLUMNS-2 get block slots; the last column gets no buttons at
            // all.
            for (int column = 1; column < CALVAVO.Model.Constants.FUNCTIONAL_DIAGRAM_COLUMNS - 1; column++)
            {
                // Each step lands on the top row of a block slot and adds one large button there
                // plus small buttons for the slot's first three rows.
                for (int row = 0; row < Model.Constants.FUNCTIONAL_DIAGRAM_ROWS - 1; row += CALVAVO.Model.Constants.FUNCTIONAL_DIAGRAM_ROWS_PER_BLOCK)
                {
                    _largeButtons.Add(new FunctionalLocationButtonVM(this, row, column, true));

                    _smallButtons.Add(new FunctionalLocationButtonVM(this, row, column, false));
                    _smallButtons.Add(new FunctionalLocationButtonVM(this, row + 1, column, false));
                    _smallButtons.Add(new FunctionalLocationButtonVM(this, row + 2, column, false));
                }
            }

            // Created after both button lists are filled so the first SetButtonVisibility call can
            // populate it.
            _visibleButtons = new BulkObservableCollection<BlockVM>();

            SetButtonVisibility();

            // Any change to the project's page list, such as deleting page 1 so that page 2
            // becomes 1, renumbers this page. The handler reaches this instance through t, so the
            // lambda captures nothing of it.
            project.FunctionalPages.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.PageNumberSet());
        }

        /// <summary>
        /// Only a change to IsBlocked that leaves the area unblocked recalculates all routes on the
        /// page; becoming blocked does nothing here.
        /// </summary>
        private void routeArea_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            CALVAVO.ViewModel.Functional.Routing.RouteAreaVM routeArea = sender as CALVAVO.ViewModel.Functional.Routing.RouteAreaVM;

            if (routeArea != null)
            {
                if (!routeArea.IsBlocked && e.PropertyName == "IsBlocked")
                {
                    foreach (var conn in this._connections)
                    {
                        conn.RouteRecalculate();
                    }
                }
            }

        }

        public CALVAVO.ViewModel.Functional.Routing.LayoutMap LayoutMap
        {
            get
            {
                if (_layoutMap == null)
                {
                    _layoutMap = new CALVAVO.ViewModel.Functional.Routing.LayoutMap(this);
                }

                return _layoutMap;
            }
        }

        public CALVAVO.ViewModel.Functional.Routing.RouteAreas RouteAreas
        {
            get
            {
                return _routeAreas;
            }
        }

        /// <summary>
        /// The filter is reapplied first because added, removed or moved blocks change which
        /// connections end on this page. Visibility is then recomputed, and finally handlers are
        /// moved so removed blocks stop and new blocks start triggering visibility updates.
        /// </summary>
        private void PageElements_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            _functionalConnections.ReapplyFilter();

            SetButtonVisibility();
            if (e.OldItems != null)
            {
                foreach (BlockVM item in e.OldItems)
                {
                    item.PropertyChanged -= PageElement_PropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (BlockVM item in e.NewItems)
                {
                    item.PropertyChanged += PageElement_PropertyChanged;
                }
            }
        }

        private void PageElement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to a block's position or span can cover or uncover buttons; other
            // property changes are ignored.
            if (e.PropertyName == "VisualRow" || e.PropertyName == "VisualColumn" || e.PropertyName == "VisualRowSpan" || e.PropertyName == "VisualColumnSpan")
            {
                SetButtonVisibility();
            }
        }

        /// <summary>
        /// Entries with an output node always become LinkedItemVM, whatever their element.
        /// Otherwise the first matching type test wins, so the order matters for types that derive
        /// from one another. LogicBlock and FunctionBlock both yield FunctionBlockVM, and any other
        /// element type throws ArgumentException.
        /// </summary>
        private BlockVM CreateBlock(Model.Functional.PageEntry pageEntry)
        {
            if (pageEntry == null)
                throw new ArgumentNullException("pageEntry");

            if (pageEntry.OutputNode != null)
                return new LinkedItemVM(this, pageEntry.OutputNode);
            else
            {
                Base element = pageEntry.Element;

                if (element is Model.Element.LogicBlock)
                {
                    return new FunctionBlockVM((Model.Element.Block)element, this);
                }
                else if (element is SafetyOutput)
                {
                    return new SafetyOutputVM((SafetyOutput)element, this);
                }
                else if (element is Model.Element.Input)
                {
                    return new InputVM((Model.Element.Input)element, this);
                }
                else if (element is Model.Element.FunctionBlock)
                {
                    return new FunctionBlockVM((Model.Element.Block)element, this);
                }
                else if (element is Model.Element.VirtualNonSafetyInput)
                {
                    return new VirtualInputVM((Model.Element.VirtualNonSafetyInput)element, this);
                }
                else throw new ArgumentException("Unable to create blockvm for page element of type " + element.GetType().ToString());
            }
        }

        public Model.Functional.Page Page
        {
            get { return _page; }
        }

        private void PageNumberSet()
        {
            // IndexOf gives 0 for the first page, so it shows as 1; a page missing from the list
            // gives -1 and therefore 0.
            this.PageNumber = _project.FunctionalPages.IndexOf(_page) + 1;
        }

        public int PageNumber
        {
            get { return _pageNumber; }
            // MvvmLight's Set raises PropertyChanged only when the value actually differs.
            private set { this.Set(() => this.PageNumber, ref _pageNumber, value); }
        }

        public CALVAVO.Model.Project Project
        {
            get { return _project; }
        }

        public IBulkObservableCollection<BlockVM> FunctionalLocationsVisible
        {
            get
            {
                return _visibleButtons;
            }
        }

        public IBulkObservableCollection<BlockVM> FunctionalElementsVisible
        {
            get
            {
                return _pageElements;
            }
        }

        public IBulkObservableCollection<ConnectionVM> Connections
        {
            get { return _connections; }
        }

        /// <summary>
        /// Works in three passes over a coordinate set. First it collects the coordinates covered
        /// by page elements. A large button shows only if none of its coordinates are covered, and
        /// the shown large buttons then claim their coordinates too. Small buttons show only where
        /// neither an element nor a shown large button covers them. When an element touches just
        /// one coordinate of a slot, the large button hides, and small buttons on that slot's other
        /// coordinates can still show.
        /// </summary>
        private void SetButtonVisibility()
        {
            HashSet<Coordinate> rowColBlocked = new HashSet<Coordinate>();

            foreach (Coordinate coordinate in _pageElements.SelectMany(pe => pe.BlockedCoordinates()))
            {
                if (!rowColBlocked.Contains(coordinate))
                    rowColBlocked.Add(coordinate);
            }

            foreach (FunctionalLocationButtonVM button in _largeButtons)
            {
                button.Visible = !button.BlockedCoordinates().Any(lbc => rowColBlocked.Contains(lbc));
            }
            foreach (Coordinate coordinate in _largeButtons.Where(b => b.Visible).SelectMany(b => b.BlockedCoordinates()))
            {
                if (!rowColBlocked.Contains(coordinate))
                    rowColBlocked.Add(coordinate);
            }
            foreach (FunctionalLocationButtonVM button in _smallButtons)
            {
                button.Visible = !button.BlockedCoordinates().Any(lbc => rowColBlocked.Contains(lbc));
            }

            // The union of every button that should be visible; _visibleButtons is then diffed
            // against it rather than rebuilt.
            HashSet<BlockVM> allVisible = new HashSet<BlockVM>(_largeButtons.Where(b => b.Visible).Union(_smallButtons.Where(b => b.Visible)));
            // ToArray takes a snapshot first, because removing items while the Where query still
            // walks _visibleButtons would change the collection under enumeration.
            BlockVM[] toRemove = _visibleButtons.Where(ve => !allVisible.Contains(ve)).ToArray();
            if (_log.IsDebugEnabled && toRemove.Count() > 0) _log.DebugFormat("p{2} remove {0} elements: {1}", toRemove.Count(), String.Join(",", toRemove.Select(r => r.ToString()).ToArray()), PageNumber);
            foreach (BlockVM remove in toRemove)
            {
                _visibleButtons.Remove(remove);
            }

            // Computed after the removals, so it holds only buttons that are visible now but not
            // yet listed.
            BlockVM[] toAdd = allVisible.Where(ve => !_visibleButtons.Contains(ve)).ToArray();
            if (_log.IsDebugEnabled && toAdd.Count() > 0) _log.DebugFormat("p{2} add {0} elements: {1}", toAdd.Count(), String.Join(",", toAdd.Select(r => r.ToString()).ToArray()), PageNumber);
            foreach (BlockVM add in toAdd)
            {
                _visibleButtons.Add(add);
            }
        }

        private void functionalLocationVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "RowSpan" || e.PropertyName == "ColumnSpan")
            {
                SetButtonVisibility();
            }
        }
    }
}
