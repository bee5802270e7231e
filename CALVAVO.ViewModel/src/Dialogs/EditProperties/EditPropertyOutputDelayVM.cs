/*
 * Builds the output-delay editor, which groups four sub-editors over one delay property: the delay
 * type choice, the delay time, the off-delay cancel type and the off-delay end logic type. The
 * constructor narrows the delay type choices according to what feeds the primary input and to the
 * project. Each editor watches the same property and recomputes its own visibility on any change,
 * so picking a delay type or a cancel type shows or hides the others. The cancel-type editor also
 * shows or collapses the owner's cancel-delay input node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.SafetyInput;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
	public class EditPropertyOutputDelayVM : EditPropertyVM<Model.Property.Enumerations.SafetyOutputDelay>
	{
		#region Editors

		private EditPropertyEnumVM<DelayType> _choiceEditor;
		private EditPropertyTimeVM _timeEditor;
		public EditPropertyEnumVM<DelayType> DelayTypeEditor { get { return _choiceEditor; } }
		public EditPropertyTimeVM TimeEditor { get { return _timeEditor; } }

		private EditCancelType _cancelTypeEditor;
		private EditEndLogicType _endLogicTypeEditor;
		public EditPropertyEnumBase CancelTypeEditor { get { return _cancelTypeEditor; } }
		public EditPropertyEnumBase EndLogicTypeEditor { get { return _endLogicTypeEditor; } }

		#endregion Editors

		public EditPropertyOutputDelayVM(EditPropertiesVM parent, Model.Property.Enumerations.SafetyOutputDelay property) : base(parent, property)
		{
			// Collects every element reachable upstream of the primary input; the checks below use
			// it to restrict the delay types offered.
			var allSources = property.Owner.InputNodePrimary.SourceElementsRecursive().ToList();

			bool hasThreeModeEnablingDevice = allSources.OfType<Model.FunctionBlock.EnablingDevice>().Any();
			bool hasPadMuting = allSources.OfType<Model.FunctionBlock.MutingTHC>().Any();

			// With both an enabling device and muting THC upstream, OFF_DELAY is not offered.
			if (hasThreeModeEnablingDevice && hasPadMuting)
			{
				_choiceEditor = new EditPropertyEnumVM<DelayType>(parent, (ChoiceList<DelayType>)property, ((ChoiceList<DelayType>)property).ValidValues.Where(vv => vv != DelayType.OFF_DELAY));
			}

			// For SSI in a project with analog input, NONE is not offered. When both checks apply,
			// this list replaces the one built by the previous check.
			if (parent.Project.HasAnlogInput && parent.ElementType == Model.ElementType.SSI)
            {
				_choiceEditor = new EditPropertyEnumVM<DelayType>(parent, (ChoiceList<DelayType>)property, ((ChoiceList<DelayType>)property).ValidValues.Where(vv => vv != DelayType.NONE));

			}

			// Otherwise all valid delay types are offered.
			if (_choiceEditor == null)
			{
				_choiceEditor = new EditPropertyEnumVM<DelayType>(parent, (ChoiceList<DelayType>)property);
			}

			_timeEditor = new EditPropertyTimeVM(parent, property, new KeyTextVM(TextKey.Time));
			_cancelTypeEditor = new EditCancelType(parent, property);
			_endLogicTypeEditor = new EditEndLogicType(parent, property);

			var ob = this._property as INotifyPropertyChanged;
			CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(ob,
				this,
				(t, s, e) =>
				{
					t.property_PropertyChanged(s, e);
				});
			// Runs once so the time editor's visibility matches the current delay type.
			property_PropertyChanged(null, null);
		}

		private void property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Time is editable only when a delay is chosen, that is, any type other than NONE.
			_timeEditor.Visible = ((ChoiceList<DelayType>)_property).Value != DelayType.NONE;

		}

		#region EditCancelType

		/// <summary>
		/// Chooses how an off delay is cancelled and drives the cancel-delay node's visibility from
		/// that choice.
		/// </summary>
		public class EditCancelType : EditPropertyEnumBase
		{
			private readonly Model.Property.Enumerations.SafetyOutputDelay _property;

			public EditCancelType(EditPropertiesVM parent, Model.Property.Enumerations.SafetyOutputDelay property) : base(parent)
			{
				_property = property;

				// For SSI with analog input this editor stays hidden: it returns before
				// subscribing, so it never reacts to changes and leaves the cancel-delay node
				// untouched.
				if (parent.Project.HasAnlogInput && parent.ElementType == Model.ElementType.SSI)
                {
					Visible = false;
					return;
                }

				var ob = _property as INotifyPropertyChanged;
                CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(ob,
                    this,
                    (t, s, e) =>
                    {
                        t.property_PropertyChanged(s, e);
                    });
				property_PropertyChanged(null, null);
			}

			private void property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				// Selected is re-raised on every property change because it reads
				// OffDelayCancelType from the model, which can change without passing through this
				// editor.
				RaisePropertyChanged(() => Selected);

				Visible = _property.Value == DelayType.OFF_DELAY;

				// Show the Cancel input node only if the Off-Delay type is OFF_WITH_CANCEL.
				var cancelNode = _property.Owner.InputNodeCancelDelay;
				if (cancelNode != null)
				{
					// The cancel node is shown only for OFF_DELAY with CANCEL_DELAY_NODE_CANCELS;
					// switching to any other delay type hides this editor and collapses the node.
					if (Visible && _property.OffDelayCancelType == OffDelayCancelType.CANCEL_DELAY_NODE_CANCELS)
						cancelNode.Visibility = NodeVisibility.Visible;
					else
						cancelNode.Visibility = NodeVisibility.Collapsed;
				}
			}

			#region EditPropertyEnumBase overloads and implementation

			/// <summary>
			/// Offers every value of OffDelayCancelType, in the order Enum.GetValues returns them,
			/// sorted by their underlying values.
			/// </summary>
			public override IEnumerable<object> Options
			{
				get { return Enum.GetValues(typeof(OffDelayCancelType)).OfType<object>(); }
			}

			public override object Selected
			{
				get { return _property.OffDelayCancelType; }
				// The value must be a boxed OffDelayCancelType; the unboxing cast throws
				// InvalidCastException for any other type.
				set { _property.OffDelayCancelType = (OffDelayCancelType)value; }
			}

			public override TextVM Label
			{
				get { return TextVM.FromTextKey(TextKey.OffDelayCancelType); }
			}

			#endregion EditPropertyEnumBase overloads and implementation
		}

		#endregion EditCancelType

		#region EditEndLogicType

		/// <summary>
		/// Chooses the end logic of a cancellable off delay and is shown only while the
		/// cancel-delay node is in use.
		/// </summary>
		public class EditEndLogicType : EditPropertyEnumBase
		{
			private readonly Model.Property.Enumerations.SafetyOutputDelay _property;

			public EditEndLogicType(EditPropertiesVM parent, Model.Property.Enumerations.SafetyOutputDelay property) : base(parent)
			{
				_property = property;

				// Same early exit as the cancel-type editor: for SSI with analog input it is
				// hidden and never subscribed.
				if (parent.Project.HasAnlogInput && parent.ElementType == Model.ElementType.SSI)
				{
					Visible = false;
					return;
				}

				var ob = _property as INotifyPropertyChanged;
				CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(ob,
					this,
					(t, s, e) =>
					{
						t.property_PropertyChanged(s, e);
					});
				property_PropertyChanged(null, null);
			}

			private void property_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				RaisePropertyChanged(() => Selected);

				// Visible only for OFF_DELAY with cancel type CANCEL_DELAY_NODE_CANCELS, the same
				// condition that shows the cancel-delay node.
				Visible = _property.Value == DelayType.OFF_DELAY && _property.OffDelayCancelType == OffDelayCancelType.CANCEL_DELAY_NODE_CANCELS;
			}

			#region EditPropertyEnumBase overloads and implementation

			public override IEnumerable<object> Options
			{
				get { return Enum.GetValues(typeof(OffDelayEndLogicType)).OfType<object>(); }
			}

			public override object Selected
			{
				get { return _property.OffDelayEndLogicType; }
				// Same unboxing rule as the cancel type: only an OffDelayEndLogicType is accepted.
				set { _property.OffDelayEndLogicType = (OffDelayEndLogicType)value; }
			}

			public override TextVM Label
			{
				get { return TextVM.FromTextKey(TextKey.OffDelayEndLogicType); }
			}

			#endregion EditPropertyEnumBase overloads and implementation
		}

		#endregion EditEndLogicType

	}
}
