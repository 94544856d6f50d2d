/*
 * Event data that carries one card code string, set by the constructor and read through Value.
 */
using System;

namespace keydepositor
{
    public class MD70CardReaderComplete : EventArgs
    {
        private string mAddRule;

        public string Value
        {
            get { return mAddRule; }
            set { mAddRule = value; }
        }

        public MD70CardReaderComplete(string CardCode)
        {
            Value = CardCode;
        }
    }
}
