/*
 * An event-argument type that carries no data beyond EventArgs.
 */
using System;

namespace VALNERIO485
{
    public class DataReadEventArgs : EventArgs
    {
    }
}
