/*
 * Represents one empty cell of a functional page's grid. In edit mode, clicking it opens a dialog
 * that adds an input to a small cell or a functional element to a big cell. Every instance
 * registers for FindAllMessage, so the static FindAll can collect all live buttons through the
 * shared messenger. The visual properties map the logical Row and Column onto the page layout:
 * columns are doubled, rows outside column 0 shift down by one, and big cells span three rows.
 */
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common.WPF.Drag;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Dialogs;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Functional
{
    public class FunctionalLocationButtonVM : BlockVM, IDropTarget
    {
        /// <summary>
        /// Sends a new message to which every registered button adds itself while Send runs, so the
        /// list is filled by the time it is returned.
        /// </summary>
        public static IEnumerable<FunctionalLocationButtonVM> FindAll(IMessenger messenger)
        {
            var msg = new FindAllMessage();
            messenger.Send(msg);
            return msg.Buttons;
        }
        
        private bool _isBig;
        private int _row;
        private int _column;
        private bool _visible;
        private ICommand _command;

        public FunctionalLocationButtonVM(FunctionalPageVM parent, int row, int column, bool isBig) : base(parent)
        {
            _row = row;
            _column = column;
            _isBig = isBig;

            // This registration is what FindAll depends on; a button that is not registered is
            // never returned.
            MessengerInstance.Register<FindAllMessage>(this, fam => { fam.Buttons.Add(this); });
        }

        public int Row
        {
            get { return _row; }
            protected set { Set(() => Row, ref _row, value); }
        }

        public int Column
        {
            get { return _column; }
            protected set { Set(() => Column, ref _column, value); }
        }

        /// <summary>
        /// Logical columns sit on even visual columns, so column 2 maps to visual column 4.
        /// </summary>
        public override int VisualColumn => Column * 2; 
           

        /// <summary>
        /// Example: row 2 in column 0 stays at visual row 2, while row 2 in column 1 moves to
        /// visual row 3.
        /// </summary>
        public override int VisualRow => Column == 0 ? Row : Row + 1; 
           

        public override int VisualRowSpan => _isBig ? 3 : 1;

        public bool Visible
        {
            get { return _visible; }       
            set { Set(() => Visible, ref _visible, value); }
        }

        public ICommand Command
        {
            // Created on first access and then reused; the command is bound to ShowAdd through the
            // messenger.
            get { return _command ?? (_command = new EditModeCommand(MessengerInstance, ShowAdd)); }
        }
        
        DragDropContext IDropTarget.DragDropContext => DragDropContext.Default;
        
        public void ShowAdd()
        {
            DialogBase dialog=null;
            // The cell size decides the dialog: a small cell places an input at this page, column
            // and row, and a big cell adds a functional element there.
            if (!_isBig)
            {
                dialog = new AddInputVM(
                    Parent.Project, null,
                    new GridPlacement() { Page = Page, Column = Column, Row = Row });
            }
            else
            {
                dialog = new AddFunctionalElementVM(Parent.Project, Page, Row, Column);
            }
            
            // The dialog is built before this check, but it is not shown while the root's dialog
            // stack still holds another dialog.
            if (RootVM.Find(MessengerInstance).DialogStack.Count != 0)
               return;
            
            ShowDialog(dialog);
        }

        public class FindAllMessage
        {
            public readonly List<FunctionalLocationButtonVM> Buttons = new List<FunctionalLocationButtonVM>();
        }
    }
}
