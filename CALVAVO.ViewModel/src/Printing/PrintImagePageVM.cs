using CALVAVO.Model;

namespace CALVAVO.ViewModel.Printing
{
    /// <summary>
    /// A printed page whose content is a rendered image (a slice of a diagram). For the wiring
    /// diagram the page also draws the power rails: RailWidth is the slice's width, X0V and X24V
    /// the rails' positions and Y2 the blank height left under the slice.
    /// </summary>
    public class PrintImagePageVM : PrintPageVM
    {
        private double _railWidth;
        private double _y2;
        private double _x0V;
        private double _x24V;

        public PrintImagePageVM(Project project)
            : base(project)
        {
        }

        public double RailWidth
        {
            get { return _railWidth; }
            set { Set(() => RailWidth, ref _railWidth, value); }
        }

        public double Y2
        {
            get { return _y2; }
            set { Set(() => Y2, ref _y2, value); }
        }

        public double X0V
        {
            get { return _x0V; }
            set { Set(() => X0V, ref _x0V, value); }
        }

        public double X24V
        {
            get { return _x24V; }
            set { Set(() => X24V, ref _x24V, value); }
        }
    }
}
