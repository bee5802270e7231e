/*
 * Builds two printable channel lists of ISD chain rows from the project for a summary printout.
 * Each channel is framed by a start row and an end row, an end cap or a controller, around
 * numbered input nodes. One constructor scans both entries of ISDInputsArr. The other takes
 * explicit indices into ISDInputsArr or ISDInputsArr2, chosen by AutoConfig. The visibility flags
 * are set only after filling, and are true when a channel holds any rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CALVAVO.Model;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel
{
    public class IsdSummaryPrintVM : ViewModelBase
    {
        private Project _project;
        private List<IsdSummaryPrintItem> _Channel0 = new List<IsdSummaryPrintItem>();
        private List<IsdSummaryPrintItem> _Channel1 = new List<IsdSummaryPrintItem>();
        private bool _Channel0Visble;
        private bool _Channel1Visble;

        /// <summary>
        /// Input lists with no nodes are skipped by UpdateInput, so their channel stays empty and
        /// hidden. ISDInputsArr needs at least two entries.
        /// </summary>
        public IsdSummaryPrintVM(Project project)
        {
            this._project = project;
            if (_project.HasISDInput())
            {
                for (int i = 0; i < 2; i++)
                {
                    this.UpdateInput(i);
                }
            }

            this.Channel0Visble = _Channel0.Count > 0 ? true : false;
            this.Channel1Visble = _Channel1.Count > 0 ? true : false;
        }

        /// <summary>
        /// Channel 1 is filled only when index1 is greater than 0. Channel 0 is always filled, so
        /// it gets at least its two frame rows even when its input list is empty.
        /// </summary>
        public IsdSummaryPrintVM(Project project, int index0, int index1)
        {
            _project = project;
            this.UpdateInput2(index0, 0);
            if(index1 > 0)
            {
                this.UpdateInput2(index1, 1);
            }

            this.Channel0Visble = _Channel0.Count > 0 ? true : false;
            this.Channel1Visble = _Channel1.Count > 0 ? true : false;
        }

        private void UpdateInput2(int index, int channelindex)
        {
            // AutoConfig picks which array of input lists the index reads from.
            List<ISDInput>[] input_col = this._project.AutoConfig ? this._project.ISDInputsArr2 : this._project.ISDInputsArr;
            List<IsdSummaryPrintItem> channel = (channelindex == 0) ? _Channel0 : _Channel1;
            // The start row depends only on AutoConfig: an XS_26 controller when it is on, an end
            // cap when it is off.
            IsdSummaryPrintItem temp_output = this._project.AutoConfig ? new IsdSummaryPrintItem("", "", IsdTypeExtended.XS_26_CONTROLLER) : new IsdSummaryPrintItem("", "", IsdTypeExtended.END_CAP);
            channel.Add(temp_output);
            for (int i = 0; i < input_col[index].Count; i++)
            {
                // The Index text is the node's 1-based position; frame rows carry empty index and
                // name.
                temp_output = new IsdSummaryPrintItem((i + 1).ToString(), input_col[index].ElementAt(i).NodeName, this.GetExtendedType(input_col[index].ElementAt(i).NodeType));
                channel.Add(temp_output);
            }

            // IsSC10 is checked first, so it overrides AutoConfig for the end row. For example,
            // AutoConfig on with IsSC10 true gives XS_26_CONTROLLER, 1, 2, SC_10_CONTROLLER for a
            // two-node list. AutoConfig off with IsSC10 false gives END_CAP, 1, 2,
            // XS_26_CONTROLLER.
            temp_output = this.RootVM.IsSC10 ? new IsdSummaryPrintItem("", "", IsdTypeExtended.SC_10_CONTROLLER) : this._project.AutoConfig ? new IsdSummaryPrintItem("", "", IsdTypeExtended.END_CAP) : new IsdSummaryPrintItem("", "", IsdTypeExtended.XS_26_CONTROLLER);
            channel.Add(temp_output);
        }

        private void UpdateInput(int index)
        {
            // An empty list adds nothing, not even frame rows.
            if(this._project.ISDInputsArr[index].Count == 0)
            {
                return;
            }
            List<IsdSummaryPrintItem> channel = (index == 0) ? this._Channel0 : this._Channel1;
            // This path always frames the nodes with END_CAP and SC_10_CONTROLLER, whatever
            // AutoConfig or IsSC10 say.
            IsdSummaryPrintItem temp_output = new IsdSummaryPrintItem("", "", IsdTypeExtended.END_CAP);
            channel.Add(temp_output);
            for (int i = 0; i < this._project.ISDInputsArr[index].Count; i++)
            {
                temp_output = new IsdSummaryPrintItem((i + 1).ToString(), this._project.ISDInputsArr[index].ElementAt(i).NodeName, this.GetExtendedType(this._project.ISDInputsArr[index].ElementAt(i).NodeType));
                channel.Add(temp_output);
            }
            temp_output = new IsdSummaryPrintItem("", "", IsdTypeExtended.SC_10_CONTROLLER);
            channel.Add(temp_output);
        }

        /// <summary>
        /// Node types other than the three listed map to DOOR_SWITCH.
        /// </summary>
        private IsdTypeExtended GetExtendedType(IsdNodeType type)
        {
            switch (type)
            {
                case IsdNodeType.CONNECTION_BOX:
                    return IsdTypeExtended.CONNECTION_BOX;
                case IsdNodeType.DOOR_SWITCH:
                    return IsdTypeExtended.DOOR_SWITCH;
                case IsdNodeType.E_STOP:
                    return IsdTypeExtended.E_STOP;
                default:
                    return IsdTypeExtended.DOOR_SWITCH;
            }
        }

        /// <summary>
        /// Rows are added only in the constructors, and the list itself raises no collection-change
        /// notifications.
        /// </summary>
        public List<IsdSummaryPrintItem> Channel0
        {          
            get
            {
                return this._Channel0;
            }
        }

        public List<IsdSummaryPrintItem> Channel1
        {
            get
            {
                return this._Channel1;
            }
        }

        /// <summary>
        /// Set raises a property change only when the value differs; the setter is private, so only
        /// the constructors change it.
        /// </summary>
        public bool Channel0Visble
        {
            get
            {
                return this._Channel0Visble;
            }
            private set
            {
                this.Set(() => this.Channel0Visble, ref this._Channel0Visble, value);
            }
        }

        public bool Channel1Visble
        {
            get
            {
                return this._Channel1Visble;
            }
            private set
            {
                this.Set(() => this.Channel1Visble, ref this._Channel1Visble, value);
            }
        }
    }
    /// <summary>
    /// One printable row holding an index label, a node name and a row type.
    /// </summary>
    public class IsdSummaryPrintItem : ViewModelBase
    {
        private string _Name;
        private IsdTypeExtended _Type;
        private string _Index;
        public IsdSummaryPrintItem(string index, string name, IsdTypeExtended type)
        {
            this._Index = index;
            this._Name = name;
            this._Type = type;
        }

        public string Index
        {
            get
            {
                return this._Index;
            }
            set
            {
                this.Set(() => this.Index, ref this._Index, value);
            }
        }

        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this.Set(() => this.Name, ref this._Name, value);
            }
        }

        public IsdTypeExtended Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this.Set(() => this.Type, ref this._Type, value);
            }
        }
    }
}
