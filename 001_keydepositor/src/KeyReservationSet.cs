/*
 * Event data that hands one RACSReservationKey to a handler. The key is set by the constructor and
 * can be replaced through UpdateReservationKey.
 */
using System;

namespace keydepositor
{
	public class KeyReservationSet : EventArgs
	{
		private RACSReservationKey mUpdateReservationKey;

		public RACSReservationKey UpdateReservationKey
		{
			get { return mUpdateReservationKey; }
			set { mUpdateReservationKey = value; }
		}

		public KeyReservationSet(RACSReservationKey editcredential)
			: base()
		{
			UpdateReservationKey = editcredential;
		}
	}
}
