// Stand-in for the Parse .NET SDK's ParseQuery<T>: searches the rows saved through ParseObject.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	/// <summary>
	/// A query on one Parse class. Each Where... call returns a new query with one more
	/// constraint.
	/// </summary>
	public class ParseQuery<T> where T : ParseObject
	{
		private readonly string className;
		private readonly List<Func<ParseObject, bool>> constraints;

		public ParseQuery(string className)
			: this(className, new List<Func<ParseObject, bool>>())
		{
		}

		private ParseQuery(string className, List<Func<ParseObject, bool>> constraints)
		{
			this.className = className;
			this.constraints = constraints;
		}

		/// <summary>
		/// Rows whose field key equals value.
		/// </summary>
		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			List<Func<ParseObject, bool>> more = new List<Func<ParseObject, bool>>(this.constraints);
			more.Add(row => row.ContainsKey(key) && Equals(row[key], value));
			return new ParseQuery<T>(this.className, more);
		}

		/// <summary>
		/// Every saved row that meets the constraints.
		/// </summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			return Task.FromResult<IEnumerable<T>>(this.Find());
		}

		/// <summary>
		/// The first saved row that meets the constraints; the task faults when there is none.
		/// </summary>
		public Task<T> FirstAsync()
		{
			List<T> found = this.Find();
			if (found.Count == 0)
			{
				return Task.FromException<T>(new InvalidOperationException("No results matched the query."));
			}
			return Task.FromResult(found[0]);
		}

		private List<T> Find()
		{
			List<T> found = new List<T>();
			foreach (ParseObject row in ParseObject.Saved(this.className))
			{
				if (this.constraints.TrueForAll(constraint => constraint(row)))
				{
					found.Add((T)row);
				}
			}
			return found;
		}
	}
}
