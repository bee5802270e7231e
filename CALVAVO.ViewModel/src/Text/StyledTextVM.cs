/*
 * A TextVM that wraps another view model and adds an optional font family, size and weight for
 * display. The three style values start unset (null) and raise change notification when set.
 * Translation is not done here but taken from the wrapped child.
 */
using CALVAVO.Language;
using System.Globalization;
using System;
using GalaSoft.MvvmLight;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.ViewModel.Messages;
using CALVAVO.Common.Collections;

namespace CALVAVO.ViewModel.Text {
    public class StyledTextVM : TextVM {

        private ViewModelBase _childViewModel;
        private FontFamily _fontFamily;
        private double? _fontSize;
        private System.Windows.FontWeight? _fontWeight;

        public StyledTextVM(ViewModelBase childViewModel) {
            _childViewModel = childViewModel;
        }

        public ViewModelBase ChildViewModel {
            get { return _childViewModel; }
            set { Set(() => ChildViewModel, ref _childViewModel, value); }
        }

        public FontFamily FontFamily {
            get { return _fontFamily; }
            set { Set(() => FontFamily, ref _fontFamily, value); }
        }

        public double? FontSize {
            get { return _fontSize; }
            set { Set(() => FontSize, ref _fontSize, value); }
        }

        public System.Windows.FontWeight? FontWeight {
            get { return _fontWeight; }
            set { Set(() => FontWeight, ref _fontWeight, value); }
        }

        /// <summary>
        /// The child must be a TextVM, and this also holds after ChildViewModel is replaced.
        /// Otherwise the as-cast yields null and this call throws a NullReferenceException.
        /// </summary>
        public override String Translate(CultureInfo culture) {
            return (_childViewModel as TextVM).Translate(culture);
        }
    }
}
