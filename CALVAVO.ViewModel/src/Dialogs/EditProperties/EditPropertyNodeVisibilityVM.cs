/*
 * Builds the dialog row for one node property of a function block: a label, a visibility toggle
 * that writes straight to the node, and an enabled flag derived from an optional disabled reason.
 * The constructor uses the node's concrete type and the dialog's element type to choose which
 * neighbouring nodes to watch. It subscribes a rule method to their property changes and runs that
 * rule once, so the row starts in the right state. The rules set the row's Visible, its
 * DisabledReason or the node's own Visibility, and when the parent dialog starts closing, a row
 * left hidden collapses its node.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.Model.SafetyInput;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
	public class EditPropertyNodeVisibilityVM : EditPropertyVM
	{
		private readonly Model.Property.Node _property;
		private readonly TextVM _label;
		/// <summary>
		/// Null while the node can be included in the logic; the rule methods below set it, and
		/// Enabled reads it.
		/// </summary>
		private TextVM _disabledReason;

		public EditPropertyNodeVisibilityVM(EditPropertiesVM parent, Model.Property.Node property) : base(parent)
		{
			_property = property;
			// Fills the {0} ({1}) pattern with the node's initials and the name of its property
			// type.
			_label = new FormatTextVM(new StringTextVM("{0} ({1})"),
				TextVM.FunctionalConnectionToInitials(property, false),
				TextVM.FromPropertyType(property.Type));

			// Any change on this node re-raises IsVisible. The handler reaches this row through
			// its t argument instead of capturing it in the lambda.
			var ob = _property as INotifyPropertyChanged;
			CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(ob,
				this,
				(t, s, e) =>
				{
					t.node_PropertyChanged(s, e);
				});

			// The cancel-delay row starts hidden whenever the owner has an output delay or a
			// one-shot mode property.
			if (_property is InputNodeCancelDelay && _property.Owner.OutputDelay != null)
			{
				Visible = false;
			}

			if (_property is InputNodeCancelDelay && _property.Owner.OneShotMode != null)
			{
				Visible = false;
			}

			// Reset enable depends on both latch reset and EDM, so a change to either reruns the
			// rule, which also counts EDM toward the shared limit of three.
			if (_property is InputNodeResetEnable && _property.Owner.InputNodeLatchReset != null)
			{
				var latchResetNode = _property.Owner.InputNodeLatchReset as INotifyPropertyChanged;
				CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(latchResetNode,
					this,
					(t, s, e) =>
					{
						t.ResetEnable_OnlyAvailableIfLatchResetEnabled(s, e);
					});
				if (_property.Owner.InputNodeEDM != null)
				{
					var edmNode = _property.Owner.InputNodeEDM as INotifyPropertyChanged;
					CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(edmNode,
						this,
						(t, s, e) =>
						{
							t.ResetEnable_OnlyAvailableIfLatchResetEnabled(s, e);
						});
				}
				// Applies the rule once now, because the handlers fire only on later changes.
				ResetEnable_OnlyAvailableIfLatchResetEnabled(null, null);
			}

			// EDM is rechecked when AVM or reset enable changes, since both feed its count against
			// the limit.
			if (_property is InputNodeEDM && _property.Owner.InputNodeAVM != null)
			{
				var avmNode = _property.Owner.InputNodeAVM as INotifyPropertyChanged;
				CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(avmNode,
					this,
					(t, s, e) =>
					{
						t.EDMAvailable(s, e);
					});
				if (_property.Owner.InputNodeResetEnable != null)
				{
					var resetEnableNode = _property.Owner.InputNodeResetEnable as INotifyPropertyChanged;
					CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(resetEnableNode,
						this,
						(t, s, e) =>
						{
							t.EDMAvailable(s, e);
						});
				}
				EDMAvailable(null, null);
			}

			// For muting THC, mute enable watches each THC source present when the row is built,
			// so muting a source forces this node visible and disables the row.
			if (Parent.ElementType == ElementType.FUNCTION_BLOCK_MUTING_THC &&
				_property.Type == PropertyType.NODE_INPUT_MUTE_ENABLE)
			{
				foreach (var source in _property.Owner.InputNodeTHC.Sources)
				{
					var sourceNode = source as INotifyPropertyChanged;
					CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(sourceNode,
						this,
						(t, s, e) =>
						{
							t.THC_MSP1_MustBeEnabled_IfAnySourcesAreMuted(s, e);
						});
				}

				THC_MSP1_MustBeEnabled_IfAnySourcesAreMuted(null, null);
			}

			// The mute pair 1 row tracks the visibility of the owner's mute pair 1 node.
			if (Parent.ElementType == ElementType.FUNCTION_BLOCK_MUTING_THC &&
				_property.Type == PropertyType.NODE_INPUT_MUTE_PAIR_1 &&
				_property.Owner.InputNodeMutePair1 != null)
			{
				var mutePair1Node = _property.Owner.InputNodeMutePair1 as INotifyPropertyChanged;
				CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(mutePair1Node,
					this,
					(t, s, e) =>
					{
						t.THC_MuteEnable_VisibleIfMSP1_Visible(s, e);
					});

				THC_MuteEnable_VisibleIfMSP1_Visible(null, null);
			}

			// The mute-safety and mute-sensor rows share one rule keyed to the visibility of the
			// SQS node.
			if (Parent.ElementType == ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS &&
				_property.Type == PropertyType.NODE_INPUT_PRESS_CONTROL_MUTSAFETY &&
				_property.Owner.InputNodePressControlSQS != null)
			{
				var sqsNode = _property.Owner.InputNodePressControlSQS as INotifyPropertyChanged;
				CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(sqsNode,
					this,
					(t, s, e) =>
					{
						t.PressControlInputs_FootPedalAndMuteSensor_Visible(s, e);
					});
				PressControlInputs_FootPedalAndMuteSensor_Visible(null, null);
			}

			if (Parent.ElementType == ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS &&
				_property.Type == PropertyType.NODE_INPUT_PRESS_CONTROL_MUTE_SENSOR &&
				_property.Owner.InputNodePressControlSQS != null)
			{
				var sqsNode = _property.Owner.InputNodePressControlSQS as INotifyPropertyChanged;
				CALVAVO.Common.WeakEvents.Extensions.PropertyChangedWeakSubscribe(sqsNode,
					this,
					(t, s, e) =>
					{
						t.PressControlInputs_FootPedalAndMuteSensor_Visible(s, e);
					});
				PressControlInputs_FootPedalAndMuteSensor_Visible(null, null);
			}

			// Foot pedal visibility is set once from the parent block's single-signal-initiation
			// flag, with no subscription to later changes.
			if (Parent.ElementType == ElementType.FUNCTION_BLOCK_PRESS_CONTROL_INPUTS &&
				_property.Type == PropertyType.NODE_INPUT_PRESS_CONTROL_FOOTPEDAL &&
				_property.Owner.Parent is Model.FunctionBlock.PressControlInputsWithSQS)
			{
				if (((Model.FunctionBlock.PressControlInputsWithSQS)_property.Owner.Parent).ParentFunctionSingleSignalInitiation)
				{
					Visible = false;
				}
				else
				{
					Visible = true;
				}

			}



			// This is a plain event subscription, unlike the weak ones above, so the dialog holds
			// a reference to this row.
			parent.RequestCloseStart += parent_RequestCloseStart;
		}

		public Model.Property.Node ManagedNode { get { return _property; } }

		private void node_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			RaisePropertyChanged(() => IsVisible);
		}

		/// <summary>
		/// On close, a row that the rules left hidden writes that state into the model by
		/// collapsing its node, except for the BasicFunctionBlocks property type.
		/// </summary>
		private void parent_RequestCloseStart(object sender, EventArgs e)
		{
			if (!Visible)
			{
				if (_property.Type != PropertyType.BasicFunctionBlocks)
				{
					_property.Visibility = NodeVisibility.Collapsed;
				}
			}
		}

		/// <summary>
		/// Disables EDM once AVM's connected sources plus one for a shown reset enable reach three.
		/// Reset enable counts only if latch reset exists, reset enable exists and its node is not
		/// collapsed. Example: 2 connected AVM sources and a visible reset enable give 2 + 1 = 3,
		/// so the reason is set; with reset enable collapsed, 2 + 0 = 2 and the reason is cleared.
		/// </summary>
		private void EDMAvailable(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!(_property is InputNodeEDM))
			{
				return;
			}

			var avm = _property.Owner.InputNodeAVM;
			if (avm == null)
			{
				return;
			}

			var lr = _property.Owner.InputNodeLatchReset;
			var reset = _property.Owner.InputNodeResetEnable;
			int latchResetCount = lr == null ? 0 : (reset == null ? 0 : (reset.Visibility == NodeVisibility.Collapsed ? 0 : 1));

			DisabledReason = avm.ConnectedSources.Count + latchResetCount < 3 ? null : TextVM.FromTextKey(TextKey.EdmDisabledDueToReachingMaxEvmOrModelCount);
		}

		/// <summary>
		/// Shows reset enable only while latch reset is visible; otherwise the row is hidden and
		/// the node is collapsed at once. When shown, it applies the limit from EDMAvailable with
		/// the roles swapped: AVM's connected sources plus one for a non-collapsed EDM must stay
		/// below three, and with no AVM there is no limit.
		/// </summary>
		private void ResetEnable_OnlyAvailableIfLatchResetEnabled(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!(_property is InputNodeResetEnable))
			{
				return;
			}

			var lr = _property.Owner.InputNodeLatchReset;
			if (lr == null)
			{
				return;
			}

			if (lr.Visibility == NodeVisibility.Visible)
			{
				var avm = _property.Owner.InputNodeAVM;
				var edm = _property.Owner.InputNodeEDM;
				int edmCount = edm == null ? 0 : (edm.Visibility == NodeVisibility.Collapsed ? 0 : 1);

				DisabledReason = avm == null ? null : avm.ConnectedSources.Count + edmCount < 3 ? null : TextVM.FromTextKey(TextKey.EdmDisabledDueToReachingMaxEvmOrModelCount);

				Visible = true;
			}
			else
			{
				Visible = false;
				_property.Visibility = NodeVisibility.Collapsed;
			}
		}

		private void CancelDelay_OnlyAvailableIfHasOffDelay(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (!(_property is InputNodeCancelDelay))
			{
				return;
			}

			var offDelay = _property.Owner.OutputDelay;
			if (offDelay == null)
			{
				return;
			}

			if (offDelay.DelayType == DelayType.OFF_DELAY)
			{
				DisabledReason = null;
				Visible = true;
			}
			else
			{
				Visible = false;
				DisabledReason = TextVM.FromTextKey(TextKey.CancelInputDisabledDueToOffOutputDelay);
			}
		}

		/// <summary>
		/// Copies mute pair 1's node visibility into this row's Visible. It reads that node without
		/// a null check; the constructor checks it before subscribing.
		/// </summary>
		private void THC_MuteEnable_VisibleIfMSP1_Visible(object sender, EventArgs e)
		{
			if (_property.Owner.InputNodeMutePair1.Visibility == NodeVisibility.Visible)
			{
				Visible = true;
			}
			else
			{
				Visible = false;
			}
		}

		/// <summary>
		/// The row is hidden when SQS is not visible and shown when it is. The mute-safety row is
		/// the exception: it is hidden again if the first connected source of the parent block's
		/// THC node belongs to a FootPedal.
		/// </summary>
		private void PressControlInputs_FootPedalAndMuteSensor_Visible(object sender, EventArgs e)
		{
			if (_property.Owner.InputNodePressControlSQS.Visibility == NodeVisibility.Visible)
			{
				Visible = true;
				if (_property.Type == PropertyType.NODE_INPUT_PRESS_CONTROL_MUTSAFETY)
				{
					bool bEnableEditor = false;
					if (_property.Owner.Parent is Model.FunctionBlock.PressControlInputsWithSQS parent)
					{
						var sources = parent.ParentFunctionBlock.Properties.InputNodeTHC.ConnectedSources;
						if (sources.Count > 0)
						{
							if (sources[0].Node.Owner.Parent is FootPedal)
							{
								bEnableEditor = true;
							}
						}
					}
					if (bEnableEditor)
					{
						Visible = false;
						return;
					}

				}
			}
			else
			{
				Visible = false;
			}
		}

		/// <summary>
		/// When any enabled THC source is muted, the node is forced visible and given a non-null
		/// reason, so Enabled turns false; otherwise the reason is cleared.
		/// </summary>
		private void THC_MSP1_MustBeEnabled_IfAnySourcesAreMuted(object sender, EventArgs e)
		{
			if (Parent.ElementType != ElementType.FUNCTION_BLOCK_MUTING_THC ||
				_property.Type != PropertyType.NODE_INPUT_MUTE_ENABLE)
			{
				return;
			}

			if (_property.Owner.InputNodeTHC.EnabledSources.Any(s => s.Mutability == NodeMutability.Muted))
			{
				IsVisible = true;
				DisabledReason = new StringTextVM("");
			}
			else
			{
				DisabledReason = null;
			}
		}

		/// <summary>
		/// Label for the node, formatted from the node's initials and its property type.
		/// </summary>
		public TextVM Label
		{
			get { return _label; }
		}

		/// <summary>
		/// Whether the node is visible in the function block.
		/// </summary>
		public bool IsVisible
		{
			// Reads and writes the node's own Visibility, unlike Visible, which belongs to the
			// row. Setting the current value again does nothing.
			get { return _property.Visibility == NodeVisibility.Visible; }
			set
			{
				if (value != IsVisible)
				{
					_property.Visibility = value ? NodeVisibility.Visible : NodeVisibility.Collapsed;
					RaisePropertyChanged(() => IsVisible);
				}
			}
		}

		/// <summary>
		/// Text description of why this node is disabled and cannot be included in the logic.
		/// </summary>
		/// <remarks>If null, the node is not disabled.</remarks>
		public TextVM DisabledReason
		{
			get { return _disabledReason; }
			set
			{
				// Enabled is derived from this value, so every set also announces a change to
				// Enabled by name.
				Set(() => DisabledReason, ref _disabledReason, value);
				RaisePropertyChanged("Enabled");
			}
		}

		/// <summary>
		/// Whether this node can be included in the logic.
		/// </summary>
		/// <remarks>If false, the reason is given by <see cref="DisabledReason"/>.</remarks>
		public bool Enabled
		{
			get { return DisabledReason == null; }
		}

		public bool IsCollapsible
		{
			get { return _property.IsCollapsible; }
		}

		/// <summary>
		/// Returns an empty array, so this row claims no properties.
		/// </summary>
		public override System.Collections.Generic.IEnumerable<Base> PropertiesHandled()
		{
			return new Base[0];
		}
	}
}
