/*
 * Small shared contracts: starting and stopping a sound, a communication timeout constant, the
 * read-only identity of an access-control object, and the door state flags.
 */
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Widget;
using System;

namespace keydepositor
{
    public interface ISoundPlayer
    {
        void Play();
        void Stop();
    }

    public enum VALNERIO485Enum
    {
        CommTimeout = 100, // ms, w czasie ktorego oczekujemy odpowiedzi po nadaniu paczki danych
    }

    /// <summary>
    /// Objects expose identity only through getters, so implementers decide how Index, Name and
    /// Description are set.
    /// </summary>
    public interface IACSObject
    {
        int Index
        {
            get;
        }

        string Name
        {
            get;
        }

        string Description
        {
            get;
        }
    }

    /// <summary>
    /// Unlike IACSObject, every state flag here can be both read and written through the interface.
    /// </summary>
    public interface IACState
    {
        bool Armed
        {
            get;
            set;
        }

        bool DoorContact
        {
            get;
            set;
        }

        bool DoorLock
        {
            get;
            set;
        }
        bool Tamper
        {
            get;
            set;
        }
    }
}
