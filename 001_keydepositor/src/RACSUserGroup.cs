/*
 * Holds a group's ID, fixed at construction, and its editable name as the settings screens pass
 * groups to and from the database.
 */
using System.Collections.Generic;

namespace keydepositor
{
	public class RACSUserGroup
	{
		private long _id;
		private string _name;
		private List<int> _rights;

		public RACSUserGroup(long id, string Name)
		{
			_id = id;
			_name = Name;
		}

		public long ID
		{
			get { return _id; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
	}
}
