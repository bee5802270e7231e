using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace CALVAVO.Common.WPF.Printing
{
    /// <summary>
    /// The attached PageBreak property marks elements whose top, bottom or both edges are good
    /// places to end a printed page.
    /// </summary>
    public static class PagingProperties
    {
        public static readonly DependencyProperty PageBreakProperty =
            DependencyProperty.RegisterAttached("PageBreak", typeof(PageBreak?), typeof(PagingProperties), new FrameworkPropertyMetadata(null));

        public static PageBreak? GetPageBreak(DependencyObject element)
        {
            return (PageBreak?)element.GetValue(PageBreakProperty);
        }

        public static void SetPageBreak(DependencyObject element, PageBreak? value)
        {
            element.SetValue(PageBreakProperty, value);
        }

        /// <summary>
        /// The heights, relative to root's top and in ascending order without repeats, of the
        /// marked edges of root's visual descendants.
        /// </summary>
        public static IEnumerable<double> GetVerticalPageBreakLocations(FrameworkElement root)
        {
            var locations = new List<double>();
            var pending = new Stack<DependencyObject>();
            pending.Push(root);
            while (pending.Count > 0)
            {
                var node = pending.Pop();
                for (var i = 0; i < VisualTreeHelper.GetChildrenCount(node); i++)
                {
                    pending.Push(VisualTreeHelper.GetChild(node, i));
                }
                var element = node as FrameworkElement;
                var pageBreak = element == null ? null : GetPageBreak(element);
                if (pageBreak == null)
                {
                    continue;
                }
                var top = element.TranslatePoint(new Point(0, 0), root).Y;
                if (pageBreak != PageBreak.Bottom)
                {
                    locations.Add(top);
                }
                if (pageBreak != PageBreak.Top)
                {
                    locations.Add(top + element.ActualHeight);
                }
            }
            return locations.Distinct().OrderBy(l => l);
        }
    }
}
