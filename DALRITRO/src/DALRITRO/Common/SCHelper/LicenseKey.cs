/*
 * Holds a license string with its registration and last-access dates, an id and an in-use flag,
 * and controls its own serialization. GetObjectData writes five named entries and passes the
 * license through SimpleEncrypt.Encrypt. The serialization constructor reads the entries back and
 * undoes the license with Dencrypt, so both sides must use the same key char. Entries after the
 * first three are read only when the stream holds enough of them.
 */
using System;
using System.Runtime.Serialization;

namespace DALRITRO.Common.SCHelper
{
    [Serializable]
    public class LicenseKey : ISerializable
    {
        private string _license;
        private DateTime _regDate;
        private DateTime _accDate;
        private Guid _uuid;
        private bool _isUsing;

        public string License
        {
            get { return _license; }
            set { _license = value; }
        }

        public DateTime RegisterDate
        {
            get { return _regDate; }
            set { _regDate = value; }
        }

        public DateTime LastAccessDate
        {
            get { return _accDate; }
            set { _accDate = value; }
        }
        public Guid UUID
        {
            get { return _uuid; }
            set { _uuid = value; }

        }
        public bool isInUsing
        {
            get { return _isUsing; }
            set { _isUsing = value; }
        }

        public LicenseKey()
        {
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
            // Presence is judged by entry count, not by name: with three entries UUID stays
            // Guid.Empty, and a fourth entry is taken to be "id".
            if (info.MemberCount > 3)
                UUID = (Guid)info.GetValue("id", typeof(Guid));
            //如果上次没有设置过使用状态，则暂时设定为使用，在 AccessLicense 中解析之后设为默认值
            isInUsing = true;
            if (info.MemberCount > 4)
                isInUsing = info.GetBoolean("used");
        }
    }
}
