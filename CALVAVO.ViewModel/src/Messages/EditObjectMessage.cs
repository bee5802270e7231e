/*
 * Asks a receiver to edit an object and can carry a callback for it to run afterwards.
 */
using System;

namespace CALVAVO.ViewModel.Messages
{
    public class EditObjectMessage
    {
        private readonly object _editObject;
        private readonly Action _onComplete;
        /// <summary>
        /// With this constructor OnComplete is null, so receivers must check it before invoking.
        /// </summary>
        public EditObjectMessage(object editObject)
        {
            _editObject = editObject;
        }

        public EditObjectMessage(object editObject, Action onComplete)
        {
            _editObject = editObject;
            _onComplete = onComplete;
        }

        public object EditObject
        {
            get { return _editObject; }
        }

        public Action OnComplete { get { return _onComplete; } }
    }
}
