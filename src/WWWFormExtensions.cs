using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extension methods that fill the forms posted to the game's server.
/// </summary>
public static class WWWFormExtensions
{
	/// <summary>
	/// Adds every entry as a field named by its key, the value as text (null as an empty field).
	/// </summary>
	/// <returns>The same form, so it can be passed on at once.</returns>
	public static WWWForm Create(this WWWForm form, Dictionary<string, object> fields)
	{
		foreach (KeyValuePair<string, object> field in fields)
		{
			form.AddField(field.Key, field.Value != null ? field.Value.ToString() : null);
		}

		return form;
	}
}
