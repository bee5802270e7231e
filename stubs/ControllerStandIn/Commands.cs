// Stand-in for the safety controller device: the command table (see Controller.cs).
// Each entry is the command ID, its name, the reply data length the client expects (success code
// included) and the handler. Handlers write the reply data from the state; the dispatcher pads a
// short reply (an error code alone) with zeros to the full length.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace ControllerStandIn
{
    public partial class Controller
    {
        // Success codes (the device's own 2-byte codes).
        const ushort OK = 0;
        const ushort ILLEGAL_DATA_VALUE = 4;
        const ushort ILLEGAL_PARAMETER = 5;
        const ushort PASSWORD_INCORRECT = 6;
        const ushort CONFIGURATION_MODE_EXPECTED = 8;
        const ushort PAGE_OUT_OF_BOUNDS = 9;
        const ushort SIZE_MISMATCH = 10;
        const ushort CRC_MISMATCH = 11;
        const ushort LOG_INDEX_INVALID = 14;
        const ushort MODULE_INDEX_INVALID = 15;
        const ushort BAD_FORMAT_ID = 18;
        const ushort INVALID_SEQUENCE = 19;
        const ushort CONFIGURATION_TOO_LARGE = 21;
        const ushort NOTES_TOO_LARGE = 22;
        const ushort WRITE_COMPLETED = 24;          // all pages written / still processing
        const ushort CRC_FAILED = 2;                // CheckExtFlashCRC
        const int PAGE = 64;
        const int MAXIMUM_SIZE = 16000;
        const int SECTOR = 512;

        delegate void Handler(BinaryReader rq, BinaryWriter w);

        class Entry
        {
            public string Name;
            public ushort Size;
            public Handler Run;
        }

        Dictionary<byte, Entry> _Table;

        void Add(byte id, string name, ushort size, Handler run) =>
            _Table[id] = new Entry { Name = name, Size = size, Run = run };

        void BuildTable()
        {
            _Table = new Dictionary<byte, Entry>();
            Add(0x3E, "PNG", 1, (rq, w) => w.Write((byte)0x06));
            Add(0x68, "PPI", 6, (rq, w) => { w.Write(OK); w.Write(Device.ProtocolId); });
            Add(0x61, "MDL", 36, MDL);
            Add(0x62, "MDL2", 48, MDL2);
            Add(0x70, "XDL", 14, XDL);
            Add(0x74, "RDI", 8, (rq, w) => { w.Write(OK); w.Write(Device.Mac); });
            Add(0x80, "RUS", 8, (rq, w) => { w.Write(OK); w.Write(Text(Device.SerialNumber, 6)); });
            Add(0x9A, "RCI", 18, RCI);
            Add(0xC2, "IDNT", 2, (rq, w) => { State.LedFlashUntil = DateTime.UtcNow.AddMilliseconds(rq.ReadUInt32()); w.Write(OK); });

            Add(0xB3, "RDC", 16, RDC);
            Add(0xB0, "RDA", 70, (rq, w) => ReadPage(State.Configuration, rq.ReadUInt16(), w));
            Add(0xB4, "RNC", 14, RNC);
            Add(0xB1, "RNT", 70, (rq, w) => ReadPage(State.Notes, rq.ReadUInt16(), w));
            Add(0x95, "RCN", 22, (rq, w) => { w.Write(OK); w.Write(Text(State.ConfigurationName, 20)); });
            Add(0x96, "RCD", 22, (rq, w) => { w.Write(OK); w.Write(Text(State.ConfigurationDate, 12)); w.Write(Text(State.ConfigurationTime, 8)); });
            Add(0x97, "RCA", 34, (rq, w) => { w.Write(OK); w.Write(Text(State.Author, 32)); });
            Add(0x98, "RCP", 34, (rq, w) => { w.Write(OK); w.Write(Text(State.ProjectName, 32)); });

            Add(0x90, "CFG", 7, CFG);
            Add(0xA3, "WDC", 2, (rq, w) => w.Write(StartWrite(rq, true)));
            Add(0xA0, "WDA", 4, (rq, w) => WritePage(0xA0, rq, w));
            Add(0xA4, "WNC", 2, (rq, w) => w.Write(StartWrite(rq, false)));
            Add(0xA1, "WNT", 4, (rq, w) => WritePage(0xA1, rq, w));
            Add(0xC0, "CSQ", 6, CSQ);
            Add(0x91, "CFM", 2, CFM);
            Add(0x94, "XCM", 2, (rq, w) => { if (State.Mode == DeviceState.MODE_CONFIGURATION) { State.Mode = DeviceState.MODE_NORMAL; State.ConfigUser = 0; } w.Write(OK); });
            Add(0x99, "RRC", 40, RRC);

            Add(0x69, "GFL", 4, (rq, w) => { w.Write(OK); w.Write((ushort)State.FaultLog.Count); });
            Add(0x67, "DFL", 29, (rq, w) => FaultRecordReply(State.FaultLog, rq, w));
            Add(0x41, "CFL", 2, (rq, w) => { State.FaultLog.Clear(); w.Write(OK); });
            Add(0x76, "GLL", 4, (rq, w) => { w.Write(OK); w.Write((ushort)State.LockoutLog.Count); });
            Add(0x75, "DLL", 29, (rq, w) => FaultRecordReply(State.LockoutLog, rq, w));
            Add(0x78, "GCL", 4, (rq, w) => { w.Write(OK); w.Write((ushort)State.ConfigLog.Count); });
            Add(0x77, "DCL", 49, DCL);

            Add(0x82, "DSBE", 175, (rq, w) => DSBE(w, 5));
            Add(0x83, "DSBE2", 207, (rq, w) => DSBE(w, 6));
            Add(0x81, "DTXE", 58, (rq, w) => { w.Write(OK); UpTime(w); w.Write(State.Terminals); });
            Add(0x63, "DSD", 11, (rq, w) => { w.Write(OK); w.Write(State.Mode); });
            Add(0xC1, "GSS", 47, GSS);

            Add(0xD0, "RISD", 66, (rq, w) => { w.Write(OK); for (int f = 0; f < 8; f++) { w.Write(IsdField(1, f)); w.Write(IsdField(2, f)); } });
            Add(0xD2, "RISD3A", 130, (rq, w) => IsdGroup(1, w));
            Add(0xD3, "RISD3B", 130, (rq, w) => IsdGroup(5, w));
            Add(0xD1, "RISI", 20, RISI);
            Add(0xD4, "RISO", 35, IsdList);
            Add(0xD5, "RISC", 35, IsdList);

            Add(0x72, "RDN", 25, RDN);
            Add(0x73, "RDN2", 62, (rq, w) => { w.Write(OK); State.Network[59] = (byte)Device.FormatId; w.Write(State.Network); });
            Add(0x52, "WRN", 2, WRN);
            Add(0x53, "WRN2", 2, WRN2);
            Add(0x9D, "RCNA", 34, (rq, w) => { w.Write(OK); w.Write(Encoding.UTF8.GetBytes(State.ControllerName.PadRight(32, '\0')), 0, 32); });
            Add(0x9C, "WCNA", 2, WCNA);
            Add(0x9B, "AUTH", 10, AUTH);
            Add(0x93, "RPS", 21, RPS);
            Add(0x92, "WPS", 2, WPS);

            Add(0xBA, "RFI", 18, RFI);
            Add(0xBB, "RFD", 70, RFD);
            Add(0xBC, "WFI", 4, WFI);
            Add(0xBD, "WFD", 4, (rq, w) => WritePage(0xBD, rq, w));

            Add(0x27, "FWCompat", 3, FWCompat);
            Add(0x25, "UpdateFW", 7, UpdateFW);
            Add(0xA5, "WriteExtFlashBounds", 2, WriteExtFlashBounds);
            Add(0xA6, "WriteExtFlash", 2, WriteExtFlash);
            Add(0xB7, "CheckExtFlashCRC", 6, CheckExtFlashCRC);
            Add(0xB8, "BackupApp", 6, BackupApp);
            Add(0x2F, "ExitProgramMode", 2, ExitProgramMode);
            Add(0x2E, "ResetMicros", 2, (rq, w) => { rq.ReadByte(); Restart(); w.Write(OK); });
        }

        // ---- identification -------------------------------------------------------------------

        void MDL(BinaryReader rq, BinaryWriter w)
        {
            var d = Device;
            w.Write(OK);
            w.Write(d.ModelCode);
            w.Write((byte)d.ExpansionModules.Count);
            w.Write(d.FirmwarePartNumber);
            w.Write(d.Firmware.Minor);          // read as micro A minor
            w.Write(d.Firmware.Major);          // micro A major
            w.Write(d.Firmware.Build);          // micro A build
            w.Write(d.Boot.Minor);              // micro B minor
            w.Write(d.Boot.Major);              // micro B major
            w.Write(d.Boot.Build);              // micro B build
            WriteMicro(w, d.MicroC);
            WriteMicro(w, d.MicroD);
            w.Write(d.FormatId);
            w.Write(d.MasterId);
            w.Write(d.MinimumFormatId);
            w.Write(d.MaximumFormatId);
            w.Write(d.ProtocolId);
        }

        static void WriteMicro(BinaryWriter w, Ver v)
        {
            w.Write(v.Minor);
            w.Write(v.Major);
            w.Write(v.Build);
        }

        void MDL2(BinaryReader rq, BinaryWriter w)
        {
            var d = Device;
            w.Write(OK);
            w.Write(d.ModelCode);
            w.Write((byte)d.ExpansionModules.Count);
            w.Write(d.FirmwarePartNumber);
            w.Write(d.Firmware.Minor);
            w.Write(d.Firmware.Major);
            w.Write(d.Firmware.Build);
            w.Write(d.Boot.Minor);
            w.Write(d.Boot.Major);
            w.Write(d.Boot.Build);
            WriteMicro(w, d.MicroC);
            WriteMicro(w, d.MicroD);
            w.Write(d.FormatId);
            w.Write(d.MasterId);
            w.Write(d.MinimumFormatId);
            w.Write(d.MaximumFormatId);
            w.Write(d.ProtocolId);
            WriteMicro(w, d.MicroE);
            w.Write((ushort)d.MicroE.Major);
            w.Write((ushort)d.MicroE.Minor);
            w.Write(d.MicroE.Build);
            w.Write((ushort)0);
        }

        void XDL(BinaryReader rq, BinaryWriter w)
        {
            byte index = rq.ReadByte();
            if (index < 1 || index > Device.ExpansionModules.Count)
            {
                w.Write(MODULE_INDEX_INVALID);
                return;
            }
            w.Write(OK);
            w.Write(index);
            w.Write(Device.ExpansionModules[index - 1]);
            w.Write((byte)0);                   // channel 4 port
            w.Write((byte)0);                   // channel 3 port
            w.Write((ushort)10);                // background task call rate
            w.Write(index);                     // DX node address
            w.Write((byte)0);                   // DX node type
            w.Write((ushort)0);                 // channels used
            w.Write((ushort)index);             // serial number, low part
        }

        void RCI(BinaryReader rq, BinaryWriter w)
        {
            w.Write(OK);
            w.Write(Device.ProtocolId);
            w.Write((uint)((State.Configuration != null ? 1 : 0) | (State.Confirmed ? 2 : 0)));
            w.Write(Device.MasterId);
            w.Write(State.Configuration?.FormatId ?? Device.FormatId);
            w.Write((byte)(State.Configuration == null ? 1 : 0));   // bit 0: factory default configuration
        }

        // ---- configuration ---------------------------------------------------------------------

        void RDC(BinaryReader rq, BinaryWriter w)
        {
            var c = State.Configuration;
            w.Write(OK);
            w.Write(c?.Crc ?? 0);
            w.Write((uint)(c?.Data.Length ?? 0));
            w.Write(c?.PageCount ?? (ushort)0);
            w.Write((ushort)PAGE);
            w.Write((byte)(c != null ? 1 : 0));
            w.Write((byte)(State.Confirmed ? 1 : 0));
        }

        void RNC(BinaryReader rq, BinaryWriter w)
        {
            var n = State.Notes;
            w.Write(OK);
            w.Write(n?.Crc ?? 0);
            w.Write((uint)(n?.Data.Length ?? 0));
            w.Write(n?.PageCount ?? (ushort)0);
            w.Write((ushort)PAGE);
        }

        static void ReadPage(Paged area, ushort page, BinaryWriter w)
        {
            if (area == null || page >= area.PageCount)
            {
                w.Write(PAGE_OUT_OF_BOUNDS);
                return;
            }
            int offset = page * PAGE;
            int size = Math.Min(PAGE, area.Data.Length - offset);
            w.Write(OK);
            w.Write(page);
            w.Write((ushort)size);
            w.Write(area.Data, offset, size);
        }

        void CFG(BinaryReader rq, BinaryWriter w)
        {
            byte user = FindUser(rq.ReadBytes(4), rq.ReadByte(), 2);
            if (user == 0)
            {
                w.Write(PASSWORD_INCORRECT);
                w.Write(0u);
                w.Write(State.Mode);
                return;
            }
            State.Mode = DeviceState.MODE_CONFIGURATION;
            State.ConfigUser = user;
            w.Write(OK);
            w.Write(0u);
            w.Write(State.Mode);
        }

        /// <summary>
        /// The user (1-3) whose stored password matches, and who holds the right (0 change network,
        /// 1 view, 2 change configuration); 0 if none. A corporate password is not one the stand-in
        /// stores, so it never matches.
        /// </summary>
        byte FindUser(byte[] password, byte corporate, int right)
        {
            if (corporate != 0)
            {
                return 0;
            }
            for (int u = 0; u < 3; u++)
            {
                if (State.Passwords[u].Any(b => b != 0) && State.Passwords[u].SequenceEqual(password)
                    && (u == 0 || State.UserRights[u - 1][right]))
                {
                    return (byte)(u + 1);
                }
            }
            return 0;
        }

        ushort StartWrite(BinaryReader rq, bool configuration)
        {
            uint crc = rq.ReadUInt32();
            uint size = rq.ReadUInt32();
            ushort pages = rq.ReadUInt16();
            ushort formatId = configuration ? rq.ReadUInt16() : (ushort)0;
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
                return CONFIGURATION_MODE_EXPECTED;
            if (size > MAXIMUM_SIZE)
                return configuration ? CONFIGURATION_TOO_LARGE : NOTES_TOO_LARGE;
            if (pages != (size + PAGE - 1) / PAGE)
                return SIZE_MISMATCH;
            if (configuration && (formatId < Device.MinimumFormatId || formatId > Device.MaximumFormatId))
                return BAD_FORMAT_ID;
            if (configuration)
                _ConfigPending = new Paged { Data = new byte[size], Crc = crc, PageCount = pages, FormatId = formatId };
            else
                _NotesPending = new Paged { Data = new byte[size], Crc = crc, PageCount = pages };
            return OK;
        }

        Paged _ConfigPending, _NotesPending, _FlexPending;
        byte _FlexWriting;

        /// <summary>
        /// WDA, WNT and WFD: one 64-byte page of the pending write. The last page stores the area.
        /// WDA carries the success code as the included code; WNT and WFD answer 24 on the last
        /// page while the device is still processing (asked by CSQ).
        /// </summary>
        void WritePage(byte commandId, BinaryReader rq, BinaryWriter w)
        {
            ushort page = rq.ReadUInt16();
            ushort size = rq.ReadUInt16();
            byte[] data = rq.ReadBytes(PAGE);
            Paged pending = commandId == 0xA0 ? _ConfigPending : commandId == 0xA1 ? _NotesPending : _FlexPending;
            ushort code = OK;
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
                code = CONFIGURATION_MODE_EXPECTED;
            else if (pending == null)
                code = INVALID_SEQUENCE;
            else if (page >= pending.PageCount)
                code = PAGE_OUT_OF_BOUNDS;
            else if (size == 0 || size > PAGE || page * PAGE + size > pending.Data.Length)
                code = SIZE_MISMATCH;
            if (code != OK)
            {
                w.Write(code);
                return;
            }
            Array.Copy(data, 0, pending.Data, page * PAGE, size);
            pending.Received.Add(page);
            bool last = pending.Received.Count == pending.PageCount;
            if (last)
            {
                Commit(commandId, pending);
                State.BusyUntil[commandId] = DateTime.UtcNow.AddMilliseconds(State.CommitMilliseconds);
            }
            w.Write(last && commandId != 0xA0 ? WRITE_COMPLETED : OK);
            w.Write(page);
        }

        void Commit(byte commandId, Paged pending)
        {
            if (commandId == 0xA0)
            {
                State.Configuration = pending;
                State.Confirmed = false;
                DateTime now = DateTime.Now;
                State.ConfigurationDate = now.ToString("yyyy-MM-dd");
                State.ConfigurationTime = now.ToString("HH:mm:ss");
                _ConfigPending = null;
            }
            else if (commandId == 0xA1)
            {
                State.Notes = pending;
                _NotesPending = null;
            }
            else
            {
                State.FlexBlocks[_FlexWriting] = pending;
                _FlexPending = null;
                _FlexWriting = 0;
            }
        }

        void CSQ(BinaryReader rq, BinaryWriter w)
        {
            byte id = rq.ReadByte();
            DateTime until;
            double left = State.BusyUntil.TryGetValue(id, out until) ? (until - DateTime.UtcNow).TotalMilliseconds : 0;
            w.Write(left > 0 ? WRITE_COMPLETED : OK);
            w.Write((uint)Math.Max(0, Math.Ceiling(left)));
        }

        void CFM(BinaryReader rq, BinaryWriter w)
        {
            uint configurationCrc = rq.ReadUInt32();
            uint notesCrc = rq.ReadUInt32();
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
            {
                w.Write(CONFIGURATION_MODE_EXPECTED);
                return;
            }
            if (State.Configuration == null)
            {
                w.Write(INVALID_SEQUENCE);
                return;
            }
            if (configurationCrc != State.Configuration.Crc || (State.Notes != null && notesCrc != State.Notes.Crc))
            {
                w.Write(CRC_MISMATCH);
                return;
            }
            State.Confirmed = true;
            DateTime now = DateTime.Now;
            State.ConfigLog.Add(new ConfigLogRecord
            {
                Date = now.ToString("yyyy-MM-dd"),
                Time = now.ToString("HH:mm:ss"),
                User = State.ConfigUser,
                Name = State.ConfigurationName,
                Crc = configurationCrc
            });
            w.Write(OK);
        }

        /// <summary>
        /// The rule checks the stand-in can make without knowing the configuration's layout: one is
        /// stored, and its format ID is one this device accepts.
        /// </summary>
        void RRC(BinaryReader rq, BinaryWriter w)
        {
            var c = State.Configuration;
            byte error = c == null ? (byte)1 : (c.FormatId < Device.MinimumFormatId || c.FormatId > Device.MaximumFormatId) ? (byte)2 : (byte)0;
            w.Write(OK);
            w.Write((byte)0);                   // region
            w.Write((byte)(error == 2 ? 1 : 0)); // field
            w.Write(error);
            w.Write((byte)0);                   // instance
            w.Write((ushort)0);                 // offset
            var bits = new byte[32];
            bits[0] = error;
            w.Write(bits);
        }

        // ---- logs -------------------------------------------------------------------------------

        static void FaultRecordReply(List<FaultRecord> log, BinaryReader rq, BinaryWriter w)
        {
            ushort index = rq.ReadUInt16();
            if (index >= log.Count)
            {
                w.Write(LOG_INDEX_INVALID);
                return;
            }
            var r = log[index];
            w.Write(OK);
            w.Write(index);
            w.Write(r.FaultNumber);
            w.Write(r.Seconds);
            w.Write(r.InstanceId);
            w.Write(r.ObjectIndex);
            w.Write(r.AdvancedCode);
            w.Write(Text(r.Text, 12));
            w.Write(r.ModuleIndex);
        }

        void DCL(BinaryReader rq, BinaryWriter w)
        {
            ushort index = rq.ReadUInt16();
            if (index >= State.ConfigLog.Count)
            {
                w.Write(LOG_INDEX_INVALID);
                return;
            }
            var r = State.ConfigLog[index];
            w.Write(OK);
            w.Write(index);
            w.Write(Text(r.Date, 12));
            w.Write(Text(r.Time, 8));
            w.Write((byte)(r.User - 1));       // users count from 0 on the wire
            w.Write(Text(r.Name, 20));
            w.Write(r.Crc);
        }

        // ---- live status ------------------------------------------------------------------------

        void UpTime(BinaryWriter w)
        {
            TimeSpan up = DateTime.UtcNow - State.BootTime;
            w.Write((uint)up.TotalSeconds);
            w.Write((uint)up.Milliseconds);
        }

        void DSBE(BinaryWriter w, int arrays)
        {
            w.Write(OK);
            w.Write(State.Mode);
            UpTime(w);
            for (int i = 0; i < 5; i++)
                w.Write(State.BitArrays[i]);
            w.Write(State.StatusBits);
            if (arrays == 6)
                w.Write(State.BitArrays[5]);
        }

        void GSS(BinaryReader rq, BinaryWriter w)
        {
            rq.ReadByte();
            var peers = NetworkPeers();
            w.Write(OK);
            w.Write((byte)Device.MaximumFormatId);
            w.Write((byte)(State.Configuration?.FormatId ?? Device.FormatId));
            w.Write(Device.ModelCode);
            w.Write((byte)0);                   // CID max
            w.Write((byte)0);                   // CID
            w.Write((byte)0);                   // attribute bits
            w.Write(State.Configuration?.Crc ?? 0);
            w.Write((byte)(State.Configuration == null ? 1 : 0));
            w.Write(State.Mode);
            w.Write((byte)(State.LockoutLog.Count > 0 ? State.LockoutLog[0].FaultNumber : 0));
            w.Write((byte)0);                   // advanced code
            w.Write((byte)0);                   // XM card state
            w.Write((byte)0);                   // fieldbus
            w.Write((ushort)0);                 // PLC connections
            w.Write((byte)(State.ProgramMode ? 3 : 1));
            w.Write((byte)peers.Count);
            w.Write((byte)(State.Passwords[0].Any(b => b != 0) ? 1 : 0));
            for (int i = 0; i < 2; i++)
                w.Write(i < peers.Count ? IpBytes(peers[i]) : new byte[4]);
        }

        // ---- ISD ----------------------------------------------------------------------------------

        List<byte> Chain(uint channel)
        {
            List<byte> chain;
            return State.IsdChains.TryGetValue(channel, out chain) ? chain : new List<byte>();
        }

        /// <summary>
        /// Channel info field: 0 count, 1 on/off, 2 fault, 3 marginal, 4 alert, 5 reset,
        /// 6 actuator recognized, 7 series. Devices are on while the controller runs normally.
        /// </summary>
        uint IsdField(uint channel, int field)
        {
            int n = Chain(channel).Count;
            uint all = n >= 32 ? uint.MaxValue : (1u << n) - 1;
            switch (field)
            {
                case 0: return (uint)n;
                case 1: return State.Mode == DeviceState.MODE_NORMAL ? all : 0;
                case 6: return all;
                default: return 0;
            }
        }

        void IsdGroup(uint first, BinaryWriter w)
        {
            w.Write(OK);
            for (int f = 0; f < 8; f++)
                for (uint c = first; c < first + 4; c++)
                    w.Write(IsdField(c, f));
        }

        void RISI(BinaryReader rq, BinaryWriter w)
        {
            uint channel = rq.ReadUInt32();
            uint device = rq.ReadUInt32();
            if (device >= Chain(channel).Count)
            {
                w.Write(ILLEGAL_PARAMETER);
                return;
            }
            w.Write(OK);
            w.Write((byte)0);
            w.Write((byte)(State.Mode == DeviceState.MODE_NORMAL ? 0x60 : 0x00));   // Q1, Q2 on
            w.Write((byte)0);
            w.Write((byte)((device + 1) & 0x1F));                                   // device ID
            w.Write(new byte[14]);
        }

        void IsdList(BinaryReader rq, BinaryWriter w)
        {
            uint channel = rq.ReadUInt32();
            var types = new byte[32];
            Chain(channel).Take(32).ToArray().CopyTo(types, 0);
            w.Write(OK);
            w.Write((byte)channel);
            w.Write(types);
        }

        // ---- network ------------------------------------------------------------------------------

        void RDN(BinaryReader rq, BinaryWriter w)
        {
            var n = State.Network;
            w.Write(OK);
            w.Write(n, 0, 16);                  // addresses, link codes
            w.Write(n[22]);                     // Ethernet enabled
            w.Write(n[30]);                     // quick-set IP
            w.Write(n[23]);                     // DHCP
            w.Write(n, 24, 4);                  // Modbus and EIP flags (the EIP string flag does not fit)
        }

        void WRN(BinaryReader rq, BinaryWriter w)
        {
            byte[] d = rq.ReadBytes(23);
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
            {
                w.Write(CONFIGURATION_MODE_EXPECTED);
                return;
            }
            Array.Copy(d, 0, State.Network, 0, 16);
            Array.Copy(d, 16, State.Network, 22, 7);
            w.Write(OK);
        }

        void WRN2(BinaryReader rq, BinaryWriter w)
        {
            byte[] d = rq.ReadBytes(40);
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
            {
                w.Write(CONFIGURATION_MODE_EXPECTED);
                return;
            }
            Array.Copy(d, 0, State.Network, 0, 33);
            w.Write(OK);
        }

        void WCNA(BinaryReader rq, BinaryWriter w)
        {
            byte[] d = rq.ReadBytes(32);
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
            {
                w.Write(CONFIGURATION_MODE_EXPECTED);
                return;
            }
            State.ControllerName = Encoding.ASCII.GetString(d).TrimEnd('\0');
            w.Write(OK);
        }

        /// <summary>
        /// Network login: the hash is compared with the user slots of flex block 1 (CRC u32, then
        /// three 32-byte password hashes).
        /// </summary>
        void AUTH(BinaryReader rq, BinaryWriter w)
        {
            rq.ReadBytes(4);                    // PIN
            byte[] hash = rq.ReadBytes(32);
            rq.ReadBytes(2);                    // mode, special
            Paged block;
            byte user = 0;
            if (State.FlexBlocks.TryGetValue(1, out block) && block.Data.Length >= 100 && hash.Any(b => b != 0))
            {
                for (int u = 0; u < 3 && user == 0; u++)
                {
                    if (block.Data.Skip(4 + 32 * u).Take(32).SequenceEqual(hash))
                        user = (byte)(u + 1);
                }
            }
            bool[] rights = user == 1 ? new[] { true, true, true } : user > 1 ? State.UserRights[user - 2] : new bool[3];
            w.Write(user == 0 ? PASSWORD_INCORRECT : OK);
            w.Write(user);
            w.Write((byte)(rights[0] ? 1 : 0));
            w.Write((byte)(rights[1] ? 1 : 0));
            w.Write((byte)(rights[2] ? 1 : 0));
            w.Write(0u);
        }

        void RPS(BinaryReader rq, BinaryWriter w)
        {
            if (FindUser(rq.ReadBytes(4), rq.ReadByte(), 2) != 1)
            {
                w.Write(PASSWORD_INCORRECT);
                return;
            }
            w.Write(OK);
            w.Write(State.Passwords[0]);
            w.Write((byte)(State.User1RequirePasswordToView ? 1 : 0));
            for (int u = 1; u < 3; u++)
            {
                w.Write(State.Passwords[u]);
                foreach (bool right in State.UserRights[u - 1])
                    w.Write((byte)(right ? 1 : 0));
            }
        }

        void WPS(BinaryReader rq, BinaryWriter w)
        {
            byte user = FindUser(rq.ReadBytes(4), rq.ReadByte(), 2);
            byte[] d = rq.ReadBytes(19);
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
            {
                w.Write(CONFIGURATION_MODE_EXPECTED);
                return;
            }
            if (user != 1)
            {
                w.Write(PASSWORD_INCORRECT);
                return;
            }
            State.Passwords[0] = d.Take(4).ToArray();
            State.User1RequirePasswordToView = d[4] != 0;
            for (int u = 1; u < 3; u++)
            {
                int at = 5 + (u - 1) * 7;
                State.Passwords[u] = d.Skip(at).Take(4).ToArray();
                State.UserRights[u - 1] = d.Skip(at + 4).Take(3).Select(b => b != 0).ToArray();
            }
            w.Write(OK);
        }

        // ---- flex blocks --------------------------------------------------------------------------

        void RFI(BinaryReader rq, BinaryWriter w)
        {
            byte id = rq.ReadByte();
            byte item = rq.ReadByte();
            Paged block;
            State.FlexBlocks.TryGetValue(id, out block);
            w.Write(OK);
            w.Write(block?.Crc ?? 0);
            w.Write((uint)(block?.Data.Length ?? 0));
            w.Write(block?.PageCount ?? (ushort)0);
            w.Write((ushort)PAGE);
            w.Write(Device.FlexBlocksSupported);
            w.Write(block?.ItemId ?? item);
            w.Write((byte)0);
        }

        void RFD(BinaryReader rq, BinaryWriter w)
        {
            byte id = rq.ReadByte();
            ushort page = rq.ReadUInt16();
            Paged block;
            State.FlexBlocks.TryGetValue(id, out block);
            if (page >= Math.Max(1, (int)(block?.PageCount ?? 0)))
            {
                w.Write(PAGE_OUT_OF_BOUNDS);
                w.Write(page);
                return;
            }
            int offset = page * PAGE;
            int size = block == null ? 0 : Math.Min(PAGE, block.Data.Length - offset);
            w.Write(OK);
            w.Write(page);
            w.Write((ushort)size);
            if (size > 0)
                w.Write(block.Data, offset, size);
        }

        /// <summary>
        /// Starts a flex block write; block ID 0xFF resets the device's flex blocks to flex block 1 alone.
        /// </summary>
        void WFI(BinaryReader rq, BinaryWriter w)
        {
            byte id = rq.ReadByte();
            byte item = rq.ReadByte();
            uint crc = rq.ReadUInt32();
            uint size = rq.ReadUInt32();
            ushort pages = rq.ReadUInt16();
            ushort code = OK;
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
                code = CONFIGURATION_MODE_EXPECTED;
            else if (id == 0xFF)
                State.FlexBlocks = new Dictionary<byte, Paged> { [1] = DeviceState.FlexBlock1() };
            else if (id == 0 || id > Device.FlexBlocksSupported)
                code = ILLEGAL_PARAMETER;
            else if (size == 0 || size > MAXIMUM_SIZE || pages != (size + PAGE - 1) / PAGE)
                code = SIZE_MISMATCH;
            else
            {
                _FlexPending = new Paged { Data = new byte[size], Crc = crc, PageCount = pages, ItemId = item };
                _FlexWriting = id;
            }
            w.Write(code);
            w.Write(Device.FlexBlocksSupported);
        }

        // ---- firmware -------------------------------------------------------------------------------

        /// <summary>
        /// A rule holds when the part number is this device's firmware part number and its version
        /// compares as the operator says (0 &gt;=, 1 &gt;, 2 &lt;=, 3 &lt;, 4 =, 5 !=).
        /// </summary>
        void FWCompat(BinaryReader rq, BinaryWriter w)
        {
            uint partNumber = rq.ReadUInt32();
            int rule = rq.ReadByte() * 256 + rq.ReadByte();
            byte op = rq.ReadByte();
            int have = Device.Firmware.Major * 256 + Device.Firmware.Minor;
            int cmp = have.CompareTo(rule);
            bool[] holds = { cmp >= 0, cmp > 0, cmp <= 0, cmp < 0, cmp == 0, cmp != 0 };
            w.Write(OK);
            w.Write((byte)(partNumber == Device.FirmwarePartNumber && op < holds.Length && holds[op] ? 1 : 0));
        }

        void UpdateFW(BinaryReader rq, BinaryWriter w)
        {
            rq.ReadByte();
            if (State.Mode != DeviceState.MODE_CONFIGURATION)
            {
                w.Write(CONFIGURATION_MODE_EXPECTED);
                return;
            }
            State.ProgramMode = true;
            w.Write(OK);
            w.Write(Device.FirmwarePartNumber);
            w.Write(Device.Firmware.Major);
        }

        void WriteExtFlashBounds(BinaryReader rq, BinaryWriter w)
        {
            uint start = rq.ReadUInt32();
            uint end = rq.ReadUInt32();
            uint crc = rq.ReadUInt32();
            if (!State.ProgramMode)
            {
                w.Write(INVALID_SEQUENCE);
                return;
            }
            if (end < start || end - start >= 16 * 1024 * 1024)
            {
                w.Write(ILLEGAL_PARAMETER);
                return;
            }
            State.FlashStart = start;
            State.FlashEnd = end;
            State.FlashCrc = crc;
            uint sectors = (end - start + SECTOR) / SECTOR;
            State.FlashImage = new byte[sectors * SECTOR];
            w.Write(OK);
        }

        void WriteExtFlash(BinaryReader rq, BinaryWriter w)
        {
            ushort sector = rq.ReadUInt16();
            byte[] data = rq.ReadBytes(SECTOR);
            if (!State.ProgramMode)
            {
                w.Write(INVALID_SEQUENCE);
                return;
            }
            if ((sector + 1) * SECTOR > State.FlashImage.Length || data.Length != SECTOR)
            {
                w.Write(PAGE_OUT_OF_BOUNDS);
                return;
            }
            data.CopyTo(State.FlashImage, sector * SECTOR);
            w.Write(OK);
        }

        void CheckExtFlashCRC(BinaryReader rq, BinaryWriter w)
        {
            byte type = rq.ReadByte();
            if (type == 0)
            {
                w.Write(OK);
                w.Write(Crc32(0, State.BackupImage));
                return;
            }
            uint crc = Crc32(0, State.FlashImage);
            w.Write(crc == State.FlashCrc && State.FlashImage.Length > 0 ? OK : CRC_FAILED);
            w.Write(crc);
        }

        void BackupApp(BinaryReader rq, BinaryWriter w)
        {
            State.BackupImage = (byte[])State.FlashImage.Clone();
            ushort sectors = (ushort)(State.BackupImage.Length / SECTOR);
            w.Write(OK);
            w.Write(sectors);
            w.Write(sectors);
        }

        void ExitProgramMode(BinaryReader rq, BinaryWriter w)
        {
            if (State.ProgramMode && State.FlashImage.Length > 0 && Crc32(0, State.FlashImage) == State.FlashCrc)
            {
                State.FirmwareUpdates++;
            }
            State.ProgramMode = false;
            w.Write(OK);
        }

        /// <summary>
        /// A restart: normal mode, lockouts cleared, configuration and program mode left.
        /// </summary>
        void Restart()
        {
            State.Mode = DeviceState.MODE_NORMAL;
            State.ConfigUser = 0;
            State.ProgramMode = false;
            State.LockoutLog.Clear();
            State.BootTime = DateTime.UtcNow;
        }

        /// <summary>
        /// CRC-32 (IEEE, reflected, as zlib), chained: Crc32(Crc32(0, a), b) == Crc32(0, a + b).
        /// </summary>
        public static uint Crc32(uint crc, byte[] data)
        {
            crc = ~crc;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }

        // ---- helpers --------------------------------------------------------------------------------

        /// <summary>Fixed-width, zero-padded ASCII.</summary>
        static byte[] Text(string s, int width)
        {
            var b = new byte[width];
            Encoding.ASCII.GetBytes(s ?? "", 0, Math.Min(width, (s ?? "").Length), b, 0);
            return b;
        }

        /// <summary>The addresses of the clients connected over TCP or TLS.</summary>
        List<string> NetworkPeers() =>
            _Sessions.Keys.Where(p => !p.StartsWith("serial")).Select(p => p.Split(':')[0]).ToList();

        static byte[] IpBytes(string ip)
        {
            System.Net.IPAddress a;
            return System.Net.IPAddress.TryParse(ip, out a) && a.GetAddressBytes().Length == 4 ? a.GetAddressBytes() : new byte[4];
        }
    }
}
