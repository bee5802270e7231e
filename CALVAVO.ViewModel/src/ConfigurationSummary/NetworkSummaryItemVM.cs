/*
 * Builds the network settings part of the configuration summary as a two-column table of labels
 * and values, read mostly from the project's Ethernet and project properties. Refresh runs at
 * construction, on four named project property changes, and on messenger messages reporting a new
 * connected device or new device network properties. The same table is kept for the item's life:
 * each refresh overwrites rows in place from row 1 and then blanks what is left. Profinet,
 * EtherCAT and FeatureID together decide which row groups appear and in what order.
 */
using GalaSoft.MvvmLight.Messaging;
using log4net;
using System;
using System.ComponentModel;
using System.Windows;
using CALVAVO.Common.WeakEvents;
using CALVAVO.Language;
using CALVAVO.Model;
using CALVAVO.Model.Property;
using CALVAVO.ViewModel.Communication;
using CALVAVO.ViewModel.Text;

namespace CALVAVO.ViewModel.ConfigurationSummary
{
    /// <summary>
    /// Network settings summary. Which rows appear depends on whether Profinet or EtherCAT is
    /// enabled and on the project's FeatureID.
    /// </summary>
    public class NetworkSummaryItemVM : SummaryItemBase
    {
        private readonly CALVAVO.Model.Project _project;
        private readonly TableVM _table = new TableVM();
        /// <summary>
        /// One static logger serves all instances; it writes a debug line at the start and end of
        /// every Refresh.
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger(typeof(NetworkSummaryItemVM));

        public NetworkSummaryItemVM(CALVAVO.Model.Project project)
        {
            this._project = project;
            // The subscription is made before the first Refresh, and project_PropertyChanged
            // filters the events down to the four property names that change rows.
            project.PropertyChangedWeakSubscribe(this, (t, s, e) => t.project_PropertyChanged(s, e));
            this.Refresh();
            // Device and owner property messages also rebuild the table, because the Profinet row
            // reads the connected device's address and not the project.
            this.MessengerInstance.Register<PropertyChangedMessage<CALVAVO.ViewModel.Communication.XS26Device>>(this, true, PropertyChangedMessageHandler);
            // The true argument asks the MVVM Light messenger to deliver derived message types as
            // well; the handler then keeps only the two sender and property pairs it tests.
            this.MessengerInstance.Register<PropertyChangedMessage<CALVAVO.Model.Property.Owner>>(this, true, PropertyChangedMessageHandler);
        }

        private void PropertyChangedMessageHandler(GalaSoft.MvvmLight.Messaging.PropertyChangedMessageBase message)
        {
            // Refresh is sent through ViewModelBase.Invoke because the message may be raised on a
            // thread other than the UI thread.
            if (message.Sender == this.RootVM.DeviceVM && message.PropertyName == "Device")
                ViewModelBase.Invoke(() => this.Refresh());
            // The current device is read when the message arrives, so a NetworkProperties message
            // from a device that is no longer connected refreshes nothing.
            if (message.Sender == this.RootVM.DeviceVM.Device && message.PropertyName == "NetworkProperties")
                ViewModelBase.Invoke(() => this.Refresh());
        }

        private void project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these project properties affect the rows; any other change is ignored.
            if (!(e.PropertyName == "EthernetSettings") && !(e.PropertyName == "ModbusSettings") && (!(e.PropertyName == "EIPPCCCSettings") && !(e.PropertyName == "FeatureID")))
                return;
            this.Refresh();
        }

        /// <summary>
        /// Example layout with Profinet off, EtherCAT null and FeatureID 2: rows 1 and 2 hold the
        /// IP rows, rows 3 to 10 hold subnet through string length, and rows 11 and 12 hold timeout
        /// and actuation code. With Profinet on and the same FeatureID, row 1 is the Profinet name
        /// and rows 2 and 3 are the FeatureID rows.
        /// </summary>
        private void Refresh()
        {
            _log.Debug("Refresh.Start");
            if (this._project != null)
            {
                // rowIndex is raised before each write, so row 0 is never written and the data
                // starts at row 1.
                int rowIndex = 0;
                // QuickSetIPFlag picks Enabled or Disabled for the IP Settings row.
                bool isQuickSetIP = this._project.EthernetProperties.EthernetSettings.QuickSetIPFlag;
                // Plain Ethernet rows appear only when Profinet is off and EtherCAT is either
                // unset (null) or off.
                if (!this._project.ProjectProperties.ProfinetEnabled.Value && (this._project.ProjectProperties.EthercatEnabled == null || !this._project.ProjectProperties.EthercatEnabled.Value))
                {
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.SummaryDeviceNameIPAddress);
                    this._table[rowIndex, 1] = new StringTextVM(this._project.EthernetProperties.EthernetSettings.IPAddress.Text);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.IPSettings);
                    this._table[rowIndex, 1] = new KeyTextVM(isQuickSetIP ? CALVAVO.Language.TextKey.Enabled : CALVAVO.Language.TextKey.Disabled);
                }
                // ProfinetEnabled is read through Value with no null test, unlike EthercatEnabled
                // just above. With EtherCAT on and Profinet off, neither the Ethernet rows nor
                // this row appear, so only the FeatureID rows can show.
                if (this._project.ProjectProperties.ProfinetEnabled.Value)
                {
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.SummaryDeviceNameProfinetName);
                    // The address stays blank unless a connected device reports Profinet enabled
                    // and has network properties.
                    string text = "";
                    XS26Device device = this.RootVM.DeviceVM.Device;
                    // The device's own ProfinetEnabled is tested separately from the project's
                    // setting; both must hold for the address to appear.
                    if (device != null && device.NetworkProperties != null && device.ProfinetEnabled)
                    {
                        text = device.NetworkProperties.EthernetSettings.IPAddress.Text;
                    }
                    this._table[rowIndex, 1] = new StringTextVM(text);
                }
                // Same test as above, repeated so that the Profinet row sits between the IP rows
                // and the subnet rows.
                if (!this._project.ProjectProperties.ProfinetEnabled.Value && (this._project.ProjectProperties.EthercatEnabled == null || !this._project.ProjectProperties.EthercatEnabled.Value))
                {
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.SubnetMask);
                    this._table[rowIndex, 1] = new StringTextVM(this._project.EthernetProperties.EthernetSettings.SubnetMask.Text);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.GatewayAddress);
                    this._table[rowIndex, 1] = new StringTextVM(this._project.EthernetProperties.EthernetSettings.GatewayAddress.Text);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.SummaryNetworkEthernetSpeedAndDuplex);
                    // The speed and duplex value comes from the LinkOption setting through
                    // FromLinkOptionType rather than from a text key chosen here.
                    this._table[rowIndex, 1] = CALVAVO.ViewModel.Text.TextVM.FromLinkOptionType(this._project.EthernetProperties.EthernetSettings.LinkOption);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.EthernetModbusDataArray);
                    // The Modbus and EtherNet/IP PCCC groups each show their own
                    // SwapCharacterBytes flag as Yes or No.
                    this._table[rowIndex, 1] = this._project.EthernetProperties.ModbusSettings.SwapCharacterBytes ? new KeyTextVM(CALVAVO.Language.TextKey.Yes) : new KeyTextVM(CALVAVO.Language.TextKey.No);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.EthernetModbus_32BitDataFormat);
                    // SEND_MSW_THEN_LSW shows High Word First; every other value of
                    // NumericalFormat32Bit shows Low Word First. The PCCC row below uses the same
                    // mapping.
                    this._table[rowIndex, 1] = new KeyTextVM(this._project.EthernetProperties.ModbusSettings.NumericalFormat32Bit == NumericalFormat32Bit.SEND_MSW_THEN_LSW ? CALVAVO.Language.TextKey.HighWordFirst : CALVAVO.Language.TextKey.LowWordFirst);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.EthernetIPPCCC_DataArray);
                    this._table[rowIndex, 1] = this._project.EthernetProperties.EIPPCCCSettings.SwapCharacterBytes ? new KeyTextVM(CALVAVO.Language.TextKey.Yes) : new KeyTextVM(CALVAVO.Language.TextKey.No);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.EthernetIPPCCC_32BitDataFormat);
                    this._table[rowIndex, 1] = new KeyTextVM(this._project.EthernetProperties.EIPPCCCSettings.NumericalFormat32Bit == NumericalFormat32Bit.SEND_MSW_THEN_LSW ? CALVAVO.Language.TextKey.HighWordFirst : CALVAVO.Language.TextKey.LowWordFirst);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.EthernetIPPCCC_StringLength);
                    // LENGTH_16_BIT shows the Byte text and any other StringLengthType shows Word.
                    this._table[rowIndex, 1] = new KeyTextVM(this._project.EthernetProperties.EIPPCCCSettings.StringLengthType == StringLengthType.LENGTH_16_BIT ? CALVAVO.Language.TextKey.Byte : CALVAVO.Language.TextKey.Word);
                }
                // Network timeout and actuation code rows exist only for FeatureID 2 and above.
                if (this._project.FeatureID >= 2)
                {
                    ++rowIndex;
                    // Only these two FeatureID rows add a colon to their labels; the other rows
                    // show the key text as it is.
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.NetworkTimeout).AppendColon();
                    this._table[rowIndex, 1] = new KeyTextVM(this._project.EthernetProperties.NetworkTimeout.Enabled ? CALVAVO.Language.TextKey.Enabled : CALVAVO.Language.TextKey.Disabled);
                    ++rowIndex;
                    this._table[rowIndex, 0] = new KeyTextVM(CALVAVO.Language.TextKey.ActuationCode).AppendColon();
                    // The actuation code value is shown through its ToString, with no padding or
                    // fixed format.
                    this._table[rowIndex, 1] = new StringTextVM(this._project.EthernetProperties.ActuationCode.Value.ToString());
                }
                // Blanks the leftover rows from a longer earlier layout; the table is not cleared,
                // so without this a mode switch would leave stale rows.
                while (rowIndex <= this._table.Rows)
                {
                    // The increment comes before the writes, so the first row blanked is the one
                    // right after the last row written.
                    ++rowIndex;
                    this._table[rowIndex, 0] = null;
                    this._table[rowIndex, 1] = null;
                }
            }
            _log.Debug("Refresh.End");
        }

        public override TableVM Table
        {
            get
            {
                return this._table;
            }
        }

        /// <summary>
        /// The network item shows no icon, so ShowIconCircuit and ShowIconElement below are false
        /// as well.
        /// </summary>
        public override bool ShowIcon
        {
            get
            {
                return false;
            }
        }

        public override bool ShowIconCircuit
        {
            get
            {
                return false;
            }
        }

        public override bool ShowIconElement
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// There is no circuit behind the network settings, so the circuit type is always null.
        /// </summary>
        public override CALVAVO.Model.CircuitType? CircuitType
        {
            get
            {
                return new CALVAVO.Model.CircuitType?();
            }
        }

        public override CALVAVO.Model.ElementType ElementType
        {
            get
            {
                // The network item reports InputTrackingUnit as its element type, the same value
                // that TrackingSummaryItemVM returns.
                return CALVAVO.Model.ElementType.InputTrackingUnit;
            }
        }
    }
}
