/*
 * Keeps keys and values in two lists paired by index, so an entry is keys[i] with values[i];
 * lookup and enumeration both rely on the two lists staying the same length and order.
 */
using System.Collections;
using System.Collections.Generic;

namespace GameCommon {
	/// <summary>
	/// A dictionary the inspector can edit, kept as two parallel lists.
	/// </summary>
	[System.Serializable]
	public class InspectorDict<K, V> : IEnumerable<KeyValuePair<K, V>> {
		public List<K> keys = new List<K>();
		public List<V> values = new List<V>();

		public int Count { get { return keys.Count; } }

		/// <summary>
		/// IndexOf returns the first match, so a duplicate key yields its first value; a missing
		/// key gives -1 and values[-1] throws ArgumentOutOfRangeException.
		/// </summary>
		public V this[K key] { get { return values[keys.IndexOf(key)]; } }

		public IEnumerator<KeyValuePair<K, V>> GetEnumerator() {
			for (int i = 0; i < keys.Count; i++) {
				yield return new KeyValuePair<K, V>(keys[i], values[i]);
			}
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
