/*
 * Exposes a RequestClose event that an implementer raises to ask to be closed.
 */
using System;

namespace CALVAVO.ViewModel
{
    public interface IRequestClose
    {
        event EventHandler RequestClose;
    }
}
