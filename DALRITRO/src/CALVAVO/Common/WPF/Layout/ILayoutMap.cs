/*
 * Pairs a settable surface element with a collection of framework elements.
 */
using System.Collections.Generic;
using System.Windows;

namespace CALVAVO.Common.WPF.Layout
{
    public interface ILayoutMap
    {
        FrameworkElement Surface { get; set; }
        ICollection<FrameworkElement> Elements { get; }
    }
}
