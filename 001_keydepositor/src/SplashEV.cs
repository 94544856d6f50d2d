/*
 * Event data carrying one rule string, set at construction and replaceable through EditRule.
 */
using System;

namespace keydepositor
{
    public class SplashEV : EventArgs
    {
        string mEditRule;
        public string EditRule { get { return mEditRule; } set { mEditRule = value; } }

        public SplashEV(string addrule)
        {
            EditRule = addrule;
        }

    }
}
