// Stand-in for UniRx.Triggers.ObservableUpdateTrigger: a stream that fires once each frame from Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
	public class ObservableUpdateTrigger : MonoBehaviour
	{
		readonly UpdateSubject subject = new UpdateSubject();

		void Update()
		{
			subject.Next();
		}

		void OnDestroy()
		{
			// The stream ends with its component.
			subject.Complete();
		}

		public IObservable<Unit> UpdateAsObservable()
		{
			return subject;
		}

		sealed class UpdateSubject : IObservable<Unit>
		{
			readonly List<IObserver<Unit>> observers = new List<IObserver<Unit>>();
			bool completed;

			public IDisposable Subscribe(IObserver<Unit> observer)
			{
				if (completed)
				{
					observer.OnCompleted();
					return new Subscription(this, null);
				}
				observers.Add(observer);
				return new Subscription(this, observer);
			}

			public void Next()
			{
				// A copy, so an observer may unsubscribe or destroy the trigger while called.
				foreach (var observer in observers.ToArray())
				{
					if (observers.Contains(observer))
					{
						observer.OnNext(Unit.Default);
					}
				}
			}

			public void Complete()
			{
				if (completed)
				{
					return;
				}
				completed = true;
				var list = observers.ToArray();
				observers.Clear();
				foreach (var observer in list)
				{
					observer.OnCompleted();
				}
			}

			sealed class Subscription : IDisposable
			{
				UpdateSubject owner;
				IObserver<Unit> observer;

				public Subscription(UpdateSubject owner, IObserver<Unit> observer)
				{
					this.owner = owner;
					this.observer = observer;
				}

				public void Dispose()
				{
					if (owner != null && observer != null)
					{
						owner.observers.Remove(observer);
					}
					owner = null;
					observer = null;
				}
			}
		}
	}
}
