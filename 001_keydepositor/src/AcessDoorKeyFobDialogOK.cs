using System;
using System.Collections.Generic;

namespace keydepositor
{
	/// <summary>
	/// Carries the key fob built on OK of the add dialog, the module id and human id of the slot
	/// that read it (0 when typed), whether it has return hours, and those hours ("HH:mm").
	/// </summary>
	public class AcessDoorKeyFobSettingsAddDialogOK : EventArgs
	{
		public RACSAccessDoorKeyFob AddKeyFob { get; set; }
		public int AddedId { get; set; }
		public int AddedHid { get; set; }
		public bool SpecificHour { get; set; }
		public List<string> Hours { get; set; }

		public AcessDoorKeyFobSettingsAddDialogOK(RACSAccessDoorKeyFob keyfob, int addedid, int addedhid, bool specificHour, List<string> hours)
		{
			AddKeyFob = keyfob;
			AddedId = addedid;
			AddedHid = addedhid;
			SpecificHour = specificHour;
			Hours = hours;
		}
	}

	/// <summary>
	/// The same for the edit dialog.
	/// </summary>
	public class AcessDoorKeyFobEditDialogOK : EventArgs
	{
		public RACSAccessDoorKeyFob UpdateKeyFob { get; set; }
		public int AddedId { get; set; }
		public int AddedHid { get; set; }
		public bool SpecificHour { get; set; }
		public List<string> Hours { get; set; }

		public AcessDoorKeyFobEditDialogOK(RACSAccessDoorKeyFob keyfob, int addedid, int addedhid, bool specificHour, List<string> hours)
		{
			UpdateKeyFob = keyfob;
			AddedId = addedid;
			AddedHid = addedhid;
			SpecificHour = specificHour;
			Hours = hours;
		}
	}
}
