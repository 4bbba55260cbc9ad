/*
 * Turns dotted column paths into names resolved against a schema tree, and caches each result per
 * input in a thread-safe dictionary. Get starts at the root list and descends through fields, or
 * through list when fields is null. GetFullName strips backtick quoting around dots and slashes.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace WelreRio.SqlServer.SSIS {
	internal sealed class SchemedColumnName {
		public SchemedColumnName(List<SchemaNode> list)
		{
			mList = list;
		}

		public static string GetFullName(string name) => name.Replace("`.`", ".").Replace("/`", "/").Replace("`/", "/");

		public string Get(string value)
		{
			if (mMap.TryGetValue(value, out var item))
				return item;

			var name = value;
			var names = name.Split(new string[] { "." }, System.StringSplitOptions.None);

			SchemaNode prev = null;
			var list = mList;
			var fullName = new StringBuilder(name.Length);

			foreach (var part in names)
			{
				// A "/" part is written as "./", and the next name then adds its own dot.
				if (part == "/")
				{
					fullName.Append(".");
					fullName.Append("/");
					continue;
				}

				var node = list?.Find(r => r.name == part);

				// An unmatched part below a node with a list is skipped, so "arr.0.x" resolves to
				// "arr.x" when x is in the list of arr.
				if (node == null && prev != null && prev.list != null)
					continue;

				// Any other unmatched part abandons the walk, and the input comes back unchanged.
				if (node == null)
				{
					fullName.Clear();
					fullName.Append(value);
					break;
				}

				prev = node;
				list = node.fields ?? node.list;

				if (fullName.Length > 0)
					fullName.Append(".");

				fullName.Append(node.name);
			}

			item = fullName.ToString();
			mMap[value] = item;

			return item;
		}

		private readonly List<SchemaNode> mList;
		private readonly ConcurrentDictionary<string, string> mMap = new ConcurrentDictionary<string, string>();
	}
}
