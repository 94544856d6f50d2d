// Stand-in for the devices on the key cabinet's RS485 bus: key-slot modules (MCT82CH) at the slot
// addresses and cabinet controllers (MCX8) at 900 + cabinet. They answer the frames of the app's
// own EPSOframefactory on the master side of a pseudo-terminal (Terminal: the path the app opens
// as its serial device). The host's console changes their state with the public methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dratara.Ma.Core.Credential;
using EPSOcomm;

namespace keydepositor.Devices
{
    public class DeviceBus
    {
        /// <summary>
        /// A slot's CDI (object 9) with fob F in it is this head, F as 10 hex digits, then "/A".
        /// </summary>
        public const string FobHead = "NO:AL:FOB:00:";
        private const string Inactive = "NO:", Active = "NO:AL";

        private static readonly Dictionary<int, string> SlotObjects = new Dictionary<int, string>
        {
            [1] = "STATUS", [2] = "LATCH", [3] = "OUT ARM", [4] = "OUT DISARM", [5] = "OUT BLUE",
            [6] = "OUT ORANGE", [7] = "OUT OPEN", [8] = "OUT CLOSE", [9] = "CDI",
        };
        private static readonly Dictionary<int, string> CabinetObjects = new Dictionary<int, string>
        {
            [1] = "STATUS", [2] = "TAMPER", [3] = "LOCK", [4] = "DOOR", [6] = "DOOR2", [7] = "FIRE",
            [0x12] = "OUT DOOR OPEN", [0x13] = "OUT DOOR CLOSE", [0x18] = "OUT TAMPER ALERT", [0x19] = "OUT DOOR ALERT",
        };
        private static readonly Dictionary<string, string> Definitions = new Dictionary<string, string>
        {
            ["OUT ARM"] = "00010000", ["OUT DISARM"] = "00020000", ["OUT OPEN"] = "00030000",
        };

        private readonly SortedDictionary<int, Module> _modules = new SortedDictionary<int, Module>();
        private readonly int _master;
        // The module a "PG" question put into programming: it takes the plain text lines that follow.
        private Module _programming;

        public string Terminal { get; }

        /// <summary>
        /// A personal deposit: its slot modules are boxes (see Box), whose open output releases the lock.
        /// </summary>
        public bool Deposit { get; set; }

        public DeviceBus(IEnumerable<int> slots, int cabinets)
        {
            foreach (int address in slots)
                _modules[address] = new Module { Slot = true, Description = "MCT82CH", Names = SlotObjects };
            for (int c = 0; c < cabinets; c++)
                _modules[900 + c] = new Module { Description = "MCX8", Names = CabinetObjects };
            _master = Pty.Open(out string terminal);
            Terminal = terminal;
            new Thread(Listen) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Puts key fob fob (its hex value) into an empty slot.
        /// </summary>
        public bool PutFob(int slot, string fob)
        {
            return Change(slot, m => m.Slot && m.Value(9) == Inactive, m => m.Set(9, FobHead + fob.PadLeft(10, '0') + "/A"));
        }

        /// <summary>
        /// Takes the fob out of a slot; only an open slot lets it go.
        /// </summary>
        public bool TakeFob(int slot)
        {
            return Change(slot, m => m.Slot && m.Value(9) != Inactive && m.Value(2) == Active, m => m.Set(9, Inactive));
        }

        /// <summary>
        /// A personal deposit's box is a slot module whose latch input is the lock contact:
        /// active while the box is closed (the app's default PrefCabinetLockPolar).
        /// </summary>
        public bool Box(int address, bool open)
        {
            return Change(address, m => m.Slot, m => m.Set(2, open ? Inactive : Active));
        }

        public bool Door(int cabinet, bool open)
        {
            return Change(900 + cabinet, m => !m.Slot, m => m.Set(4, open ? Active : Inactive));
        }

        public bool Tamper(int cabinet, bool raised)
        {
            return Change(900 + cabinet, m => !m.Slot, m => m.Set(2, raised ? Active : Inactive));
        }

        /// <summary>
        /// Connects a new key-slot module: it answers at its factory address 912 until it is
        /// programmed with another (key 101).
        /// </summary>
        public bool ConnectNew()
        {
            lock (_modules)
                return _modules.TryAdd(912, new Module { Slot = true, Description = "MCT82CH", Names = SlotObjects });
        }

        /// <summary>
        /// A silent module neither answers nor acts on frames.
        /// </summary>
        public bool Silence(int address, bool silent)
        {
            return Change(address, m => true, m => m.Silent = silent);
        }

        public static void PresentCard(string card)
        {
            MCTReader.Present(card);
        }

        /// <summary>
        /// An object's value as the module answers "XX:SV", null for an unknown address.
        /// </summary>
        public string Value(int address, int obj)
        {
            lock (_modules)
                return _modules.TryGetValue(address, out Module m) ? m.Value(obj) : null;
        }

        /// <summary>
        /// One line per module: address, description, each object that holds a value (hex number=value),
        /// then the "key=value" lines it was programmed with.
        /// </summary>
        public string Status()
        {
            lock (_modules)
                return string.Join("\n", _modules.Select(p => p.Key + " " + p.Value.Description + (p.Value.Silent ? " silent" : "")
                    + string.Concat(p.Value.Values.Select(v => " " + v.Key.ToString("X2") + "=" + v.Value))
                    + (p.Value.Config.Count > 0 ? " config " + string.Join("", p.Value.Config.Select(c => c.Key + "=" + c.Value + ";")) : "")));
        }

        private bool Change(int address, Func<Module, bool> allowed, Action<Module> change)
        {
            lock (_modules)
            {
                if (!_modules.TryGetValue(address, out Module m) || !allowed(m))
                    return false;
                change(m);
                return true;
            }
        }

        private void Listen()
        {
            var rx = new List<byte>();
            var text = new List<byte>();
            byte[] buffer = new byte[256];
            while (true)
            {
                nint count = Pty.read(_master, buffer, buffer.Length);
                for (int i = 0; i < count; i++)
                {
                    if (rx.Count == 0 && buffer[i] != EPSOframefactory.STX)
                    {
                        // Plain text between frames: a programming session's lines.
                        if (buffer[i] != '\n')
                            text.Add(buffer[i]);
                        else
                        {
                            Program(System.Text.Encoding.ASCII.GetString(text.ToArray()).Trim());
                            text.Clear();
                        }
                        continue;
                    }
                    rx.Add(buffer[i]);
                    if (rx.Count == EPSOframefactory.FrameLength(rx))
                    {
                        Handle(EPSOframefactory.Instance.VALNERIODecodeAnswer(rx.ToArray()));
                        rx.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// START, "key=value;" lines, STOP, RESET: a module in programming keeps each key's value;
        /// RESET ends the programming, and a module given key 101 (its address) answers there
        /// from then on, in the place of any module it replaces.
        /// </summary>
        private void Program(string line)
        {
            lock (_modules)
            {
                string[] kv = line.TrimEnd(';').Split('=');
                if (_programming != null && kv.Length == 2)
                    _programming.Config[kv[0]] = kv[1];
                if (line == "RESET" && _programming != null && _programming.Config.TryGetValue("101", out string uri) && int.TryParse(uri, out int address))
                {
                    _modules.Remove(_modules.First(p => p.Value == _programming).Key);
                    _modules[address] = _programming;
                }
                if (line == "RESET")
                    _programming = null;
            }
        }

        /// <summary>
        /// A broadcast (to 1515) reaches every slot module and gets no answer.
        /// </summary>
        private void Handle(ValnerioFrameObj question)
        {
            byte[] answer = null;
            lock (_modules)
            {
                if (question == null)
                    return;
                if (question.Id == 0xFF)
                {
                    foreach (Module m in _modules.Values.Where(m => m.Slot && !m.Silent))
                        Answer(m, question);
                }
                else if (_modules.TryGetValue(question.IdHuman, out Module m) && !m.Silent)
                {
                    if (question.Par.Split(':').ElementAtOrDefault(1) == "PG")
                        _programming = m;
                    answer = EPSOframefactory.VALNERIOQuestionFrame(question.IdHuman, question.Fun.ToString(), ((char)question.Opt).ToString(), Answer(m, question));
                }
            }
            if (answer != null)
                Pty.write(_master, answer, answer.Length);
        }

        private string Answer(Module m, ValnerioFrameObj question)
        {
            if (question.Fun == (int)VALNERIOFun.FunObjectPropertyChanged)
            {
                string changed = string.Concat(m.Changed.Select(o => o.ToString("X2")));
                m.Changed.Clear();
                return changed;
            }
            string[] part = question.Par.Split(new[] { ':' }, 3);
            if (part.Length < 2 || !int.TryParse(part[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int obj))
                return "FA:";
            m.Names.TryGetValue(obj, out string name);
            switch (part[1])
            {
                case "DE":
                    return m.Description;
                case "FI":
                    return "2.0";
                case "OB":
                    return m.Names.Keys.Max().ToString("X2");
                case "NA":
                    return name ?? "";
                case "DF":
                    return name != null && Definitions.TryGetValue(name, out string definition) ? definition : "00000000";
                case "PG":
                    return "OK";
                case "SV":
                    if (part.Length == 2)
                        return m.Value(obj);
                    m.Values[obj] = part[2];
                    // A box's lock, released by "PT=pattern-count-time" on its open output, shows
                    // the latch open for time (hex) seconds, then locks again.
                    if (Deposit && m.Slot && name == "OUT OPEN" && part[2].StartsWith("PT="))
                    {
                        m.Set(2, Inactive);
                        int seconds = int.Parse(part[2].Split('-').Last(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                        Task.Delay(seconds * 1000).ContinueWith(t => { lock (_modules) m.Set(2, Active); });
                        return "OK";
                    }
                    // The open and close outputs move the latch (slot) or the door lock (cabinet).
                    if (name != null && name.EndsWith("OPEN") && part[2] != "0")
                        m.Set(m.Slot ? 2 : 3, Active);
                    if (name != null && name.EndsWith("CLOSE") && part[2] != "0")
                        m.Set(m.Slot ? 2 : 3, Inactive);
                    return "OK";
            }
            return "FA:";
        }

        private class Module
        {
            public bool Slot;
            public bool Silent;
            public string Description;
            public Dictionary<int, string> Names;
            public readonly SortedDictionary<int, string> Values = new SortedDictionary<int, string>();
            public readonly SortedSet<int> Changed = new SortedSet<int>();
            public readonly SortedDictionary<string, string> Config = new SortedDictionary<string, string>();

            public string Value(int obj)
            {
                return Values.TryGetValue(obj, out string value) ? value : Inactive;
            }

            /// <summary>
            /// An input that takes a new value is reported by the next "anything changed".
            /// </summary>
            public void Set(int obj, string value)
            {
                if (Value(obj) != value)
                    Changed.Add(obj);
                Values[obj] = value;
            }
        }
    }
}
