// The engine stand-in's host side: Invoke and coroutine scheduling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string methodName;
			public float dueTime;
			public float repeatRate;
			public bool cancelled;
		}

		static List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<Coroutine> coroutines = new List<Coroutine>();

		// ---------------------------------------------------------------- Invoke

		internal static void AddInvoke(MonoBehaviour mb, string methodName, float delay, float repeatRate)
		{
			invokes.Add(new InvokeEntry { owner = mb, methodName = methodName, dueTime = Time.time + Math.Max(0f, delay), repeatRate = repeatRate });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string methodName)
		{
			foreach (InvokeEntry e in invokes)
			{
				if (e.owner == (object)mb && (methodName == null || e.methodName == methodName))
				{
					e.cancelled = true;
				}
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		internal static bool IsInvoking(MonoBehaviour mb, string methodName)
		{
			foreach (InvokeEntry e in invokes)
			{
				if (!e.cancelled && e.owner == (object)mb && (methodName == null || e.methodName == methodName))
				{
					return true;
				}
			}
			return false;
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.cancelled || e.dueTime > Time.time + 1e-5f)
				{
					continue;
				}
				if (e.owner.destroyed)
				{
					e.cancelled = true;
					continue;
				}
				if (e.repeatRate > 0f)
				{
					e.dueTime += e.repeatRate;
				}
				else
				{
					e.cancelled = true;
				}
				MethodInfo m = FindMethodFor(e.owner.GetType(), e.methodName, null);
				if (m == null || m.GetParameters().Length != 0)
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.methodName + " couldn't be called.");
					e.cancelled = true;
					continue;
				}
				Call(e.owner, m, null);
			}
			invokes.RemoveAll(e => e.cancelled);
		}

		// ---------------------------------------------------------------- coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (mb.destroyed || mb.owner == null || mb.owner.isAsset || !mb.owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + (mb.owner == null ? "" : mb.owner.name) + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.owner = mb;
			co.routine = routine;
			co.methodName = methodName;
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (!co.done && co.owner == (object)mb && match(co))
				{
					Finish(co, false);
				}
			}
		}

		static void Finish(Coroutine co, bool resumeWaiters)
		{
			co.done = true;
			coroutines.Remove(co);
			if (!resumeWaiters)
			{
				return;
			}
			foreach (Coroutine w in co.waiters.ToArray())
			{
				if (!w.done && w.waitingFor == co)
				{
					w.waitingFor = null;
					if (!w.running)
					{
						Advance(w);
					}
					else
					{
						w.resumeFrame = Time.frameCount;
					}
				}
			}
			co.waiters.Clear();
		}

		// Runs a coroutine to its next yield and records what it waits for.
		static void Advance(Coroutine co)
		{
			if (co.running || co.done)
			{
				return;
			}
			co.running = true;
			try
			{
				while (true)
				{
					if (co.stack.Count == 0)
					{
						co.running = false;
						Finish(co, true);
						return;
					}
					IEnumerator top = co.stack.Peek();
					bool more;
					try
					{
						more = top.MoveNext();
					}
					catch (Exception e)
					{
						LogException(e);
						co.running = false;
						Finish(co, true);
						return;
					}
					if (co.done)
					{
						// Stopped from inside itself.
						co.running = false;
						return;
					}
					if (!more)
					{
						co.stack.Pop();
						continue;
					}
					object current = top.Current;
					co.resumeFrame = int.MaxValue;
					co.resumeTime = -1f;
					co.endOfFrame = false;
					co.waitingFor = null;
					co.keepWaiting = null;
					if (current is WaitForSeconds)
					{
						co.resumeTime = Time.time + ((WaitForSeconds)current).seconds;
					}
					else if (current is WaitForEndOfFrame)
					{
						co.endOfFrame = true;
					}
					else if (current is Coroutine)
					{
						Coroutine child = (Coroutine)current;
						if (child.done)
						{
							co.resumeFrame = Time.frameCount + 1;
						}
						else
						{
							co.waitingFor = child;
							child.waiters.Add(co);
						}
					}
					else if (current is CustomYieldInstruction)
					{
						CustomYieldInstruction instruction = (CustomYieldInstruction)current;
						co.keepWaiting = () => instruction.keepWaiting;
					}
					else if (current is AsyncOperation)
					{
						AsyncOperation operation = (AsyncOperation)current;
						co.keepWaiting = () => !operation.isDone;
					}
					else if (current is IEnumerator)
					{
						co.stack.Push((IEnumerator)current);
						continue;
					}
					else
					{
						// Any other yielded value, WaitForFixedUpdate included, resumes on the
						// next frame here, while Unity holds WaitForFixedUpdate until the next
						// fixed physics step.
						co.resumeFrame = Time.frameCount + 1;
					}
					co.running = false;
					return;
				}
			}
			finally
			{
				co.running = false;
			}
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done)
				{
					continue;
				}
				MonoBehaviour mb = co.owner;
				if (mb.destroyed || mb.owner == null || mb.owner.destroyed || !mb.owner.activeInHierarchy)
				{
					Finish(co, false);
					continue;
				}
				bool ready;
				if (endOfFrame)
				{
					ready = co.endOfFrame;
				}
				else if (co.endOfFrame || co.waitingFor != null)
				{
					ready = false;
				}
				else if (co.keepWaiting != null)
				{
					ready = !co.keepWaiting();
				}
				else if (co.resumeTime >= 0f)
				{
					ready = Time.time + 1e-5f >= co.resumeTime;
				}
				else
				{
					ready = Time.frameCount >= co.resumeFrame;
				}
				if (ready)
				{
					Advance(co);
				}
			}
		}
	}
}
