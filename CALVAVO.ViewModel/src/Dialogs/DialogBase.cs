/*
 * Gives dialog view models a close request event and lets the user drag a dialog inside its
 * containing area. The view sets the area and dialog sizes, and from these a per-axis limit of
 * half the spare space is computed. During a drag, the live drag offset is added to the settled
 * offset and clamped to that limit. The drag framework calls GetDropTargets to start listening for
 * moves, then DragComplete to fold the drag into the settled position and stop listening.
 */
using System;
using System.Windows.Input;
using CALVAVO.Common.WPF.Drag;
using CALVAVO.ViewModel.Command;
using System.Linq.Expressions;

namespace CALVAVO.ViewModel.Dialogs
{
    /// <summary>
    /// Defines the base functionality for the view models of dialogs.
    /// </summary>
    public abstract class DialogBase : ViewModelBase, IRequestClose, IDragSource, System.ComponentModel.INotifyPropertyChanged
    {

        public abstract ICommand CancelCloseCommand { get; }



        #region Dragging and Dialog Location


        /// <summary>
        /// Sets the containing control width
        /// </summary>
        public double DialogAreaWidth
        {
            get { return _dialogAreaWidth; }
            set { if (Set(() => DialogAreaWidth, ref _dialogAreaWidth, value)) SetDialogAreaContraints(); }
        }

        /// <summary>
        /// Sets the containing control height
        /// </summary>
        public double DialogAreaHeight
        {
            get { return _dialogAreaHeight; }
            set { if (Set(() => DialogAreaHeight, ref _dialogAreaHeight, value)) SetDialogAreaContraints(); }
        }

        /// <summary>
        /// Set the Dialog Control width
        /// </summary>
        public double DialogWidth
        {
            get { return _dialogWidth; }
            set { if (Set(() => DialogWidth, ref _dialogWidth, value)) SetDialogAreaContraints(); }
        }

        /// <summary>
        /// Set the Dialog Control height
        /// </summary>
        public double DialogHeight
        {
            get { return _dialogHeight; }
            set { if (Set(() => DialogHeight, ref _dialogHeight, value)) SetDialogAreaContraints(); }
        }

        /// <summary>
        /// The dialog rests centered, so it may move half the spare space either way; for an area
        /// 800 wide and a dialog 500 wide, the limit is 150. A dialog larger than its area gives a
        /// negative limit.
        /// </summary>
        private void SetDialogAreaContraints()
        {
            _maxXOffset = (DialogAreaWidth - DialogWidth) / 2;
            _maxYOffset = (DialogAreaHeight - DialogHeight) / 2;
        }


        public double DialogBaseXPositionOffset 
        {
            get
            {
                // The sum is clamped to [-limit, limit], so with a limit of 150 a total of 230
                // becomes 150. With a negative limit such as -50, the result is always 50: a value
                // of 0 is first set to -50, then raised to 50.
                double value = _currentDragX + _currentStableX;
                if (value > _maxXOffset)
                    value = _maxXOffset;
                
                if (value < -_maxXOffset)
                    value = -_maxXOffset;

                return value;
            }
        }

        public double DialogBaseYPositionOffset 
        {
            get
            {
                double value = _currentDragY + _currentStableY;
                if (value > _maxYOffset)
                    value = _maxYOffset;

                if (value < -_maxYOffset)
                    value = -_maxYOffset;

                return value;
            }
        }

        public bool CanDrag
        {
            get { return true; }
        }
        
        public DragDropContext DragDropContext
        {
            get { return DragDropContext.Default; }
        }
        
        public void GetDropTargets(out IDropTarget[] valid, out IDropTarget[] potential)
        {
            // No drop targets are offered because the drag only moves the dialog. This
            // subscription on the shared default context is paired with the unsubscribe in
            // DragComplete.
            valid = new IDropTarget[0];
            potential = new IDropTarget[0];
            DragDropContext.DragMove += DragDropContext_DragMove;
        }
        

        /// <summary>
        /// The event offset replaces the stored drag value instead of being added to it, and the
        /// settled offset supplies the position from before the drag.
        /// </summary>
        void DragDropContext_DragMove(object sender, DragDropContext.DragMoveEventArgs e)
        {
            if (_log.IsDebugEnabled) _log.DebugFormat("x:{0} y:{1}", e.CurrentOffset.X, e.CurrentOffset.Y);
            _currentDragX = e.CurrentOffset.X;
            _currentDragY = e.CurrentOffset.Y;
            RaisePropertyChanged(() => DialogBaseXPositionOffset);
            RaisePropertyChanged(() => DialogBaseYPositionOffset);
        }

        public void DragComplete(IDropTarget[] target)
        {
            DragDropContext.DragMove -= DragDropContext_DragMove;
            // The clamped total is read before the drag value is reset, so the dialog settles
            // where it was last shown and the next drag starts from a position within bounds.
            _currentStableX = DialogBaseXPositionOffset;
            _currentDragX = 0;
            _currentStableY = DialogBaseYPositionOffset;
            _currentDragY = 0;
            RaisePropertyChanged(() => DialogBaseXPositionOffset);
            RaisePropertyChanged(() => DialogBaseYPositionOffset);
        }
        #endregion Dragging and Dialog Location


        public event EventHandler RequestClose;


        public bool Continue { get; protected set; }

        /// <summary>
        /// The handler is copied to a local so an unsubscribe between the null check and the call
        /// cannot leave a null delegate; with no subscriber, nothing happens.
        /// </summary>
        public void Close()
        {
            var local = RequestClose;
            if (local != null)
            {
                local(this, new EventArgs());
            }
        }



        private double _currentDragX = 0;
        /// <summary>
        /// MaxValue leaves offsets unclamped until a size property first changes.
        /// </summary>
        private double _maxXOffset = double.MaxValue;
        private double _currentDragY = 0;
        private double _maxYOffset = double.MaxValue;
        private double _currentStableX = 0;
        
        private double _currentStableY = 0;
        
        private double _dialogAreaWidth = 0;
        private double _dialogAreaHeight = 0;
        private double _dialogWidth = 0;
        private double _dialogHeight = 0;

        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(DialogBase));
    }
}
