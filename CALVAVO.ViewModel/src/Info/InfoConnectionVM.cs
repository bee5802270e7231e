/*
 * Presents a functional connection in the info view as From and To rows, which name the parents of
 * its start and end nodes, and offers a delete command. Deleting removes the connection from the
 * project. When the connection ends at the inputs of a press control that has SQS, it also removes
 * that block's high/low output connections and sends an SQS selection change with false and the
 * block's name. Then it asks for the item to be unselected.
 */
using System.Collections.Generic;
using System.Windows.Input;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.Functional;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Info
{
    public class InfoConnectionVM : InfoviewBase<Connection>
    {
        private IEnumerable<KVPInfo> _properties;

        public InfoConnectionVM(Connection connection, Project project) : base(connection, project)
        {
            var list = new List<KVPInfo>();
            // Both rows are built once here, so later renames of the endpoints' parents are not
            // reflected.
            list.Add(new KVPInfo(TextVM.FromTextKey(TextKey.From), new StringTextVM(connection.Start.Owner.Parent.FullName), null));
            list.Add(new KVPInfo(TextVM.FromTextKey(TextKey.To), new StringTextVM(connection.End.Owner.Parent.FullName), null));
            this.Properties = list;
        }

        public IEnumerable<KVPInfo> Properties
        {
            get { return _properties; }
            private set { Set(() => this.Properties, ref _properties, value); }
        }

        public override ICommand DeleteCommand
        {
            get
            {
                // Created on first read and then reused, so every binding sees the same command
                // instance.
                if (_deleteCommand == null)
                {
                    _deleteCommand = new EditModeCommand(MessengerInstance, OnDelete, CanDelete);
                    _deleteCommand.Label = TextVM.FromTextKey(TextKey.Edit_Delete);
                }
                return _deleteCommand;
            }
        }
        private EditModeCommand _deleteCommand;

        private void OnDelete()
        {
            // The connection is deleted before the press-control check, and that check only reads
            // Start and End from the held model.
            _project.DeleteFunctionalConnection(_model);

            var connection = _model as Connection;

            if (connection?.End is InputNodePressControlInputs)
            {
                var parent = connection.Start.Owner.Parent;
                PressControl pressControlFB = null;
                if (parent is PressControlInputsWithSQS)
                {
                    pressControlFB = (parent as PressControlInputsWithSQS).ParentFunctionBlock;
                    if (pressControlFB != null)
                    {
                        _project.DeleteOutNodeHighLowConnections(pressControlFB.Properties);
                        MessengerInstance.Send(new PressControlSQSSelectionChanged(false, pressControlFB.Properties.Name.Value));
                    }
                }
            }

            MessengerInstance.Send(new Messages.UnselectItemMessage(_model));
        }

        private bool CanDelete()
        {
            return true;
        }
    }
}
