/*
 * Holds schema-extraction options and a tree of schema nodes that is stored with MongoDB BSON
 * attributes. Each node carries a name, an upper-cased type, length, precision and scale, an
 * optional field id, and child nodes in either fields or list, and members left at their defaults
 * are left out of the stored form. The Parent back-link is never stored, and setting it on a node
 * points every child beneath it back up the tree, so SetParent on the root list rebuilds the links
 * for the whole tree.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace WelreRio.SqlServer.SSIS {
	public class SchemaExtractOptions {
		public SchemaExtractOptions()
		{
		}

		public string Options { get => options; set => options = value; }
		public bool IsForVisualPurposes { get => isForVisualPurposes; set => isForVisualPurposes = value; }

		private string options;
		private bool isForVisualPurposes;
	}

	public class SchemaNode {
		public SchemaNode()
		{
		}

		/// <summary>
		/// Copies only the scalar members, so the copy has no fieldId, no children and no parent.
		/// </summary>
		public SchemaNode(SchemaNode node)
		{
			name = node.name;
			type = node.type;
			length = node.length;
			precision = node.precision;
			scale = node.scale;
		}

		/// <summary>
		/// Each root's parent is set to null, and the Parent setter then recurses, linking every
		/// descendant to the node that contains it.
		/// </summary>
		public static void SetParent(List<SchemaNode> elements)
		{
			foreach (var element in elements) {
				element.Parent = null;
			}
		}

		public string name { get => mName; set => mName = value; }

		[BsonDefaultValue("")]
		[BsonIgnoreIfDefault]
		public string type {
			get => mType;
			// The type is upper-cased with the current culture, so "int" becomes "INT", and a null
			// value throws.
			set => mType = value.ToUpper();
		}

		[BsonDefaultValue(0)]
		[BsonIgnoreIfDefault]
		public int length { get => mLength; set => mLength = value; }

		[BsonIgnoreIfDefault]
		[BsonDefaultValue(0)]
		public int precision { get => mPrecision; set => mPrecision = value; }

		[BsonDefaultValue(0)]
		[BsonIgnoreIfDefault]
		public int scale { get => mScale; set => mScale = value; }

		[BsonIgnoreIfNull]
		public int? fieldId { get => mFieldId; set => mFieldId = value; }

		[BsonIgnoreIfNull]
		public List<SchemaNode> fields { get => mFields; set => mFields = value; }

		[BsonIgnoreIfNull]
		public List<SchemaNode> list { get => mList; set => mList = value; }

		/// <summary>
		/// Kept out of BSON because it would form a cycle with fields and list.
		/// </summary>
		[BsonIgnore]
		public SchemaNode Parent
		{
			get => mParent;
			set
			{
				mParent = value;

				if (mFields != null)
				{
					foreach (var @field in mFields)
					{
						@field.Parent = this;
					}
				}

				if (mList != null)
				{
					foreach (var item in mList)
					{
						item.Parent = this;
					}
				}
			}
		}

		private string mName = string.Empty;
		private string mType = string.Empty;
		private int mLength;
		private int mPrecision;
		private int mScale;
		private List<SchemaNode> mList;
		private List<SchemaNode> mFields;
		private int? mFieldId;
		private SchemaNode mParent;
	}
}
