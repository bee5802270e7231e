using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CALVAVO.Model;
using CALVAVO.Model.Property;

namespace CALVAVO.ViewModel.Dialogs.EditProperties
{
    /// <summary>
    /// Row that edits the devices of an ISD chain: one SensorVM per device, in chain order.
    /// </summary>
    public class EditPropertyISDChannelVM : EditPropertyVM<ISDChannel>
    {
        /// <summary>
        /// Device type names in IsdNodeType order, so a list position is the enum value.
        /// </summary>
        public static readonly string[] TypeArray = Enum.GetNames(typeof(IsdNodeType));

        private readonly ObservableCollection<SensorVM> _sensorList = new ObservableCollection<SensorVM>();

        public EditPropertyISDChannelVM(EditPropertiesVM parent, ISDChannel property)
            : base(parent, property)
        {
            int index = 1;
            foreach (ISDSensor sensor in property.Sensors)
            {
                _sensorList.Add(new SensorVM(this, index++, sensor.Name, sensor.Type));
            }
            if (_sensorList.Count == 0)
            {
                _sensorList.Add(new SensorVM(this, 1));
                SyncSensors();
            }
        }

        public ISDChannel IsdProperty
        {
            get { return _property; }
        }

        public ObservableCollection<SensorVM> SensorList
        {
            get { return _sensorList; }
        }

        /// <summary>
        /// Set after a device is added or removed: the chain is rebuilt from the rows, so the
        /// model keeps the rows' order.
        /// </summary>
        public int Count
        {
            get { return _property.Count; }
            set
            {
                SyncSensors();
                RaisePropertyChanged(() => Count);
            }
        }

        private void SyncSensors()
        {
            _property.UpdateSensors(_sensorList.Select(s => new ISDSensor(s.Name, s.Type2)).ToList());
        }
    }
}
