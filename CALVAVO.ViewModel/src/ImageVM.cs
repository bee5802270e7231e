/*
 * Wraps an arbitrary subject object in a bindable view model whose Subject property raises change
 * notice through Set when it is replaced.
 */
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;


namespace CALVAVO.ViewModel
{
    public class ImageVM : ViewModelBase
    {
        #region Properties

        private object _subject;
        public object Subject
        {
            get => _subject;
            set => Set(() => Subject, ref _subject, value);
        }
        #endregion

        public ImageVM(object subject)
        {
            _subject = subject;
        }
    }
}
