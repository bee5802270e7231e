/*
 * Models an ISD channel as an ordered list of ISDSensor entries plus an index, a stored count and
 * three flags; ISDSensor holds a name and a node type. A channel is built either with a given
 * number of default sensors or from an existing list whose sensors are copied one by one, and
 * CreateCopy uses the second route. SetValue replaces every field at once and is the only place
 * here that raises PropertyChanged, while the individual setters and UpdateSensors change state
 * without notifying. Autoconfig drives the other two flags: clearing it also clears ReversedOrder
 * and PowerupAckRequired.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;

namespace CALVAVO.Model.Property
{
    public class ISDChannel : Base, INotifyPropertyChanged
    {
        private int _index;

        private int _count;

        private bool _Autoconfig;

        private bool _ReversedOrder;

        private bool _PowerupAckRequired;

        private List<ISDSensor> _sensors = new List<ISDSensor>();

        /// <summary>
        /// Creates count default sensors, each named "Device" with type DOOR_SWITCH; all three
        /// flags start false.
        /// </summary>
        public ISDChannel(int index, int count)
            : base(PropertyType.ISD_CHANNEL)
        {
            _index = index;
            _count = count;
            _Autoconfig = false;
            _ReversedOrder = false;
            _PowerupAckRequired = false;
            for (var i = 0; i < count; i++)
            {
                _sensors.Add(new ISDSensor());
            }
        }

        /// <summary>
        /// Public entry for a full copy: chains to the private constructor, which validates and
        /// copies the list, then sets the power-up flag that constructor does not take.
        /// </summary>
        public ISDChannel(int index, int count, List<ISDSensor> sensorlist, bool autoconfig, bool resersedorder, bool powerupack) : this(index, count, sensorlist, autoconfig, resersedorder)
        {
            _PowerupAckRequired = powerupack;
        }

        /// <summary>
        /// Throws when the list is null or its length differs from count. Each sensor is re-created
        /// from its name and type, so the channel never shares sensor instances with the caller's
        /// list.
        /// </summary>
        private ISDChannel(int index, int count, List<ISDSensor> sensorlist, bool autoconfig = true, bool resersedorder = true)
            : base(PropertyType.ISD_CHANNEL)
        {
            if (sensorlist == null)
            {
                throw new ArgumentNullException("sensorlist");
            }
            if (sensorlist.Count != count)
            {
                throw new ArgumentOutOfRangeException("sensorlist");
            }
            _index = index;
            _count = count;
            _Autoconfig = autoconfig;
            _ReversedOrder = resersedorder;
            foreach (var s in sensorlist)
            {
                _sensors.Add(new ISDSensor(s.Name, s.Type));
            }
        }

        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// The getter reports the real list length, while the setter compares against the stored
        /// _count. Raising the count appends default sensors and lowering it removes from the end:
        /// with _count 3, setting 5 adds two sensors, and setting 1 removes indices 2 then 1.
        /// </summary>
        public int Count
        {
            get { return _sensors.Count; }
            set
            {
                if (_count < value)
                {
                    for (var i = _count; i < value; i++)
                    {
                        _sensors.Add(new ISDSensor());
                    }
                    _count = value;
                }
                else if (_count > value)
                {
                    // Walks down from the last index so each RemoveAt leaves the remaining lower
                    // indices in place.
                    for (var i = _count - 1; i >= value; i--)
                    {
                        _sensors.RemoveAt(i);
                    }
                    _count = value;
                }
            }
        }

        /// <summary>
        /// Turning Autoconfig off forces ReversedOrder and PowerupAckRequired to false; turning it
        /// on forces ReversedOrder to true and leaves PowerupAckRequired as it was.
        /// </summary>
        public bool Autoconfig
        {
            get { return _Autoconfig; }
            set
            {
                _Autoconfig = value;
                _ReversedOrder = _Autoconfig;
                _PowerupAckRequired = _Autoconfig ? _PowerupAckRequired : false;
            }
        }

        public bool ReversedOrder
        {
            get { return _ReversedOrder; }
            set { _ReversedOrder = value; }
        }

        public bool PowerupAckRequired
        {
            get { return _PowerupAckRequired; }
            set { _PowerupAckRequired = value; }
        }

        /// <summary>
        /// Returns the live list, so changes made through it bypass _count and send no
        /// notification.
        /// </summary>
        public List<ISDSensor> Sensors
        {
            get { return _sensors; }
        }

        public void ClearSensor()
        {
            _sensors.Clear();
            _count = 0;
        }

        /// <summary>
        /// Unlike SetValue, stores the caller's sensor instances themselves rather than copies, so
        /// later edits to those objects show up in this channel.
        /// </summary>
        public void UpdateSensors(List<ISDSensor> sensorlist)
        {
            _count = sensorlist.Count;
            _sensors.Clear();
            _sensors.AddRange(sensorlist);
        }

        /// <summary>
        /// Keeps the current index and takes the count from the list, so the count check in the
        /// full overload passes for any non-null list.
        /// </summary>
        public void SetValue(List<ISDSensor> sensorlist, bool autoconfig, bool reversedorder, bool powerupack)
        {
            SetValue(_index, sensorlist.Count, sensorlist, autoconfig, reversedorder, powerupack);
        }

        public void SetValue(int index, int count, List<ISDSensor> sensorlist, bool autoconfig, bool reversedorder, bool powerupack)
        {
            if (sensorlist == null)
            {
                throw new ArgumentNullException("sensorlist");
            }
            if (sensorlist.Count != count)
            {
                throw new ArgumentNullException("sensorlist");
            }
            if (_index != index)
            {
                _index = index;
            }
            if (_count != count)
            {
                _count = count;
            }
            _Autoconfig = autoconfig;
            _ReversedOrder = reversedorder;
            _PowerupAckRequired = powerupack;
            // List Equals is reference equality, so the sensors are rebuilt as copies unless the
            // very list instance already stored is passed in.
            if (!_sensors.Equals(sensorlist))
            {
                _sensors.Clear();
                foreach (var s in sensorlist)
                {
                    _sensors.Add(new ISDSensor(s.Name, s.Type));
                }
            }
            // All six names are raised together, whether or not each value actually changed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Index"));
                PropertyChanged(this, new PropertyChangedEventArgs("Count"));
                PropertyChanged(this, new PropertyChangedEventArgs("Sensors"));
                PropertyChanged(this, new PropertyChangedEventArgs("Autoconfig"));
                PropertyChanged(this, new PropertyChangedEventArgs("ReversedOrder"));
                PropertyChanged(this, new PropertyChangedEventArgs("PowerupAckRequired"));
            }
        }

        /// <summary>
        /// Compares index, count and the three flags, then each sensor pair by position on name and
        /// type; the first difference returns false.
        /// </summary>
        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is ISDChannel))
            {
                return false;
            }
            ISDChannel other = (ISDChannel)Other;
            if (other.Index != _index)
            {
                return false;
            }
            if (other.Count != _count)
            {
                return false;
            }
            if (other.Autoconfig != _Autoconfig)
            {
                return false;
            }
            if (other.ReversedOrder != _ReversedOrder)
            {
                return false;
            }
            if (other._PowerupAckRequired != _PowerupAckRequired)
            {
                return false;
            }
            if (_sensors != null && other.Sensors != null)
            {
                for (var i = 0; i < _sensors.Count; i++)
                {
                    if (!(_sensors[i].DoesValueMatch(other.Sensors[i])))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Goes through the six-argument constructor, so the copy gets new sensor objects and
        /// carries all three flags.
        /// </summary>
        public override Base CreateCopy()
        {
            return new ISDChannel(_index, _count, _sensors, _Autoconfig, _ReversedOrder, _PowerupAckRequired);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class ISDSensor : Base, INotifyPropertyChanged
    {
        private string _name;

        private IsdNodeType _type;

        /// <summary>
        /// Default sensor: name "Device" and type DOOR_SWITCH, the same pair the channel uses when
        /// it grows.
        /// </summary>
        public ISDSensor() : base(PropertyType.ISD_SENSOR)
        {
            _name = "Device";
            _type = IsdNodeType.DOOR_SWITCH;
        }

        public ISDSensor(string name, IsdNodeType type) : base(PropertyType.ISD_SENSOR)
        {
            _name = name;
            _type = type;
        }

        public ISDSensor(string name, string typestr) : base(PropertyType.ISD_SENSOR)
        {
            _name = name;
            _type = GetIsdTypeByString(typestr);
        }

        /// <summary>
        /// Maps an exact, case-sensitive type name to IsdNodeType; any other text, including null,
        /// falls back to DOOR_SWITCH, so "e_stop" yields DOOR_SWITCH.
        /// </summary>
        public static IsdNodeType GetIsdTypeByString(string typeString)
        {
            switch (typeString)
            {
                case "DOOR_SWITCH":
                    return IsdNodeType.DOOR_SWITCH;
                case "E_STOP":
                    return IsdNodeType.E_STOP;
                case "CONNECTION_BOX":
                    return IsdNodeType.CONNECTION_BOX;
                default:
                    return IsdNodeType.DOOR_SWITCH;
            }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public IsdNodeType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Matches on name and type only, and accepts any ISDSensor instance, including a derived
        /// one.
        /// </summary>
        public override bool DoesValueMatch(Base Other)
        {
            if (!(Other is ISDSensor))
            {
                return false;
            }
            var other = Other as ISDSensor;
            return _name == other._name && _type == other._type;
        }

        public override Base CreateCopy()
        {
            return new ISDSensor(_name, _type);
        }

        /// <summary>
        /// Unlike DoesValueMatch, requires the exact same runtime type before comparing name and
        /// type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !this.GetType().Equals(obj.GetType()))
            {
                return false;
            }
            var other = (ISDSensor)obj;
            return other.Name == _name && other.Type == _type;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
