/*
 * Pages through the wiring diagram of a project, with one page view model per project module.
 * Pages is a transformed collection built from the project's Modules. The current page is the only
 * navigation state; CurrentIndex and SelectedPageNumber are derived from its position in Pages.
 * The paging commands are created lazily on first access and cached. Each navigation method works
 * by assigning CurrentPage, whose setter raises the change notifications for all three properties.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System;

namespace CALVAVO.ViewModel.WiringDiagram
{
    public class WiringDiagramVM : ViewModelBase
    {
        private CALVAVO.Model.Project _project;

        private CALVAVO.Common.Collections.TransformedBulkObservableCollection<CALVAVO.Model.Module, WiringDiagramPageVM> pages;
        private WiringDiagramPageVM _currentPage;

        public WiringDiagramVM(CALVAVO.Model.Project project)
        {
            _project = project;

            // The factory wraps each module with a reference back to this view model and the
            // project.
            pages = new Common.Collections.TransformedBulkObservableCollection<Model.Module, WiringDiagramPageVM>(
                _project.Modules,
                m => new WiringDiagramPageVM(this, _project, m));

            // No page is selected yet, so CurrentIndex reads -1 and the setter selects pages[0].
            CurrentIndex = 0;
        }

        private void moduleThumbnails_CollectionChangedBulk(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PageForwardCommand.RaiseCanExecuteChanged();
            PageBackCommand.RaiseCanExecuteChanged();
        }

        public CALVAVO.Common.Collections.IBulkObservableCollection<WiringDiagramPageVM> Pages
        {
            get
            {
                return pages;
            }
        }

        public int CurrentIndex
        {
            get
            {
                // Returns -1 while the current page is null or not in Pages.
                return pages.IndexOf(_currentPage);
            }
            set
            {
                // Setting the index it already has does nothing; otherwise the page at value is
                // selected through CurrentPage.
                if (CurrentIndex != value)
                {
                    CurrentPage = pages[value];
                    RaisePropertyChanged(() => this.CurrentIndex);
                }
            }
        }

        public WiringDiagramPageVM CurrentPage
        {
            get
            {
                return this._currentPage;
            }
            set
            {
                this.Set(() => this.CurrentPage, ref this._currentPage, value);
                // These are raised even when Set found no change, since both are derived from the
                // current page.
                this.RaisePropertyChanged(() => this.CurrentIndex);
                this.RaisePropertyChanged(() => this.SelectedPageNumber);
            }
        }

        public int SelectedPageNumber
        {
            get
            {
                // One-based page number for display: index 2 shows as 3, and no selection shows as
                // 0.
                return this.CurrentIndex + 1;
            }
        }

        private CALVAVO.ViewModel.Command.StandardCommand _pageFirstCommand;
        public CALVAVO.ViewModel.Command.StandardCommand PageFirstCommand
        {
            get
            {
                if (_pageFirstCommand == null)
                    _pageFirstCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => PageFirst());
                return _pageFirstCommand;
            }
        }

        public void PageFirst()
        {
            // No guard: this assumes Pages holds at least one page.
            this.CurrentPage = this.Pages[0];
        }

        private CALVAVO.ViewModel.Command.StandardCommand _pageLastCommand;
        public CALVAVO.ViewModel.Command.StandardCommand PageLastCommand
        {
            get
            {
                if (_pageLastCommand == null)
                    _pageLastCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => PageLast());
                return _pageLastCommand;
            }
        }

        public void PageLast()
        {
            // Selects index Count - 1, for example index 2 when there are three pages.
            this.CurrentPage = this.Pages[this.Pages.Count - 1];
        }

        private CALVAVO.ViewModel.Command.StandardCommand _pageForwardCommand;
        public CALVAVO.ViewModel.Command.StandardCommand PageForwardCommand
        {
            get
            {
                if (_pageForwardCommand == null)
                    _pageForwardCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => PageForward(), () => CanPageForward());
                return _pageForwardCommand;
            }
        }

        public void PageForward()
        {
            // With no current page the index is -1, which differs from Count - 1 when pages exist,
            // so forward moves to index -1 + 1 = 0.
            if (this.Pages.IndexOf(this.CurrentPage) != this.Pages.Count - 1)
            {
                this.CurrentPage = this.Pages[this.Pages.IndexOf(this.CurrentPage) + 1];
            }
        }

        public bool CanPageForward()
        {
            // True on every page but the last. With no selection it is true unless Pages is empty,
            // where -1 equals Count - 1.
            return !(this.Pages.IndexOf(this.CurrentPage) == this.Pages.Count - 1);
        }

        private CALVAVO.ViewModel.Command.StandardCommand _pageBackCommand;
        public CALVAVO.ViewModel.Command.StandardCommand PageBackCommand
        {
            get
            {
                if (_pageBackCommand == null)
                    _pageBackCommand = new CALVAVO.ViewModel.Command.StandardCommand(() => PageBack(), () => CanPageBack());
                return _pageBackCommand;
            }
        }

        public void PageBack()
        {
            // With no current page IndexOf is -1, so CanPageBack is false and nothing moves.
            if (CanPageBack())
                this.CurrentPage = this.Pages[this.Pages.IndexOf(this.CurrentPage) - 1];
        }

        public bool CanPageBack()
        {
            return this.Pages.IndexOf(this.CurrentPage) > 0;
        }

        public CALVAVO.ViewModel.Command.StandardCommand<WiringDiagramPageVM> _selectPageCommand;

        public CALVAVO.ViewModel.Command.StandardCommand<WiringDiagramPageVM> SelectPageCommand
        {
            get
            {
                if (_selectPageCommand == null)
                    _selectPageCommand = new CALVAVO.ViewModel.Command.StandardCommand<WiringDiagramPageVM>(
                        p => this.OnSelectPage(p));
                return _selectPageCommand;
            }
        }

        /// <summary>
        /// Accepts any page as given, including null or a page not in Pages; in that case
        /// CurrentIndex becomes -1.
        /// </summary>
        public void OnSelectPage(WiringDiagramPageVM page)
        {
            this.CurrentPage = page;
        }
    }
}
