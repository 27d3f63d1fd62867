// Stand-in for Unity's engine core: MonoBehaviour (coroutines and Invoke; its messages are sent by EngineHost).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        // the method is found by name; a value is passed if it takes a parameter (converted like Unity's messages)
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, 1);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name); return null; }
            ParameterInfo[] p = m.GetParameters();
            object arg = p.Length == 0 ? null : value == null ? (p[0].HasDefaultValue ? p[0].DefaultValue : null)
                : p[0].ParameterType.IsInstanceOfType(value) || !(value is IConvertible) ? value : Convert.ChangeType(value, p[0].ParameterType);
            return EngineHost.Send(this, m, arg) is IEnumerator e ? StartCoroutine(e, methodName) : null;
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine, methodName);
        }

        /// <summary>
        /// Only the by-name form exists in this stub; Unity's StopCoroutine also accepts the
        /// IEnumerator or the Coroutine handle that StartCoroutine returned.
        /// </summary>
        public void StopCoroutine(string methodName) { if (methodName != null) Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() => Coroutines.Stop(this, null);

        public void Invoke(string methodName, float time) => Coroutines.Invoke(this, methodName, time);
        public void CancelInvoke(string methodName) => Coroutines.CancelInvoke(this, methodName);
    }
}
