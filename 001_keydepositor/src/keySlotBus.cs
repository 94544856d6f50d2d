/*
 * Runs an RS-485 bus of key-slot and cabinet controllers over one shared serial connection. Every
 * exchange follows the same steps: build a frame with EPSOframefactory, send it through rs485comm,
 * then poll in short sleeps until HandleOnDataReceived puts the reply into _lastAnswer, and
 * finally decode the reply and match it by address. One-shot routines detect devices and their
 * objects, read slot, door, tamper and firmware state, turn slot LEDs off and push key=value
 * configuration text. Loop runs forever: it polls each slot address for changes, sends frames
 * queued in mFrameToSendList and reports results through mKeySlotChange. Every exchange reads the
 * same _lastAnswer field, so two exchanges at once would see each other's replies. DisableLoop and
 * islooping let callers pause Loop and observe that it has stopped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using keydepositor.Controller;
using VALNERIO485;
using EPSOcomm;
using Android.Util;

namespace keydepositor
{
    //singleton class
    public class KeySlotBus
    {
        /// <summary>
        /// Raised from Loop for each object value read after a change poll. Also raised with "NO:"
        /// states when a device answers again after reaching the error limit, and with "FA:" states
        /// when it first reaches the limit. Each raise checks for subscribers first.
        /// </summary>
        public event EventHandler<KeySlotChange> mKeySlotChange;
        /// <summary>
        /// Set by Loop while it copies and clears mFrameToSendList. The mFrameToSend setter checks
        /// it up to three times, 30 ms apart, so the setter can block its caller for up to 90 ms.
        /// </summary>
        public bool mFrameToSendListLock = false;
        public bool mFrameToSend
        {
            get => _mFrameToSend;
            set
            {
                if (!Instance.mFrameToSendListLock)
                    Instance._mFrameToSend = true;
                else
                {
                    Thread.Sleep(30);
                    if (!Instance.mFrameToSendListLock)
                        Instance._mFrameToSend = true;
                    else
                    {
                        Thread.Sleep(30);
                        if (!Instance.mFrameToSendListLock)
                            Instance._mFrameToSend = true;
                        else
                        {
                            Thread.Sleep(30);
                            Instance._mFrameToSend = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While false, askThis returns true before any range test, so Loop polls every DeviceList
        /// address on every pass.
        /// </summary>
        private bool smartLoop = false;

        static readonly object Lock = new object();   //object Lock for the singleton instance

        /// <summary>
        /// Created on the first read of Instance.
        /// </summary>
        private static KeySlotBus _instance;

        private Byte _register;
        /// <summary>
        /// The single serial connection. Every request in this class, framed or plain text, is
        /// written through it.
        /// </summary>
        private rs485comm _rs485comm;
        private CancellationTokenSource _cancelationTokenSource;
        /// <summary>
        /// Raw bytes of the latest frame from the bus, written by HandleOnDataReceived. Senders set
        /// it to null before a request, so a non-null value after sending is taken as the reply.
        /// </summary>
        private byte[] _lastAnswer;
        /// <summary>
        /// Time taken at the start of each device's turn in Loop, used for the idle-frame test at
        /// the start of that turn and again inside the queued-frame loop.
        /// </summary>
        private DateTime _currentNow;
        /// <summary>
        /// Frames waiting for Loop to send. Loop copies them into li and clears this list under a
        /// lock on the list object, so adders that take the same lock never lose a frame.
        /// </summary>
        public List<ValnerioFrameObj> mFrameToSendList;
        /// <summary>
        /// The batch Loop is sending at the moment. mFrameSending is true for as long as it is
        /// being sent.
        /// </summary>
        public List<ValnerioFrameObj> mFrameToSendListCurrent;
        private bool _mFrameToSend;
        /// <summary>
        /// Snapshot of the queue, replaced by a new list on every flush, so the batch being sent is
        /// never the list other threads add to.
        /// </summary>
        private List<ValnerioFrameObj> li = new List<ValnerioFrameObj>();
        /// <summary>
        /// True while Loop sends a batch; a new flush does not start while it is set.
        /// </summary>
        public bool mFrameSending;
        /// <summary>
        /// Set true at the start of every active pass and false once Loop sees looping cleared, so
        /// it shows whether the loop has actually paused.
        /// </summary>
        public bool islooping = true;
        /// <summary>
        /// Counts passes so that smartCheck is set on every fourth one; see the index-0 step in
        /// Loop.
        /// </summary>
        private int smartcount;
        /// <summary>
        /// True for one full pass in every four. In that pass askThis lets through addresses it
        /// would otherwise skip.
        /// </summary>
        private bool smartCheck = true;
        /// <summary>
        /// Addresses polled by Loop, in this order; assigned from ControllerStates.SlotList when
        /// Loop starts.
        /// </summary>
        private List<int> DeviceList = new List<int>();
        /// <summary>
        /// Second-of-minute value at which the last idle frame was sent, so at most one is sent per
        /// matching second.
        /// </summary>
        private int _lastsecond = -1;
        private int _lastMinute = -1;
        private int _lastHalfMinute = -1;
        private int _lastHalfMinute2 = -1;
        private int _lastHalfMinute0 = -1;
        private int _lastHalfMinute3 = -1;
        private int _lastHalfMinute4 = -1;

        private int keySlotModules = 2;
        /// <summary>
        /// Number of consecutive failed polls at which a device counts as failed, both in Loop's
        /// reporting and in getCommunicationStatus.
        /// </summary>
        private int _maxCommError = 5;
        /// <summary>
        /// One counter per DeviceList position, zero-filled by Loop at start. Each counts failed
        /// polls since the device's last reply.
        /// </summary>
        private List<int> DeviceErrorCount = new List<int>();
        /// <summary>
        /// Addresses in this list get no change polls and no queued frames from Loop.
        /// </summary>
        private List<int> _locked = new List<int>(); //locked as devices answered FA:
        
        /// <summary>
        /// The first read creates the instance inside the lock, so two threads starting together
        /// still share one object. That first read also opens the serial port through the
        /// constructor.
        /// </summary>
        public static KeySlotBus Instance
        {
            get
            {
                lock (Lock)
                {
                    if (_instance == null)
                    { 
						_instance = new KeySlotBus();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Connects to the serial device named by Utils.ttydevice and routes every received frame
        /// to HandleOnDataReceived. The queue list exists from here on, so frames can be added
        /// before Loop starts.
        /// </summary>
        public KeySlotBus()
        {
            _register = 0;
            _rs485comm = new rs485comm();
            _rs485comm.Connect(Utils.ttydevice);
            _cancelationTokenSource = new CancellationTokenSource();
            _rs485comm.OnDataReceived += HandleOnDataReceived;
			mFrameToSendList = new List<ValnerioFrameObj>();
			
        }

        /// <summary>
        /// Returns the live queue object, not a snapshot, so frames added through it are picked up
        /// by Loop's next flush.
        /// </summary>
        private List<ValnerioFrameObj> GetmFrameToSendList()
        {
            return mFrameToSendList;
        }

        /// <summary>
        /// For each address in turn: switch it to configuration mode, send the same key=value set,
        /// send RESET. Returns true whatever the devices did, because no reply is read. With three
        /// pairs each address takes 100 + 1000 + 500 + 3×100 + 700 + 100 = 2700 ms of sleeps.
        /// </summary>
        public bool ConfigureDevice(List<int> HumanId, List<string> Keys, List<string> Values)
        {
            foreach (var address in HumanId)
            {
                SetToConfig(address);
                Thread.Sleep(1000);
                SendConfig(Keys, Values);
                ResetDevice();
            }
            return true;
        }

        /// <summary>
        /// A single framed write with function 1 and an option built from the hex text "00",
        /// carrying the parameter "1:PG:ToRSCP". It is followed by a 100 ms pause and no reply
        /// check.
        /// </summary>
        private void SetToConfig(int address)
        {
            string tFunction = 1.ToString();
            string tOption = 0.ToString("X2");
            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(address, tFunction, EPSOframefactory.hexstringToASCII(tOption), "1:PG:ToRSCP"));
            Thread.Sleep(100);
        }

        /// <summary>
        /// Writes plain text lines, not frames, encoded with Encoding.Default: START, then one
        /// "key=value;" line per pair, then STOP. The pairs are sent only when both lists are
        /// non-empty and the same length; otherwise only START and STOP go out. For example, Keys
        /// {"A"} with Values {"5"} sends "A=5;\r\n" between them.
        /// </summary>
        private void SendConfig(List<string> Keys, List<string> Values)
        {
            _rs485comm.sendbyte(Encoding.Default.GetBytes("START\r\n"));
            Thread.Sleep(500);

            if (Keys.Count > 0 && Values.Count > 0 && Keys.Count == Values.Count)
            {
                for (int i = 0; i < Keys.Count; i++)
                {
                    _rs485comm.sendbyte(Encoding.Default.GetBytes(Keys[i] + "=" + Values[i] + ";\r\n"));
                    Thread.Sleep(100);
                }
            }

            _rs485comm.sendbyte(Encoding.Default.GetBytes("STOP\r\n"));
            Thread.Sleep(700);
        }

        /// <summary>
        /// Sends a RESET text line with no address, then waits 100 ms. ConfigureDevice sends it
        /// after each device's STOP.
        /// </summary>
        private void ResetDevice()
        {
            _rs485comm.sendbyte(Encoding.Default.GetBytes("RESET\r\n"));
            Thread.Sleep(100);
        }

        /// <summary>
        /// Adds an address only once, so isLocked answers from a list without duplicates.
        /// </summary>
        public void AddLocked(int id)
        {
            if (!_locked.Contains(id))
                _locked.Add(id);
        }

        /// <summary>
        /// Checked once at the top of each Loop iteration, so DisableLoop takes effect only after
        /// the pass in progress has finished.
        /// </summary>
        private bool looping = true;
        public void DisableLoop()
        {
            looping = false;
        }
        public void EnableLoop()
        {
            looping = true;
        }

        /// <summary>
        /// One entry per DeviceList position, true where that counter has reached _maxCommError.
        /// Counters {0, 5, 7} give {false, true, true}. The list is empty until Loop has filled
        /// DeviceErrorCount.
        /// </summary>
        public List<bool> getCommunicationStatus()
        {
            List<bool> results = new List<bool>();
            for (int i = 0; i < DeviceErrorCount.Count(); i++)
            {
                if (DeviceErrorCount[i] >= _maxCommError)
                    results.Add(true);
                else
                    results.Add(false);
            }
            return results;
        }

        /// <summary>
        /// Clears any stale reply and receiver state, then sends a "1:DE" question to address 100.
        /// It neither waits for nor reads the answer, so a reply is left in _lastAnswer for
        /// whichever caller looks next.
        /// </summary>
        public void Null()
        {
            
            _lastAnswer = null;
             
            _rs485comm.ResetRxstate();

            string tosend = EPSOframefactory.hexstringToASCII("00");
            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(100, "3", tosend, "1:DE"));
        }

        /// <summary>
        /// For each address: the "0F:SV:PT=F0-01-01" write, then four LED-off writes. All use
        /// function 1 and none has its reply checked. The pacing is 50 ms after the first frame and
        /// 30 ms after each of the rest, about 170 ms per device.
        /// </summary>
        public void PrepareLockSlots( List <int> devices)
        {
            string tosend = EPSOframefactory.hexstringToASCII("00");


            foreach (var i in devices)
            {
                // The 50 ms gap after this first write is longer than the 30 ms gaps between the
                // LED writes that follow.
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, "0F:SV:PT=F0-01-01"));

                Thread.Sleep(50);
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedArmOff")));
                Thread.Sleep(30);
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOff")));
                Thread.Sleep(30);
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedOpenOff")));
                Thread.Sleep(30);
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedSystemOff")));
                Thread.Sleep(30);

            }
        }

        /// <summary>
        /// Six off-writes per address with function 1, 30 ms apart (about 180 ms per device).
        /// Address 915 is skipped; no replies are read.
        /// </summary>
        public void PrepareSlots(List<int> devices)
        {

            string tosend = EPSOframefactory.hexstringToASCII("00");

            foreach (var i in devices)
            {
                if (i != 915) //EXT CTRL
                {
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedArmOff")));
                    Thread.Sleep(30);
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOff")));
                    Thread.Sleep(30);
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOff")));
                    Thread.Sleep(30);
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotOrangeOff")));
                    Thread.Sleep(30);
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotBlueOff")));
                    Thread.Sleep(30);
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "1", tosend, Const485.VALNERIO485SVEnum("KeySlotLedSystemOff")));
                    Thread.Sleep(30);
                }
            }
         
        }

        /// <summary>
        /// Asks each address for "02:SV" and returns those whose reply starts with "NO:AL". A
        /// missing reply, an undecodable one or one from another address leaves the address out, so
        /// the result does not tell a quiet slot from an unreachable one.
        /// </summary>
        public List<int> ReadSlotState( List<int> devices)
        {

            List<int> liadresses = new List<int>();

            string tosend = EPSOframefactory.hexstringToASCII("00");

            

            foreach (var i in devices)
            {
                // Clearing the reply slot and the receiver state before each send keeps an earlier
                // frame from being taken as this address's answer.
                _lastAnswer = null;

                _rs485comm.ResetRxstate();
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "3", tosend, "02:SV"));

                // The two conditional sleeps give the reply at most 40 ms. If it arrives during
                // the first sleep, the second is skipped.
                if (_lastAnswer == null)
                    Thread.Sleep(20);

                if (_lastAnswer == null)
                    Thread.Sleep(20);
                if (_lastAnswer != null)
                {
                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                    // The address check drops a reply that came from a different device.
                    if (tValnerioFrame != null && tValnerioFrame.IdHuman == i )
                    {
                        if (tValnerioFrame.Par.StartsWith("NO:AL"))
                            liadresses.Add(i);
                    }
                }
            }

            return liadresses;

        }

        /// <summary>
        /// Sends "04:SV" to the cabinet controller of every cabinet index from 0 to
        /// NumberOfCabinet-1, taking addresses from VALNERIO485MCXHumanida. Returns true if any
        /// matching reply starts with "NO:AL". Each request waits a fixed 100 ms, so four cabinets
        /// take at least 400 ms. A cabinet that does not answer counts as not alarmed.
        /// </summary>
        public bool ReadTamperState()
        {

            bool rslt = false;

            string tosend = EPSOframefactory.hexstringToASCII("00");

        

            for(int i = 0; i < ControllerStates.Instance.NumberOfCabinet; i++)
            {
                _lastAnswer = null;

                _rs485comm.ResetRxstate();
                // Unlike the slot reads, this wait is a fixed 100 ms and is not cut short when the
                // reply arrives.
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(Const485.VALNERIO485MCXHumanida[i], "3", tosend, "04:SV"));
                Thread.Sleep(100);
                if (_lastAnswer != null)
                {
                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                    if (tValnerioFrame != null && tValnerioFrame.IdHuman == Const485.VALNERIO485MCXHumanida[i])
                    {
                        if (tValnerioFrame.Par.StartsWith("NO:AL"))
                            rslt = true;
                        
                    }
                }
            }
            return rslt;

        }

        /// <summary>
        /// cabinet is an index into VALNERIO485MCXHumanida, not a bus address.
        /// </summary>
        public bool ReadDoorState( int cabinet)
        {

            // Same "04:SV" query and "NO:AL" test as ReadTamperState, for one cabinet index only.
            // Returns false when no valid reply from that address arrives within 100 ms.
            bool rslt = false;

            string tosend = EPSOframefactory.hexstringToASCII("00");

                _lastAnswer = null;

                _rs485comm.ResetRxstate();
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(Const485.VALNERIO485MCXHumanida[cabinet], "3", tosend, "04:SV"));
                Thread.Sleep(100);
                if (_lastAnswer != null)
                {
                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                    if (tValnerioFrame != null && tValnerioFrame.IdHuman == Const485.VALNERIO485MCXHumanida[cabinet])
                    {
                        if (tValnerioFrame.Par.StartsWith("NO:AL"))
                            rslt = true;

                    }
                }
            return rslt;

        }

        /// <summary>
        /// Sends "03:SV" to address 911. Returns true only if a reply from 911 starting with
        /// "NO:AL" arrives within the fixed 100 ms wait.
        /// </summary>
        public bool ReadExtrenalGetLock()
        {

            bool rslt = false;

            string tosend = EPSOframefactory.hexstringToASCII("00");

            _lastAnswer = null;

                _rs485comm.ResetRxstate();
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(911, "3", tosend, "03:SV"));
                Thread.Sleep(100);
                if (_lastAnswer != null)
                {
                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                    if (tValnerioFrame != null && tValnerioFrame.IdHuman == 911)
                    {
                        if (tValnerioFrame.Par.StartsWith("NO:AL"))
                            rslt = true;

                    }
                }
            return rslt;

        }

        /// <summary>
        /// Returns one string per input address, in the same order: the parameter of the "1:FI"
        /// reply, or "none" when nothing decodable arrives within 80 ms. The reply's address is not
        /// compared here, so only the list position ties a string to its device.
        /// </summary>
        public List<string> ReadSlotsFW(List<int> devices)
        {
            List<string> fwlist = new List<string>();

            string tosend = EPSOframefactory.hexstringToASCII("00");

            foreach (var i in devices)
            {
                _lastAnswer = null;

                _rs485comm.ResetRxstate();
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "3", tosend, "1:FI"));

                if (_lastAnswer == null)
                    Thread.Sleep(40);

                if (_lastAnswer == null)
                    Thread.Sleep(40);
                if (_lastAnswer != null)
                {
                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                    // An undecodable reply and no reply both produce "none", which keeps the
                    // result the same length as devices.
                    if (tValnerioFrame != null)
                        fwlist.Add(tValnerioFrame.Par);
                    
                    else
                        fwlist.Add("none");
                }
                else
                    fwlist.Add("none");
            }

            return fwlist;

        }

        /// <summary>
        /// Works in two phases. First, for each cabinet index it reads "02:SV" from the cabinet
        /// controller and, on "NO:AL", writes DoorClose. Then, for each slot address except 915, it
        /// reads the CDI object and the "2:SV" alarm and builds a KeySlot. Every step is added to
        /// StrictValnerioLog while StrictModeValnerio is on. A slot that never answers still gets
        /// an entry, but a slot whose CDI reply is undecodable or from another address gets none.
        /// </summary>
        public List<KeySlot> ReadSlotsStates(List<int> devices, int NumberOfCabinets)
        {

            List<KeySlot> liadresses = new List<KeySlot>();

            // First attempts use option "00"; tosend2 (option "10") is used only for the retry
            // after a request got no reply.
            string tosend = EPSOframefactory.hexstringToASCII("00");
            //reset hathway
            string tosend2 = EPSOframefactory.hexstringToASCII("10");

            // NumberOfCabinets is used as an index count into VALNERIO485MCXHumanida, so it must
            // not exceed the table's length.
            for(int c = 0; c < NumberOfCabinets; ++c)
            {
                _lastAnswer = null;

                _rs485comm.ResetRxstate();
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(Const485.VALNERIO485MCXHumanida[c], "3", tosend, "02:SV"));

                if (_lastAnswer == null)
                    Thread.Sleep(20);

                if (_lastAnswer == null)
                    Thread.Sleep(20);

                if (_lastAnswer != null)
                {
                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                    // Only a matching "NO:AL" reply leads to the DoorClose write. That write's own
                    // reply is not read; it just gets a 100 ms pause.
                    if (tValnerioFrame != null && tValnerioFrame.IdHuman == Const485.VALNERIO485MCXHumanida[c] && tValnerioFrame.Par.StartsWith("NO:AL"))
                    {
                        _lastAnswer = null;

                        _rs485comm.ResetRxstate();
                        _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(Const485.VALNERIO485MCXHumanida[c], "1", tosend, Const485.VALNERIO485SVEnum("DoorClose")));

                        Thread.Sleep(100);
                    }
                    
                }
                Thread.Sleep(20);
            }
            // One more 100 ms pause separates the cabinet phase from the slot reads.
            Thread.Sleep(100);
            foreach (var i in devices)
            {
                if (i != 915) //EXT CTRL
                {
                    Thread.Sleep(20);
                    if (ControllerStates.Instance.StrictModeValnerio)
                    {
                        ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates Q " + i.ToString());
                    }
                    _lastAnswer = null;
                    
                    _rs485comm.ResetRxstate();
                    // CDI read, waiting at most 30 + 30 + 40 = 100 ms.
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "3", tosend, Const485.MCT82CH_CDI.ToString() +":SV"));

                    if (_lastAnswer == null)
                        Thread.Sleep(30);

                    if (_lastAnswer == null)
                        Thread.Sleep(30);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    // No reply: one retry with tosend2, again waiting at most 100 ms. Only after
                    // this second silence does the slot fall to the "FA:" entry below.
                    if (_lastAnswer == null)
                    {
                        if (ControllerStates.Instance.StrictModeValnerio)
                        {
                            ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates A " + i.ToString() + " null; retry ReadSlotStates Q");
                        }
                        _lastAnswer = null;
                        _rs485comm.ResetRxstate();
                        Thread.Sleep(30);
                        _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "3", tosend2, Const485.MCT82CH_CDI.ToString() + ":SV"));
                        if (_lastAnswer == null)
                            Thread.Sleep(30);

                        if (_lastAnswer == null)
                            Thread.Sleep(30);
                        if (_lastAnswer == null)
                            Thread.Sleep(40);
                    }
                    if (_lastAnswer != null)
                    {
                        ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                        // A decodable reply from another address produces no KeySlot at all and is
                        // only logged as an error.
                        if (tValnerioFrame != null && tValnerioFrame.IdHuman == i)
                        {
                            if (ControllerStates.Instance.StrictModeValnerio)
                            {
                                ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates V " + i.ToString() + ":CDI=" + tValnerioFrame.Par);
                            }
                            Log.Debug("#########", "ReadSlotsStates   " + (tValnerioFrame.IdHuman).ToString() + "      CDI=" + tValnerioFrame.Par);
                            // A bare "NO:" parameter triggers one more CDI read. A valid reply
                            // replaces Par; otherwise "NO:" is kept.
                            if (tValnerioFrame.Par.Equals("NO:"))
                            {
                                if (ControllerStates.Instance.StrictModeValnerio)
                                {
                                    ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates Q CDI2 ");
                                }
                                
                                _lastAnswer = null;
                                _rs485comm.ResetRxstate();
                                Thread.Sleep(30);
                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "3", tosend, Const485.MCT82CH_CDI.ToString() + ":SV"));
                                if (_lastAnswer == null)
                                    Thread.Sleep(30);

                                if (_lastAnswer == null)
                                    Thread.Sleep(30);
                                if (_lastAnswer == null)
                                    Thread.Sleep(40);
                                if (_lastAnswer != null)
                                {
                                    ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                    if (tValnerioFrame2 != null && tValnerioFrame2.IdHuman == i)
                                    {
                                        tValnerioFrame.Par = tValnerioFrame2.Par;
                                        if (ControllerStates.Instance.StrictModeValnerio)
                                        {
                                            ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates V2 " + i.ToString() + ":CDI=" + tValnerioFrame2.Par);
                                        }
                                    }
                                }
                            }

                            Thread.Sleep(30);
                            _lastAnswer = null;


                            _rs485comm.ResetRxstate();
                            // Alarm read: waits at most 120 ms, then retries once with tosend2 and
                            // waits at most 100 ms more.
                            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "3", tosend, "2:SV"));

                            if (_lastAnswer == null)
                               Thread.Sleep(40);

                            if (_lastAnswer == null)
                                Thread.Sleep(40);

                            if (_lastAnswer == null)
                                Thread.Sleep(40);
                            if (_lastAnswer == null)
                            {
                                if (ControllerStates.Instance.StrictModeValnerio)
                                {
                                    ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates V2 " + i.ToString() + " null; retry ReadSlotStates Q");
                                }
                                _lastAnswer = null;
                                _rs485comm.ResetRxstate();
                                Thread.Sleep(30);
                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(i, "3", tosend2, "2:SV"));
                                if (_lastAnswer == null)
                                    Thread.Sleep(30);

                                if (_lastAnswer == null)
                                    Thread.Sleep(30);
                                if (_lastAnswer == null)
                                    Thread.Sleep(40);
                            }
                            if (_lastAnswer != null)
                            {
                              
                                    ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                    if (tValnerioFrame2 != null && tValnerioFrame2.IdHuman == i)
                                    {
                                        // alarm is true only for a "NO:AL" reply. In the KeySlot,
                                        // the tenth argument is true here, where the alarm read
                                        // was answered, and false in the fallback below.
                                        bool alarm = false;
                                        if (tValnerioFrame2.Par.StartsWith("NO:AL"))
                                            alarm = true;
                                        if (ControllerStates.Instance.StrictModeValnerio)
                                        {
                                            ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates V " + i.ToString() + ":2=" + tValnerioFrame2.Par);
                                        }
                                        liadresses.Add(new KeySlot(tValnerioFrame.Id, tValnerioFrame.IdHuman, false, alarm, tValnerioFrame.Par, false, false, false, false, true,false,0));
                                    }


                            }
                            else
                            {
                                if (ControllerStates.Instance.StrictModeValnerio)
                                {
                                    ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates A " + i.ToString() + "2 null");
                                }
                                // The alarm read went unanswered, but the CDI value is still
                                // reported, with alarm false and the tenth argument false.
                                liadresses.Add(new KeySlot(tValnerioFrame.Id, tValnerioFrame.IdHuman, false, false, tValnerioFrame.Par, false, false, false, false, false,false,0));
                            }
                        }
                        else
                        {
                            if (ControllerStates.Instance.StrictModeValnerio)
                            {
                                ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates A " + i.ToString() + ":CDI=error");
                            }
                        }
                    }
                    else
                    {
                        if (ControllerStates.Instance.StrictModeValnerio)
                        {
                            ControllerStates.Instance.StrictValnerioLog.Add("ReadSlotStates A " + i.ToString() + " null");
                        }
                        // A slot silent on both CDI attempts is still listed with Par "FA:" and an
                        // Id from getIdFromHuman; for example, address 305 gives 0x35.
                        liadresses.Add(new KeySlot(getIdFromHuman(i), i, false, false, "FA:", false, false, false, false, false,false, 0));
                    }
                }
            }
            
                
            
            return liadresses;

        }

        /// <summary>
        /// Puts the hundreds digit in the high nibble and the last two digits in the low nibble.
        /// 305 gives (5 &amp; 0x0F) + (3 &lt;&lt; 4) = 53 = 0x35, and 312 gives 12 + 48 = 60 =
        /// 0x3C. Both parts are masked to 4 bits, so a remainder above 15 loses its upper bits: 320
        /// gives 4 + 48 = 52.
        /// </summary>
        int getIdFromHuman(int address_dec)
        {
            return ((((address_dec % 100) & 0x0F)) + ((((address_dec / 100) & 0x0F)) << 4));
        }

        /// <summary>
        /// Reverses getIdFromHuman for remainders 0–15: 0x35 = 53 gives 3 × 100 + 5 = 305.
        /// </summary>
        int getHumanFromId(int addres_int)
        {
            return ((((addres_int >> 4) & 0x0F)) * 100) + ((addres_int & 0x0F));
        }


        /// <summary>
        /// Clears the external object lists and probes a fixed range of addresses with "1:DE",
        /// classifying each matching reply by its parameter prefix. MCT/RKD become type 0, or type
        /// 3 when the text contains CHCT; MCX8 becomes type 1 and MCX2 type 4. It then asks 910,
        /// 915, optionally 912, and 911 for object lists, filling ControllerStates and
        /// BoxControllerStates and possibly setting RKDSVersion and V2PWR. The result is in probe
        /// order. Each silent address costs 200 ms, so the 192-address scan alone can take 38.4 s.
        /// </summary>
        public List<RKDdevice> DetectDevices(bool serviceSlot)
        {

            ControllerStates.Instance.ExternalMCT.Clear();
            ControllerStates.Instance.ExternalMCTarm.Clear();
            ControllerStates.Instance.ExternalMCTdisarm.Clear();
            ControllerStates.Instance.ExternalMCTopen.Clear();

            // ExternalObjects is cleared only in PersonalDeposit mode, the only mode in which this
            // method adds to it.
            if (ControllerStates.Instance.PersonalDeposit)
            {
                BoxControllerStates.Instance.ExternalObjects.Clear();
            }


            int add = 0, addbase = 0;
            List<RKDdevice> liRKDdevices = new List<RKDdevice>();


            _lastAnswer = null;

            
            _rs485comm.ResetRxstate();

            string tosend = EPSOframefactory.hexstringToASCII("00");
            // Opening "1:DE" to address 100 with up to 160 ms of waiting. The scan below sets
            // _lastAnswer to null before its first request, so this reply is not used.
            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(100, "3", tosend, "1:DE"));
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);

            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);

            // Bases 1–8 and 10–13.
            List<int> mcxbases = new List<int>();

            for (int i = 1; i < 9; i++)
                mcxbases.Add(i);

            mcxbases.Add(10);
            mcxbases.Add(11);
            mcxbases.Add(12);
            mcxbases.Add(13);

            foreach(var n in mcxbases)
            {
                // With these bases max is 16 and add equals i, so base 3 probes 300–315 and base
                // 13 probes 1300–1315; 12 bases × 16 = 192 addresses.
                addbase = n * 100;
                int max = 4;
                if (n != 9)
                    max = 16;
                for (int i = 0; i < max; ++i)
                {
                    if (n != 9)
                        add = i;
                    else
                        add = i*4;

                    _lastAnswer = null;

                    
                    _rs485comm.ResetRxstate();

                 
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(addbase + add, "3", tosend, "1:DE"));

                    int testadd = addbase + add;

                    // Up to five 40 ms waits, 200 ms per address, cut short once any frame
                    // arrives.
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);

                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    Log.Debug("#########", "DetectDevices: " + testadd.ToString());
                    if (_lastAnswer != null)
                    {
                        ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);

                        // Only a reply decoded with the probed address counts; anything else
                        // leaves the address unlisted.
                        if (tValnerioFrame != null && tValnerioFrame.IdHuman == testadd)
                        {
                            if (tValnerioFrame.Par.StartsWith("MCT") || tValnerioFrame.Par.StartsWith("RKD"))
                            {
                                // A CHCT variant is listed as type 3; other MCT or RKD replies are
                                // listed as type 0.
                                if (!tValnerioFrame.Par.Contains("CHCT"))
                                    liRKDdevices.Add(new RKDdevice(testadd, 0, tValnerioFrame.Par));
                                else
                                    liRKDdevices.Add(new RKDdevice(testadd, 3, tValnerioFrame.Par));
                                //prieskum rozsirenej kontroly
                                if (ControllerStates.Instance.PersonalDeposit)
                                {
                                    _lastAnswer = null;

                                    _rs485comm.ResetRxstate();
                                    // In PersonalDeposit mode each MCT/RKD controller is asked
                                    // with "1:OB" for its object count, sent as a hex number.
                                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, "3", tosend, "1:OB"));

                                    int count = -1;
                                    if (_lastAnswer == null)
                                        Thread.Sleep(40);
                                    if (_lastAnswer == null)
                                        Thread.Sleep(40);
                                    if (_lastAnswer == null)
                                        Thread.Sleep(40);
                                    if (_lastAnswer == null)
                                        Thread.Sleep(40);

                                    if (_lastAnswer != null)
                                    {
                                        Log.Debug("#########", "DetectDevices external MCX: ");
                                        // TryParse sets count to 0 for a null or non-hex
                                        // parameter; with no reply count stays -1. Either value
                                        // skips the object loop. The reply "0A" gives 10.
                                        int.TryParse(EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer)?.Par, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out count);

                                    }
                                    
                                    if (count > 1)
                                    {
                                        

                                        // Objects are numbered from 2 through count and named as
                                        // two hex digits: count 10 asks "02:NA" through "0A:NA".
                                        for(int z = 2; z < count +1; z++)
                                        {
                           
                                            _lastAnswer = null;

                                            _rs485comm.ResetRxstate();
                                            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, "3", tosend, z.ToString("X2") + ":NA"));

                                            if (_lastAnswer == null)
                                                Thread.Sleep(40);
                                            if (_lastAnswer == null)
                                                Thread.Sleep(40);
                                            if (_lastAnswer == null)
                                                Thread.Sleep(40);
                                            if (_lastAnswer == null)
                                                Thread.Sleep(40);

                                            if (_lastAnswer != null)
                                            {
                                                ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                                if (tValnerioFrame2 != null)
                                                {
                                                    // CDI objects are recorded as they are. OUT objects
                                                    // get a "DF" read whose parameter prefix (three
                                                    // accepted forms per kind) selects ARM, DISARM, OPEN
                                                    // or BUZZER. Each match is recorded in
                                                    // ExternalObjects and written once: 1 for ARM, 0 for
                                                    // the others.
                                                    if (tValnerioFrame2.Par.StartsWith("CDI"))
                                                    {
                                                        BoxControllerStates.Instance.ExternalObjects.Add(new RKDobject(tValnerioFrame.IdHuman,z,"CDI"));
                                                    }
                                                    if (tValnerioFrame2.Par.StartsWith("OUT"))
                                                    {
                                                        _lastAnswer = null;

                                                        _rs485comm.ResetRxstate();
                                                        _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, "3", tosend, z.ToString("X2") + ":DF"));

                                                        if (_lastAnswer == null)
                                                            Thread.Sleep(40);
                                                        if (_lastAnswer == null)
                                                            Thread.Sleep(40);

                                                        ValnerioFrameObj tValnerioFrame3 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);

                                                        if(tValnerioFrame3 != null)
                                                        {
                                                            if (tValnerioFrame3.Par.StartsWith("00010000") || tValnerioFrame3.Par.StartsWith("00010010") || tValnerioFrame3.Par.StartsWith("00010011"))
                                                            {
                                                                _lastAnswer = null;

                                                                _rs485comm.ResetRxstate();
                                                                // The object is recorded before the write is sent,
                                                                // so it is listed even if the write gets no reply.
                                                                BoxControllerStates.Instance.ExternalObjects.Add(new RKDobject(tValnerioFrame.IdHuman, z, "ARM"));
                                                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, "1", tosend, z.ToString("X2") + ":SV:1"));

                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                            }
                                                            else
                                                            if (tValnerioFrame3.Par.StartsWith("00020000") || tValnerioFrame3.Par.StartsWith("00020010") || tValnerioFrame3.Par.StartsWith("00020011"))
                                                            {
                                                                _lastAnswer = null;

                                                                _rs485comm.ResetRxstate();
                                                                BoxControllerStates.Instance.ExternalObjects.Add(new RKDobject(tValnerioFrame.IdHuman, z, "DISARM"));
                                                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, "1", tosend, z.ToString("X2") + ":SV:0"));

                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                            }
                                                            else
                                                            if (tValnerioFrame3.Par.StartsWith("00030000") || tValnerioFrame3.Par.StartsWith("00030010") || tValnerioFrame3.Par.StartsWith("00030011"))
                                                            {
                                                                _lastAnswer = null;

                                                                _rs485comm.ResetRxstate();
                                                                BoxControllerStates.Instance.ExternalObjects.Add(new RKDobject(tValnerioFrame.IdHuman, z, "OPEN"));
                                                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, "1", tosend, z.ToString("X2") + ":SV:0"));

                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                            }
                                                            else
                                                            if (tValnerioFrame3.Par.StartsWith("00050000") || tValnerioFrame3.Par.StartsWith("00050010") || tValnerioFrame3.Par.StartsWith("00050011"))
                                                            {
                                                                _lastAnswer = null;

                                                                _rs485comm.ResetRxstate();
                                                                BoxControllerStates.Instance.ExternalObjects.Add(new RKDobject(tValnerioFrame.IdHuman, z, "BUZZER"));
                                                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, "1", tosend, z.ToString("X2") + ":SV:0"));

                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                                if (_lastAnswer == null)
                                                                    Thread.Sleep(40);
                                                            }
                                                        }

                                                    }
                                                }

                                            }
                                        }
                                    }
                                }

                            }

                            // MCX8 and MCX2 are tested separately from the MCT/RKD branch and get
                            // types 1 and 4.
                            if (tValnerioFrame.Par.StartsWith("MCX8"))
                                liRKDdevices.Add(new RKDdevice(testadd, 1, tValnerioFrame.Par));
                            if (tValnerioFrame.Par.StartsWith("MCX2"))
                                liRKDdevices.Add(new RKDdevice(testadd, 4, tValnerioFrame.Par));
                        }
                    }
                }
            }

            //pri dedikovanom externom module skusi najprv ho cez broadcast kDetect adresu
            _lastAnswer = null;

            _rs485comm.ResetRxstate();
            // Object count asked from address 910, parsed as hex the same way as above.
            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(910, "3", tosend, "1:OB"));

            int count1 = -1;
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);

            if (_lastAnswer != null)
            {
                Log.Debug("#########", "DetectDevices external MCX: ");
                ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                if(tValnerioFrame2 != null)
                    int.TryParse(tValnerioFrame2.Par, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out count1);

            }
           


            // Walks objects 2 through count1 at address 915, waiting up to 160 ms for each reply.
            if (count1 > 1)
            {
                for (int z = 2; z < count1 + 1; z++)
                {
                    
                    _lastAnswer = null;

                    _rs485comm.ResetRxstate();
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(915, "3", tosend, z.ToString("X2") + ":NA"));

                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);

                    if (_lastAnswer != null)
                    {
                        ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                        if (tValnerioFrame != null)
                            tValnerioFrame.Par.StartsWith("OUT");
                    }
                }
            }

            // 912 is probed only when serviceSlot is set. If it answers as MCT or RKD it is added
            // as a type 0 device after the scanned ones.
            if (serviceSlot)
            {
                _lastAnswer = null;

                _rs485comm.ResetRxstate();
                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(912, "3", tosend, "1:DE"));

                if (_lastAnswer == null)
                    Thread.Sleep(40);
                if (_lastAnswer == null)
                    Thread.Sleep(40);

                if (_lastAnswer == null)
                    Thread.Sleep(40);
                if (_lastAnswer == null)
                    Thread.Sleep(40);
                if (_lastAnswer == null)
                    Thread.Sleep(40);
                Log.Debug("#########", "DetectDevices: 912 ");
                if (_lastAnswer != null)
                {
                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);

                    if (tValnerioFrame != null && tValnerioFrame.IdHuman == 912)
                    {
                        if (tValnerioFrame.Par.StartsWith("MCT") || tValnerioFrame.Par.StartsWith("RKD"))
                        {
                            liRKDdevices.Add(new RKDdevice(912, 0, tValnerioFrame.Par));
                        }
                    }
                }
            }

            //pri dedikovanom MCX skusi najprv ho cez broadcast kDetect adresu
            _lastAnswer = null;

            _rs485comm.ResetRxstate();
            // Any decodable reply to this "1:DE" leads on to the FI, OB and NA queries to 911
            // below.
            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(911, "3", tosend, "1:DE"));

            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);

            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);

            if (_lastAnswer != null)
            {
                Log.Debug("#########", "DetectDevices RLDSv2 MCX: ");
                ValnerioFrameObj tValnerioFrame3 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);

                if(tValnerioFrame3 != null)
                {
                    _lastAnswer = null;

                    _rs485comm.ResetRxstate();
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(911, "3", tosend, "1:FI"));
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);

                    if (_lastAnswer != null)
                    {
                        ValnerioFrameObj tValnerioFrame4 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);

                        if (tValnerioFrame4 != null)
                        {
                            // RKDSVersion becomes 20 when the DE reply starts with "MCX4D" and the
                            // FI reply starts with "1."; otherwise it keeps its current value.
                            if (tValnerioFrame3.Par.StartsWith("MCX4D") && tValnerioFrame4.Par.StartsWith("1.") && ControllerStates.Instance.RKDSVersion != 20)
                                ControllerStates.Instance.RKDSVersion = 20;
                        }
                    }

                    _lastAnswer = null;

                    _rs485comm.ResetRxstate();
                    // Object count from 911, with up to eight 40 ms waits (320 ms).
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(911, "3", tosend, "1:OB"));

                    count1 = -1;
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);

                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);

                    if (_lastAnswer != null)
                    {
                        Log.Debug("#########", "DetectDevices external MCX: ");
                        tValnerioFrame3 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                        int.TryParse(tValnerioFrame3?.Par, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out count1);

                    }
                    if (count1 > 1)
                    {

                        for (int z = 2; z < count1 + 1; z++)
                        {

                            _lastAnswer = null;

                            _rs485comm.ResetRxstate();
                            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(911, "3", tosend, z.ToString("X2") + ":NA"));

                            if (_lastAnswer == null)
                                Thread.Sleep(40);
                            if (_lastAnswer == null)
                                Thread.Sleep(40);
                            if (_lastAnswer == null)
                                Thread.Sleep(40);
                            if (_lastAnswer == null)
                                Thread.Sleep(40);

                            if (_lastAnswer != null)
                            {
                                ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                // Each object whose name starts with PWR sets V2PWR to its number.
                                // Objects are asked in rising order, so when several match, the
                                // highest number is kept.
                                if (tValnerioFrame2 != null)
                                    if (tValnerioFrame2.Par.StartsWith("PWR"))
                                        ControllerStates.Instance.V2PWR = z;
                            }
                        }
                    }
                }
                
            }

            _lastAnswer = null;

            _rs485comm.ResetRxstate();
            // Object discovery at 915. CDI objects go to ExternalMCT. OUT objects are sorted by
            // their DF reply into ExternalMCTarm (written 1), or ExternalMCTdisarm and
            // ExternalMCTopen (written 0). Other DF prefixes add nothing.
            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(915, "3", tosend, "1:OB"));

            count1 = -1;
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);

            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);
            if (_lastAnswer == null)
                Thread.Sleep(40);

            if (_lastAnswer != null)
            {
                Log.Debug("#########", "DetectDevices external MCX: ");
                ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                // A missing or non-hex reply leaves count1 at -1 or 0, and either value skips the
                // loop below.
                int.TryParse(tValnerioFrame2?.Par, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out count1);

            }



            if (count1 > 1)
            {


                for (int z = 2; z < count1 + 1; z++)
                {

                    _lastAnswer = null;

                    _rs485comm.ResetRxstate();
                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(915, "3", tosend, z.ToString("X2") + ":NA"));

                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);
                    if (_lastAnswer == null)
                        Thread.Sleep(40);

                    if (_lastAnswer != null)
                    {
                        ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                        if (tValnerioFrame2 != null)
                        {
                            if (tValnerioFrame2.Par.StartsWith("CDI"))
                            {
                                // Object numbers are stored as plain ints, such as 2 or 10, not as
                                // the hex text sent on the bus.
                                ControllerStates.Instance.ExternalMCT.Add(z);
                            }
                    
                            if (tValnerioFrame2.Par.StartsWith("OUT"))
                            {
                                _lastAnswer = null;

                                _rs485comm.ResetRxstate();
                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(915, "3", tosend, z.ToString("X2") + ":DF"));

                                if (_lastAnswer == null)
                                    Thread.Sleep(40);
                                if (_lastAnswer == null)
                                    Thread.Sleep(40);
                         

                                ValnerioFrameObj tValnerioFrame3 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                if (tValnerioFrame3 != null)
                                {
                                    if (tValnerioFrame3.Par.StartsWith("00010000") || tValnerioFrame3.Par.StartsWith("00010010") || tValnerioFrame3.Par.StartsWith("00010011"))
                                    {
                                        _lastAnswer = null;

                                        _rs485comm.ResetRxstate();
                                        ControllerStates.Instance.ExternalMCTarm.Add(z);
                                        _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(915, "1", tosend, z.ToString("X2") + ":SV:1"));

                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                    }
                                    else
                                    if (tValnerioFrame3.Par.StartsWith("00020000") || tValnerioFrame3.Par.StartsWith("00020010") || tValnerioFrame3.Par.StartsWith("00020011")) 
                                    {
                                        _lastAnswer = null;

                                        _rs485comm.ResetRxstate();
                                        ControllerStates.Instance.ExternalMCTdisarm.Add(z);
                                        _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(915, "1", tosend, z.ToString("X2") + ":SV:0"));

                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                    }
                                    else
                                    if (tValnerioFrame3.Par.StartsWith("00030000") || tValnerioFrame3.Par.StartsWith("00030010") || tValnerioFrame3.Par.StartsWith("00030011"))
                                    {
                                        _lastAnswer = null;

                                        _rs485comm.ResetRxstate();
                                        ControllerStates.Instance.ExternalMCTopen.Add(z);
                                        _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(915, "1", tosend, z.ToString("X2") + ":SV:0"));

                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                    }
                                }

                            }
                        }
                    }
                }
            }

            // Scanned devices come first, then 912 when found. External objects are returned only
            // through the ControllerStates and BoxControllerStates lists.
            return liRKDdevices;

        }


        /// <summary>
        /// Never returns, so it must run on its own thread. Each pass walks DeviceList in order;
        /// for each address it may send an idle frame, flushes queued frames, then polls the
        /// address for changes and reads every changed object. When looping is cleared, each
        /// iteration instead sets islooping false and sleeps 500 ms until EnableLoop. Every call
        /// appends one zero counter per SlotList entry to DeviceErrorCount.
        /// </summary>
        public void Loop()
        {
            DeviceList = ControllerStates.Instance.SlotList;

            bool shorterListAvailable = false;

            for (int i = 0; i < ControllerStates.Instance.SlotList.Count; i++)
            {
                // DeviceErrorCount is indexed by DeviceList position, so its length must match the
                // list being polled.
                DeviceErrorCount.Add(0); //zaloz counter chybnych ackou pre kazdy panel
            }
            while (true)
            {
                if (looping)
                {
                    islooping = true;

                    // loopstate records the last stage this loop reached, for other code to read
                    // from ControllerStates.
                    ControllerStates.Instance.loopstate = 865;
                    foreach (var item in DeviceList.Select((x, i) => new { Value = x, Index = i }))
                    {
                        if (item != null)
                        {


                            _currentNow = DateTime.Now;

                            // An idle frame goes out when the clock second is a multiple of 10 and
                            // differs from the last one used. A turn at second 20 sends one, and
                            // later turns in the same second send none.
                            if (_currentNow.Second % 10 == 0 && _lastsecond != _currentNow.Second)
                            {
                                //nulovy frame nech to proste idle ide
                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFF());
                                Thread.Sleep(30);

                                _lastsecond = _currentNow.Second;
                            }
                            // Index 0 marks the start of a pass, so smartcount advances once per
                            // pass. smartCheck is cleared at each pass start and set again when
                            // the count reaches 4, so passes 4, 8, 12 run with it true.
                            if(item.Index == 0)
                            {
                                //It belongs to smart poll optimisation.
                                if (smartCheck)
                                {
                                    smartCheck = false;
                                }
                                smartcount++;
                                if (smartcount == 4)
                                {
                                    smartcount = 0;
                                    smartCheck = true;
                                }
                            }


                            //obsluha poziadaviek
                            if (mFrameToSend && !mFrameSending)
                            {
                                // The queue is flushed at most once per device turn, and only when
                                // no batch is already being sent.
                                mFrameToSendListLock = true;
                                ControllerStates.Instance.loopstate = 896;
                                // The frames are copied and the shared list emptied under the
                                // list's lock, which every sender takes to add, so frames queued
                                // during sending stay in mFrameToSendList for a later flush.
                                lock (mFrameToSendList)
                                {
                                    li = new List<ValnerioFrameObj>(mFrameToSendList);  //prekopirovanie zaznamov z listu do listu
                                    mFrameToSendList.Clear();  //vymazanie originalneho listu
                                }
                                mFrameToSendListLock = false;
                                ControllerStates.Instance.loopstate = 905;
                                mFrameToSend = false; //znovu cekat

                                // An empty snapshot sends nothing. A non-empty one is sent in full
                                // before this turn's device is polled.
                                if (li.Count > 0)
                                {
                                    shorterListAvailable = true;
                                    Android.Util.Log.Debug("#########", "wysyłanie zamowionych" + (li.Count()));
                                }
                                else
                                    shorterListAvailable = false;

                                if (shorterListAvailable)
                                {
                                    ControllerStates.Instance.loopstate = 923;
                                    // Exposes the batch through mFrameToSendListCurrent for as
                                    // long as mFrameSending is true.
                                    mFrameToSendListCurrent = li;
                                    mFrameSending = true;
                                    Thread.Sleep(30);
                                    //frame posielnaie
                                    foreach (ValnerioFrameObj tValnerioFrame in mFrameToSendListCurrent)
                                    {
                                        int address1 = tValnerioFrame.IdHuman;

                                        // Frames for locked addresses are skipped; they are not
                                        // put back in the queue.
                                        if (tValnerioFrame != null && !isLocked(tValnerioFrame.IdHuman))
                                        {
                                            _lastAnswer = null;


                                            // Fun and Opt are turned into the text fields the
                                            // factory takes, with Opt as two hex digits: 16
                                            // becomes "10".
                                            string tFunction = tValnerioFrame.Fun.ToString();
                                            string tOption = tValnerioFrame.Opt.ToString("X2");


                                            
                                            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(tValnerioFrame.IdHuman, tFunction, EPSOframefactory.hexstringToASCII(tOption), tValnerioFrame.Par));

                                            // Each queued frame waits 50 ms, then up to 60 ms
                                            // more. The reply is not examined; its arrival only
                                            // ends the wait early.
                                            Thread.Sleep(50);
                                            if (_lastAnswer == null)
                                                Thread.Sleep(20);
                                            if (_lastAnswer == null)
                                                Thread.Sleep(20);
                                            if (_lastAnswer == null)
                                                Thread.Sleep(20);
                                        }

                                        if (_currentNow.Second % 10 == 0 && _lastsecond != _currentNow.Second)
                                        {
                                            _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFF());
                                            Thread.Sleep(30);

                                            _lastsecond = _currentNow.Second;
                                        }
                                    }
                                    // Clearing the flag lets the next device turn start another
                                    // flush.
                                    mFrameSending = false;
                                    shorterListAvailable = false;
                                    ControllerStates.Instance.loopstate = 955;
                                }

                            } //poziadavka koniec

                            // Change poll: clear the reply slot, then ask the address whether
                            // anything changed, if it is not locked and askThis allows it on this
                            // pass. The wait is at most 20 + 4 × 20 = 100 ms.
                            _lastAnswer = null;

                            _rs485comm.ResetRxstate();
                            if (!isLocked(item.Value) && askThis(item.Value, item.Index))
                            {

                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionAnythingChange(item.Value));
                                Thread.Sleep(20);

                                if (_lastAnswer == null)
                                    Thread.Sleep(20);

                                if (_lastAnswer == null)
                                    Thread.Sleep(20);

                                if (_lastAnswer == null)
                                    Thread.Sleep(20);
                                if (_lastAnswer == null)
                                    Thread.Sleep(20);
                                if (_lastAnswer != null)
                                {

                                    ValnerioFrameAny ValnerioFrameAny = EPSOframefactory.Instance.VALNERIODecodeAnythingChange(_lastAnswer);

                                    // A reply after the counter reached _maxCommError means the
                                    // device has recovered. Subscribers get a "NO:" state for
                                    // object 1, and in PersonalDeposit mode this device's ARM
                                    // outputs are written to 1. The CDI object is then read and
                                    // reported, and the counter goes back to zero.
                                    if (DeviceErrorCount[item.Index] >= _maxCommError)
                                    {
                                        string tosend = EPSOframefactory.hexstringToASCII("00");

                                        // Event 11 is logged inside the subscriber check, so it is
                                        // written only when the event has subscribers.
                                        if (mKeySlotChange != null)
                                        {
                                            mKeySlotChange(this, new KeySlotChange(new DeviceObjectState(item.Value, item.Value, 1, "NO:")));   //ID NA KLIENTA
                                            RACSEventDataBase.Instance.EDBAddEvent(11, ControllerStates.Instance.DTString(DateTime.Now), item.Value.ToString(), 0, "", 1);
                                        }

                                        if (ControllerStates.Instance.PersonalDeposit)
                                        {

                                            // Every ARM object recorded for this device gets a
                                            // write of 1, sent back to back with no reply wait.
                                            foreach (RKDobject tRKDobject in BoxControllerStates.Instance.ExternalObjects)
                                            {
                                                if(tRKDobject.Address == ValnerioFrameAny.IdHuman && tRKDobject.Description.Equals("ARM"))
                                                {
                                                     _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(ValnerioFrameAny.IdHuman, "1", tosend, tRKDobject.ObjNr.ToString("D2") + ":SV:1"));
                                                }
                                            }

                                            
                                            
                                        }

                                        _lastAnswer = null;

                                        _rs485comm.ResetRxstate();
                                        _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(ValnerioFrameAny.IdHuman, "3", tosend, Const485.MCT82CH_CDI.ToString() +":SV"));
                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                        if (_lastAnswer == null)
                                            Thread.Sleep(40);
                                        if (_lastAnswer != null)
                                        {
                                            Android.Util.Log.Debug("#########", "_lastAnswer != null");
                                            ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                            if (tValnerioFrame != null && tValnerioFrame.IdHuman == ValnerioFrameAny.IdHuman)
                                            {

                                                DeviceObjectState DeviceState = new DeviceObjectState(tValnerioFrame.Id, tValnerioFrame.IdHuman, Const485.MCT82CH_CDI, tValnerioFrame.Par);
                                                if(mKeySlotChange != null)
                                                    mKeySlotChange(this, new KeySlotChange(DeviceState));
                                            }
                                        }

                                        DeviceErrorCount[item.Index] = 0;
                                    }
                                          
                                    // Any reply below the limit also zeroes the counter, so it
                                    // counts only failures since the last reply.
                                    if (DeviceErrorCount[item.Index] < _maxCommError)
                                        DeviceErrorCount[item.Index] = 0;

                                    // Changed objects are read only when the reply names this
                                    // address. Each is asked as two hex digits plus ":SV": object
                                    // 10 becomes "0A:SV".
                                    if (ValnerioFrameAny.Obj != null && ValnerioFrameAny.IdHuman == item.Value)
                                    {


                                            string tosend = EPSOframefactory.hexstringToASCII("00");


                                            foreach (int obj in ValnerioFrameAny.Obj)
                                            {
                                                Android.Util.Log.Debug("#########", "anything received  obj     " + ValnerioFrameAny.IdHuman.ToString() + ":" + obj.ToString());

                                                _lastAnswer = null;

                                                _rs485comm.ResetRxstate();
                                                _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(ValnerioFrameAny.IdHuman, "3", tosend, obj.ToString("X2") + ":SV"));
                                                if (_lastAnswer == null)
                                                    Thread.Sleep(40);
                                                if (_lastAnswer == null)
                                                    Thread.Sleep(40);
                                                if (_lastAnswer == null)
                                                    Thread.Sleep(40);
                                                if (_lastAnswer != null)
                                                {
                                                    Android.Util.Log.Debug("#########", "_lastAnswer != null");
                                                    ValnerioFrameObj tValnerioFrame = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                                    if (tValnerioFrame != null && tValnerioFrame.IdHuman == ValnerioFrameAny.IdHuman)
                                                    {
                                                        Android.Util.Log.Debug("#########", "READ PROPERTY received       " + ValnerioFrameAny.IdHuman.ToString() + ":" + obj.ToString() + "_" + tValnerioFrame.Par);
                                                        // The object number from the change reply is
                                                        // reported together with the freshly read value.
                                                        DeviceObjectState DeviceState = new DeviceObjectState(tValnerioFrame.Id, tValnerioFrame.IdHuman, obj, tValnerioFrame.Par);
                                                        if (mKeySlotChange != null)
                                                            mKeySlotChange(this, new KeySlotChange(DeviceState));
                                                    }
                                                    else
                                                    {
                                                        Android.Util.Log.Debug("#########", "READ PROPERTY ANSWER NOT VALID");
                                                    }
                                                }

                                                else
                                                {
                                                    // No reply within 120 ms: one retry is sent. If that
                                                    // also fails, the device's counter grows, and event
                                                    // 10 is logged on the step that makes it exactly
                                                    // _maxCommError.
                                                    Android.Util.Log.Debug("#########", "_lastAnswer != null ponowienie transmisji");
                                                    _lastAnswer = null;

                                                    _rs485comm.ResetRxstate();
                                                    _rs485comm.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(ValnerioFrameAny.IdHuman, "3", tosend, obj.ToString("X2") + ":SV"));
                                                    if (_lastAnswer == null)
                                                        Thread.Sleep(40);
                                                    if (_lastAnswer == null)
                                                        Thread.Sleep(40);
                                                    if (_lastAnswer == null)
                                                        Thread.Sleep(40);
                                                    if (_lastAnswer != null)
                                                    {
                                                        ValnerioFrameObj tValnerioFrame2 = EPSOframefactory.Instance.VALNERIODecodeAnswer(_lastAnswer);
                                                        if (tValnerioFrame2 != null && tValnerioFrame2.IdHuman == ValnerioFrameAny.IdHuman)
                                                        {                                                    
                                                            DeviceObjectState DeviceState2 = new DeviceObjectState(tValnerioFrame2.Id, tValnerioFrame2.IdHuman, obj, tValnerioFrame2.Par);
                                                            if (mKeySlotChange != null)
                                                                mKeySlotChange(this, new KeySlotChange(DeviceState2));
                                                        }
                                                    }
                                                    else
                                                    {
                                                        DeviceErrorCount[item.Index] = DeviceErrorCount[item.Index] + 1;
                                                        if (DeviceErrorCount[item.Index] == _maxCommError)
                                                        {
                                                            RACSEventDataBase.Instance.EDBAddEvent(10, ControllerStates.Instance.DTString(DateTime.Now), item.Value.ToString(), 0, "", 1);
                                                        }
                                                    }

                                                }
                                            }
                                    }
                                    else
                                    {
                                        Android.Util.Log.Debug("#########", "anything received no answer0 " + item.ToString());
                                    }

                                }
                                else
                                {
                                    Android.Util.Log.Debug("#########", "anything received no answer " + item.ToString());
                                    // Unanswered poll: the counter grows by one. Only the step
                                    // that reaches exactly 5 raises "FA:" states for objects 1 and
                                    // 9 and logs event 10, so an outage is reported once until a
                                    // reply resets the counter.
                                    DeviceErrorCount[item.Index] = DeviceErrorCount[item.Index] + 1;
                                    if(DeviceErrorCount[item.Index] == _maxCommError)
                                    {
                                        if (mKeySlotChange != null)
                                        {
                                            mKeySlotChange(this, new KeySlotChange(new DeviceObjectState(item.Value, item.Value, 1, "FA:")));   //ID NA KLIENTA
                                            mKeySlotChange(this, new KeySlotChange(new DeviceObjectState(item.Value, item.Value, 9, "FA:")));
                                        }
                                        RACSEventDataBase.Instance.EDBAddEvent(10, ControllerStates.Instance.DTString(DateTime.Now), item.Value.ToString(), 0, "", 1);
                                    }
                                }
                            }
                        }
                    }

                    // End of a full pass over DeviceList.
                    ControllerStates.Instance.loopstate = 1107;
                }
                else
                {
                    // Paused: islooping false shows that no pass is running; looping is checked
                    // again every 500 ms.
                    islooping = false;
                    Thread.Sleep(500);
                }
            }
        }

        /// <summary>
        /// Decides whether Loop polls an address on this pass. Everything is polled while smartLoop
        /// is false, when NDoption or SHoption is set, or when LoginState is false, and 906–915 are
        /// always polled. Addresses in the other listed ranges are polled on smartCheck passes or
        /// while the matching door flag is set; for example, 305 is polled whenever _dooropen1 is
        /// true.
        /// </summary>
        private bool askThis(int value, int index)
        {
            if (!smartLoop || ControllerStates.Instance.NDoption || ControllerStates.Instance.SHoption)
                return true;

            if (!ControllerStates.Instance.LoginState)
                return true;

            if (value >= 906 && value <= 915)
                return true;

            if (value >= 900 && value <= 905)
            {
                if (smartCheck)
                    return true;
                // 900–905 are also polled when they are among the last seven DeviceList entries:
                // with 20 entries, index 13 gives 20 − 13 = 7 < 8.
                if (DeviceList.Count() - index < 8)
                    return true;
                return false;
            }

            if(value >=100 && value <= 215 )
            {
                if (ControllerStates.Instance._dooropen0)
                    return true;
                if (smartCheck)
                    return true;
                return false;
            }

            if (value >= 300 && value <= 415)
            {
                if (ControllerStates.Instance._dooropen1)
                    return true;
                if (smartCheck)
                    return true;
                return false;
            }

            if (value >= 500 && value <= 615)
            {
                if (ControllerStates.Instance._dooropen2)
                    return true;
                if (smartCheck)
                    return true;
                return false;

            }


            if (value >= 700 && value <= 815)
            {
                if (ControllerStates.Instance._dooropen3)
                    return true;
                if (smartCheck)
                    return true;
                return false;
            }


            if (value >= 1000 && value <= 1115)
            {
                // PrefXLcabinet changes the mapping. Without it, 1000–1115 follow _dooropen4; with
                // it, 1000–1015 follow _dooropen0 and 1016–1115 follow _dooropen1.
                if (!ControllerStates.Instance.PrefXLcabinet) 
                {
                    if (ControllerStates.Instance._dooropen4)
                        return true;

                    if (smartCheck)
                        return true;

                    return false;
                }
                else
                {
                    if(value <= 1015)
                    {
                        if (ControllerStates.Instance._dooropen0)
                            return true;

                        if (smartCheck)
                            return true;

                        return false;
                    }
                    else
                    {
                        if (ControllerStates.Instance._dooropen1)
                            return true;

                        if (smartCheck)
                            return true;

                        return false;
                    }
                }
            }

            if (value >= 1200 && value <= 1315)
            {
                // Here the flag works the other way round. With PrefXLcabinet, 1200–1315 follow
                // _dooropen5; without it, 1200–1215 follow _dooropen2 and 1216–1315 follow
                // _dooropen3.
                if (ControllerStates.Instance.PrefXLcabinet)
                {
                    if (ControllerStates.Instance._dooropen5)
                        return true;

                    if (smartCheck)
                        return true;

                    return false;
                }
                else
                {
                    if (value <= 1215)
                    {
                        if (ControllerStates.Instance._dooropen2)
                            return true;

                        if (smartCheck)
                            return true;

                        return false;
                    }
                    else
                    {
                        if (ControllerStates.Instance._dooropen3)
                            return true;

                        if (smartCheck)
                            return true;

                        return false;
                    }
                }
            }
            // Addresses outside every range, such as 950, are polled on every pass.
            return true;

        }

        /// <summary>
        /// Called by rs485comm for each received frame. Only the latest frame is kept, so a later
        /// frame replaces a reply that has not been read yet.
        /// </summary>
        private void HandleOnDataReceived(byte[] value)
        {
            _lastAnswer = value;
        }

        /// <summary>
        /// True only for addresses added through AddLocked.
        /// </summary>
        private bool isLocked(int id)
        {
            if (_locked.Contains(id))
                return true;
            else
                return false;
        }

    }
}
