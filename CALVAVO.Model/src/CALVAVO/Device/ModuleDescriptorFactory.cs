/*
 * Keeps a fixed, process-wide table of 29 module descriptors and finds one by its numeric byte ID.
 * The static constructor fills the list once, before the class is first used. After that,
 * LookupDescriptor only reads the list, scanning it in insertion order and returning the first
 * descriptor whose NumericID equals the requested byte.
 */
using System.Collections.Generic;

namespace CALVAVO.Device
{
    /// <summary>
    /// Has no instance members, so callers use only the static LookupDescriptor; creating an
    /// instance gives access to nothing extra.
    /// </summary>
    public class ModuleDescriptorFactory
    {
        /// <summary>
        /// Filled only by the static constructor and never added to or removed from afterwards. The
        /// list is private, so callers reach it only through LookupDescriptor.
        /// </summary>
        private static readonly List<ModuleDescriptor> _ModuleDescriptors;

        /// <summary>
        /// The runtime runs this once per application domain, before the first call to
        /// LookupDescriptor, so every lookup sees the complete table. Each entry pairs a byte ID
        /// with a ModuleType, a display string, and three flags. Every entry passes true as the
        /// last flag.
        /// </summary>
        static ModuleDescriptorFactory()
        {
            _ModuleDescriptors = new List<ModuleDescriptor>();

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)1,        ModuleType.XS26SI,      "SCx-B-26-2T-8", false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)2,        ModuleType.XS26SI_D,    "SCx-B-26-2T-7", false, true,  true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)3,        ModuleType.XS26SI_E,    "SCx-B-26-2T-6", true,  false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)4,        ModuleType.XS26SI_DE,   "SCx-B-26-2T-5", true,  true,  true));

            // Listed before ID 5, so list order differs from ID order. Lookup compares IDs and
            // does not depend on position. Its string matches the entry for ID 4; that causes no
            // clash, because lookup never uses the string.
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)29,       ModuleType.XS26SI_DEI,  "SCx-B-26-2T-5", true,  true,  true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)5,        ModuleType.XS26SI_P,    "CALVAVO-2p",      false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)6,        ModuleType.XS26SI_DP,   "CALVAVO-2dp",     false, true,  true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)7,        ModuleType.SC26SI,      "SC26-2",       false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)8,        ModuleType.SC26SI_D,    "SC26-2d",      false, true,  true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)9,        ModuleType.SC26SI_E,    "SC26-2e",      true,  false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)10,       ModuleType.SC26SI_DE,   "SC26-2de",     true,  true,  true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)11,       ModuleType.SC26SI_P,    "SC26-2p",      false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)12,       ModuleType.SC26SI_DP,   "SC26-2dp",     false, true,  true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)13,       ModuleType.SC26SI_R,    "SC26-2r",      false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)14,       ModuleType.SC26SI_RD,   "SC26-2rd",     false, true,  true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)15,       ModuleType.SC26SI_RE,   "SC26-2re",     true, false,  true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)16,       ModuleType.SC26SI_RED,  "SC26-2red",    true, true,  true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)17,       ModuleType.SC26SI_RP,   "SC26-2rp",     false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)18,       ModuleType.SC26SI_RDP,  "SC26-2rdp",    false, true,  true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)19,       ModuleType.XS8NSI,      "XS8ni",        false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)20,       ModuleType.XS8SI,       "XS8si",        false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)21,       ModuleType.XS16SI,      "SCx-I-16",     false, false, true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)22,       ModuleType.XS2SSO,      "XS2so",        false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)23,       ModuleType.XS1RSO,      "XS1ro",        false, false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)24,       ModuleType.XS2RSO,      "SCx-O-2R",     false, false, true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)25,       ModuleType.XS4SSO,      "SCx-O-4T",     false, false, true));

            _ModuleDescriptors.Add(new ModuleDescriptor((byte)26,       ModuleType.SC26SI_EVM,  "SC26-2evm",    true,  false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)27,       ModuleType.SC10_2ROE,   "SCR P-10-6R-4",true,  false, true));
            _ModuleDescriptors.Add(new ModuleDescriptor((byte)28,       ModuleType.SC10_2RO,    "SC10-2ro",     false, false, true));
        }
        
        /// <summary>
        /// Does a linear scan of the whole list, which is cheap at 29 entries.
        /// </summary>
        public static ModuleDescriptor LookupDescriptor(byte numericID)
        {
            foreach(ModuleDescriptor descriptor in _ModuleDescriptors)
            {
                // Returns the first match. If two entries ever shared a NumericID, the one added
                // earlier in the static constructor would always win.
                if (descriptor.NumericID == numericID)
                    return descriptor;
            }

            // Reached for any byte with no entry, for example 0 or 30, after all 29 entries are
            // checked. Callers must handle null.
            return null;
        }
        
    }
}
