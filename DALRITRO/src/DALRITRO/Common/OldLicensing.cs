using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;

namespace DALRITRO.Common
{
    /// <summary>
    /// Store Licensing Class
    /// </summary>
    [Obsolete("LicenseManager should be used, instead")]
    public static class OldLicensing
    {
        #region Public Members

        public const string NewLicenseFileName = "Validation.dat";
        public const string LicenseFileName = "ConsoleValidation.dat";
        public const string OldLicenseArchiveFileName = "ConsoleValidation.archived.dat";

        public const string MBAMReservedTrialID = "TRIAL";
        public const string MBAMReservedTrialKey = "YCGJ-2VN3-LV7V-7UUK";
        public const string MBAEReservedTrialID = "TRIAL";
        public const string MBAEReservedTrialKey = "9NTV-C60D-X6H6-H55W";

        #region Keygen Related

        public static string GetLicenseKeyByID(string id, SCHelper.LicenseTypeEnum type)
        {
            // for MBAM and MBAE, use different character list
            string result = string.Empty;

            switch (type)
            {
                case SCHelper.LicenseTypeEnum.MBAMLicense:
                    result = GetLicenseKeyByID(id, "0123456789ABCDEFGHJKLMNPQRTUVWXY");
                    break;
                case SCHelper.LicenseTypeEnum.MBAELicense:
                    result = GetLicenseKeyByID(id, "ABCDEFGHJKLMNPQRTUVWXY0123456789");
                    break;
            }
            return result;
        }

        private static string GetLicenseKeyByID(string id, string characterList)
        {
            string md5;
            int idx;
            string part;
            StringBuilder key = new StringBuilder();

            md5 = MD5Encryption.MD5Encrypt(id, 32).ToLower(CultureInfo.InvariantCulture); // 32 bits hexadecimal strings
            for (int i = 0; i < md5.Length / 2; i++)
            {
                idx = Convert.ToInt32(md5.Substring(i * 2, 2), 16) % 32;  // from "00"(0) to "FF"(255)
                part = characterList.Substring(idx, 1);

                if (i > 0 && i % 4 == 0)
                {
                    key.Append("-");
                }
                key.Append(part);
            }

            return key.ToString();
        }

        #endregion

        #region Inner Classes and Enums

        private static class SimpleEncrypt
        {
            private const char XOR = 's';

            /// <summary>
            /// Encrypt string
            /// </summary>
            /// <param name="sourceString">string to encrypt</param>
            /// <returns>encrypt string</returns>
            public static string Encrypt(string sourceString)
            {
                char[] charArray = sourceString.ToCharArray();
                var builder = new StringBuilder();
                for (int i = 0; i < charArray.Length; i++)
                {
                    charArray[i] = (char)(charArray[i] ^ XOR);
                    builder.Append(charArray[i]);
                }
                return builder.ToString();
            }

            /// <summary>
            /// Dencrypt string
            /// </summary>
            /// <param name="ciphertext">string to dencrypt</param>
            /// <returns>dencrypt string</returns>
            public static string Dencrypt(string ciphertext)
            {
                char[] charArray = ciphertext.ToCharArray();
                var builder = new StringBuilder();
                for (int i = 0; i < charArray.Length; i++)
                {
                    charArray[i] = (char)(charArray[i] ^ XOR);
                    builder.Append(charArray[i]);
                }
                return builder.ToString();
            }
        }

        /// <summary>
        /// Store LicenseKey Class for Licensing, Expiration and Upgrade
        /// </summary>
        [Serializable]
        public class LicenseKey : ISerializable
        {
            #region Properties

            public string License { get; set; }

            public DateTime RegisterDate { get; set; }

            public DateTime LastAccessDate { get; set; }

            public Guid UUID { get; set; }

            public bool isInUsing { get; set; }

            /// <summary>
            /// Default Constructor
            /// </summary>
            public LicenseKey()
            {

            }

            #endregion

            #region Methods

            public bool IsValid()
            {
                bool isValid = false;
                if (License != null)
                {
                    string[] licenseArray = License.Split("-".ToCharArray());
                    if (licenseArray.Length == 5)
                    {
                        isValid = (MD5Encryption.MD5Encrypt(licenseArray[0] + licenseArray[1] + licenseArray[2] + licenseArray[3]) == licenseArray[4]);
                    }
                }

                return isValid;
            }

            /// <summary>
            /// check whether the license key is issued for MBAM
            /// </summary>
            /// <returns>true if is MBAM Key</returns>
            public bool IsMbamLicense()
            {
                return License != null && License.StartsWith("0", StringComparison.OrdinalIgnoreCase);
            }

            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("lic", SimpleEncrypt.Encrypt(License));
                info.AddValue("reg", RegisterDate);
                info.AddValue("acc", LastAccessDate);
                info.AddValue("id", UUID);
                info.AddValue("used", isInUsing);
            }

            public LicenseKey(SerializationInfo info, StreamingContext context)
            {
                License = SimpleEncrypt.Dencrypt(info.GetString("lic"));
                RegisterDate = info.GetDateTime("reg");
                LastAccessDate = info.GetDateTime("acc");
                if (info.MemberCount > 3)
                {
                    UUID = (Guid)info.GetValue("id", typeof(Guid));
                }
                isInUsing = true;
                if (info.MemberCount > 4)
                {
                    isInUsing = info.GetBoolean("used");
                }
            }

            /// <summary>
            /// From file to create LicenseKeys
            /// </summary>
            /// <param name="filePath">License file path</param>
            /// <returns>LicenseKeys</returns>
            public static List<LicenseKey> FromFile(string filePath)
            {
                if (File.Exists(filePath))
                {
                    return ParseObjectHelper.BinaryDeserializeObjectFromFile<List<LicenseKey>>(filePath, new OldLicensingDeserializationBinder());
                }
                else
                {
                    return new List<LicenseKey>();
                }
            }

            /// <summary>
            /// From Installation to create LicenseKeys
            /// </summary>
            /// <param name="installPath">Install Path</param>
            /// <returns>LicenseKeys</returns>
            public static List<LicenseKey> FromInstallation(string installPath)
            {
                return FromFile(Path.Combine(installPath, LicenseFileName));
            }

            #endregion
        }

        /// <summary>
        /// Store Licenses Class for Licensing, Expiration and Upgrade
        /// This class was originally to address the case of Per-Monitor licensing: license key for MBAM, for Source Code License Key of MBAM.
        /// later changes introduce license for MBAE - license key for MBAM and MBAE(2010).
        /// after a while, we realized that it's two independent - MBAM and MBAE, license file shipped when user purchased, or the trial license file. so we also need to give MBAM or MBAE license 
        /// separately. This class needs re-design to address this new requirement - we might need MBAM key or MBAE key or both. 
        /// </summary>
        [Serializable]
        public class LicensePair : ISerializable
        {
            #region Properties       
            public SCHelper.LicenseTypeEnum LicenseType { get; set; }

            public string ID { get; set; }

            public string Key { get; set; }

            public DateTime RegisterDate { get; set; }

            public DateTime LastAccessDate { get; set; }

            public Guid UUID { get; set; }

            public int MaxUsersNumber { get; set; }

            public int ExpirationDays { get; set; }

            public bool IsTrialLicense
            {
                get
                {
                    var isTrail = false;
                    switch (LicenseType)
                    {
                        case SCHelper.LicenseTypeEnum.MBAMLicense:
                            isTrail = HasIdAndKey(MBAMReservedTrialID, MBAMReservedTrialKey);
                            break;
                        case SCHelper.LicenseTypeEnum.MBAELicense:
                            isTrail = HasIdAndKey(MBAEReservedTrialID, MBAEReservedTrialKey);
                            break;
                    }

                    return isTrail;
                }
            }

            public bool isInUsing { get; set; }

            /// <summary>
            /// Default Constructor
            /// </summary>
            public LicensePair()
            {
            }

            #endregion

            #region Methods
            public void GetObjectData(SerializationInfo info, StreamingContext context)
            {
                info.AddValue("typ", (int)LicenseType);
                info.AddValue("lic", SimpleEncrypt.Encrypt(string.Format("{0}|{1}", ID, Key)));
                info.AddValue("reg", RegisterDate);
                info.AddValue("acc", LastAccessDate);
                info.AddValue("id", UUID);
                info.AddValue("used", isInUsing);
                info.AddValue("mau", MaxUsersNumber);
                info.AddValue("exd", ExpirationDays);
            }

            public LicensePair(SerializationInfo info, StreamingContext context)
            {
                LicenseType = (SCHelper.LicenseTypeEnum)info.GetInt32("typ");
                var licAndKey = SimpleEncrypt.Dencrypt(info.GetString("lic"));
                // Search reversely since ID could include '|' as well
                int idx = licAndKey.LastIndexOf("|");
                ID = licAndKey.Substring(0, idx);
                Key = licAndKey.Substring(idx + 1);
                RegisterDate = info.GetDateTime("reg");
                LastAccessDate = info.GetDateTime("acc");
                UUID = (Guid)info.GetValue("id", typeof(Guid));
                isInUsing = info.GetBoolean("used");
                if (info.MemberCount > 7)
                {
                    MaxUsersNumber = info.GetInt32("mau");
                    ExpirationDays = info.GetInt32("exd");
                }
            }

            /// <summary>
            /// From file to create LicensePairs
            /// </summary>
            /// <param name="licenseFile"></param>
            /// <returns>LicensePairs</returns>
            public static List<LicensePair> FromFile(string licenseFile)
            {
                if (File.Exists(licenseFile))
                {
                    var fi = new FileInfo(licenseFile);
                    if (fi.Length == 0)
                        return new List<LicensePair>();
                    return ParseObjectHelper.BinaryDeserializeObjectFromFile<List<LicensePair>>(licenseFile, new OldLicensingDeserializationBinder());
                }
                else
                {
                    return new List<LicensePair>();
                }
            }

            /// <summary>
            /// From Installation to create LicensePairs
            /// </summary>
            /// <param name="installPath">Install Path</param>
            /// <returns>LicensePairs</returns>
            public static List<LicensePair> FromInstall(string installPath)
            {
                return FromFile(Path.Combine(installPath, OldLicensing.NewLicenseFileName));
            }

            public static void Save(List<LicensePair> licenses, string installDir)
            {
                var licenseFile = Path.Combine(installDir, NewLicenseFileName);
                ParseObjectHelper.BinarySerializeObjectToFile(licenses, licenseFile);
            }

            /// <summary>
            /// From LicenseKey to create LicensePair
            /// </summary>
            /// <param name="licenseKey">LicenseKey</param>
            /// <param name="type">LicenseTypeEnum</param>
            /// <returns>LicensePair</returns>
            public static LicensePair FromLicenseKey(LicenseKey licenseKey, SCHelper.LicenseTypeEnum type)
            {
                string[] licenseArray = licenseKey.License.Split("-".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (licenseArray.Length != 5)
                {
                    return null;
                }

                // check whether users# and expiration days are valid integers
                int usersNumber = 0;
                if (!int.TryParse(licenseArray[1], out usersNumber))
                {
                    return null;
                }
                int expirationDays = 0;
                if (!int.TryParse(licenseArray[2], out expirationDays))
                {
                    return null;
                }
                // get original ID
                string id = HexCode.UnHex(licenseArray[3]);
                // get license key by ID
                string key = GetLicenseKeyByID(id, type);

                return new LicensePair
                {
                    LicenseType = type,
                    ID = id,
                    Key = key,
                    MaxUsersNumber = usersNumber,
                    ExpirationDays = expirationDays,
                    RegisterDate = licenseKey.RegisterDate,
                    LastAccessDate = licenseKey.LastAccessDate,
                    UUID = licenseKey.UUID,
                    isInUsing = licenseKey.isInUsing
                };
            }

            private bool HasIdAndKey(string expectedId, string expectedKey)
            {
                    return string.Equals(ID, expectedId, StringComparison.InvariantCultureIgnoreCase) &&
                        string.Equals(Key, expectedKey, StringComparison.InvariantCultureIgnoreCase);
            }

          
            #endregion
        }

        /// <summary>
        /// Store License Class for Licensing, Expiration and Upgrade
        /// </summary>
        [Serializable]
        public class LicenseInfo
        {
            public const float AllowedClientExceedRatio = 0.05f;
            #region Properties

            public TypeEnum LicenseType { get; set; }

            public LicenseStatusEnum LicenseStatus { get; set; }

            public LicenseStatusEnum MBAELicenseStatus { get; set; }

            public int DesignUserNumber { get; set; }

            public int ActualUserNumber { get; set; }

            public int MBAMClientNumber { get; set; }

            public int MBAEClientNumber { get; set; }

            public string Customer { get; set; }

            public string MBAECustomer { get; set; }

            public DateTime ExpirationDate { get; set; }

            public DateTime MBAEExpirationDate { get; set; }

            public int RemainDays { get; set; }

            public int MBAERemainDays { get; set; }

            public int DesignThresholdDays { get; set; }

            public string License { get; set; }

            public string MBAELicense { get; set; }

            public LicenseInfo()
            {

            }
            #endregion
        }

        /// <summary>
        /// Key Info
        /// </summary>
        [Serializable]
        public class LicenseKeyInfo
        {
            public TypeEnum LicenseType { get; set; }

            public string MBAMID { get; set; }

            public string MBAEID { get; set; }

            public string MBAMKey { get; set; }

            public string MBAEKey { get; set; }

            public int MBAMClientCount { get; set; }

            public int MBAEClientCount { get; set; }

            public int MBAMLicenseTimeLeft { get; set; }

            public int MBAELicenseTimeLeft { get; set; }

            public bool IsMBAMTrialLicenseUsed { get; set; }

            public bool IsMBAETrialLicenseUsed { get; set; }

            public LicenseKeyInfo()
            {

            }
        }

        #endregion

        public class LicenseKeyList
        {
            private static volatile LicenseKeyList instance;
            private static object syncRoot = new Object();
            private DateTime getLicenseInfoDate;
            private string _installPath;
            private List<LicenseKey> _licenseCollection;
            private LicenseInfo _cacheLicenseInfo;
            private bool needGetLicenseInfo = true;

            private LicenseKeyList()
            {
                MbamClientCount = 0;
                MbaeClientCount = 0;
                ClientCount = 0;
            }

            public string InstallPath
            {
                get { return _installPath; }
                set
                {
                    _installPath = value;
                    needGetLicenseInfo = true;
                }
            }

            public int MbamClientCount { get; set; }

            public int MbaeClientCount { get; set; }

            public int ClientCount { get; set; }

            private List<LicenseKey> LicenseCollection
            {
                get
                {
                    ReadLicenseFileIfNeeded();
                    return _licenseCollection;
                }
            }

            private LicenseInfo CacheLicenseInfo
            {
                get
                {
                    ReadLicenseFileIfNeeded();
                    return _cacheLicenseInfo;
                }
            }

            private void ReadLicenseFile()
            {
                string licenseFile = Path.Combine(InstallPath, LicenseFileName);

                if (File.Exists(licenseFile))
                {
                    var fi = new FileInfo(licenseFile);
                    if (fi.Length == 0)
                        _licenseCollection = new List<LicenseKey>();
                    else
                        _licenseCollection = ParseObjectHelper.BinaryDeserializeObjectFromFile<List<LicenseKey>>(licenseFile, new OldLicensingDeserializationBinder());
                }
                else
                {
                    _licenseCollection = new List<LicenseKey>();
                }

                _cacheLicenseInfo = GetInternalLicenseInfo();
            }

            /// <summary>
            /// Dependant: InstallPath
            /// Sets: LicenseCollection, CacheLicenseInfo
            /// </summary>
            private void ReadLicenseFileIfNeeded()
            {
                if (needGetLicenseInfo || _licenseCollection == null || _cacheLicenseInfo == null)
                {
                    ReadLicenseFile();
                }
            }

            public static LicenseKeyList Instance
            {
                get
                {
                    // singleton with double-checked locking pattern
                    if (instance == null)
                    {
                        lock (syncRoot)
                        {
                            if (instance == null)
                            {
                                instance = new LicenseKeyList();
                            }
                        }
                    }

                    return instance;
                }
            }

            /// <summary>
            /// Exists
            /// </summary>
            /// <param name="license">License</param>
            /// <param name="key">LicenseKey</param>
            /// <returns>True if exists, false if not</returns>
            public bool Exists(string license, out LicenseKey key)
            {
                foreach (LicenseKey k in LicenseCollection)
                {
                    if (k.License == license)
                    {
                        key = k;
                        return true;
                    }
                }
                key = null;
                return false;
            }

            /// <summary>
            /// Exists
            /// </summary>
            /// <returns>True if exists, false if not</returns>
            public bool Exists(string license)
            {
                LicenseKey key;
                return Exists(license, out key);
            }

            /// <summary>
            /// Validate
            /// </summary>
            public bool ValidateLicense(string key)
            {
                string[] licenseArray = key.Split("-".ToCharArray());
                if (licenseArray.Length != 5)
                {
                    return false;
                }
                return (MD5Encryption.MD5Encrypt(licenseArray[0] + licenseArray[1] + licenseArray[2] + licenseArray[3]) == licenseArray[4]);
            }

            /// <summary>
            /// Validate
            /// </summary>
            /// <returns>true if valid, else false</returns>
            public bool ValidateLicense(LicenseInfo license)
            {
                bool mbamLicenseIsValid = false;
                bool mbaeLicenseIsValid = false;

                if (!string.IsNullOrEmpty(license.License))
                {
                    string key = license.License;
                    if (!key.StartsWith("0"))
                    {
                        return false;
                    }
                    mbamLicenseIsValid = ValidateLicense(key);
                }

                if (!string.IsNullOrEmpty(license.MBAELicense))
                {
                    string key = license.MBAELicense;
                    if (!key.StartsWith("1"))
                    {
                        return false;
                    }
                    mbaeLicenseIsValid = ValidateLicense(key);
                }

                return mbamLicenseIsValid || mbaeLicenseIsValid;
            }

            /// <summary>
            /// Detect whether license information is invalid because of the client number exceed or the license has expired
            /// </summary>
            /// <param name="license">License</param>
            /// <returns>true if client number exceed or license expired</returns>
            private bool DetectLicenseInvalid(LicenseKey license)
            {
                List<LicenseKey> keyList = new List<LicenseKey>();
                keyList.Add(license);

                var licenseInfo = GetLicenseInfo(keyList);
                if (licenseInfo.LicenseType == TypeEnum.MBAM)
                {
                    return licenseInfo.LicenseStatus != LicenseStatusEnum.OK &&
                        licenseInfo.LicenseStatus != LicenseStatusEnum.UserExceed;
                }
                else if (licenseInfo.LicenseType == TypeEnum.MBAE)
                {
                    return licenseInfo.MBAELicenseStatus != LicenseStatusEnum.OK &&
                        licenseInfo.MBAELicenseStatus != LicenseStatusEnum.UserExceed;
                }
                else
                {
                    return false;
                }

            }

            private void PrepareSetLicense(string newKeyValue, string oldKeyValue, List<LicenseKey> keyList)
            {
                LicenseKey key;

                bool isEmptyKeyValue = string.IsNullOrEmpty(newKeyValue);

                if (isEmptyKeyValue)
                {
                    if (string.IsNullOrEmpty(oldKeyValue))
                    {
                        return;
                    }
                    newKeyValue = oldKeyValue;
                }

                bool isExists = Exists(newKeyValue, out key);
                if (!isExists)
                {
                    keyList.Add(new LicenseKey
                    {
                        License = newKeyValue,
                        RegisterDate = System.DateTime.Today,
                        LastAccessDate = System.DateTime.Today,
                        UUID = Guid.NewGuid(),
                        isInUsing = true
                    });
                }
                else
                {
                    if (!isEmptyKeyValue)
                    {
                        // check whether license is invalid (client number exceeded or license expired)
                        if (DetectLicenseInvalid(key))
                        {
                            throw new InvalidLicenseException(key.License);
                        }
                    }

                    if (DateTime.Today > key.LastAccessDate)
                    {
                        key.LastAccessDate = DateTime.Today;
                    }
                    key.isInUsing = true;
                    keyList.Add(key);
                }
            }

            public LicenseInfo SetLicense(LicenseInfo license)
            {
                List<LicenseKey> keyList = new List<LicenseKey>();

                // Get oldly used license key values
                LicenseInfo oldLicnese = GetInternalLicenseInfo();

                // prepare to set license value
                PrepareSetLicense(license.License, oldLicnese.License, keyList);
                PrepareSetLicense(license.MBAELicense, oldLicnese.MBAELicense, keyList);

                getLicenseInfoDate = System.DateTime.Today;

                if (keyList.Count > 0)
                {
                    // ensure the key file can be accessed then execute SetLicense operation
                    foreach (LicenseKey key in keyList)
                    {
                        LicenseCollection.Remove(key);
                    }
                    LicenseCollection.AddRange(keyList);
                    for (int i = 0; i < (LicenseCollection.Count - keyList.Count); i++)
                    {
                        LicenseCollection[i].isInUsing = false;
                    }

                    _cacheLicenseInfo = GetLicenseInfo(keyList);

                    // save License to file
                    SaveLicense();
                    return CacheLicenseInfo;
                }
                else
                {
                    LicenseInfo license2 = new LicenseInfo
                    {
                        LicenseStatus = LicenseStatusEnum.NoAuthorized,
                        MBAELicenseStatus = LicenseStatusEnum.NoAuthorized,
                        DesignThresholdDays = 30
                    };
                    LicenseInfo license3 = license2;
                    license3.RemainDays = license3.MBAERemainDays = -license3.DesignThresholdDays - 1;

                    // no availabe license
                    return license2;
                }
            }

            public LicenseInfo RemoveLicense(string licenseKey)
            {
                foreach (LicenseKey key in LicenseCollection)
                {
                    if (key.License.Equals(licenseKey, StringComparison.OrdinalIgnoreCase))
                    {
                        key.isInUsing = false;
                    }
                }
                needGetLicenseInfo = true;

                // save License to file
                SaveLicense();

                return GetInternalLicenseInfo();
            }

            /// <summary>
            /// Force refresh license info
            /// </summary>
            public void RefreshLicenseInfo()
            {
                needGetLicenseInfo = true;
            }

            /// <summary>
            /// Set license key's client identifier
            /// </summary>
            public void SetCurrentLicenseKeyUUID(Guid uuid, string license)
            {
                if (LicenseCollection != null && LicenseCollection.Count > 0)
                {
                    LicenseCollection.Find(it => it.License == license).UUID = uuid;
                    SaveLicense();
                }
            }

            public LicenseInfo GetCacheLicenseInfo()
            {
                // Get again everyday
                if (System.DateTime.Today != getLicenseInfoDate || needGetLicenseInfo)
                {
                    _cacheLicenseInfo = GetInternalLicenseInfo();
                    needGetLicenseInfo = false;
                }

                CacheLicenseInfo.MBAMClientNumber = MbamClientCount;
                CacheLicenseInfo.MBAEClientNumber = MbaeClientCount;

                return CacheLicenseInfo;
            }

            private LicenseInfo GetInternalLicenseInfo()
            {
                List<LicenseKey> keyList = GetInUsingLicenseKeys();

                if (keyList.Count == 0)
                {
                    LicenseInfo license = new LicenseInfo
                    {
                        LicenseStatus = LicenseStatusEnum.NoAuthorized,
                        MBAELicenseStatus = LicenseStatusEnum.NoAuthorized,
                        DesignThresholdDays = 30
                    };
                    LicenseInfo licenseInfo = license;
                    licenseInfo.RemainDays = licenseInfo.MBAERemainDays = -licenseInfo.DesignThresholdDays - 1;

                    return license;
                }
                else
                {
                    return GetLicenseInfo(keyList);
                }
            }

            /// <summary>
            /// Get in using License Keys
            /// </summary>
            /// <returns>License Keys</returns>
            /// keep the new one, and one with different prefix to newly added one
            public List<LicenseKey> GetInUsingLicenseKeys()
            {
                List<LicenseKey> keyList = new List<LicenseKey>();

                if (LicenseCollection != null && LicenseCollection.Count > 0)
                {
                    LicenseKey license = LicenseCollection[LicenseCollection.Count - 1];
                    if (license.isInUsing)
                    {
                        keyList.Add(license);
                    }
                    if (LicenseCollection.Count > 1)
                    {
                        LicenseKey preLicense = LicenseCollection[LicenseCollection.Count - 2];
                        if (preLicense.isInUsing && license.License.Substring(0, 2) != preLicense.License.Substring(0, 2))
                        {
                            keyList.Insert(0, preLicense);
                        }
                    }

                    getLicenseInfoDate = System.DateTime.Today;
                }
                return keyList;
            }

            private LicenseInfo GetLicenseInfo(List<LicenseKey> keyList)
            {
                LicenseInfo licenseInfo = new LicenseInfo();
                licenseInfo.ActualUserNumber = ClientCount;
                licenseInfo.LicenseStatus = LicenseStatusEnum.NoAuthorized;
                licenseInfo.MBAELicenseStatus = LicenseStatusEnum.NoAuthorized;
                licenseInfo.DesignUserNumber = 0;
                licenseInfo.Customer = "";
                licenseInfo.MBAECustomer = "";
                licenseInfo.ExpirationDate = System.DateTime.MinValue;
                licenseInfo.MBAEExpirationDate = System.DateTime.MinValue;
                licenseInfo.RemainDays = Int32.MinValue;
                licenseInfo.MBAERemainDays = Int32.MinValue;
                licenseInfo.DesignThresholdDays = 30;
                licenseInfo.License = string.Empty;
                licenseInfo.MBAELicense = string.Empty;

                var isAccessDateUpdated = false;
                foreach (LicenseKey key in keyList)
                {
                    if (key != null && !string.IsNullOrEmpty(key.License))
                    {
                        // Mbam License
                        if ((key.License.StartsWith("0")))
                        {
                            if (DateTime.Today > key.LastAccessDate)
                            {
                                key.LastAccessDate = DateTime.Today;
                                isAccessDateUpdated = true;
                            }
                            licenseInfo.LicenseType = TypeEnum.MBAM;

                            string[] licenseArray = key.License.Split("-".ToCharArray());

                            if (licenseArray.Length != 5)
                            {
                                return licenseInfo;
                            }
                            licenseInfo.License = key.License;

                            int usersNumber = 0;
                            if (Int32.TryParse(licenseArray[1], out usersNumber))
                            {
                                licenseInfo.DesignUserNumber = usersNumber;
                            }

                            int expirationDays = 0;
                            if (Int32.TryParse(licenseArray[2], out expirationDays))
                            {
                                licenseInfo = DealWithMBAMLicense(licenseInfo, key, expirationDays);
                            }

                            if (licenseInfo.LicenseStatus == LicenseStatusEnum.NoAuthorized)
                            {
                                licenseInfo.LicenseStatus = LicenseStatusEnum.OK;
                            }

                            licenseInfo.Customer = HexCode.UnHex(licenseArray[3]);
                        }

                        // MBAE License
                        if ((key.License.StartsWith("1")))
                        {
                            if (DateTime.Today > key.LastAccessDate)
                            {
                                key.LastAccessDate = DateTime.Today;
                                isAccessDateUpdated = true;
                            }
                            licenseInfo.LicenseType = TypeEnum.MBAE;

                            string[] licenseArray = key.License.Split("-".ToCharArray());

                            if (licenseArray.Length != 5)
                            {
                                return licenseInfo;
                            }
                            licenseInfo.MBAELicense = key.License;

                            int usersNumber = 0;
                            if (Int32.TryParse(licenseArray[1], out usersNumber))
                            {
                                licenseInfo.DesignUserNumber = usersNumber;
                            }

                            int expirationDays = 0;
                            if (Int32.TryParse(licenseArray[2], out expirationDays))
                            {
                                licenseInfo = DealWithMBAELicense(licenseInfo, key, expirationDays);
                            }

                            if (licenseInfo.MBAELicenseStatus == LicenseStatusEnum.NoAuthorized)
                            {
                                licenseInfo.MBAELicenseStatus = LicenseStatusEnum.OK;
                            }

                            licenseInfo.MBAECustomer = HexCode.UnHex(licenseArray[3]);
                        }
                    }
                } // end for loop

                if (!string.IsNullOrEmpty(licenseInfo.License) && !string.IsNullOrEmpty(licenseInfo.MBAELicense))
                {
                    licenseInfo.LicenseType = TypeEnum.Both;
                }

                if (isAccessDateUpdated)
                {
                    SaveLicense();
                }

                return licenseInfo;
            }

            private LicenseInfo DealWithMBAMLicense(LicenseInfo lic, LicenseKey key, int expirationDays)
            {
                if (expirationDays > 0)
                {
                    lic.ExpirationDate = key.RegisterDate.AddDays(expirationDays);
                    lic.RemainDays = expirationDays - (key.LastAccessDate - key.RegisterDate).Days;

                    if (lic.ExpirationDate < System.DateTime.Today || key.LastAccessDate > lic.ExpirationDate
                        || key.LastAccessDate > System.DateTime.Today)
                    {
                        if (key.LastAccessDate > System.DateTime.Today)
                        {
                            lic.RemainDays = -lic.DesignThresholdDays - 1;
                        }
                        if ((lic.LicenseStatus & LicenseStatusEnum.UserExceed) == LicenseStatusEnum.UserExceed)
                        {
                            lic.LicenseStatus = lic.LicenseStatus | LicenseStatusEnum.IsExpired;
                        }
                        else
                        {
                            lic.LicenseStatus = LicenseStatusEnum.IsExpired;
                        }
                    }

                }
                else
                {
                    lic.ExpirationDate = System.DateTime.MaxValue;
                    lic.RemainDays = Int32.MaxValue;
                }

                return lic;
            }

            private LicenseInfo DealWithMBAELicense(LicenseInfo lic, LicenseKey key, int expirationDays)
            {
                if (expirationDays > 0)
                {
                    lic.MBAEExpirationDate = key.RegisterDate.AddDays(expirationDays);
                    lic.MBAERemainDays = expirationDays - (key.LastAccessDate - key.RegisterDate).Days;

                    if (lic.MBAEExpirationDate < System.DateTime.Today || key.LastAccessDate > lic.MBAEExpirationDate
                        || key.LastAccessDate > System.DateTime.Today)
                    {
                        if (key.LastAccessDate > System.DateTime.Today)
                        {
                            lic.MBAERemainDays = -lic.DesignThresholdDays - 1;
                        }
                        if ((lic.MBAELicenseStatus & LicenseStatusEnum.UserExceed) == LicenseStatusEnum.UserExceed)
                        {
                            lic.MBAELicenseStatus = lic.MBAELicenseStatus | LicenseStatusEnum.IsExpired;
                        }
                        else
                        {
                            lic.MBAELicenseStatus = LicenseStatusEnum.IsExpired;
                        }
                    }

                }
                else
                {
                    lic.MBAEExpirationDate = System.DateTime.MaxValue;
                    lic.MBAERemainDays = Int32.MaxValue;
                }

                return lic;
            }

            private void SaveLicense()
            {
                Action<List<LicenseKey>> action = delegate(List<LicenseKey> list)
                {
                    string licenseFile = Path.Combine(InstallPath, LicenseFileName);
                    ParseObjectHelper.BinarySerializeObjectToFile(list, licenseFile);
                };
                action.BeginInvoke(LicenseCollection, null, null);  // async, prevent Executing the operation exception
            }
        }

        public class InvalidLicenseException : Exception
        {
            public string License { get; private set; }

            public InvalidLicenseException(string license)
            {
                License = license;
            }
        }

        public class OldLicensingDeserializationBinder : SerializationBinder
        {
            private static readonly System.Text.RegularExpressions.Regex _genericType = new System.Text.RegularExpressions.Regex(@"^(?'genericType'[^\[\]`\s]+?)`\d+$", System.Text.RegularExpressions.RegexOptions.CultureInvariant);
            private static readonly System.Text.RegularExpressions.Regex _genericArgs = new System.Text.RegularExpressions.Regex(@"^(?'genericType'[^\[\]`\s]+?)`\d+\[(?:\[(?'assemblyQualifiedName'(?'typeFullName'[^\],]+?), [^\]]+?)\],?)+\]$",
                System.Text.RegularExpressions.RegexOptions.CultureInvariant);

            private static readonly HashSet<Type> _allowedTypes = new HashSet<Type>
            {
                typeof(List<LicenseKey>),
                typeof(List<LicensePair>),
                typeof(LicenseKey),
                typeof(LicensePair),
                typeof(LicenseKey[]),
                typeof(LicensePair[]),
                typeof(Guid)
            };

            private readonly Dictionary<string, Type> _typeMappings;

            private const string GROUP_GENERIC_TYPE = "genericType";
            private const string GROUP_AQN = "assemblyQualifiedName";
            private const string GROUP_TFN = "typeFullName";

            public OldLicensingDeserializationBinder()
            {
                _typeMappings = new Dictionary<string, Type>();
                _typeMappings["SC.Common.SCHelper.LicensePair"] = typeof(LicensePair);
                _typeMappings["SC.Common.SCHelper.LicenseKey"] = typeof(LicenseKey);
                _typeMappings["SC.Common.OldLicensing+LicensePair"] = typeof(LicensePair);
                _typeMappings["System.Guid"] = typeof(Guid);
            }

            private string MapGenericArgs(string typeName)
            {
                System.Text.RegularExpressions.Match match = _genericArgs.Match(typeName);
                if (match.Success)
                {
                    // Map all nested generic parameter types
                    System.Text.StringBuilder typeNameBuilder = new System.Text.StringBuilder(typeName.Length);
                    for (int i = 0; i < match.Groups[GROUP_AQN].Captures.Count; i++)
                    {
                        // Write string between AQNs
                        System.Text.RegularExpressions.Capture aqnCapture = match.Groups[GROUP_AQN].Captures[i];
                        if (i == 0)
                        {
                            // Write generic type name
                            typeNameBuilder.Append(typeName.Substring(0, aqnCapture.Index));
                        }
                        else
                        {
                            // Prepend AQN with preceding comma and write out
                            int startIndex = match.Groups[GROUP_AQN].Captures[i - 1].Index + match.Groups[GROUP_AQN].Captures[i - 1].Length;
                            typeNameBuilder.Append(typeName.Substring(startIndex, aqnCapture.Index - startIndex));
                        }

                        System.Text.RegularExpressions.Capture tfnCapture = match.Groups[GROUP_TFN].Captures[i];

                        // Map parameterized type via dictionary
                        if (_typeMappings.ContainsKey(tfnCapture.Value))
                            typeNameBuilder.Append(_typeMappings[tfnCapture.Value].AssemblyQualifiedName);
                        else
                        {
                            // Just write original AQN
                            typeNameBuilder.Append(aqnCapture.Value);

                            System.Diagnostics.Trace.WriteLine(string.Format("Unmapped TFN: {0}", tfnCapture.Value));
                        }
                    }

                    // Write remaining string after last AQN
                    int lastCaptureIndex = match.Groups[GROUP_AQN].Captures.Count - 1;
                    typeNameBuilder.Append(typeName.Substring(match.Groups[GROUP_AQN].Captures[lastCaptureIndex].Index +
                        match.Groups[GROUP_AQN].Captures[lastCaptureIndex].Length));

                    // Set type name to mapping-ready one
                    typeName = typeNameBuilder.ToString();
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Unmapped type name: {0}", typeName));
                }

                return typeName;
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                Type typeToDeserialize;

                if (_typeMappings.ContainsKey(typeName))
                {
                    typeToDeserialize = _typeMappings[typeName];
                }
                else
                {
                    // Handle situations where we have generic type arguments
                    // All generic type parameters are mapped
                    typeName = MapGenericArgs(typeName);

                    typeToDeserialize = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName));
                }

                if (typeToDeserialize == null)
                {
                    typeToDeserialize = FindAllowedType(typeName);
                }

                if (typeToDeserialize == null || !_allowedTypes.Contains(typeToDeserialize))
                {
                    throw new SerializationException(string.Format("Unexpected type in license file: {0}", typeName));
                }

                return typeToDeserialize;
            }

            private static Type FindAllowedType(string typeName)
            {
                foreach (Type allowedType in _allowedTypes)
                {
                    if (allowedType.FullName == typeName)
                        return allowedType;
                }
                return null;
            }
        }

        #region Flags

        [Flags]
        public enum LicenseStatusEnum : int
        {
            OK = 0x1,
            NoAuthorized = 0x2,
            UserExceed = 0x4,
            IsExpired = 0x8
        }

        [Flags]
        public enum TypeEnum : int
        {
            MBAE = 0x1,
            MBAM = 0x2,
            Both = 0x4,
            NoLicense = 0x8
        }

        #endregion

        #endregion
    }
}
