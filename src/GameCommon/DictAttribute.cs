using UnityEngine;

namespace GameCommon {
	/// <summary>
	/// Marks an InspectorDict field so the inspector draws it as key and value pairs.
	/// </summary>
	public class DictAttribute : PropertyAttribute { }
}
