/*
 * Event arguments with no members, so a card-read event carries nothing beyond its sender.
 */
using System;

namespace Dratara.Ma.Core.Credential
{
    public class CardReadEventArgs : EventArgs
    {
    }
}
