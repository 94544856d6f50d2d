/*
 * Carries one true/false value as event data, set at construction and changeable afterwards.
 */
using System;

namespace keydepositor {
	public class OnEndEvent : EventArgs {
		private bool mAddRule;

		public bool Value {
			get { return mAddRule; }
			set { mAddRule = value; }
		}

		public OnEndEvent (bool CardCode)
		{
			Value = CardCode;
		}
	}
}
