using System;
using System.Collections.Generic;
using System.Text;

namespace EPSOcomm
{
    /// <summary>
    /// Builds and decodes the frames of the slot-module bus. A question and its answer have one
    /// layout:
    ///   STX 0x02 | ADDR | FUN | OPT | LEN | PAYLOAD (LEN ASCII bytes) | SUM | ETX 0x03
    /// ADDR is the packed module id (hundreds in the high nibble, the last two digits in the low
    /// nibble: 101 is 0x11, 1515 is 0xFF, the broadcast); FUN the function (1 write, 3 read, 5
    /// "anything changed"); OPT the option byte (0x00, 0x10 on a retry); SUM the XOR of ADDR up to
    /// the last payload byte. A module answers from its own address with the question's FUN and OPT
    /// and the value as payload; broadcasts get no answer. The answer to "anything changed" lists
    /// the changed object numbers, two hex digits each ("0209"), and is empty when nothing changed.
    /// </summary>
    public class EPSOframefactory
    {
        public const byte STX = 0x02;
        public const byte ETX = 0x03;
        public const int HeadLength = 5;
        const int FunAnythingChange = (int)VALNERIOFun.FunObjectPropertyChanged;

        public static readonly EPSOframefactory Instance = new EPSOframefactory();

        /// <summary>
        /// "00" becomes "\u0000" and "10" becomes "\u0010": one character per pair of hex digits.
        /// </summary>
        public static string hexstringToASCII(string hex)
        {
            var text = new StringBuilder();
            for (int i = 0; i + 1 < hex.Length; i += 2)
                text.Append((char)Convert.ToByte(hex.Substring(i, 2), 16));
            return text.ToString();
        }

        /// <summary>
        /// option is the option byte as one character (see hexstringToASCII); payload may be null.
        /// </summary>
        public static byte[] VALNERIOQuestionFrame(int humanAddress, string function, string option, string payload)
        {
            byte opt = string.IsNullOrEmpty(option) ? (byte)0 : (byte)option[0];
            return Frame((byte)((((humanAddress / 100) & 0x0F) << 4) | ((humanAddress % 100) & 0x0F)), byte.Parse(function), opt, payload ?? "");
        }

        /// <summary>
        /// The idle frame: a broadcast with function 0 and nothing in it, which no module answers.
        /// </summary>
        public static byte[] VALNERIOQuestionFF()
        {
            return Frame(0xFF, 0, 0, "");
        }

        public static byte[] VALNERIOQuestionAnythingChange(int humanAddress)
        {
            return VALNERIOQuestionFrame(humanAddress, FunAnythingChange.ToString(), null, null);
        }

        /// <summary>
        /// The length of the whole frame whose bytes start at rx[0] (its STX), or 0 while the head
        /// is not complete yet.
        /// </summary>
        public static int FrameLength(IList<byte> rx)
        {
            return rx.Count < HeadLength ? 0 : HeadLength + rx[4] + 2;
        }

        /// <summary>
        /// Null for null, for a frame of another length or with a wrong STX, SUM or ETX.
        /// </summary>
        public ValnerioFrameObj VALNERIODecodeAnswer(byte[] frame)
        {
            if (frame == null || frame.Length < HeadLength + 2 || frame[0] != STX || FrameLength(frame) != frame.Length
                || frame[frame.Length - 1] != ETX || Sum(frame, frame.Length - 2) != frame[frame.Length - 2])
                return null;
            int id = frame[1];
            return new ValnerioFrameObj(id, ((id >> 4) & 0x0F) * 100 + (id & 0x0F), frame[2], frame[3], Encoding.ASCII.GetString(frame, HeadLength, frame[4]));
        }

        /// <summary>
        /// Never null. Obj stays null when the frame is not a valid "anything changed" answer or
        /// lists nothing.
        /// </summary>
        public ValnerioFrameAny VALNERIODecodeAnythingChange(byte[] frame)
        {
            var any = new ValnerioFrameAny();
            ValnerioFrameObj answer = VALNERIODecodeAnswer(frame);
            if (answer == null || answer.Fun != FunAnythingChange)
                return any;
            any.IdHuman = answer.IdHuman;
            var objects = new List<int>();
            for (int i = 0; i + 1 < answer.Par.Length; i += 2)
            {
                if (!int.TryParse(answer.Par.Substring(i, 2), System.Globalization.NumberStyles.HexNumber, null, out int obj))
                    return any;
                objects.Add(obj);
            }
            if (objects.Count > 0)
                any.Obj = objects;
            return any;
        }

        private static byte[] Frame(byte address, byte function, byte option, string payload)
        {
            byte[] data = Encoding.ASCII.GetBytes(payload);
            byte[] frame = new byte[HeadLength + data.Length + 2];
            frame[0] = STX;
            frame[1] = address;
            frame[2] = function;
            frame[3] = option;
            frame[4] = (byte)data.Length;
            data.CopyTo(frame, HeadLength);
            frame[frame.Length - 2] = Sum(frame, frame.Length - 2);
            frame[frame.Length - 1] = ETX;
            return frame;
        }

        private static byte Sum(byte[] frame, int end)
        {
            byte sum = 0;
            for (int i = 1; i < end; i++)
                sum ^= frame[i];
            return sum;
        }
    }
}
