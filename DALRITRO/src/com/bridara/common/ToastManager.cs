/*
 * Abstract receiver of shown toasts; subclasses decide how push_back queues and displays them.
 */
namespace com.bridara.common
{
    public abstract class ToastManager
    {
        public abstract void push_back(Toast toast);
    }
}
