/*
 * A dialog for driving one key slot by hand: opening, closing, and switching each of four lights
 * on or off. Each button builds one frame addressed by the slot's ID and HumanId, with a command
 * code looked up by name. It appends the frame to the shared KeySlotBus send list under that
 * list's lock, then raises the bus's mFrameToSend flag. The add always happens before the flag is
 * set, so the frame is already in the list when the flag goes true. Light state is tracked only
 * inside this dialog, not read back from the slot.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Threading;
using Android.Content;
using keydepositor.Config;
using keydepositor.Controller;
using keydepositor;

namespace keydepositor
{
    class SlotControlDialog : DialogFragment
    {
        /// <summary>
        /// _id and _humanId come from the constructor and go into every frame as its first two
        /// arguments.
        /// </summary>
        private int _humanId, _id;
        private Button mButton, mRed, mGreen, mBlue, mOrange, mOpen, mClose;
        /// <summary>
        /// Assumed on/off state of each light, all starting false. The first press of a colour
        /// button sends its On command and the next its Off command. A newly opened dialog starts
        /// from off again, whatever the slot shows.
        /// </summary>
        private bool _red, _green, _blue, _orange;

        public SlotControlDialog(int ID, int HumanId)
        {
            _id = ID;
            _humanId = HumanId;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Every button is wired here, so the click handlers rely on OnCreateView having run.
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = inflater.Inflate(Resource.Layout.slot_control, container, false);
            mButton = view.FindViewById<Button>(Resource.Id.slot_control_button_back);
            mRed = view.FindViewById<Button>(Resource.Id.slot_red);
            mGreen = view.FindViewById<Button>(Resource.Id.slot_green);
            mBlue = view.FindViewById<Button>(Resource.Id.slot_blue);
            mOrange = view.FindViewById<Button>(Resource.Id.slot_orange);
            mOpen = view.FindViewById<Button>(Resource.Id.slot_open);
            mClose = view.FindViewById<Button>(Resource.Id.slot_close);
            mButton.Click += mButtonClick;
            mRed.Click += mRedClick;
            mGreen.Click += mGreenClick;
            mBlue.Click += mBlueClick;
            mOrange.Click += mOrangeClick;
            mOpen.Click += mOpenClick;
            mClose.Click += mCloseClick;
            return view;
        }

        private void mCloseClick(object sender, EventArgs e)
        {
            // Open and close keep no state, so repeated presses queue the same frame again.
            var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotClose"));
            // When the bus reports its list as busy, this waits a single 30 ms pause, then takes
            // the lock on the list itself for the add.
            if (KeySlotBus.Instance.mFrameToSendListLock)
            {
                Thread.Sleep(30);
            }
            lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            KeySlotBus.Instance.mFrameToSend = true;
        }

        private void mOpenClick(object sender, EventArgs e)
        {
            var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotOpen"));
            if (KeySlotBus.Instance.mFrameToSendListLock)
            {
                Thread.Sleep(30);
            }
            lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            KeySlotBus.Instance.mFrameToSend = true;
        }

        private void mBlueClick(object sender, EventArgs e)
        {
            // Chooses Off or On from the tracked state, queues that one frame, flips the state,
            // then raises the send flag. Orange, green and red repeat the same pattern.
            if (_blue)
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotBlueOff"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }
            else
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotBlueOn"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }

            _blue = !_blue;

            KeySlotBus.Instance.mFrameToSend = true;
        }

        private void mOrangeClick(object sender, EventArgs e)
        {
            if (_orange)
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotOrangeOff"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }
            else
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotOrangeOn"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }

            _orange = !_orange;

            KeySlotBus.Instance.mFrameToSend = true;
        }

        private void mGreenClick(object sender, EventArgs e)
        {
            // Green toggles the frame pair named KeySlotLedDisarmOn and KeySlotLedDisarmOff.
            if (_green)
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOff"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }
            else
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotLedDisarmOn"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }

            _green = !_green;

            KeySlotBus.Instance.mFrameToSend = true;
        }

        private void mRedClick(object sender, EventArgs e)
        {
            // Red toggles the frame pair named KeySlotLedArmOn and KeySlotLedArmOff.
            if (_red)
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotLedArmOff"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }
            else
            {
                var packet = new EPSOcomm.ValnerioFrameObj(_id, _humanId, 1, 0, Const485.VALNERIO485SVEnum("KeySlotLedArmOn"));
                if (KeySlotBus.Instance.mFrameToSendListLock)
                {
                    Thread.Sleep(30);
                }
                lock (KeySlotBus.Instance.mFrameToSendList) KeySlotBus.Instance.mFrameToSendList.Add(packet);
            }

            _red = !_red;

            KeySlotBus.Instance.mFrameToSend = true;
        }

        private void mButtonClick(object sender, System.EventArgs e)
        {
            // Closing the dialog sends nothing, and frames already queued stay in the bus list.
            Dismiss();
        }
    }
}
