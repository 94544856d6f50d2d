using System.Threading;
using EPSOcomm;
using keydepositor.Devices;
using VALNERIO485;
using Xunit;

namespace keydepositor.Tests
{
    public class BusTests
    {
        [Fact]
        public void QuestionFramesDecodeToTheirAddressFunctionOptionAndPayload()
        {
            Assert.Equal("\u0000\u0010", EPSOframefactory.hexstringToASCII("0010"));
            var frame = EPSOframefactory.Instance.VALNERIODecodeAnswer(
                EPSOframefactory.VALNERIOQuestionFrame(101, "3", EPSOframefactory.hexstringToASCII("10"), "09:SV"));
            Assert.Equal((0x11, 101, 3, 0x10, "09:SV"), (frame.Id, frame.IdHuman, frame.Fun, frame.Opt, frame.Par));
            frame = EPSOframefactory.Instance.VALNERIODecodeAnswer(EPSOframefactory.VALNERIOQuestionFrame(1315, "1", "\u0000", null));
            Assert.Equal((0xDF, 1315, 1, 0, ""), (frame.Id, frame.IdHuman, frame.Fun, frame.Opt, frame.Par));
            Assert.Equal(0xFF, EPSOframefactory.Instance.VALNERIODecodeAnswer(EPSOframefactory.VALNERIOQuestionFF()).Id);
        }

        [Fact]
        public void DecodeAnswerGivesNullAndDecodeAnythingChangeNoObjectsForNullOrBrokenFrames()
        {
            var factory = EPSOframefactory.Instance;
            byte[] good = EPSOframefactory.VALNERIOQuestionFrame(100, "3", "\u0000", "2:SV");
            byte[] badSum = (byte[])good.Clone();
            badSum[5] ^= 1;
            Assert.Null(factory.VALNERIODecodeAnswer(null));
            Assert.Null(factory.VALNERIODecodeAnswer(badSum));
            Assert.Null(factory.VALNERIODecodeAnswer(good[..^1]));
            Assert.Null(factory.VALNERIODecodeAnythingChange(null).Obj);
            Assert.Null(factory.VALNERIODecodeAnythingChange(badSum).Obj);
            Assert.Null(factory.VALNERIODecodeAnythingChange(good).Obj);
        }

        [Fact]
        public void AnythingChangeAnswersListTheChangedObjectsOrNone()
        {
            var factory = EPSOframefactory.Instance;
            var any = factory.VALNERIODecodeAnythingChange(EPSOframefactory.VALNERIOQuestionFrame(102, "5", "\u0000", "020A"));
            Assert.Equal(102, any.IdHuman);
            Assert.Equal(new[] { 2, 10 }, any.Obj);
            any = factory.VALNERIODecodeAnythingChange(EPSOframefactory.VALNERIOQuestionAnythingChange(102));
            Assert.Equal(102, any.IdHuman);
            Assert.Null(any.Obj);
        }

        [Fact]
        public void TheLineGetsTheSlotModulesAnswerThroughThePseudoTerminal()
        {
            var devices = new DeviceBus(new[] { 100, 101 }, 1);
            var line = new rs485comm();
            byte[] answer = null;
            line.OnDataReceived += value => answer = value;
            line.Connect(devices.Terminal);
            line.ResetRxstate();
            line.sendbyte(EPSOframefactory.VALNERIOQuestionFrame(101, "3", "\u0000", "1:DE"));
            for (int i = 0; i < 50 && answer == null; i++)
                Thread.Sleep(20);
            var frame = EPSOframefactory.Instance.VALNERIODecodeAnswer(answer);
            Assert.Equal(101, frame.IdHuman);
            Assert.StartsWith("MCT", frame.Par);
        }
    }
}
