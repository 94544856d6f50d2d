using System;

namespace keydepositor
{
	/// <summary>
	/// Carries the reservation built on OK of the add dialog.
	/// </summary>
	public class ReservationAddDialogOK : EventArgs
	{
		public RACSReservationKey AddReservationKey { get; set; }

		public ReservationAddDialogOK(RACSReservationKey addreservation)
		{
			AddReservationKey = addreservation;
		}
	}
}
