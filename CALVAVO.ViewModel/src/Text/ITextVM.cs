using System.Globalization;

namespace CALVAVO.ViewModel.Text
{
    /// <summary>
    /// A text that can be shown in any culture; command labels hold it.
    /// </summary>
    public interface ITextVM
    {
        string Translate( CultureInfo culture );
    }

    public abstract partial class TextVM : ITextVM
    {
    }
}
