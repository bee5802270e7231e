using System.Windows;
using CALVAVO.Model;

namespace CALVAVO.ViewModel.Printing
{
    /// <summary>
    /// One printed page: the project it belongs to (for the page's header and footer), the view
    /// model or image printed on it, the page margins and the widest the content may grow.
    /// </summary>
    public class PrintPageVM : ViewModelBase
    {
        private readonly Project _project;
        private object _printContent;
        private Thickness _margin;
        private double _maxWidth = double.PositiveInfinity;

        public PrintPageVM(Project project)
        {
            _project = project;
        }

        public Project Project
        {
            get { return _project; }
        }

        public object PrintContent
        {
            get { return _printContent; }
            set { Set(() => PrintContent, ref _printContent, value); }
        }

        public Thickness Margin
        {
            get { return _margin; }
            set { Set(() => Margin, ref _margin, value); }
        }

        public double MaxWidth
        {
            get { return _maxWidth; }
            set { Set(() => MaxWidth, ref _maxWidth, value); }
        }
    }
}
