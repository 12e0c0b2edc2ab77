/*
 * Delays settings-driven world changes, per key, until edits stop for a set time. Schedule stores
 * the newest action and its due time in two dictionaries. It starts one coroutine per key on
 * ThreadingHelper, tracked in the running set, and later calls only overwrite the stored values.
 * The coroutine polls each frame until the due time passes, then clears all three entries and runs
 * the action.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BepInEx;
using UnityEngine;

namespace Auga.Common
{
    /// <summary>
    /// Delays a config-driven world change until the configuration has been quiet for a moment, so a burst of settings edits
    /// applies once instead of on every edit. Re-scheduling with the same key restarts the delay and keeps only the latest action.
    /// </summary>
    internal static class ConfigChangeDebouncer
    {
        private static readonly Dictionary<object, Action> pendingActions = new Dictionary<object, Action>();
        private static readonly Dictionary<object, float> fireAt = new Dictionary<object, float>();
        private static readonly HashSet<object> running = new HashSet<object>();

        /// <summary>
        /// Schedules <paramref name="action"/> to run once <paramref name="delay"/> seconds pass with no newer change for
        /// <paramref name="key"/>. A non-positive delay runs the action immediately.
        /// </summary>
        internal static void Schedule(object key, Action action, float delay)
        {
            if (delay <= 0f)
            {
                action();
                return;
            }

            ThreadingHelper helper = ThreadingHelper.Instance;

            // Without a ThreadingHelper instance the action is dropped and nothing is stored.
            if (helper == null)
                return;

            pendingActions[key] = action;
            fireAt[key] = Time.realtimeSinceStartup + delay;

            // A coroutine is already waiting for this key, so it picks up the restarted countdown and the newest action.
            if (running.Contains(key))
                return;

            running.Add(key);
            helper.StartCoroutine(Run(key));
        }

        private static IEnumerator Run(object key)
        {
            // Real time ignores timeScale, and each later Schedule pushes the target out: 0.5 s at
            // 10.0, then again at 10.3, runs the second action at 10.8.
            while (fireAt.TryGetValue(key, out float target) && Time.realtimeSinceStartup < target)
                yield return null;

            pendingActions.TryGetValue(key, out Action action);
            pendingActions.Remove(key);
            fireAt.Remove(key);
            // Entries are removed before the call, so an action that schedules its own key starts
            // a new coroutine.
            running.Remove(key);

            action?.Invoke();
        }
    }
}
