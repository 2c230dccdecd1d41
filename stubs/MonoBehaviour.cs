// Stand-in of the Unity engine's MonoBehaviour and its coroutines (Coroutine, WaitForSeconds):
// a coroutine runs at once up to its first yield, then resumes next frame (null, WWW), once the
// game time has passed (WaitForSeconds), or in the frame its child coroutine ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal string methodName;
		internal bool done;
		internal Coroutine child;
		internal int resumeFrame;
		internal double resumeTime;
		internal List<Coroutine> waiters = new List<Coroutine>();

		internal bool Ready {
			get { return !done && child == null && Engine.frame >= resumeFrame && Engine.time >= resumeTime - 1e-6; }
		}

		/// <summary>Runs the body up to its next yield and notes what it waits for.</summary>
		internal void Step() {
			while (!done) {
				if (!Engine.Run(() => routine.MoveNext())) {
					Finish();
					return;
				}
				object yielded = routine.Current;
				Coroutine other = yielded as Coroutine;
				if (other != null) {
					if (other.done)
						continue;
					child = other;
					other.waiters.Add(this);
					return;
				}
				resumeFrame = Engine.frame + 1;
				WaitForSeconds wait = yielded as WaitForSeconds;
				resumeTime = wait != null ? Engine.time + wait.seconds : 0;
				return;
			}
		}

		internal void Stop() {
			done = true;
			owner.coroutines.Remove(this);
		}

		void Finish() {
			Stop();
			foreach (Coroutine parent in waiters) {
				parent.child = null;
				if (!parent.done && !parent.owner.destroyed)
					parent.Step();
			}
		}
	}

	public class MonoBehaviour : Component {
		internal List<Coroutine> coroutines = new List<Coroutine>();
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return StartCoroutine(routine, null);
		}

		/// <summary>Starts the named method; StopCoroutine(name) stops it.</summary>
		public Coroutine StartCoroutine(string methodName) {
			var method = Engine.FindMessageMethod(GetType(), methodName, null);
			return StartCoroutine((IEnumerator)Engine.Invoke(this, method, new object[0]), methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName) {
			var coroutine = new Coroutine { routine = routine, owner = this, methodName = methodName };
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void StopCoroutine(string methodName) {
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName)
					c.Stop();
		}

		internal override Component Clone() {
			var copy = (MonoBehaviour)base.Clone();
			copy.coroutines = new List<Coroutine>();
			copy.started = false;
			return copy;
		}
	}
}
