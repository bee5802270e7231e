/*
 * Edits an IPv4 address as four decimal text fields stored in one byte array. Each field setter
 * cleans up its text before storing it. Any change to a Byte property also raises IPAddress, so
 * views bound to the whole address refresh.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight;
using System.ComponentModel;
using CALVAVO.ViewModel.Command;
using System.Net;
using CALVAVO.Networking;
using CALVAVO.Networking2;

namespace CALVAVO.ViewModel
{
    public class NetworkSettingsIPAddressVM : ViewModelBase
    {
        private readonly byte[] _bytes = new byte[4];

        public NetworkSettingsIPAddressVM()
        {
            // The name prefix "Byte" covers all four field properties, and any of them raises
            // IPAddress.
            this.PropertyChanged += (object s, PropertyChangedEventArgs e)=>
            {
                if (e.PropertyName.StartsWith("Byte"))
                {
                    this.RaisePropertyChanged(() => IPAddress);
                }
            };
        }

        public IPv4Address IPAddress
        {
            // Each assignment may raise its Byte property and, through the handler, IPAddress
            // again; the final raise covers the case where no byte changed.
            set
            {
                Byte0 = value.Byte0.ToString();
                Byte1 = value.Byte1.ToString();
                Byte2 = value.Byte2.ToString();
                Byte3 = value.Byte3.ToString();
                this.RaisePropertyChanged(() => IPAddress);
            }
            get
            {
                return new IPv4Address(_bytes[0],_bytes[1],_bytes[2],_bytes[3]);
            }
        }

        public string Byte0
        {
            get
            {
                return _bytes[0].ToString();
            }
            set
            {
                if (SetByte(value, ref _bytes[0]))
                {
                    this.RaisePropertyChanged(() => Byte0);
                }
            }
        }
        public string Byte1
        {
            get
            {
                return _bytes[1].ToString();
            }
            set
            {
                if (SetByte(value, ref _bytes[1]))
                {
                    this.RaisePropertyChanged(() => Byte1);
                }
            }
        }
        public string Byte2
        {
            get
            {
                return _bytes[2].ToString();
            }
            set
            {
                if (SetByte(value, ref _bytes[2]))
                {
                    this.RaisePropertyChanged(() => Byte2);
                }
            }
        }
        public string Byte3
        {
            get
            {
                return _bytes[3].ToString();
            }
            set
            {
                if (SetByte(value, ref _bytes[3]))
                {
                    this.RaisePropertyChanged(() => Byte3);
                }
            }
        }

        /// <summary>
        /// Returns true only when the cleaned value differs from the stored byte. An empty string
        /// is ignored and keeps the old value.
        /// </summary>
        private bool SetByte(string sVal, ref byte byteVal)
        {
            if (sVal != "")
            {
                // Non-digits, including a minus sign, are dropped, so "1a2" becomes "12" and "-5"
                // becomes "5". Text with no digits becomes 0.
                string digits = new string(sVal.ToCharArray().Where(c => char.IsDigit(c)).ToArray());

                if (digits.Length == 0)
                {
                    digits = "0";
                }

                int input;
                // Digit strings too long for int fail to parse and become 255. Parsed values above
                // 255, such as 300, are also capped at 255.
                if (!int.TryParse(digits, out input))
                {
                    input = 255;
                }
                if (input < 0)
                {
                    input = 0;
                }
                if (input > 255)
                {
                    input = 255;
                }
                byte b = (byte)input;
                if (b != byteVal)
                {
                    byteVal = b;
                    return true;
                }
            }
            return false;
        }


        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                Set(() => IsEnabled, ref _isEnabled, value);
            }
        }


    }
}
