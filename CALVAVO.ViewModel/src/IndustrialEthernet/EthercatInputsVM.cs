using System;
using System.Collections.Generic;
using System.Windows.Input;
using CALVAVO.Common;
using CALVAVO.Common.Collections;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Model;
using CALVAVO.Model.Element;
using CALVAVO.ViewModel.Command;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.IndustrialEthernet
{
    /// <summary>
    /// Master object for the entire virtual inputs tab.
    /// </summary>
    public class EthercatInputsVM : ViewModelBase
    {
        private readonly Project _project;
        private readonly EthercatInputLocationVM _actuationWord02;
        private readonly EthercatInputRowVM[] _rows = new EthercatInputRowVM[32];
        private readonly Dictionary<int, EthercatInputLocationVM> _inputVms = new Dictionary<int, EthercatInputLocationVM>();
        private readonly Dictionary<int, EthercatInputLocationVM> _resetVms = new Dictionary<int, EthercatInputLocationVM>();
        private readonly List<Scope> _updateScopes = new List<Scope>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="project">Project to operate on.</param>
        /// <param name="exp">If true the bit names use the object index notation.</param>
        public EthercatInputsVM(Project project, bool exp)
        {
            _project = project;
            // Input locations run 0–63 and reset locations 0–15. Index 16 of _resetVms is taken by
            // the actuation code added below.
            for (int i = 0; i < 64; i++)
            {
                _inputVms.Add(i, new EthercatInputLocationVM(this, project, i, false));
                if (i < 16)
                {
                    _resetVms.Add(i, new EthercatInputLocationVM(this, _project, i, true));
                }
            }
            for (int i = 0; i < 32; i++)
            {
                // Row i shows input bit i in slot A and bit i + 32 in slot B. Rows 0–15 show reset
                // bit i in both C and D, which share one view model.
                _rows[i] = new EthercatInputRowVM();
                _rows[i].SlotA = _inputVms[i];
                _rows[i].SlotB = _inputVms[i + 32];
                if (i < 16)
                {
                    _rows[i].SlotC = _rows[i].SlotD = _resetVms[i];
                }
            }

            UpdateNames(exp);

            //Set up actuation code
            _actuationWord02 = new EthercatInputLocationVM(this, _project, 16, true);
            // Row 16 C and D show the actuation code instead of a reset bit, and UpdateNames gives
            // them word labels without a bit part.
            _resetVms.Add(16, _actuationWord02);
            _rows[16].SlotC = _rows[16].SlotD = _resetVms[16];
            _project.ProjectUpdated += RefreshActuationCode;
            
            //Setup and refresh virtual inputs.
            _project.VirtualNonSafetyInputs.CollectionChangedBulkWeakSubscribe(this, (t, s, e) => t.Refresh(s, e));
            Refresh(null, null);
            RefreshActuationCode(null, null);
        }

        /// <summary>
        /// Called when the actuation code changes or the project updates.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshActuationCode(object sender, EventArgs e)
        {
            // Only the low 16 bits are shown, in decimal, so a code of 0x12345 displays as 9029.
            _actuationWord02.Label = new StringTextVM(string.Format("Actuation Code {0}", _project.EthernetProperties.ActuationCode.Value & 0xFFFF));
        }

        /// <summary>
        /// Updates ViewModels for any changes in the model.
        /// </summary>
        /// <param name="sender">Sender of the event (unused).</param>
        /// <param name="args">Event Args for the event (unused).</param>
        public void Refresh(object sender, EventArgs args)
        {
            // Old per-input subscriptions are disposed first so each input is subscribed once. Any
            // input's Updated event reruns this whole refresh.
            foreach (var scope in _updateScopes)
            {
                scope.Dispose();
            }
            _updateScopes.Clear();
            VirtualNonSafetyInput[] newInputs = new VirtualNonSafetyInput[64];
            VirtualNonSafetyInput[] newResets = new VirtualNonSafetyInput[16];
            foreach (var input in _project.VirtualNonSafetyInputs)
            {
                var scope = Base.UpdatedEventInfo.WeakSubscribe(input, this, (t, s, e) => t.Refresh(s, e));
                _updateScopes.Add(scope);
                // A bit index outside 0–63, or a reset index outside 0–15, throws. When two inputs
                // claim the same bit, the later one in the collection wins.
                if(input.Properties.VirtualInputBitIndex != null)
                {
                    newInputs[input.Properties.VirtualInputBitIndex.Value] = input;
                }
                if(input.Properties.VirtualResetBitIndex != null)
                {
                    newResets[input.Properties.VirtualResetBitIndex.Value] = input;
                }
            }

            // Locations no input claims are set to null.
            foreach (var kvp in _inputVms)
            {
                kvp.Value.VirtualInput = newInputs[kvp.Key];
            }
            foreach (var kvp in _resetVms)
            {
                // Skips key 16, the actuation code, which has no slot in newResets.
                if (kvp.Key < 16)
                {
                    kvp.Value.VirtualInput = newResets[kvp.Key];
                }
            }
        }

        /// <summary>
        /// Produces a list of all rows.
        /// </summary>
        public IEnumerable<EthercatInputRowVM> Rows
        {
            get
            {
                foreach (var row in _rows)
                {
                    yield return row;
                }
            }
        }

        /// <summary>
        /// Updates all names in the list of Virtual Inputs to write either plain or object index formatted strings denoting bit indices.
        /// </summary>
        /// <param name="exp">If true reformat using object index notation.</param>
        public void UpdateNames(bool exp)
        {
            for (int i = 0; i < 32; i++)
            {
                // For i = 9, A is "1:1" or "0x2000.02:1", and B (bit 41) is "1:1" or
                // "0x2000.06:1". Plain B bytes restart at 0, and object-index subindexes run
                // 01–08, so one digit after the leading 0 always fits.
                _rows[i].ByteBitA = exp ? $"0x2000.0{(1 + i / 8)}:{i % 8}" : $"{i / 8}:{i % 8}";
                _rows[i].ByteBitB = exp ? $"0x2000.0{(1 + (i + 32) / 8)}:{(i + 32) % 8}" : 
                                          $"{(i + 32) / 8 - 4}:{(i + 32) % 8}";
                if (i < 16)
                {
                    // C and D differ only in object index (0x2001 and 0x3004), with subindexes
                    // 02–03. Their plain labels are identical.
                    _rows[i].ByteBitC = exp ? $"0x2001.0{2 + i / 8}:{i % 8}" : $"{i / 8}:{i % 8}";
                    _rows[i].ByteBitD = exp ? $"0x3004.0{2 + i / 8}:{i % 8}" : $"{i / 8}:{i % 8}";
                }
            }
            // Row 16 holds the actuation word, so it gets a bare subindex or 0 with no bit part.
            _rows[16].ByteBitC = exp ? "0x2001.01" : "0";
            _rows[16].ByteBitD = exp ? "0x3004.01" : "0";
        }
    }
}
