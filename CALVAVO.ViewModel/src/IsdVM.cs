using System.Collections.Generic;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.Model.Services;

namespace CALVAVO.ViewModel
{
    /// <summary>
    /// The ISD tab: the project's configured ISD chains, two to a page.
    /// </summary>
    public class IsdVM : ViewModelBase
    {
        private readonly Project _project;
        private List<IsdPage3VM> _pages = new List<IsdPage3VM>();
        private LiveMonitorService _liveMonitorService;

        public IsdVM(Project project)
        {
            _project = project;
            RefreshEntries();
        }

        public List<IsdPage3VM> Pages
        {
            get { return _pages; }
            private set { Set(() => Pages, ref _pages, value); }
        }

        /// <summary>
        /// Rebuilds the pages from the chains that hold devices; an odd last chain gets a page of
        /// its own with the second slot empty.
        /// </summary>
        public void RefreshEntries()
        {
            var chains = _project.AutoConfig ? _project.ISDInputsArr2 : _project.ISDInputsArr;
            List<int> used = Enumerable.Range(0, chains.Count()).Where(i => chains.ElementAt(i).Any()).ToList();

            var pages = new List<IsdPage3VM>();
            for (int i = 0; i < used.Count; i += 2)
            {
                int second = i + 1 < used.Count ? used[i + 1] : -1;
                pages.Add(new IsdPage3VM(_project, this, used[i], second, pages.Count + 1));
            }
            Pages = pages;
            if (_liveMonitorService != null)
            {
                SetLiveModeService(_liveMonitorService);
            }
        }

        /// <summary>
        /// Live mode on (a service) or off (null) for every page.
        /// </summary>
        public void SetLiveModeService(LiveMonitorService service)
        {
            _liveMonitorService = service;
            foreach (var page in _pages)
            {
                if (service != null)
                    page.SetLiveModeService(service);
                else
                    page.StopListen();
            }
        }
    }
}
