/*
 * Holds the functional tab's state: page view models that mirror the project's functional pages,
 * the selected page, and commands to navigate, add and delete pages. Both selection changes and
 * page-list changes refresh forward/back availability and SelectedPageNumber. For sizing, the view
 * reports natural and viewport sizes, the viewbox is fitted once when all four are positive, and
 * the zoom commands scale it by 1.2. A previous instance can be passed in to carry its sizes over.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Command;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using log4net;

namespace CALVAVO.ViewModel.Functional
{
    public class FunctionalVM : ViewModelBase
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(FunctionalVM));

        private readonly CALVAVO.Model.Project _project;

        private readonly IBulkObservableCollection<FunctionalPageVM> _pages;

        private FunctionalPageVM _selectedPage;
        public CALVAVO.ViewModel.Command.StandardCommand<FunctionalPageVM> _selectPageCommand;
        private CALVAVO.ViewModel.Command.StandardCommand _pageFirstCommand;
        private CALVAVO.ViewModel.Command.StandardCommand _pageLastCommand;
        private CALVAVO.ViewModel.Command.StandardCommand _pageForwardCommand;
        private CALVAVO.ViewModel.Command.EditModeCommand _pageDeleteCommand;
        private CALVAVO.ViewModel.Command.StandardCommand _pageBackCommand;
        private CALVAVO.ViewModel.Command.EditModeCommand _pageNewCommand;

        #region Scale & Fit to window

        /// <summary>
        /// Content size reported through the setters; OnFitToSize uses its aspect ratio to shape
        /// the viewbox.
        /// </summary>
        private double _naturalWidth;
        private double _naturalHeight;

        /// <summary>
        /// Available display area reported through the setters; OnFitToSize fits the viewbox inside
        /// it.
        /// </summary>
        private double _viewportWidth;
        private double _viewportHeight;
        /// <summary>
        /// Set once the automatic fit has run, so later size reports no longer refit and zoom
        /// levels survive resizing.
        /// </summary>
        private bool _initialViewboxSizeSet;

        /// <summary>
        /// Output sizes computed by OnFitToSize and scaled by zoom/unzoom; only settable from
        /// inside this class.
        /// </summary>
        private double _viewboxWidth;
        private double _viewboxHeight;

        private CALVAVO.ViewModel.Command.StandardCommand _fitToSizeCommand;
        private CALVAVO.ViewModel.Command.StandardCommand _zoomCommand;
        private CALVAVO.ViewModel.Command.StandardCommand _unzoomCommand;

        #endregion

        #region Functional tab

        public FunctionalVM(Model.Project project, FunctionalVM previousVM = null)
        {
            _project = project;

            // The second lambda reuses the existing view model for a page, so selection references
            // stay valid across list updates.
            _pages = project.FunctionalPages.CreateTransform<Model.Functional.Page, FunctionalPageVM>(
                    page => new FunctionalPageVM(project, page),
                    (page, existing) => existing);

            // With no pages this is null; first and last navigation then select nothing.
            SelectedPage = Pages.FirstOrDefault();

            // The handler reaches this instance through t, so the lambda captures nothing of it.
            _pages.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.pages_CollectionChangedBulk(s, e));

            // Sizes are copied but _initialViewboxSizeSet is not, so the first differing value
            // from any size setter refits the viewbox, because the copied sizes are already
            // positive.
            if (previousVM != null)
            {
                _naturalHeight = previousVM._naturalHeight;
                _naturalWidth = previousVM._naturalWidth;
                _viewboxHeight = previousVM._viewboxHeight;
                _viewboxWidth = previousVM._viewboxWidth;
                _viewportHeight = previousVM._viewportHeight;
                _viewportWidth = previousVM._viewportWidth;
            }
        }

        /// <summary>
        /// Inserting or deleting pages shifts indices, so forward/back availability and the shown
        /// number can change even though the selection stays the same.
        /// </summary>
        private void pages_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            PageForwardCommand.RaiseCanExecuteChanged();
            PageBackCommand.RaiseCanExecuteChanged();
            this.RaisePropertyChanged(() => this.SelectedPageNumber);
        }

        #region Navigation

        public int SelectedPageNumber
        {
            // A null or unlisted selection gives IndexOf -1 and thus 0; the second page gives 2.
            get { return Pages.IndexOf(SelectedPage) + 1; }
        }

        public Model.Project Project
        {
            get { return _project; }
        }

        public IBulkObservableCollection<FunctionalPageVM> Pages
        {
            get { return _pages; }
        }

        public FunctionalPageVM SelectedPage
        {
            get { return _selectedPage; }
            set
            {
                // Skips the command and number refresh when the same page is set again.
                if (value != _selectedPage)
                {
                    this.Set(() => this.SelectedPage, ref _selectedPage, value);
                    PageForwardCommand.RaiseCanExecuteChanged();
                    PageBackCommand.RaiseCanExecuteChanged();
                    this.RaisePropertyChanged(() => this.SelectedPageNumber);
                }
            }
        }

        public CALVAVO.ViewModel.Command.StandardCommand<FunctionalPageVM> SelectPageCommand
        {
            get
            {
                if (_selectPageCommand == null)
                {
                    _selectPageCommand = new CALVAVO.ViewModel.Command.StandardCommand<FunctionalPageVM>(OnSelectPage);
                }

                return _selectPageCommand;
            }
        }

        public void OnSelectPage(FunctionalPageVM page)
        {
            this.SelectedPage = page;
        }

        public CALVAVO.ViewModel.Command.StandardCommand PageFirstCommand
        {
            get
            {
                if (_pageFirstCommand == null)
                {
                    // With no pages this selects null.
                    _pageFirstCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => { this.SelectedPage = this.Pages.FirstOrDefault(); });
                }

                return _pageFirstCommand;
            }
        }

        public CALVAVO.ViewModel.Command.StandardCommand PageLastCommand
        {
            get
            {
                if (_pageLastCommand == null)
                {
                    _pageLastCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => { this.SelectedPage = this.Pages.LastOrDefault(); });
                }

                return _pageLastCommand;
            }
        }

        public CALVAVO.ViewModel.Command.StandardCommand PageForwardCommand
        {
            get
            {
                if (_pageForwardCommand == null)
                {
                    _pageForwardCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => PageForward(), () => CanPageForward());
                }

                return _pageForwardCommand;
            }
        }

        public void PageForward()
        {
            // Precondition: CanPageForward is true, otherwise the index equals Count. With pages
            // at indices 0–2 and index 1 selected, this selects index 2. With no selection,
            // IndexOf is -1, so it selects the first page.
            this.SelectedPage = this.Pages[this.Pages.IndexOf(this.SelectedPage) + 1];
        }

        public bool CanPageForward()
        {
            // True whenever a later page exists; with a null selection it is true for any
            // non-empty list, since -1 + 1 = 0 < Count.
            return this.Pages.Count > this.Pages.IndexOf(this.SelectedPage) + 1;
        }

        public CALVAVO.ViewModel.Command.EditModeCommand PageDeleteCommand
        {
            get
            {
                if (_pageDeleteCommand == null)
                {
                    // Unlike navigation, deletion runs as an edit-mode command and is allowed only
                    // for empty pages.
                    _pageDeleteCommand = new CALVAVO.ViewModel.Command.EditModeCommand(this.MessengerInstance, () => OnPageDelete(), () => CanPageDelete());
                }

                return _pageDeleteCommand;
            }
        }


        /// <summary>
        /// The selection moves off the page before it is deleted, preferring the previous page, so
        /// the selection never refers to a page that no longer exists. On the only page neither
        /// move is possible and the selection is cleared.
        /// </summary>
        public void OnPageDelete()
        {
            // The model page is captured first because SelectedPage points at another page or null
            // once the selection moves.
            Model.Functional.Page page = this.SelectedPage.Page;

            if (this.PageBackCommand.CanExecute(null))
            {
                this.PageBackCommand.Execute(null);
            }
            else if (this.PageForwardCommand.CanExecute(null))
            {
                this.PageForwardCommand.Execute(null);
            }
            else
            {
                this.SelectedPage = null;
            }
            // The page is deleted only after the selection has left it.
            _project.DeleteFunctionalPage(page);
        }

        public bool CanPageDelete()
        {
            // Only pages with no entries can be deleted.
            return SelectedPage != null && SelectedPage.Page.Entries.Count == 0;
        }

        public CALVAVO.ViewModel.Command.StandardCommand PageBackCommand
        {
            get
            {
                if (_pageBackCommand == null)
                {
                    _pageBackCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => PageBack(), () => CanPageBack());
                }

                return _pageBackCommand;
            }
        }

        public void PageBack()
        {
            // Precondition: CanPageBack is true; on the first page the index would be -1.
            this.SelectedPage = this.Pages[this.Pages.IndexOf(this.SelectedPage) - 1];
        }

        public bool CanPageBack()
        {
            // False for the first page and for a null selection, because IndexOf returns 0 or -1.
            return this.Pages.IndexOf(this.SelectedPage) > 0;
        }

        public CALVAVO.ViewModel.Command.EditModeCommand PageNewCommand
        {
            get
            {
                if (_pageNewCommand == null)
                {
                    _pageNewCommand = new CALVAVO.ViewModel.Command.EditModeCommand(this.MessengerInstance, () => PageNew());
                }

                return _pageNewCommand;
            }
        }

        public void PageNew()
        {
            // First throws if no page view model wraps the new page, so this relies on Pages
            // having been updated by the time AddNewFunctionalPage returns.
            var newPage = _project.AddNewFunctionalPage();
            SelectedPage = this.Pages.Where(pvm => pvm.Page == newPage).First();
        }


        #endregion
        #endregion


        #region Scaling & Sizing

        public double NaturalWidth
        {
            get { return _naturalWidth; }
            set
            {
                // A zero is ignored and the previous value kept. Only a real change is logged and
                // may trigger the one-time fit; the other three size setters behave the same way.
                if (value == 0) return;
                double oldValue = _naturalWidth;
                if (this.Set(() => this.NaturalWidth, ref _naturalWidth, value))
                {
                    _log.DebugFormat("NaturalWidth:{0} => {1}", oldValue, value);
                    SetInitialViewportSize();
                }
            }
        }
        public double NaturalHeight
        {
            get { return _naturalHeight; }
            set
            {
                if (value == 0) return;
                double oldValue = _naturalHeight;
                if (this.Set(() => this.NaturalHeight, ref _naturalHeight, value))
                {
                    _log.DebugFormat("NaturalHeight:{0} => {1}", oldValue, value);
                    SetInitialViewportSize();
                }
            }
        }
        public double ViewportWidth
        {
            get { return _viewportWidth; }
            set
            {
                if (value == 0) return;
                double oldValue = _viewportWidth;
                if (this.Set(() => this.ViewportWidth, ref _viewportWidth, value))
                {
                    _log.DebugFormat("ViewportWidth:{0} => {1}", oldValue, value);
                    SetInitialViewportSize();
                }
            }
        }
        public double ViewportHeight
        {
            get { return _viewportHeight; }
            set
            {
                if (value == 0) return;
                double oldValue = _viewportHeight;
                if (this.Set(() => this.ViewportHeight, ref _viewportHeight, value))
                {
                    _log.DebugFormat("ViewportHeight:{0} => {1}", oldValue, value);
                    SetInitialViewportSize();
                }
            }
        }

        /// <summary>
        /// Runs the fit at most once, and only after all four reported sizes are positive, so
        /// OnFitToSize never starts from an unset dimension.
        /// </summary>
        private void SetInitialViewportSize()
        {
            // Size to viewport on first set
            if (!_initialViewboxSizeSet
                && _viewportWidth > 0 && _viewportHeight > 0
                && _naturalWidth > 0 && _naturalHeight > 0)
            {
                _initialViewboxSizeSet = true;

                this.OnFitToSize();
            }
        }

        public double ViewboxWidth
        {
            get { return _viewboxWidth; }
            private set
            {
                double oldValue = _viewboxWidth;
                // The old value is read before Set replaces it so the log shows both.
                if (this.Set(() => this.ViewboxWidth, ref _viewboxWidth, value) && _log.IsDebugEnabled)
                {
                    _log.DebugFormat("ViewboxWidth:{0} => {1}", oldValue, value);
                }
            }
        }
        public double ViewboxHeight
        {
            get { return _viewboxHeight; }
            private set
            {
                double oldValue = _viewboxHeight;
                if (this.Set(() => this.ViewboxHeight, ref _viewboxHeight, value) && _log.IsDebugEnabled)
                {
                    _log.DebugFormat("ViewboxHeight:{0} => {1}", oldValue, value);
                }
            }
        }
        public CALVAVO.ViewModel.Command.StandardCommand FitToSizeCommand
        {
            get
            {
                if (_fitToSizeCommand == null)
                {
                    _fitToSizeCommand = new CALVAVO.ViewModel.Command.StandardCommand(OnFitToSize);
                }

                return _fitToSizeCommand;
            }
        }
        public CALVAVO.ViewModel.Command.StandardCommand ZoomCommand
        {
            get
            {
                if (_zoomCommand == null)
                {
                    _zoomCommand = new CALVAVO.ViewModel.Command.StandardCommand(OnZoom);
                }

                return _zoomCommand;
            }
        }
        public CALVAVO.ViewModel.Command.StandardCommand UnZoomCommand
        {
            get
            {
                if (_unzoomCommand == null)
                {
                    _unzoomCommand = new CALVAVO.ViewModel.Command.StandardCommand(OnUnzoom);
                }

                return _unzoomCommand;
            }
        }

        /// <summary>
        /// Keeps the natural aspect ratio n and fills the limiting side of the viewport minus a
        /// 25-unit margin, with every size floored at 25. Example: viewport 1025×525 gives
        /// 1000×500, so f = 2. With natural size 800×600, n ≈ 1.333. Since f &gt; n, height is the
        /// limit: height 500 and width ≈ 666.7.
        /// </summary>
        private void OnFitToSize()
        {
            const double MIN_SIZE = 25;
            Size actualSize = new Size(Math.Max(this.ViewportWidth - MIN_SIZE, MIN_SIZE), Math.Max(this.ViewportHeight - MIN_SIZE, MIN_SIZE));
            Size naturalSize = new Size(Math.Max(this.NaturalWidth, MIN_SIZE), Math.Max(this.NaturalHeight, MIN_SIZE));

            double f = actualSize.Width / actualSize.Height;
            double n = naturalSize.Width / naturalSize.Height;

            if (f > n)
            {
                this.ViewboxHeight = actualSize.Height;
                this.ViewboxWidth = this.ViewboxHeight * n;
            }
            else
            {
                this.ViewboxWidth = actualSize.Width;
                this.ViewboxHeight = this.ViewboxWidth / n;
            }
        }

        private void OnZoom()
        {
            // Both sides are scaled by the same factor, so the aspect set by OnFitToSize is kept;
            // one unzoom undoes one zoom, apart from floating-point rounding.
            this.ViewboxWidth *= 1.2;
            this.ViewboxHeight *= 1.2;
        }

        private void OnUnzoom()
        {
            this.ViewboxWidth /= 1.2;
            this.ViewboxHeight /= 1.2;
        }

        #endregion
    }
}
