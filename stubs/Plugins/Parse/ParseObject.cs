// Stand-in for the Parse .NET SDK's ParseObject: a row of a Parse class, saved to an in-memory
// store that ParseQuery searches.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	/// <summary>
	/// A row of a Parse class: named fields, saved with SaveAsync. The store keeps a copy of the
	/// fields as they were when saved.
	/// </summary>
	public class ParseObject
	{
		private static readonly Dictionary<string, List<ParseObject>> store = new Dictionary<string, List<ParseObject>>();
		private static int lastObjectId;

		private readonly string className;
		private readonly Dictionary<string, object> fields = new Dictionary<string, object>();
		private string objectId;
		private DateTime? createdAt;
		private DateTime? updatedAt;

		public ParseObject(string className)
		{
			this.className = className;
		}

		/// <summary>
		/// The row's id, given by the first save; null before.
		/// </summary>
		public string ObjectId
		{
			get { return this.objectId; }
		}

		/// <summary>
		/// When the row was first saved; null before.
		/// </summary>
		public DateTime? CreatedAt
		{
			get { return this.createdAt; }
		}

		/// <summary>
		/// When the row was last saved; null before.
		/// </summary>
		public DateTime? UpdatedAt
		{
			get { return this.updatedAt; }
		}

		/// <summary>
		/// A field's value; reading a field the row does not have throws KeyNotFoundException.
		/// </summary>
		public object this[string key]
		{
			get { return this.fields[key]; }
			set { this.fields[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return this.fields.ContainsKey(key);
		}

		/// <summary>
		/// Adds a field the row does not have yet.
		/// </summary>
		public void Add(string key, object value)
		{
			this.fields.Add(key, value);
		}

		/// <summary>
		/// Saves the row: a new row gets its id, and the store's copy is replaced by the current
		/// fields.
		/// </summary>
		public Task SaveAsync()
		{
			DateTime now = DateTime.UtcNow;
			List<ParseObject> rows;
			if (!store.TryGetValue(this.className, out rows))
			{
				rows = new List<ParseObject>();
				store.Add(this.className, rows);
			}

			if (this.objectId == null)
			{
				lastObjectId++;
				this.objectId = lastObjectId.ToString("x10");
				this.createdAt = now;
			}
			this.updatedAt = now;

			rows.RemoveAll(row => row.objectId == this.objectId);
			rows.Add(this.Copy());
			return Task.CompletedTask;
		}

		/// <summary>
		/// Copies of the saved rows of a class, in the order they were first saved.
		/// </summary>
		internal static List<ParseObject> Saved(string className)
		{
			List<ParseObject> rows;
			if (!store.TryGetValue(className, out rows))
			{
				return new List<ParseObject>();
			}

			rows.Sort((a, b) => string.CompareOrdinal(a.objectId, b.objectId));
			return rows.ConvertAll(row => row.Copy());
		}

		private ParseObject Copy()
		{
			ParseObject copy = new ParseObject(this.className);
			foreach (KeyValuePair<string, object> field in this.fields)
			{
				copy.fields.Add(field.Key, field.Value);
			}
			copy.objectId = this.objectId;
			copy.createdAt = this.createdAt;
			copy.updatedAt = this.updatedAt;
			return copy;
		}
	}
}
