using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using CALVAVO.Common.Collections;
using Xunit;

namespace DALRITRO.Tests
{
	public class CollectionsTests
	{
		[Fact]
		public void OneBulkChangeRaisesOneBulkEvent()
		{
			var source = new BulkObservableCollection<int> { 1 };
			var events = new List<NotifyCollectionChangedEventArgs>();
			var readOnly = source.AsReadOnly();
			// AsReadOnly returns one cached wrapper, so handlers attached to it stay attached.
			Assert.Same(readOnly, source.AsReadOnly());
			// The sender is the read-only wrapper, not the source.
			readOnly.CollectionChangedBulk += (s, e) => { Assert.Same(readOnly, s); events.Add(e); };

			source.AddRange(new[] { 2, 3, 4 });
			Assert.Single(events);
			Assert.Equal(new[] { 2, 3, 4 }, events[0].NewItems.Cast<int>());
			Assert.Equal(new[] { 1, 2, 3, 4 }, readOnly);

			source.RemoveRange(source.Where(i => i % 2 == 0));
			Assert.Equal(2, events.Count);
			Assert.Equal(new[] { 2, 4 }, events[1].OldItems.Cast<int>());

			// Only the difference is reported: from {1, 3} to {3, 5}, 5 is new, 1 is old, 3 is
			// untouched, all in one event.
			source.CopyFrom(new[] { 3, 5 });
			Assert.Equal(new[] { 5 }, events[2].NewItems.Cast<int>());
			Assert.Equal(new[] { 1 }, events[2].OldItems.Cast<int>());

			source.Clear();
			Assert.Equal(4, events.Count);
			Assert.Equal(new[] { 3, 5 }, events[3].OldItems.Cast<int>());

			// Copying empty onto empty raises nothing.
			source.CopyFrom(new int[0]);
			Assert.Equal(4, events.Count);
		}

		[Fact]
		public void FilteredAndTransformedViewsFollowTheirSource()
		{
			var threshold = 2;
			var source = new BulkObservableCollection<int> { 1, 2, 3 };
			// The filter reads threshold when it runs, so changing it has no effect until
			// ReapplyFilter.
			var filtered = source.CreateFilteredCopy(i => i > threshold);
			var transformed = filtered.CreateTransform(i => new Box(i));
			var first = transformed[0];
			Assert.Equal(new[] { 3 }, transformed.Select(b => b.Value));

			// 0 fails the filter, so only 4 reaches the transform.
			source.AddRange(new[] { 4, 0 });
			Assert.Equal(new[] { 3, 4 }, transformed.Select(b => b.Value));
			// Existing transformed items are kept, not rebuilt.
			Assert.Same(first, transformed[0]);

			threshold = 0;
			Assert.Equal(2, filtered.Count);
			filtered.ReapplyFilter();
			Assert.Equal(new[] { 1, 2, 3, 4 }, filtered);
			Assert.Equal(new[] { 1, 2, 3, 4 }, transformed.Select(b => b.Value));

			source.Remove(3);
			Assert.DoesNotContain(first, transformed);

			// After Dispose the transform stops following; the filtered view still does, {1, 2, 4}
			// plus 9 gives 4.
			transformed.Dispose();
			source.Add(9);
			Assert.Equal(4, filtered.Count);
			Assert.Equal(3, transformed.Count);
		}

		[Fact]
		public void OnPropertyChangedFilterAndUnionFollowItemsAndSources()
		{
			var item = new Box(1);
			var source = new BulkObservableCollection<Box> { item };
			// The predicate is re-run when an item raises PropertyChanged.
			var large = source.CreateFilteredCopyOnPropertyChanged(b => b.Value > 5);
			Assert.Empty(large);
			item.Value = 7;
			Assert.Same(item, Assert.Single(large));

			var other = new BulkObservableCollection<Box> { new Box(2) };
			var union = new UnionBulkObservableCollection<Box>(large, other);
			// Union lists the sources in the order given.
			Assert.Equal(new[] { 7, 2 }, union.Select(b => b.Value));
			item.Value = 0;
			other.Add(new Box(3));
			Assert.Equal(new[] { 2, 3 }, union.Select(b => b.Value));
		}

		private class Box : INotifyPropertyChanged
		{
			private int _value;

			public Box(int value)
			{
				_value = value;
			}

			public event PropertyChangedEventHandler PropertyChanged;

			public int Value
			{
				get { return _value; }
				set { _value = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value")); }
			}
		}
	}
}
