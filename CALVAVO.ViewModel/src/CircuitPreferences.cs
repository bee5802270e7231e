/*
 * Keeps a preferred circuit type for each element type, reached only through messages on a shared
 * messenger and never through a direct reference. The static SetPreference and GetPreference send
 * private message objects. The handlers registered by a constructed instance write them into the
 * dictionary or read them back out. A get message carries its answer back in its own mutable
 * property. An instance must be registered on the same messenger before these calls have any
 * effect.
 */
namespace CALVAVO.ViewModel
{
    using GalaSoft.MvvmLight.Messaging;
    using System;
    using System.Collections.Generic;
    using CALVAVO.Model;

    public class CircuitPreferences
    {
        public readonly IMessenger _messenger;
        public readonly Dictionary<ElementType, CircuitType> _dic;
        /// <summary>
        /// Request and reply in one object: the handler fills CircuitType during Send, and the
        /// sender reads it after Send returns.
        /// </summary>
        private class GetPreferenceMessage
        {
            public GetPreferenceMessage(ElementType elementType)
            {
                this.ElementType = elementType;
                this.CircuitType = null;
            }
            public ElementType ElementType { get; private set; }
            public CircuitType? CircuitType { get; set; }
        }
        private class SetPreferenceMessage
        {
            public SetPreferenceMessage(ElementType elementType, CircuitType circuitType)
            {
                this.ElementType = elementType;
                this.CircuitType = circuitType;
            }
            public CircuitType CircuitType { get; private set; }
            public ElementType ElementType { get; private set; }
        }
        public static void SetPreference(IMessenger messenger, ElementType elementType, CircuitType circuitType)
        {
            var message = new SetPreferenceMessage(elementType, circuitType);
            messenger.Send<SetPreferenceMessage>(message);
        }
        /// <summary>
        /// Returns null when no preference is stored for the element type. It also returns null
        /// when no CircuitPreferences is registered on this messenger, because then the message is
        /// never handled.
        /// </summary>
        public static CircuitType? GetPreference(IMessenger messenger, ElementType elementType)
        {
            var message = new GetPreferenceMessage(elementType);
            messenger.Send<GetPreferenceMessage>(message);
            return message.CircuitType;
        }

        public CircuitPreferences(IMessenger messenger)
        {
            if (messenger == null) {
                throw new ArgumentNullException("messenger");
            }

            this._messenger = messenger;
            this._dic = new Dictionary<ElementType, CircuitType>();

            // Both message types are private nested classes, so only this class's static helpers
            // can send what these handlers receive.
            this._messenger.Register<GetPreferenceMessage>(this, this.HandleGetPreference);
            this._messenger.Register<SetPreferenceMessage>(this, this.HandleSetPreference);
        }

        private void HandleGetPreference(GetPreferenceMessage message)
        {
            if (this._dic.ContainsKey(message.ElementType)) {
                message.CircuitType = this._dic[message.ElementType];
            } else {
                message.CircuitType = null;
            }
        }
        private void HandleSetPreference(SetPreferenceMessage message)
        {
            // The indexer assignment replaces an earlier preference for the same element type and
            // does not throw on a repeat.
            this._dic[message.ElementType] = message.CircuitType;
        }

        /// <summary>
        /// After clearing, GetPreference returns null for every element type until new preferences
        /// are set.
        /// </summary>
        public void ResetPreferences()
        {
            this._dic.Clear();
        }
    }
}
