/*
 * Abstract base for view models whose displayed TextVM a subclass can replace through the
 * protected Text setter, which raises change notification through Set.
 */
using GalaSoft.MvvmLight;
using CALVAVO.Language;
using CALVAVO.Common.Collections;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.ViewModel.Messages;

namespace CALVAVO.ViewModel.Text {
    public abstract class MutableTextVM : ViewModelBase {
        
        private TextVM _text;
        public TextVM Text {
            get { return _text; }
            protected set { Set(() => Text, ref _text, value); }
        }

        protected MutableTextVM() {
        }

    }

}
