/*
 * Defines a closed set of connection rule outcomes, each pairing a specification ID with a
 * user-facing message. The constructor is private, so the static fields are the only instances
 * that can exist. Callers identify a result by comparing it with these fields. Since Equals is not
 * overridden, that comparison is by reference.
 */
using System;

namespace CALVAVO.Model.Rules
{
    public class ConnectionRule
    {
        /// <summary>
        /// This is the success result, and its "0.0.0" ID differs in form from the letter.number
        /// IDs used by every violation. Code that tests for success should compare against OK
        /// itself rather than parse the ID.
        /// </summary>
        public static readonly ConnectionRule OK = new ConnectionRule("0.0.0", "Connection is valid");
        /// <summary>
        /// The A rules cover general graph constraints: loops, duplicate inputs, self connections
        /// and node direction.
        /// </summary>
        public static readonly ConnectionRule A1 = new ConnectionRule("A.1", "This connection would result in a loop.");
        public static readonly ConnectionRule A2 = new ConnectionRule("A.2", "A connnection from this input already exists.");
        public static readonly ConnectionRule A3 = new ConnectionRule("A.3", "Connecting a block to itself is not allowed.");
        public static readonly ConnectionRule A4 = new ConnectionRule("A.4", "Connecting a input node to input node OR output node to output node is not allowed");
        /// <summary>
        /// A5 and A97 are the capacity checks for the output side and the input side.
        /// </summary>
        public static readonly ConnectionRule A5 = new ConnectionRule("A.5", "This output node is full.");
        /// <summary>
        /// A95 and A96 reject connections to collapsed nodes.
        /// </summary>
        public static readonly ConnectionRule A95 = new ConnectionRule("A.95", "Collapsed input nodes cannot be connected.");
        public static readonly ConnectionRule A96 = new ConnectionRule("A.96", "Collapsed output nodes cannot be connected.");
        public static readonly ConnectionRule A97 = new ConnectionRule("A.97", "This input node is full.");
        /// <summary>
        /// A99 reports that no location is left to complete the connection.
        /// </summary>
        public static readonly ConnectionRule A99 = new ConnectionRule("A.99", "There are no locations left to complete this connection.");
        /// <summary>
        /// The B rules restrict the bypass block, mainly its pairing with two-hand control and
        /// inputs that come from an e-stop or rope pull.
        /// </summary>
        public static readonly ConnectionRule B2 = new ConnectionRule("B.2", "This Bypass Block is connected to the Two-Hand Control function block. You may connect only a Two-Hand Control input to this node.");
        public static readonly ConnectionRule B3 = new ConnectionRule("B.3", "This Bypass Block is connected to blocks other than a Two-Hand Control function block. Only one output connection is allowed if it is to a Two-Hand Control THC inputnode.");
        public static readonly ConnectionRule B4 = new ConnectionRule("B.4", "This Bypass Block is connected to a Two Hand Contro function block THC input node. Connecting the Bypass function block output node to other input nodes is not allowed");
        public static readonly ConnectionRule B5 = new ConnectionRule("B.5", "This Bypass Block input not can not come from a THC Input if the input active lockout off.");
        public static readonly ConnectionRule B6 = new ConnectionRule("B.6", "This Bypass Block input node can not come from a E-Stop or Rope Pull.");
        public static readonly ConnectionRule B7 = new ConnectionRule("B.7", "This Bypass Block input node can not come indirectly from a E-Stop or Rope Pull.");
        /// <summary>
        /// The C rules tie the cancel off delay input to the CD node in both directions.
        /// </summary>
        public static readonly ConnectionRule C1 = new ConnectionRule("C.1", "Only a Cancel Off Delay input can be connected to a CD node.");
        public static readonly ConnectionRule C2 = new ConnectionRule("C.2", "The Cancel Off Delay input can only be connected to the cancel delay input node");
        /// <summary>
        /// D1 matches the EDM dual-channel 2-terminal check in the circuit rules.
        /// </summary>
        public static readonly ConnectionRule D1 = new ConnectionRule("D.1", "You are using a Dual-Channel 2 Terminal circuit. You can connect only to an EDM input node of the Safety Output.");
        /// <summary>
        /// The E rules limit what the enabling device block may feed and where its ED input may
        /// come from, including paths through two-hand control to delayed outputs.
        /// </summary>
        public static readonly ConnectionRule E1 = new ConnectionRule("E.1", "The Enabling Device Block can be connected only to a Safety Output.");
        public static readonly ConnectionRule E2 = new ConnectionRule("E.2", "The Enabling Device Block Input node can not come directly from a Emergency Stop or Rope Pull.");
        public static readonly ConnectionRule E3 = new ConnectionRule("E.3", "The Enabling Device Block ED node wired directly from a input must be a Enabling Device.");
        public static readonly ConnectionRule E4 = new ConnectionRule("E.4", "The Enabling Device Block ED node can not come indirectly from a Emergency Stop or Rope Pull.");
        public static readonly ConnectionRule E5 = new ConnectionRule("E.5", "The Enabling Device Block can not be connected to a Safety Output with Off Delay if the ED Input node is from a THC Block.");
        public static readonly ConnectionRule E6 = new ConnectionRule("E.6", "The Enabling Device Block's secondary output node can only go to a Safety Output's 'IN' node. This is due to a firmware limitation");
        /// <summary>
        /// The F rules keep emergency stop and rope pull inputs out of muting, whether the
        /// connection is direct or through a latch reset block.
        /// </summary>
        public static readonly ConnectionRule F1 = new ConnectionRule("F.1", "Emergency Stop and Rope Pull inputs cannot be muted.");
        public static readonly ConnectionRule F2 = new ConnectionRule("F.2", "Emergency Stop and Rope Pull inputs cannot be connected to a Latch Reset Block that is muted.");
        public static readonly ConnectionRule F3 = new ConnectionRule("F.3", "The Latch Reset block can not be connected to a Muting Block's Input Node if the Latch Reset is from a e-stop or rope pull.");
        /// <summary>
        /// The G rules confine reset-type nodes and the RESET OR block to connections with other
        /// reset-type nodes.
        /// </summary>
        public static readonly ConnectionRule G1 = new ConnectionRule("G.1", "The FR node can be connected only to a reset type of node.");
        public static readonly ConnectionRule G2 = new ConnectionRule("G.2", "The LR node can be connected only to a reset type of node.");
        public static readonly ConnectionRule G3 = new ConnectionRule("G.3", "The Reset input node can be connected only to a reset type of node.");
        public static readonly ConnectionRule G4 = new ConnectionRule("G.4", "The Manual Reset input can only be connected to reset type of nodes.");
        public static readonly ConnectionRule G5 = new ConnectionRule("G.5", "The input node of RESET OR can only be connected to a reset type of node.");
        public static readonly ConnectionRule G6 = new ConnectionRule("G.6", "The output node of RESET OR can only be connected to reset type of nodes.");
        /// <summary>
        /// The H rules make the latch reset block's connections exclusive to a muting block.
        /// </summary>
        public static readonly ConnectionRule H1 = new ConnectionRule("H.1", "The Latch Reset Block must be exclusively connected to a Muting Block. Disconnect other connections first.");
        public static readonly ConnectionRule H2 = new ConnectionRule("H.2", "The Latch Reset function block cannot be connected to any other input nodes.");
        public static readonly ConnectionRule I1 = new ConnectionRule("I.1", "The MP1 and MP2 input nodes can be connected only to a Muting Sensor, Optical Sensor, Gate Switch, Safety Mat, or a Protective Stop.");
        public static readonly ConnectionRule I2 = new ConnectionRule("I.2", "The MP1 and MP2 input nodes can be connected to Safety Inputs configured to use only Dual-Channel circuits.");
        public static readonly ConnectionRule I3 = new ConnectionRule("I.3", "The Muting Sensor Pair input can be connected only to MP1 and MP2 nodes.");
        /// <summary>
        /// The J and K rules restrict two-hand control inputs and the THC block, including its use
        /// with off-delay safety outputs.
        /// </summary>
        public static readonly ConnectionRule J1 = new ConnectionRule("J.1", "The THC Block can be connected only to an Enabling Device Block or a Safety Output input node.");
        public static readonly ConnectionRule J3 = new ConnectionRule("J.3", "Only Two-Hand Control inputs or Bypass Blocks with Two-Hand Control inputs connected to them can be connected to the TC node.");
        public static readonly ConnectionRule K1 = new ConnectionRule("K.1", "Two Hand Control inputs can be connected only to a THC Block or Bypass Block.");
        public static readonly ConnectionRule K2 = new ConnectionRule("K.2", "The safety output has off delay configured. You can connect the THC block to a safety output with either On-Delay or no delay configured.");
        public static readonly ConnectionRule K3 = new ConnectionRule("K.3", "The THC can not be connected thru a Enabling Device to a Safety Output with Off Delay.");
        /// <summary>
        /// The L rules cover safety output nodes, including the combined limit on EDM, AVM and
        /// reset-enable connections in L99.
        /// </summary>
        public static readonly ConnectionRule L1 = new ConnectionRule("L.1", "The Safety Output is disabled because a status output using its terminals.");
        public static readonly ConnectionRule L2 = new ConnectionRule("L.2", "The Safety Output's 'IN' node can not be connected to a subset of inputs (EDM,AVM,MSP,Bypass,ManualReset,MuteEnable,CancelOffDelay");
        public static readonly ConnectionRule L3 = new ConnectionRule("L.3", "Enabling Function Block and Two Hand Control function blocks can not be connected to Safety Outputs with the LR Node enabled");
        public static readonly ConnectionRule L4 = new ConnectionRule("L.4", "Enabling Function Block and Two Hand Control function blocks can not be connected to Safety Outputs with Manual Power Up Mode selected");
        public static readonly ConnectionRule L99 = new ConnectionRule("L.99", "The Safety Output supports no more than a combined total of three EDM, AVM, and Reset Enable input node connections.");
        /// <summary>
        /// The P rules cover the press control function blocks and which input kinds may reach each
        /// of their nodes.
        /// </summary>
        public static readonly ConnectionRule P1 = new ConnectionRule("P.1", "Only physical or virtual ON/OFF inputs can be connected to the RUN, INCH UP, and INCH DOWN nodes of the Press Control Mode Function Block.");
        public static readonly ConnectionRule P2 = new ConnectionRule("P.2", "Only a physical ON/OFF Input can be connected to the TOS and BOS nodes of the Press Control Function Block, and the PIP node of the Press Control Inputs Function Block.");
        public static readonly ConnectionRule P3 = new ConnectionRule("P.3", "Only a physical ON/OFF input or an SQS Input can be connected to the SQS input node of the Press Control Input function block. The SQS input node is the only location to which the SQS input can be connected.");
        public static readonly ConnectionRule P4 = new ConnectionRule("P.4", "The Press Control Mute Sensor input can only be connected to the M Sensor input of the Press Control Input function block. The only input that can be connected to the M Sensor input of the Press Control Input function block is a Press Control Mute Sensor input device.");
        public static readonly ConnectionRule P5 = new ConnectionRule("P.5", "The Cycle Initiation input can only be connected to the GO input node of the Press Control block and only if the Single Actuator Control is configured.");
        public static readonly ConnectionRule P6 = new ConnectionRule("P.6", "Is Single Actuator Control is selected in the Press Control Function Block, Sequential Stop (SQS) and Manual Upstroke are disallowed.");
        public static readonly ConnectionRule P7 = new ConnectionRule("P.7", "Only a physical ON/OFF input or a Foot Switch input can be connected to the Ft. Switch input of the Press Control Inputs Function Block.");
        public static readonly ConnectionRule P8 = new ConnectionRule("P.8", "The Press Control Function Block output nodes (U, D, H, and L) can be connected only to the IN node of a Safety Output.");
        /// <summary>
        /// P9 applies only when the press control mute sensor input is not selected.
        /// </summary>
        public static readonly ConnectionRule P9 = new ConnectionRule("P.9", "When the Press Control Mute Sensor input is not selected, only a dual channel SQS input can be connected to the SQS input node of the Press Control Input function block.");

        /// <summary>
        /// This is the identifier shown with the rule. It may be any non-null string, and its
        /// uniqueness across the fields is not enforced.
        /// </summary>
        private readonly String _SpecificationID;
        /// <summary>
        /// This is the message text for the rule. The constructor guarantees it is non-null and
        /// non-empty.
        /// </summary>
        private readonly String _Description;

        /// <summary>
        /// The constructor is private, so new rules can only be added as static fields of this
        /// class.
        /// </summary>
        private ConnectionRule (String specificationID, String description)
        {
            if (specificationID == null) throw new ArgumentNullException("specificationID");
            if (description == null) throw new ArgumentNullException("description");

            // A string's Length is never negative, so in effect this check rejects only an empty
            // description. The specification ID has no such check.
            if (description.Length <= 0) throw new ArgumentOutOfRangeException("description.Length <= 0");

            this._SpecificationID = specificationID;
            this._Description = description;
        }

        /// <summary>
        /// This value is read-only after construction.
        /// </summary>
        public String SpecificationID
        {
            get { return this._SpecificationID; }
        }

        /// <summary>
        /// This value is read-only after construction.
        /// </summary>
        public String Description
        {
            get { return this._Description; }
        }
    }
}
