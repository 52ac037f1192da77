// Stand-in for UniRx's Observable operators: Where and Subscribe over System.IObservable.
using System;

namespace UniRx
{
	public static class Observable
	{
		/// <summary>
		/// Passes on only the values that the predicate accepts.
		/// </summary>
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
		{
			return new WhereObservable<T>(source, predicate);
		}

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
		{
			return source.Subscribe(new ActionObserver<T>(onNext, null, null));
		}

		sealed class WhereObservable<T> : IObservable<T>
		{
			readonly IObservable<T> source;
			readonly Func<T, bool> predicate;

			public WhereObservable(IObservable<T> source, Func<T, bool> predicate)
			{
				this.source = source;
				this.predicate = predicate;
			}

			public IDisposable Subscribe(IObserver<T> observer)
			{
				return source.Subscribe(new ActionObserver<T>(
					value =>
					{
						// A predicate that throws lets its exception rise to the caller of OnNext
						// here, where UniRx instead hands it to the observer's OnError and ends
						// the subscription.
						if (predicate(value))
						{
							observer.OnNext(value);
						}
					},
					observer.OnError,
					observer.OnCompleted));
			}
		}
	}

	internal sealed class ActionObserver<T> : IObserver<T>
	{
		readonly Action<T> onNext;
		readonly Action<Exception> onError;
		readonly Action onCompleted;

		public ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			this.onNext = onNext;
			this.onError = onError;
			this.onCompleted = onCompleted;
		}

		public void OnNext(T value)
		{
			if (onNext != null)
			{
				onNext(value);
			}
		}

		public void OnError(Exception error)
		{
			if (onError != null)
			{
				onError(error);
				return;
			}
			// Like Rx, an error nobody handles is thrown.
			throw error;
		}

		public void OnCompleted()
		{
			if (onCompleted != null)
			{
				onCompleted();
			}
		}
	}
}
