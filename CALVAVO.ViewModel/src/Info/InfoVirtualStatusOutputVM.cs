/*
 * Drives the info panel for a virtual status output: its name, its type, and, where the type has
 * one, the name of the object it tracks. The constructor weakly subscribes to the output's update
 * event and to bulk changes of the project's virtual status output collection. It then builds the
 * rows once with UpdateVSO. Collection changes attach a PropertyChanged handler to each added
 * output and detach it from each removed one. A change to any output's ParentModule then rebuilds
 * this panel. Editing sends the model in a message along with a callback that rebuilds the rows
 * and notifies the output.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WPF;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Device;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Messages;
using CALVAVO.ViewModel.Text;
using System.ComponentModel;
using CALVAVO.Model.FunctionBlock;
using System.Collections.Specialized;
using CALVAVO.Model.Terminals;
using Base = CALVAVO.Model.Element.Base;

namespace CALVAVO.ViewModel.Info
{
    public class InfoVirtualStatusOutputVM : InfoviewBase<Base>
    {
        #region Constructors

        /// <summary>
        /// Keeps the constructor argument. Deletion and the edit callback use this field, while
        /// UpdateVSO reads _model.
        /// </summary>
        private Base _vso;

        public InfoVirtualStatusOutputVM(Base vso, Project project)
            : base(vso, project)
        {
            this._vso = vso;

            // Weak subscriptions, as in the other info panels, so the model and the project do not
            // keep a replaced panel alive.
            Base.UpdatedEventInfo.WeakSubscribe(vso, this, (t, s, e) => t.vso_Updated(s, e));
            project.VirtualStatusOutputs.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.VirtualStatusOutputs_CollectionChangedBulk(s, e));

            UpdateVSO();
        }

        void vso_Updated(object sender, EventArgs e)
        {
            UpdateVSO();
        }

        void VirtualStatusOutputs_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The handler is a method on this instance, so the delegate built for removal equals
            // the one added earlier and -= detaches it. Every item must be a VirtualStatusOutput
            // or the foreach cast throws.
            if (e.NewItems != null)
            {
                foreach (VirtualStatusOutput v in e.NewItems)
                {
                    v.PropertyChanged += new PropertyChangedEventHandler(Bindings_PropertyChanged);
                }
            }

            if (e.OldItems != null)
            {
                foreach (VirtualStatusOutput v in e.OldItems)
                {
                    v.PropertyChanged -= new PropertyChangedEventHandler(Bindings_PropertyChanged);
                }
            }

            UpdateVSO();
        }

        void Bindings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ParentModule changes on other outputs cause a rebuild; other property names are
            // ignored.
            if (e.PropertyName == "ParentModule")
            {
                UpdateVSO();
            }
        }

        /// <summary>
        /// Rebuilds every row on each call, so it can run repeatedly from any of the four triggers.
        /// </summary>
        private void UpdateVSO()
        {
            List<KVPInfo> properties = new List<KVPInfo>();

            // ElementType and Name are set first because the rows and the switch below read them
            // back through their getters.
            ElementType = _model.Type;
            Name = _model.FullName;

            properties.Add(new KVPInfo(new KeyTextVM(TextKey.VirtualStatusOutputName), new StringTextVM(Name)));
            properties.Add(new KVPInfo(new KeyTextVM(TextKey.VirtualStatusOutputType),
                TextVM.FromElementType(ElementType)));

            // Each output type reads its tracked object from a different selector property. The
            // selector's Value must be set.
            switch (ElementType)
            {
                // Input-tracking types read InputSelector, the output types read
                // SafetyOutputSelector, and so on. A selector whose Value is null makes the
                // FullName access throw.
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP1:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP2:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_GROUP3:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT_FAULT:
                case ElementType.STATUS_OUTPUT_TRACK_INPUT:
                    TrackedObject = _model.Properties.InputSelector.Value.FullName;
                    IsTracking = true;
                    break;

                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT:
                case ElementType.STATUS_OUTPUT_TRACK_OUTPUT_FAULT:
                    TrackedObject = _model.Properties.SafetyOutputSelector.Value.FullName;
                    IsTracking = true;
                    break;

                // These cases show a tracked object but leave IsTracking false. IsTracking is true
                // only for the input and safety-output tracking types.
                case ElementType.STATUS_OUTPUT_WAITING_FOR_MANUAL_RESET:
                    TrackedObject = _model.Properties.ManualResetInputSelector.Value.FullName;
                    IsTracking = false;
                    break;
                case ElementType.STATUS_OUTPUT_TRACK_FUNCTION_BLOCK:
                    TrackedObject = _model.Properties.FunctionBlockSelector.Value.FullName;
                    IsTracking = false;
                    break;
                case ElementType.STATUS_OUTPUT_TRACK_PRESS_FUNCTION_BLOCK:
                    TrackedObject = _model.Properties.FunctionBlockSelector.Value.FullName;
                    IsTracking = false;
                    break;
                // No selector is read here. TrackedObject is not assigned in this branch, only
                // IsTracking.
                default:
                    IsTracking = false;
                    break;
            }

            // The tracked-object row is added only when the name is non-empty. A plain output
            // therefore shows just its name and type rows.
            if (!string.IsNullOrEmpty(TrackedObject))
            {
                properties.Add(new KVPInfo(new KeyTextVM(TextKey.VirtualStatusOutputTrackedObject), new StringTextVM(TrackedObject)));
            }

            // Assigns through the setter, so PropertyChanged is raised for Properties
            // here.
            Properties = properties;

            if (this._deleteCommand != null)
                this._deleteCommand.RaiseCanExecuteChanged();

            // This goes through the EditCommand getter, which creates the command if needed. So
            // unlike delete, it is always refreshed.
            EditCommand.RaiseCanExecuteChanged();
        }

        #endregion // Constructors

        #region Public Properties

        IEnumerable<KVPInfo> _properties;
        public IEnumerable<KVPInfo> Properties
        {
            get { return this._properties; }
            private set { this.Set(() => this.Properties, ref this._properties, value); }
        }

        ElementType _elementType;
        public ElementType ElementType
        {
            get { return this._elementType; }
            private set { this.Set(() => this.ElementType, ref this._elementType, value); }
        }

        string _name;
        public string Name
        {
            get { return this._name; }
            private set { this.Set(() => this.Name, ref this._name, value); }
        }

        bool _IsTracking;
        public bool IsTracking
        {
            get
            {
                return this._IsTracking;
            }
            private set { this.Set(() => this.IsTracking, ref this._IsTracking, value); }
        }

        string _TrackedObject;

        public string TrackedObject
        {
            get
            {
                return this._TrackedObject;
            }
            // Unlike the other properties, this setter is public.
            set { this.Set(() => this.TrackedObject, ref this._TrackedObject, value); }
        }

        EditModeCommand _editCommand;
        public EditModeCommand EditCommand
        {
            get
            {
                if (this._editCommand == null)
                {
                    this._editCommand = new EditModeCommand(this.MessengerInstance, OnEdit, CanEdit);
                    this._editCommand.Label = TextVM.FromTextKey(TextKey.Edit);
                }

                return this._editCommand;
            }
        }

        private void OnEdit()
        {
            // The callback rebuilds the rows and raises PropertyChanged with an empty name on the
            // output. By the INotifyPropertyChanged convention, an empty name means all properties
            // changed.
            MessengerInstance.Send<EditObjectMessage>(new EditObjectMessage(_model,
                () => { UpdateVSO(); _vso.FirePropertyChanged(""); }));
        }

        private bool CanEdit()
        {
            return true;
        }

        EditModeCommand _deleteCommand;
        public override ICommand DeleteCommand
        {
            get
            {
                if (this._deleteCommand == null)
                {
                    this._deleteCommand = new EditModeCommand(this.MessengerInstance, OnDelete, CanDelete);
                    this._deleteCommand.Label = TextVM.FromTextKey(TextKey.Delete);
                }
                return this._deleteCommand;
            }
        }

        private void OnDelete()
        {
            // The cast throws if the object passed to the constructor is not a
            // VirtualStatusOutput.
            _project.DeleteVirtualStatusOutput((VirtualStatusOutput)_vso);

            MessengerInstance.Send<UnselectItemMessage>(new UnselectItemMessage(_vso));
        }

        private bool CanDelete()
        {
            return true;
        }

        #endregion // Public Properties
    }
}
