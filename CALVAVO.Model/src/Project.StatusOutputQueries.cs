using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Model.Element;
using CALVAVO.Model.FunctionBlock;
using CALVAVO.Model.NonSafetyInput;
using CALVAVO.Model.Property;
using CALVAVO.Model.Property.Enumerations;
using static CALVAVO.Model.Property.Selections.EthercatLocation;
using CALVAVO.Model.Query;
using CALVAVO.Model.Resets;
using CALVAVO.Model.Rules;
using CALVAVO.Model.Terminals;
using Input = CALVAVO.Model.Element.Input;
using Block = CALVAVO.Model.Element.Block;
using EthercatLocationValue = CALVAVO.Model.Property.Selections.EthercatLocation.EthercatLocationValue;

namespace CALVAVO.Model
{
    public partial class Project : INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised after a set of changes to the project has completed.
        /// </summary>
        public event EventHandler<ChangesCompletedEventArgs> ProjectUpdated;
        #endregion

        #region Properties
        #region Private
        /// <summary>
        /// The manager is created on first use, and its ChangesCompleted handler is attached only
        /// at that point, so background data regeneration and ProjectUpdated fire only once
        /// something has touched ChangeManager.
        /// </summary>
        private ChangeManager ChangeManager
        {
            get
            {
                if (_ChangeManager == null)
                {
                    _ChangeManager = new ChangeManager();
                    _ChangeManager.ChangesCompleted += ChangeManager_ChangesCompleted;
                }
                return _ChangeManager;
            }
        }
        #endregion
        #endregion

        #region Methods
        #region Public
        /// <summary>
        /// Queries all the Ethercat locations the project will support
        /// 
        /// This does not mean the project ASE necessarily has the resources to support it
        /// </summary>
        /// <returns></returns>
        public IEnumerable<EthercatLocationValue> QueryAllEthercatLocations()
        {
            // Yields 384 slots in a fixed order: 64 USER_DEFINED, 64 FAULTS, 160 INPUTS and 96
            // OUTPUTS, each indexed from zero. The order differs from
            // QueryAvailableEthercatLocations, so callers should not rely on the two lists lining
            // up.
            foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 64).Select(idx => new EthercatLocationValue(EthercatGroup.USER_DEFINED, idx)))
                yield return ethercatLocation;
            foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 64).Select(idx => new EthercatLocationValue(EthercatGroup.FAULTS, idx)))
                yield return ethercatLocation;
            foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 160).Select(idx => new EthercatLocationValue(EthercatGroup.INPUTS, idx)))
                yield return ethercatLocation;
            foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 96).Select(idx => new EthercatLocationValue(EthercatGroup.OUTPUTS, idx)))
                yield return ethercatLocation;
        }
        /// <summary>
        /// Queries the project for the next available Ethercat location
        /// </summary>
        /// <param name="descriptor"></param>
        /// <param name="existing"></param>
        /// <returns></returns>
        public IEnumerable<EthercatLocationValue> QueryAvailableEthercatLocations(VirtualElementDescriptor descriptor, VirtualStatusOutput existing)
        {
            // Get a list of all the EthercatLocationValues that are already spoken for
            EthercatLocationValue[] used = _VirtualStatusOutputs.Where(vso => vso != existing).Select(vso => vso.Properties.EthercatLocation).Where(pl => pl != null).Select(pl => pl.Value).ToArray();
            // Only groups legal for this descriptor are offered; an empty result from
            // QueryLegalEthercatGroups yields no locations at all.
            EthercatGroup[] legalGroups = QueryLegalEthercatGroups(descriptor).ToArray();
            // Groups are yielded FAULTS, INPUTS, OUTPUTS, then USER_DEFINED, so a caller taking
            // the first item gets a FAULTS slot whenever that group is legal and has a free index.
            if (legalGroups.Contains(EthercatGroup.FAULTS))
            {
                // The used array is scanned once per candidate, so each group costs its range size
                // times the number of used locations.
                foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 64).Select(idx => new EthercatLocationValue(EthercatGroup.FAULTS, idx)).Where(pl => !used.Contains(pl)))
                    yield return ethercatLocation;
            }
            if (legalGroups.Contains(EthercatGroup.INPUTS))
            {
                foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 160).Select(idx => new EthercatLocationValue(EthercatGroup.INPUTS, idx)).Where(pl => !used.Contains(pl)))
                    yield return ethercatLocation;
            }
            if (legalGroups.Contains(EthercatGroup.OUTPUTS))
            {
                foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 96).Select(idx => new EthercatLocationValue(EthercatGroup.OUTPUTS, idx)).Where(pl => !used.Contains(pl)))
                    yield return ethercatLocation;
            }
            if (legalGroups.Contains(EthercatGroup.USER_DEFINED))
            {
                foreach (EthercatLocationValue ethercatLocation in Enumerable.Range(0, 64).Select(idx => new EthercatLocationValue(EthercatGroup.USER_DEFINED, idx)).Where(pl => !used.Contains(pl)))
                    yield return ethercatLocation;
            }
        }

        /// <summary>
        /// Queries for all available status output inputs given a status output type
        /// </summary>
        /// <param name="statusOutputType"></param>
        /// <returns></returns>
        public IEnumerable<Input> QueryAvailableStatusOutputInputs(ElementType statusOutputType, bool isVirtual)
        {
            // The isVirtual argument does not affect the result; only the status output type and
            // each input go to the rule.
            foreach (Input input in _Inputs)
            {
                if (Rules.StatusOutputs.Case_NNNN_CanStatusOutputBindToPhysicalInput(statusOutputType, input) == RulingType.VALID)
                    yield return input;
            }
        }
        /// <summary>
        /// Queries for all available status output safety outputs given a status output type
        /// </summary>
        /// <param name="statusOutputType"></param>
        /// <returns></returns>
        public IEnumerable<SafetyOutput> QueryAvailableStatusOutputSafetyOutputs(ElementType statusOutputType)
        {
            foreach (SafetyOutput safetyOutput in _SafetyOutputs)
            {
                if (Rules.StatusOutputs.Case_NNNN_CanStatusOutputBindToSafetyOutput(this, statusOutputType, safetyOutput) == RulingType.VALID)
                    yield return safetyOutput;
            }
        }

        /// <summary>
        /// Queries for all available inputs that can be used for manual reset
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IManualReset> QueryAvailableManualResetInputs()
        {
            foreach (Input input in _Inputs)
            {
                // Only inputs that implement IManualReset are returned, already cast, so the
                // sequence holds no nulls.
                if (input is IManualReset)
                    yield return input as IManualReset;
            }
        }
        /// <summary>
        /// Queries for all available function blocks that can be used for a status output
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Block> QueryAvailableFunctionBlocksForStatusOutput()
        {
            // Every function block is returned without filtering.
            foreach (Block functionBlock in _FunctionBlocks)
            {
                yield return functionBlock;
            }
        }
        /// <summary>
        /// Queries for all the available function blocks that can be used for pressure control
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PressControl> QueryAvailablePressFunctionBlocksForStatusOutput()
        {
            foreach (Block functionBlock in _FunctionBlocks)
            {
                // Selection is by the Type value; the as cast yields null for a block whose Type
                // says press control but which is not a PressControl.
                if (functionBlock.Type == ElementType.FUNCTION_BLOCK_PRESS_CONTROL)
                    yield return functionBlock as PressControl;
            }
        }

        /// <summary>
        /// Queries for all the available reset options given a reference to a safety relay or safety relay module
        /// </summary>
        /// <param name="properties"></param>
        /// <returns></returns>
        public ResultSet<ManualResetOptionType> QueryAvailableResetOptions(Property.Owner properties)
        {
            ResultSet<ManualResetOptionType> results = new ResultSet<ManualResetOptionType>();

            // The results set is created before this check but is never returned on the null path.
            if (properties == null)
                throw new ArgumentNullException("properties");

            // A missing Module property is treated as no module, and the rule still runs with a
            // null module.
            Module module = properties.Module == null ? null : properties.Module.Value;

            // Every known reset type appears in the result, flagged available or not, so callers
            // can show disabled choices rather than hiding them.
            foreach (ManualResetOptionType manualResetOptionType in _ResetManager.AvailableResetTypes)
            {
                bool available = false;
                if (ManualResetOptions.Case_NNNN_CanManualResetTypeBeAssigned(this, module, manualResetOptionType) == RulingType.VALID)
                    available = true;

                results.AddResult(manualResetOptionType, available);
            }
            return results;
        }
        /// <summary>
        /// Queries for all the blocks that can have muting pairs.
        /// </summary>
        public IEnumerable<Element.FunctionBlock> QueryAvailableMutingBlocks()
        {
            foreach (Block functionBlock in _FunctionBlocks)
            {
                // A block qualifies only if it is a FunctionBlock and its first mute pair input
                // node exists and is ENABLED; hidden or absent nodes exclude it.
                if (functionBlock is Element.FunctionBlock && functionBlock.Properties.InputNodeMutePair1 != null && functionBlock.Properties.InputNodeMutePair1.Visibility == NodeVisibility.Visible)
                    yield return functionBlock as Element.FunctionBlock;
            }
        }
        /// <summary>
        /// Queries for all the blocks that can have a bypass input
        /// </summary>
        public IEnumerable<Element.FunctionBlock> QueryAvailableBypassBlocks()
        {
            foreach (Block functionBlock in _FunctionBlocks)
            {
                // Same test as for muting, applied to the bypass input node.
                if (functionBlock is Element.FunctionBlock && functionBlock.Properties.InputNodeBypass != null && functionBlock.Properties.InputNodeBypass.Visibility == NodeVisibility.Visible)
                    yield return functionBlock as Element.FunctionBlock;
            }
        }

        /// <summary>
        /// Queries for all the safety outputs that can be linked to
        /// </summary>
        /// <param name="linkFromSafetyOutput"></param>
        /// <returns></returns>
        public ResultSet<SafetyOutput> QueryValidLinkToSafetyOutputs(SafetyOutput linkFromSafetyOutput, Property.Owner properties = null)
        {
            // When no properties are supplied, the output's own properties are used, which always
            // passes the parent check below.
            if (properties == null)
                properties = linkFromSafetyOutput.Properties;

            // linkFromSafetyOutput is dereferenced above, so passing null fails here before the
            // null check further down is reached.
            if (properties.Parent != linkFromSafetyOutput)
                throw new ArgumentException("properties must be child of linkFromSafetyOutput");

            ResultSet<SafetyOutput> results = new ResultSet<SafetyOutput>();

            if (linkFromSafetyOutput == null)
                throw new ArgumentNullException("linkFromSafetyOutput");

            // If the source may not be linked from at all, an empty set is returned rather than
            // one with every output marked unavailable.
            if (LinkedSafetyOutputs.Case_NNNN_CanSafetyOutputBeLinkedFrom(properties) != RulingType.VALID)
                return results;

            foreach (SafetyOutput safetyOutput in _SafetyOutputs)
            {
                // Only allowed targets are added, always with true, so unlike the reset options
                // this set lists no disallowed entries.
                if (LinkedSafetyOutputs.Case_NNNN_CanSafetyOutputBeLinkedTo(this, linkFromSafetyOutput, safetyOutput) == RulingType.VALID)
                    results.AddResult(safetyOutput, true);
            }
            return results;
        }

        /// <summary>
        /// Determines if any modules have available slots to share their terminals
        /// </summary>
        /// <param name="parentModule"></param>
        /// <returns></returns>
        public bool IsAnyAvailableSharingTerminals(Module parentModule)
        {
            bool found = false;
            if (parentModule == null)
                return found;

            // A terminal counts only when it is not full and already has between 1 and
            // MaximumUsers - 1 users; unused terminals are not counted as shareable.
            found = parentModule.Terminals.TerminalBlocks
                .SelectMany(tb => tb.AllTerminals())
                .Where(t => !t.TerminalFull).ToList()
                .Where(t => t.TotalUsers != 0 && t.TotalUsers < t.MaximumUsers)
                .Count() > 0;

            return found;

        }
        #endregion

        #region Private
        private void ChangeManager_ChangesCompleted(object sender, ChangesCompletedEventArgs e)
        {
            // Background data is regenerated before subscribers are notified, so ProjectUpdated
            // handlers see the refreshed state.
            RegenerateBackgroundData();

            // The handler is copied to a local so an unsubscribe on another thread between the
            // check and the call cannot cause a null invocation.
            EventHandler<ChangesCompletedEventArgs> handler = ProjectUpdated;
            if (handler != null)
                handler(this, e);
        }
        #endregion
        #endregion
    }
}
