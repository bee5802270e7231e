namespace LORVATIA.Controller
{
    // This class is just here to keep the namespace visible.
    class NameSpaceHolder
    {
    }
}
