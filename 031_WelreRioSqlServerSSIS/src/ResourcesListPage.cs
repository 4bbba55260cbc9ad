/*
 * Lists the resources of a parent configuration object and edits that list. Setting DataObject
 * copies the parent's "Resource" array into a working list. Adding, deleting and XML edits change
 * only that list until ApplyEdits writes it back to the parent.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using WelreRio.Rest.Configuration;


	public partial class ResourcesListPage: BaseRestConfigurationPage
	{
		private object _grandParent;
		private List<Resource> _resources;

		public ResourcesListPage()
		{
			InitializeComponent();
		}

		public override object DataObject
		{
			get { return _grandParent; }
			set
			{
				_grandParent = value;
				// A missing or non-array property gives an empty list.
				_resources = new List<Resource>(Utils.GetProperty(_grandParent, "Resource") as Resource[] ?? new Resource[0]);
			}
		}

		public override void DisplayData()
		{
			// it is convenient to eliminate empty entries from the start
			foreach (var e in _resources.Where(a => a.IsEmpty()).ToArray())
			{
				// Removing inside the loop works because ToArray took a snapshot of the matches
				// first; removing from the list while enumerating it would throw.
				_resources.Remove(e);
			}

			// Each row shows the resource name, followed by the template when one is set.
			itemsListEditor1.SetItems(_resources, a => string.IsNullOrEmpty(a.Template) ? a.Name : a.Name + " (" + a.Template);
		}

		public override void ApplyEdits()
		{
			// An empty list is stored as null rather than as an empty array.
			Utils.SetProperty(_grandParent, "Resource", _resources.Count == 0 ? null : _resources.ToArray());
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			Mediator.NewResource(_resources);
		}

		private void itemsListEditor1_ItemClicked(object item)
		{
			Mediator.EditResource((Resource) item);
		}

		private void itemsListEditor1_ItemDeleted(object item)
		{
			// Only the working list changes here; the parent sees the removal after ApplyEdits.
			_resources.Remove((Resource) item);
		}

		public override Control GetDefaultControlToFocusOn()
		{
			return itemsListEditor1;
		}

		private void buttonXmlEdit_Click(object sender, System.EventArgs e)
		{
			var xmlEditor = new ConfigElementXmlEditByUser<Resource>
			{
				RootElementToRename = "Resource",
				RootElementNewName = "Resources"
			};
			if (xmlEditor.EditListAsXml(_resources, "Resources"))
			{
				DisplayData();
			}
		}
	}
}
