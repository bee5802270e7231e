/*
 * A confirmation dialog that shows a summary of a binary project and records whether the user
 * confirmed it. The constructor converts the project to XML and back into a model project, which a
 * ConfigurationSummaryVM displays. ConfirmCommand sets DidConfirm before closing, while cancel and
 * the window's own close just close, so the caller reads DidConfirm after the dialog ends. A
 * change to HasScrolledToBottom makes the confirm button re-query its enabled state, and
 * InfoCommand opens the matching help topic.
 */
using System.Windows.Input;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Services;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.ConfigurationSummary;
using CALVAVO.ViewModel.Text;
using CALVAVO.Model.Interfaces;

namespace CALVAVO.ViewModel.Dialogs
{
    public class ConfirmVM : DialogBase
    {
        private ViewModelBase _content;
        private bool _userReviewed;
        private bool _userAgreed;
        private StandardCommand _confirmCommand;
        private StandardCommand _cancelCommand;
        private bool _didConfirm;
        private bool _hasScrolledToBottom;
        private StandardCommand _infoCommand;

        /// <summary>
        /// The binary to XML to Project round trip through XMLConfigurationReader gives the summary
        /// view a model project rather than raw binary data. The summary is built once here and
        /// never replaced.
        /// </summary>
        public ConfirmVM(BinaryProject binaryProject)
        {
            IXMLConfigurationReader configurationReader = new XMLConfigurationReader();
            var projectX = binaryProject.ToXml();
            var project = projectX.ToProject(configurationReader);
            _content = new ConfigurationSummaryVM(project, true);
        }

        public ViewModelBase Content
        {
            get { return _content; }
        }

        public bool UserReviewed
        {
            get { return _userReviewed; }
            set { Set(() => UserReviewed, ref _userReviewed, value); }
        }

        public bool UserAgreed
        {
            get { return _userAgreed; }
            set { Set(() => UserAgreed, ref _userAgreed, value); }
        }

        public StandardCommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    _confirmCommand = new StandardCommand(OnConfirm, CanConfirm);
                }
                return _confirmCommand;
            }
        }

        private bool CanConfirm()
        {
            return true;
        }

        private void OnConfirm()
        {
            // DidConfirm is set before Close, so anything that reacts to the dialog closing
            // already sees true.
            DidConfirm = true;
            Close();
        }
        #region CancelCommand
        public StandardCommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new StandardCommand(Close);
                }
                return _cancelCommand;
            }
        }
        public override ICommand CancelCloseCommand
        {
            get
            {
                return CancelCommand;                
            }
        }
        #endregion

        /// <summary>
        /// Starts false, and only OnConfirm sets it, so it stays false after cancel or a window
        /// close.
        /// </summary>
        public bool DidConfirm
        {
            get { return _didConfirm; }
            protected set { Set(() => DidConfirm, ref _didConfirm, value); }
        }

        public bool HasScrolledToBottom
        {
            get
            {
                return _hasScrolledToBottom;
            }
            set
            {
                if (value != _hasScrolledToBottom)
                {
                    Set(() => HasScrolledToBottom, ref _hasScrolledToBottom, value);
                    // Prompts the bound confirm button to ask CanConfirm again now that the scroll
                    // state has changed.
                    ConfirmCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public StandardCommand InfoCommand
        {
            get
            {
                if (_infoCommand == null)
                {
                    _infoCommand = new StandardCommand(OnInfo);
                    // The label is attached only once, when the command is first created.
                    _infoCommand.Label = TextVM.FromTextKey(TextKey.VerifyConfiguration_Label);
                }

                return _infoCommand;
            }
        }

        private void OnInfo()
        {
            RootVM.ShowHelp(HelpTopic.CONFIGURATION_SUMMARY_TAB);
        }
    }
}
