using System;
using System.ComponentModel;
using System.Threading;
using CALVAVO.Common;
using CALVAVO.Common.WeakEvents;
using Xunit;

namespace DALRITRO.Tests
{
	public class WeakEventsTests
	{
		[Fact]
		public void WeakSubscriptionDoesNotKeepItsTargetAlive()
		{
			var source = new Source();
			WeakReference target = null;
			// Creating the listener on another thread leaves no local on this stack holding it.
			var thread = new Thread(() =>
			{
				var listener = new Listener();
				source.PropertyChangedWeakSubscribe(listener, (t, s, e) => t.Count++);
				source.Raise();
				Assert.Equal(1, listener.Count);
				target = new WeakReference(listener);
			});
			thread.Start();
			thread.Join();

			// The second collection reclaims anything a finalizer kept alive.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			GC.Collect();
			Assert.False(target.IsAlive);
			// Raising after the target is gone removes the dead handler from the source.
			source.Raise();
			Assert.Null(source.Handlers);
		}

		[Fact]
		public void SubscriptionStopsWhenItsScopeIsDisposed()
		{
			var source = new Source();
			var listener = new Listener();
			var byName = new EventInfo<Source, EventHandler<EventArgs>>();
			var byLambdas = new EventInfo<Source, EventHandler<EventArgs>>((s, h) => s.Updated += h, (s, h) => s.Updated -= h);
			var scopes = new[]
			{
				source.PropertyChangedWeakSubscribe(listener, (t, s, e) => t.Count++),
				byName.WeakSubscribe(source, listener, (t, s, e) => t.Count++),
				byLambdas.WeakSubscribe(source, listener, (t, s, e) => t.Count++),
			};
			// Raise fires both events, so each of the three subscriptions counts once.
			source.Raise();
			Assert.Equal(3, listener.Count);

			foreach (var scope in scopes)
			{
				scope.Dispose();
				// A second Dispose must do nothing.
				scope.Dispose();
			}
			source.Raise();
			Assert.Equal(3, listener.Count);
		}

		[Fact]
		public void ChangeManagerReportsCompletionOnceTheLastHandleIsDisposed()
		{
			var manager = new ChangeManager();
			ChangesCompletedEventArgs completed = null;
			var completions = 0;
			manager.ChangesCompleted += (s, e) => { completions++; completed = e; };
			var context = new object();

			var outer = manager.CreateChangeHandle();
			using (manager.CreateChangeHandle(context))
			{
			}
			Assert.Equal(0, completions);
			outer.Dispose();
			// Completion fires once, when the last open handle closes; disposing again adds
			// nothing.
			outer.Dispose();
			Assert.Equal(1, completions);
			// Items arrive in creation order, the outer handle's null context first.
			Assert.Equal(new[] { null, context }, Array.ConvertAll(completed.ChangeItems, i => i.Context));

			// A handle opened after completion starts a new batch holding only its own item.
			manager.CreateChangeHandle().Dispose();
			Assert.Equal(2, completions);
			Assert.Single(completed.ChangeItems);
		}

		private class Listener
		{
			public int Count;
		}

		private class Source : INotifyPropertyChanged
		{
			public event PropertyChangedEventHandler PropertyChanged;

			public event EventHandler<EventArgs> Updated;

			public Delegate Handlers
			{
				get { return PropertyChanged; }
			}

			public void Raise()
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("X"));
				Updated?.Invoke(this, EventArgs.Empty);
			}
		}
	}
}
