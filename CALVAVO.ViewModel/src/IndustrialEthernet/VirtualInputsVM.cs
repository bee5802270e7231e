/*
 * Backs the virtual-input and virtual-reset grids of the industrial Ethernet page and exports them
 * as comma-separated tag rows. The constructor builds two view-model collections from the
 * project's virtual non-safety inputs, one filtered on the input bit index and one on the reset
 * bit index. It also listens to the parent page and the project. Inputs and Resets are enumerated
 * on demand and add placeholder rows. The protocol flags follow the parent's selected protocol,
 * and Export walks both enumerations to build tag and comment lines.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.Common;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
	public class VirtualInputsVM: ViewModelBase
	{
		readonly IndustrialEthernetPageVM _parent;
		readonly Project _project;
		readonly IBulkObservableCollection<VirtualInputVM> _inputVms;
		readonly IBulkObservableCollection<VirtualResetVM> _resetVms;

		/// <summary>
		/// Created on the first enumeration of Inputs or Resets and kept, so later enumerations
		/// don't subscribe again.
		/// </summary>
		Scope _InputsScope;
		Scope _ResetsScope;

		private static readonly string TAG_STRING = "TAG";
		private static readonly string COMMENT_STRING = "COMMENT";
		private static readonly string I1_STRING = ":I1";
		private static readonly string O1_STRING = ":O1";
		private static readonly string VENDOR_CALVAVO_STRING = "Northwind SafetyController";
		private static readonly string DATA_TO_CALVAVO_STRING = "Data to SafetyController";
		private static readonly string CALVAVO_CONTROL_DATA_STRING = "Control Data";
		private static readonly string CALVAVO_STATUS_DATA_STRING = "Status Data";
		private static readonly string EMPTY_STRING = "";
		private static readonly string ATTRIBUTE_VALUE_STRING = "(ExternalAccess := Read/Write)";
		private static readonly string CONNECTIONFAULTED_STRING = ".CONNECTIONFAULTED";
		private static readonly string DATA_STRING = ".DATA";
		private static readonly string I1_DATA_0_STRING = "I1.DATA";
		private static readonly string O1_DATA_0_STRING = "O1.DATA";
		private static readonly string FEEDBACK_STRING = "Feedback";
		public VirtualInputsVM(IndustrialEthernetPageVM parent, Project project)
		{
			_parent = parent;
			_project = project;

			// An element with both bit index properties set appears in both collections, once as
			// an input and once as a reset.
			_inputVms = _project.VirtualNonSafetyInputs
				.CreateFilteredCopy((vi) => vi.Properties.VirtualInputBitIndex != null)
				.CreateTransform((vi) => new VirtualInputVM(this, vi));

			_resetVms = _project.VirtualNonSafetyInputs
				.CreateFilteredCopy((vi) => vi.Properties.VirtualResetBitIndex != null)
				.CreateTransform(vi => new VirtualResetVM(this, vi));

			// These two handlers are plain event subscriptions, unlike the weak ones used for the
			// collections.
			_parent.PropertyChanged += parent_PropertyChanged;
			_project.ProjectUpdated += Project_ProjectUpdated;
		}

		void Project_ProjectUpdated(object sender, ChangesCompletedEventArgs e)
		{
			// Only changes tagged with the Ethernet-properties context matter here, because Resets
			// reads the actuation code from EthernetProperties and Inputs does not.
			if (e.ChangeItems.Any(ci => ci.Context == Project.UpdateEthernetPropertiesChangeContext))
			{
				RaisePropertyChanged(() => Resets);
			}
		}

		void parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Matched against a literal name, so renaming SelectedProtocolModel on the parent
			// silently stops these notifications. GridCount is raised too because it is derived
			// from IsEIPAssActive.
			if (e.PropertyName == "SelectedProtocolModel")
			{
				RaisePropertyChanged(() => IsModbusActive);
				RaisePropertyChanged(() => IsEIPAssActive);
				RaisePropertyChanged(() => GridCount);
				RaisePropertyChanged(() => IsEIPExpActive);
				RaisePropertyChanged(() => IsPCCCActive);
			}
		}

		public IEnumerable<VirtualInputVM> Inputs
		{
			get
			{
				// Because the getter is an iterator, this runs when enumeration starts, not when
				// the property is read.
				if (_InputsScope == null)
				{
					_InputsScope = _inputVms.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.inputVms_CollectionChangedBulk(s, e));
				}

				foreach(var vm in _inputVms)
				{
					yield return vm;
				}

				// With no inputs a single placeholder row is yielded, so the grid always has at
				// least one row.
				if(_inputVms.Count == 0)
				{
					yield return new VirtualInputEmptyRowVM(this);
				}
			}
		}

		void inputVms_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
		{
			RaisePropertyChanged(() => Inputs);
		}

		public IEnumerable<VirtualResetVM> Resets
		{
			get
			{
				if (_ResetsScope == null)
				{
					_ResetsScope = _resetVms.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.resetVms_CollectionChangedBulk(s, e));
				}

				// The actuation-code row comes first, and only when at least one reset exists and
				// the project's actuation code is non-zero. With no resets, only the empty
				// placeholder row is yielded.
				if(_resetVms.Count > 0 &&  _project.EthernetProperties.ActuationCode.Value != 0)
				{
					yield return new VirtualResetActuationCodeRowVM(this);
				}

				foreach (var vm in _resetVms)
				{
					yield return vm;
				}

				if (_resetVms.Count == 0)
				{
					yield return new VirtualResetEmptyRowVM(this);
				}
			}
		}

		void resetVms_CollectionChangedBulk(object sender, NotifyCollectionChangedEventArgs e)
		{
			RaisePropertyChanged(() => Resets);
        }

        public bool IsModbusActive
        {
            get
            {
                return (_parent.SelectedProtocolModel == _parent.Modbus);
            }
        }

        public bool IsEIPAssActive
        {
            get
            {
                return (_parent.SelectedProtocolModel == _parent.EIPAssemblies);
            }
        }

        public int GridCount
        {
            get
            {
                if (IsEIPAssActive)
                {
                    return 3;
                }
                else
                {
                    return 2;
                }
            }
        }

        public bool IsEIPExpActive
        {
            get
            {
                return (_parent.SelectedProtocolModel == _parent.EIPExplicit);
            }
        }

        public bool IsPCCCActive
        {
            get
            {
                return (_parent.SelectedProtocolModel == _parent.PCCC);
            }
        }

        /// <summary>
        /// Returns two lists of comma-separated rows. The first, keyed by inputInstanceDataType,
        /// holds the TAG row and the comments for the controllerName plus ":O1" tag, which carries
        /// the control bits. The second, keyed by outputInstanceDataType, holds comments for the
        /// ":I1" tag, which carries the reset feedback bits. If both type names are equal, the
        /// second assignment replaces the first list.
        /// </summary>
        public Dictionary<string, List<string>> Export(string controllerName, string outputInstanceDataType, string inputInstanceDataType, int id)
        {
            Dictionary<string, List<string>> _tagsList = new Dictionary<string, List<string>>();
            List<string> projConfigList = new List<string>();
            string xs26OutTag = string.Format("{0}{1}", controllerName, O1_STRING);
            string xs26InTag = string.Format("{0}{1}", controllerName, I1_STRING);

            // TAG row fields: the row kind, an empty field, the tag name, a description, the data
            // type, an empty field and the attribute text. COMMENT rows carry the row kind, an
            // empty field, the tag, the comment text, an empty field and the member specifier the
            // comment belongs to.
            string line = string.Format("{0},{1},{2},{3},{4},{5},{6}", TAG_STRING, EMPTY_STRING, xs26OutTag, VENDOR_CALVAVO_STRING, inputInstanceDataType, EMPTY_STRING
                , ATTRIBUTE_VALUE_STRING);

            projConfigList.Add(line);

            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26OutTag, DATA_TO_CALVAVO_STRING, EMPTY_STRING, string.Format("{0}{1}", xs26OutTag, DATA_STRING));

            

            projConfigList.Add(line);
            // isFirst forces a header on the first row even though lastOut starts at 0, which is
            // itself a valid assembly id.
            bool isFirst = true;
            int lastOut = 0;
            // Rows without an element are skipped and add nothing to either list.
            foreach (var virtualInput in this.Inputs)
            {
                if (virtualInput != null && virtualInput.Element != null)
                {
                    string[] inputSplitData;

                  
                    // EIPAss_Ctrl is "word:bit". BitIndex 20 gives "1:4", which produces a
                    // "Control Data" header for O1.DATA[1] and then the element's full name on
                    // O1.DATA[1].4.
                    inputSplitData = virtualInput.EIPAss_Ctrl.Split(':');
                    int inAssemblyId = Convert.ToInt32(inputSplitData[0]);
                    int inBitId = Convert.ToInt32(inputSplitData[1]);

                    // A header is written each time the word differs from the previous row, so
                    // grouping follows the collection's order. Inputs at bits 3, 20, 21 give
                    // headers for words 0 and 1 only, but the order 20, 3, 21 would give three
                    // headers.
                    if (isFirst || lastOut != inAssemblyId)
                    {

                        line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26OutTag, CALVAVO_CONTROL_DATA_STRING, EMPTY_STRING, string.Format("{0}{1}[{2}]", xs26OutTag, DATA_STRING, inAssemblyId));

                        projConfigList.Add(line);

                        lastOut = inAssemblyId;
                        isFirst = false;
                    }

                    string virtualInputSymbol = virtualInput.Element.FullName;

                    line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26OutTag, virtualInputSymbol, EMPTY_STRING, string.Format("{0}{1}[{2}].{3}", xs26OutTag, DATA_STRING, inAssemblyId, inBitId));

                   

                    projConfigList.Add(line);
                }
            }

            List<string> outTagList = new List<string>();

            // Reset rows are exported only when id is greater than 2. Otherwise the feedback list
            // stays empty and only input comments are returned.
            if (id > 2)
            {
                // Control grouping restarts for resets, so the first reset always gets its own
                // control header even if it shares a word with the last input. isFirst1 and
                // lastOut1 track the feedback list separately.
                isFirst = true;
                lastOut = 0;
                bool isFirst1 = true;
                int lastOut1 = 0;
                foreach (var virtualReset in this.Resets)
                {
                    if (virtualReset != null)
                    { 

                        // The actuation-code row puts its EIPAss_Feedback and EIPAss_Ctrl text
                        // straight into the brackets without splitting, and labels both rows with
                        // its VirtualResetNumber.
                        if (virtualReset is VirtualResetActuationCodeRowVM)
                        {
                            string virtualInputNumber = virtualReset.VirtualResetNumber;

                            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26InTag, string.Format("{0} {1}", virtualInputNumber, FEEDBACK_STRING), EMPTY_STRING, string.Format("{0}{1}[{2}]", xs26InTag, DATA_STRING, virtualReset.EIPAss_Feedback));

                            outTagList.Add(line);

                            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26OutTag, virtualInputNumber, EMPTY_STRING, string.Format("{0}{1}[{2}]", xs26OutTag, DATA_STRING, virtualReset.EIPAss_Ctrl));

                            projConfigList.Add(line);
                        }
                        else if (virtualReset.Element != null)
                        {
                        string[] inputSplitData, outputSplitData;
                        // For a reset with BitIndex 5, feedback "32:5" becomes I1.DATA[32].5 with
                        // the element name plus " Feedback". Control "8:5" becomes O1.DATA[8].5 in
                        // the other list.
                        inputSplitData = virtualReset.EIPAss_Feedback.Split(':');
                        int inAssemblyId = Convert.ToInt32(inputSplitData[0]);
                        int inBitId = Convert.ToInt32(inputSplitData[1]);

                        if (isFirst1 || lastOut1 != inAssemblyId)
                        {

                            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26InTag, CALVAVO_STATUS_DATA_STRING, EMPTY_STRING, string.Format("{0}{1}[{2}]", xs26InTag, DATA_STRING, inAssemblyId));

                            outTagList.Add(line);

                            lastOut1 = inAssemblyId;
                            isFirst1 = false;
                        }
                        string virtualResetSymbol = virtualReset.Element.FullName;

                        line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26InTag, string.Format("{0} {1}", virtualResetSymbol, FEEDBACK_STRING), EMPTY_STRING, string.Format("{0}{1}[{2}].{3}", xs26InTag, DATA_STRING, inAssemblyId, inBitId));

                        
                        outTagList.Add(line);

                        
                        outputSplitData = virtualReset.EIPAss_Ctrl.Split(':');
                        int outAssemblyId = Convert.ToInt32(outputSplitData[0]);
                        int outBitId = Convert.ToInt32(outputSplitData[1]);

                        if (isFirst || lastOut != outAssemblyId)
                        {

                            line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26OutTag, CALVAVO_CONTROL_DATA_STRING, EMPTY_STRING, string.Format("{0}{1}[{2}]", xs26OutTag, DATA_STRING, outAssemblyId));

                            projConfigList.Add(line);

                            lastOut = outAssemblyId;
                            isFirst = false;
                        }
                        line = string.Format("{0},{1},{2},{3},{4},{5}", COMMENT_STRING, EMPTY_STRING, xs26OutTag, virtualResetSymbol, EMPTY_STRING, string.Format("{0}{1}[{2}].{3}", xs26OutTag, DATA_STRING, outAssemblyId, outBitId));

                        

                        projConfigList.Add(line);
                        }
                    }
                }
            }
            // Input and reset control comments share the first list, while reset feedback comments
            // alone fill the second.
            _tagsList[inputInstanceDataType] = projConfigList;
            _tagsList[outputInstanceDataType] = outTagList;

            return _tagsList;
        }
    }
}
